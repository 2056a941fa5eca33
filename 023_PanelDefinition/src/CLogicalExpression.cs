/*
 * Models logical expressions that name the objects they test by path and resolve those paths
 * against a context object before evaluation. Each CLogicalExpression keeps its own expression
 * objects plus a list of sub-expressions. It presents all of them as one flattened
 * IExpressionObjects list, with its own objects first and then each sub-expression's in order,
 * recursively. CExpressionObject caches the object found for its path, and the collection classes
 * clone item by item so that copies do not share expression objects.
 */
using System;
using System.Collections;
using System.Xml;
using System.Runtime.CompilerServices;

namespace PanelDefinition
{
    /// <summary>
    /// Clone copies each expression with its own Clone, so every element must be a
    /// CLogicalExpression or the cast throws.
    /// </summary>
    internal class CLogicalExpressions : ArrayList, ILogicalExpressions
    {
        ILogicalExpression ILogicalExpressions.this[int index]
        {
            get
            {
                return (ILogicalExpression)this[index];
            }
        }

        int ILogicalExpressions.Add(ILogicalExpression expr)
        {
            return this.Add(expr);
        }

        public override object Clone()
        {
            CLogicalExpressions newExprs = new CLogicalExpressions();
            foreach (CLogicalExpression expr in this)
            {
                newExprs.Add((CLogicalExpression)expr.Clone());
            }

            return newExprs;
        }
    }

    /// <summary>
    /// Derived classes supply loading, evaluation and resolution; this base only holds the objects
    /// and sub-expressions and flattens them into one list.
    /// </summary>
    public abstract class CLogicalExpression : ILogicalExpression, IExpressionResolver, IExpressionObjects, ICloneable
    {
        internal CExpressionObjects m_LocalExpressionObjects;
        protected ILogicalExpressions m_SubExpressions;

        #region Abstract methods
        public abstract bool Evaluate();
        protected abstract void LoadXml(XmlTextReader xmlRdr);
        protected abstract void LoadXmlAttributes(XmlTextReader xmlRdr);
        public abstract bool Resolve(IObjectInstance obj);
        public abstract bool IsResolved { get; }
        #endregion

        #region ILogicalExpression
        public abstract object Clone();    
        #endregion
        public abstract override string ToString();


        #region Initialization
        /// <summary>
        /// LoadXml is virtual and runs here, before the derived constructor body, so a derived
        /// LoadXml cannot rely on fields that body sets.
        /// </summary>
        public CLogicalExpression(XmlTextReader xmlRdr)
        {
            this.LoadXml(xmlRdr);
        }

        protected CLogicalExpression(CLogicalExpression expr)
        {
            // Both collections are deep-copied; the source properties create empty collections on
            // demand, so neither source is null here.
            m_LocalExpressionObjects = (CExpressionObjects)((CExpressionObjects)((expr).LocalExpressionObjects)).Clone();
            m_SubExpressions = (ILogicalExpressions)((CLogicalExpressions)((expr).SubExpressions)).Clone();
        }
        #endregion

        /// <summary>
        /// Created empty on first access, so callers and the counting code never meet null.
        /// </summary>
        protected IExpressionObjects LocalExpressionObjects
        {
            get
            {
                if (m_LocalExpressionObjects == null)
                {
                    m_LocalExpressionObjects = new CExpressionObjects();
                }
                return m_LocalExpressionObjects;
            }
        }

        protected ILogicalExpressions SubExpressions
        {
            get
            {
                if (m_SubExpressions == null)
                {
                    m_SubExpressions = new CLogicalExpressions();
                }
                return m_SubExpressions;
            }
        }
        #region IExpressionObjects Members
        /// <summary>
        /// Walks the parts in order, tracking the last flattened index each one covers. With 2
        /// local objects and sub-expressions holding 3 and 1, Count is 6. For index 4 the local
        /// part ends at 1 and the first sub-expression ends at 4, so the result is that
        /// sub-expression's item 4 - 2 = 2.
        /// </summary>
        IExpressionObject IExpressionObjects.this[int index]
        {
            get
            {
                if ((index < 0) || (index >= Count))
                {
                    throw new ArgumentOutOfRangeException();
                }
                int current = -1;
                int offset = 0;

                // Check local expressions
                current += LocalExpressionObjects.Count;
                if (current >= index)
                {
                    return this.LocalExpressionObjects[index - offset];
                }
                offset = current + 1;

                // Check Sub expressions
                foreach (IExpressionObjects subObjExpression in SubExpressions)
                {
                    // Each sub-expression is read as an IExpressionObjects, so nested expressions
                    // flatten recursively through this same indexer.
                    current += subObjExpression.Count;
                    if (current >= index)
                    {
                        return subObjExpression[index - offset];
                    }
                    offset = current + 1;
                }
                throw new ArgumentOutOfRangeException();

            }
        }



        //GetEnumerator is mapped in CLogicalExpression implementation to return CExpressionObjectEnumerator

        #endregion
        #region ICollection Members
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public int Count
        {
            get
            {

                // Sums the same parts the indexer walks, so indices 0 to Count - 1 are exactly the
                // ones it accepts.
                int count = LocalExpressionObjects.Count;
                foreach (IExpressionObjects item in this.SubExpressions)
                {
                    count += item.Count;
                }
                return count;

            }
        }

        public void CopyTo(Array array, int index)
        {
        }

        public object SyncRoot
        {
            get
            {
                return null;
            }
        }
        #endregion
        #region IEnumerable Members
        public IEnumerator GetEnumerator()
        {
            // The enumerator reads through Count and the flattened indexer, so it yields the local
            // objects first and then those of each sub-expression.
            return new CExpressionObjectEnumerator(this);
        }
        #endregion
    }


    internal class CExpressionObject : IExpressionObject
    {
        /// <summary>
        /// Path relative to the context object passed to Resolve.
        /// </summary>
        protected string m_ObjectPath;
        protected IObjectInstance m_Obj;

        internal CExpressionObject()
        {
            Init();
        }
        internal CExpressionObject(string objPath)
        {
            Init();
            m_ObjectPath = objPath;
        }
        /// <summary>
        /// Copies the path and the resolved object reference, so a clone starts resolved if the
        /// source was and refers to the same object instance.
        /// </summary>
        protected CExpressionObject( CExpressionObject obj)
        {
            ObjectPath = obj.ObjectPath;
            m_Obj = obj.Obj;
        }

        private void Init()
        {
            m_ObjectPath = null;
            m_Obj = null;
        }

        public string ObjectPath
        {
            get
            {
                return m_ObjectPath;
            }

            set
            { 
                m_ObjectPath = value;
            }
        }

        public bool IsResolved
        {
            get
            {
                return (m_Obj != null);
            }
        }

        /// <summary>
        /// The first successful lookup is cached: later calls return true without looking again,
        /// even with a different context. A lookup that yields null leaves the object unresolved,
        /// so a later call tries again.
        /// </summary>
        public bool Resolve(IObjectInstance contextObject)
        {
            if (!IsResolved)
            {
                m_Obj = CObjectPath.GetObject(contextObject, m_ObjectPath);
            }

            return IsResolved;
        }

        public string AbsolutePath
        {
            get
            {
                if (IsResolved)
                {
                    return Obj.FullObjectName;
                }

                return null;
            }
        }

        public IObjectInstance Obj
        {
            get 
            { 
                return m_Obj; 
            }
        }

        /// <summary>
        /// Gives the resolved object's full name when available, otherwise the raw path.
        /// </summary>
        public string Name
        {
            get
            {
                if (IsResolved)
                {
                    return Obj.FullObjectName;
                }
                else
                {
                    return ObjectPath;
                }
            }
        }


        #region ICloneable Members

        public object Clone()
        {
            return new CExpressionObject(this);
        }

        #endregion

    }

    internal class CExpressionObjects : ArrayList, IExpressionObjects
    {
        public CExpressionObjects()
        {
        }

        /// <summary>
        /// Each item is cloned, so the new list shares no CExpressionObject with the source; an
        /// item of any other type makes the cast throw.
        /// </summary>
        public CExpressionObjects(CExpressionObjects objs)
        {
            foreach (CExpressionObject obj in objs)
            {
                this.Add((CExpressionObject)obj.Clone());
            }
        }

        IExpressionObject IExpressionObjects.this[int index]
        {
            get
            {
                return (IExpressionObject)this[index];
            }
        }

        public override object Clone()
        {
            return new CExpressionObjects(this);
        }
    }

    internal class CExpressionObjectEnumerator : IEnumerator
    {
        private IExpressionObjects m_coll;
        private int m_CurrentIndex = -1;
        public CExpressionObjectEnumerator(IExpressionObjects list)
        {
            m_coll = list;
            m_CurrentIndex = -1;
        }

        /// <summary>
        /// Running past the end resets the index to -1, so enumeration can start again without
        /// calling Reset.
        /// </summary>
        public bool MoveNext()
        {
            //move to next
            m_CurrentIndex++;
            //are we within the bounds of the collection?
            if (m_CurrentIndex < m_coll.Count)
            {
                return true;
            }
            else
            {
                //reset
                m_CurrentIndex = -1;
                return false;
            }
        }


        /// <summary>
        /// Throws when there is no current item, that is, before the first MoveNext or after the
        /// end.
        /// </summary>
        public object Current
        {
            get
            {
                if (m_CurrentIndex <= -1)
                {
                    throw new InvalidOperationException();
                }
                return m_coll[m_CurrentIndex];
            }
        }

        public void Reset()
        {
            m_CurrentIndex = -1;
        }
    }
}
