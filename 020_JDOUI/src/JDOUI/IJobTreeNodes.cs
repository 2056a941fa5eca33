/*
 * Collection of job tree nodes, looked up by position or string key, with Contains, IndexOf and
 * Add.
 */
namespace JDOUI.JDOUI {
using System.Collections;


public interface IJobTreeNodes : ICollection {
    IJobTreeNode this[int index] {
    get;
    }

    IJobTreeNode this[string key] {
    get;
    }

    bool Contains(IJobTreeNode value);
    bool Contains(string key);

    int IndexOf(IJobTreeNode value);

    int Add(IJobTreeNode value);
}
}
