/*
 * Reads a file written by XmlDump.DumpObject back into an object. The document's first node must
 * be the root VARIANT element, so a file that opens with an XML declaration yields null.
 * XmlNodeToObject recurses through SafeArray and SafeArrayElement nodes, rebuilding each array as
 * an object array of the recorded rank and each scalar through VariantTools.StringValueToVariant.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Xml;

namespace RemotingJobServer
{
	public class XmlParser
	{
		public XmlParser()
		{
		}

		public object ParseXmlToSafeArray(string filename)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, no external resources are fetched while loading.
			doc.XmlResolver = null;
			doc.Load(filename);
			return XmlNodeToObject(doc.FirstChild);
		}

		public object XmlNodeToObject(XmlNode node)
		{
			if (node.Name == "VARIANT")
			{
				if (node.Attributes["vtstring"].Value == "VT_ARRAY")
				{
					// The array branch expects the VARIANT's first child to be the SafeArray
					// element carrying dimensions and bounds.
					int[] bounds = new int[Convert.ToInt32(node.ChildNodes[0].Attributes["dimensions"].Value)];
					string bounds_str = node.ChildNodes[0].Attributes["bounds"].Value;
					int i = 0;
					// Each "(0,n)" group gives a length of n+1, and the lower-bound text is
					// skipped; for example "(0,1)(0,2)" gives lengths 2 and 3.
					while (bounds_str.Length > 0)
					{
						int cur_index = bounds_str.IndexOf(",");
						int next_value = int.Parse(bounds_str.Substring(cur_index+1, bounds_str.IndexOf(")")-cur_index-1));
						bounds[i] = next_value + 1;
						bounds_str = bounds_str.Substring(bounds_str.IndexOf(")")+1);
						i++;
					}
					// Elements are always typed object, so a dumped byte[] comes back as object[].
					Array val = System.Array.CreateInstance(typeof(object), bounds);
					int[] indices = new int[bounds.Length];
					// Each child is placed by its indices attribute; any slot with no child stays
					// null.
					foreach (XmlNode child in node.ChildNodes[0].ChildNodes)
					{
						indices = GetIndices(child.Attributes["indices"].Value);
						// The child is a SafeArrayElement, which the branch below unwraps to its
						// inner VARIANT.
						val.SetValue(XmlNodeToObject(child), indices);
					}
					return val;
				}
				else
				{
					return VariantTools.StringValueToVariant(node.Attributes["value"].Value, node.Attributes["vtstring"].Value);
				}
			}
			else if (node.Name == "SafeArrayElement")
			{
				return XmlNodeToObject(node.ChildNodes[0]);
			}
			// Any other node name gives null.
			return null;
		}

		/// <summary>
		/// For "[1][2]" the count is 2. For i=0 the text between the first "[" and the first "]"
		/// gives 1, and for i=1 the second pair gives 2, so the result is {1, 2}.
		/// </summary>
		private int[] GetIndices(string indices)
		{
			int[] result = new int[StringCountOf(indices, "[")];
			for (int i = 0; i < result.Length; i++)
			{
				int first = StringIndexOf(indices, "[", i+1) + 1;
				int last = StringIndexOf(indices, "]", i+1);
				result[i] = int.Parse(indices.Substring(first, last-first));
			}
			return result;
		}

		private int StringCountOf(string str, string find)
		{
			int instance = 0;
			int last_pos = 0;
			while (str.IndexOf(find, last_pos) >= 0)
			{
				last_pos = str.IndexOf(find, last_pos)+1;
				instance++;
			}
			return instance;
		}

		/// <summary>
		/// instance counts from 1; the method returns -1 when the text has fewer occurrences than
		/// that.
		/// </summary>
		private int StringIndexOf(string str, string find, int instance)
		{
			int current_instance = 0;
			for (int last_pos = 0; str.IndexOf(find, last_pos) >= 0; last_pos = str.IndexOf(find, last_pos)+1)
			{
				current_instance++;
				if (current_instance == instance)
				{
					return str.IndexOf(find, last_pos);
				}
			}
			return -1;
		}

		private bool VariantToType()
		{
			return false;
		}

        /// <summary>
        /// Has the same branches in the same order as VariantTools.VariantTypeToString, so both
        /// give the same tag for any value.
        /// </summary>
        public static string VariantTypeToString(object var)
        {
            string result = "";

            if (var is bool) result = "VT_BOOL";
            else if (var is DateTime) result = "VT_DATE";
            else if (var is float) result = "VT_R4";
            else if (var is double) result = "VT_R8";
            else if (var is sbyte) result = "VT_I1";
            else if (var is byte) result = "VT_UI1";
            else if (var is short) result = "VT_I2";
            else if (var is ushort) result = "VT_UI2";
            else if (var is int) result = "VT_I4";
            else if (var is uint) result = "VT_UI4";
            else if (var is long) result = "VT_I8";
            else if (var is ulong) result = "VT_UI8";
            else if (var is string) result = "VT_BSTR";
            else if (var is decimal) result = "VT_DECIMAL";
            else if (VariantTools.VariantIsVariantArray(var)) result = "VT_ARRAY";
            else if (VariantTools.VariantIsEmpty(var)) result = "VT_EMPTY";
            else if (VariantTools.VariantIsNull(var)) result = "VT_NULL";
            else if (VariantTools.VariantIsError(var)) result = "VT_ERROR";
            else if (VariantTools.VariantIsSerializableError(var)) result = "VT_ERROR_SERIALIZABLE";
            else if (var is UnknownWrapper) result = "VT_UNKNOWN";

            return result;
        }
    
	}
}
