/*
 * Writes two kinds of dump file. DumpQuery and DumpException append an SQLQUERY record to a log
 * file under a static lock; the record holds a timestamp, optional connection, caller and error
 * attributes, and then the query text. DumpObject writes one object as a VARIANT element tree to a
 * file it overwrites, recursing through arrays of any rank. The tree is built in an instance
 * StringBuilder by paired start and end helpers that raise and lower a shared indent depth.
 * XmlParser reads the same element and attribute names back.
 */
using System;
using System.CodeDom.Compiler;
using System.Text;
using System.IO;

namespace RemotingJobServer
{
	public class XmlDump
	{
		private StringBuilder m_output = new StringBuilder();
		/// <summary>
		/// Starts at -1 so that the first XMLStartElement raises it to 0 and the root element gets
		/// no tabs.
		/// </summary>
		private int m_nIndentCount = -1;
		/// <summary>
		/// One lock is shared by every DumpQuery call in the process, so appends from different
		/// threads do not interleave.
		/// </summary>
		private static object m_lockObject = new object();

        private XmlDump()
        {	
        }

		/// <summary>
		/// Default format for datetime is MM/dd/yyyy HH:mm:ss.
		/// </summary>
		public static void DumpQuery(string bstrFileName, string bstrQuery, string bstrConnection, string bstrCaller, string bstrErrorDesc)
		{
			try
			{
				lock (m_lockObject)
				{
					// The second argument is true, so the writer appends to the file and creates
					// it if it is missing.
					using (StreamWriter file = new StreamWriter(bstrFileName,true))
					{
						StringBuilder output = new StringBuilder();
						output.Append(Environment.NewLine);
						output.Append(@"<SQLQUERY datetime=""" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + @"""");
						// A null connection, caller or error string throws here inside the try
						// block, and the exception is swallowed, so nothing is written.
						if (bstrConnection.Length > 0)
						{
							output.Append(@" connection=""" + bstrConnection + @"""");
						}
						if (bstrCaller.Length > 0)
						{
							output.Append(@" caller=""" + bstrCaller + @"""");
						}
						if (bstrErrorDesc.Length > 0)
						{
							output.Append(@" error=""" + bstrErrorDesc + @"""");
						}
						output.Append(@">" + Environment.NewLine);
						output.Append(bstrQuery);
						output.Append(Environment.NewLine);
						output.Append(@"</SQLQUERY>");
						file.Write(output.ToString());
						file.Flush();
						file.Close();
					}
				}
			}
			catch(Exception)
			{
                // couldn't write to the dump file
			}
		}
		
		/// <summary>
		/// For example, spName "sp_x" with data 5, "a" and null gives the query "sp_x  5, 'a',
		/// NULL", with two spaces because GetParams also starts with one.
		/// </summary>
		public static void DumpQuery(string bstrFileName, string spName, string bstrConnection, string bstrCaller, string bstrErrorDesc, params object [] sData)
		{
			DumpQuery(bstrFileName, spName + " " + GetParams(sData), bstrConnection, bstrCaller, bstrErrorDesc);
		}
		
		public static void DumpException(string bstrFileName, Exception e, string bstrQuery, string bstrConnection, string bstrCaller)
		{
			// Only one level of inner exception is included in the error text.
			if (e.InnerException == null)
			{
				DumpQuery(bstrFileName, 
					bstrQuery, 
					bstrConnection, 
					bstrCaller, 
					e.Message); 
			}
			else
			{
				DumpQuery(bstrFileName, 
					bstrQuery, 
					bstrConnection, 
					bstrCaller, 
					e.Message + "  InnerException: " + e.InnerException.Message); 
			}
		}

		public static void DumpException(string bstrFileName, Exception e, string spName, string bstrConnection, string bstrCaller, params object [] sData)
		{
			DumpException(bstrFileName, e, spName + " " + GetParams(sData), bstrConnection, bstrCaller);
		}
		
		/// <summary>
		/// Uses a fresh instance on each call because the output buffer and indent depth accumulate
		/// and are never reset.
		/// </summary>
		public static void DumpObject(string bstrFileName, object pvar)
		{
            XmlDump converter = new XmlDump();
			converter.DumpObjectToXml(bstrFileName, pvar);
		}

		/// <summary>
		/// Builds the whole text before opening the file. Errors from building it propagate, while
		/// errors from writing are only traced. The second argument is false, so any existing file
		/// is replaced.
		/// </summary>
		internal void DumpObjectToXml(string path, object val)
		{
			XMLObjectElement(val);
			try
			{
				using (StreamWriter file = new StreamWriter(path, false))
				{
					file.Write(m_output.ToString());
					file.Close();
				}
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.ToString());
			}
		}
		
		/// <summary>
		/// Writes the rank and an upper bound for each dimension, always with 0 as the lower bound,
		/// so a 2 by 3 array gets bounds "(0,1)(0,2)". The elements are nested inside.
		/// </summary>
		private void XMLArray(object saArray)
		{
			XMLStartElement("SafeArray");
			XMLAttribute("vtstring", VariantTools.VariantTypeToString(saArray));
			int numDims = ((Array)saArray).Rank;
			XMLAttribute("dimensions", numDims.ToString());
			string bounds = "";
			int[] indices = new int[numDims];
			for (int i = 0; i < numDims; i++)
			{
				bounds += "(0," + ((Array)saArray).GetUpperBound(i) + ")";
				indices[i] = ((Array)saArray).GetUpperBound(i);
			}
			XMLAttribute("bounds", bounds);
			XMLStartElementContent();
			int[] startIndices = new int[0];
			XMLArrayElement(saArray, startIndices);
			XMLEndElementContent();
			XMLEndElement("SafeArray");
		}
		
		/// <summary>
		/// indices fixes the leading dimensions already chosen, and its length is the dimension
		/// handled now. While more dimensions remain, the method recurses once per index; on the
		/// last dimension it writes one element per index. A 2 by 2 array is therefore written in
		/// the order [0][0], [0][1], [1][0], [1][1].
		/// </summary>
		private void XMLArrayElement(object saArray, int[] indices)
		{
			int dimension = indices.Length;
			int[] theseIndices = new int[indices.Length + 1];
			for (int i = 0; i < indices.Length; i++)
			{
				theseIndices[i] = indices[i];
			}
			if (((Array)saArray).Rank > dimension + 1)
			{
				for (int i = 0; i < ((Array)saArray).GetUpperBound(dimension) + 1; i++)
				{
					theseIndices[theseIndices.Length-1] = i;
					XMLArrayElement(saArray, theseIndices);
				}
			}
			// Read the SafeArrayElements
			else if (((Array)saArray).Rank == dimension + 1)
			{
				for (int i = 0; i < ((Array)saArray).GetUpperBound(dimension) + 1; i++)
				{
					theseIndices[theseIndices.Length-1] = i;
					XMLStartElement("SafeArrayElement");
					string indices_str = "";
					for (int j = 0; j < theseIndices.Length; j++)
					{
						indices_str += "[" + theseIndices[j] + "]";
					}
					XMLAttribute("indices", indices_str);
					XMLStartElementContent();
					XMLObjectElement(((Array)saArray).GetValue(theseIndices));
					XMLEndElementContent();
					XMLEndElement("SafeArrayElement");
				}
			}
		}
		
		
		/// <summary>
		/// An array becomes a VARIANT element that encloses a SafeArray and is closed with a full
		/// end tag. Any other value becomes a self-closing element with a value attribute, for
		/// example vtstring "VT_I4" and value "5".
		/// </summary>
		private void XMLObjectElement(object var)
		{
			XMLStartElement("VARIANT");
			XMLAttribute("vtstring", VariantTools.VariantTypeToString(var));
			if (VariantTools.VariantIsVariantArray(var))
			{
				XMLStartElementContent();
				XMLArray(var);
				XMLEndElementContent();
				XMLEndElement("VARIANT");
			}
			else
			{
				XMLAttribute("value", VariantTools.VariantValToString(var));
				// An empty tag name selects the self-closing "/>" form.
				XMLEndElement("");
			}
		}
		
		private string get_Indent()
		{
			string indent = "";
			
			for (int i = 0; i < m_nIndentCount; i++)
				indent += "\t";
		
			return indent;
		}

		/// <summary>
		/// Raises the depth before indenting, so a child sits one tab deeper than its parent. Each
		/// start must be matched by exactly one XMLEndElement, which lowers the depth again.
		/// </summary>
		private void XMLStartElement(string lpszTagName)
		{
			m_nIndentCount++;
			m_output.Append("\r\n");
			m_output.Append(get_Indent());
			XMLStartTag();
			m_output.Append(lpszTagName);
		}

		private void XMLStartTag()
		{
			m_output.Append("<");
		}
		
		/// <summary>
		/// Writes the closing tag on its own line at the element's own indent.
		/// </summary>
		private void XMLEndElement(string lpszTagName)
		{
			if (lpszTagName.Length > 0)
			{
				m_output.Append("\r\n" + get_Indent() + "</" + lpszTagName);
				XMLEndTag();
			}
			else
			{
				m_output.Append("/");
				XMLEndTag();
			}
			m_nIndentCount--;
		}

		/// <summary>
		/// Only closes the start tag with "&gt;" so that child elements can follow.
		/// </summary>
		private void XMLStartElementContent()
		{
			XMLEndTag();
		}
		
		private void XMLEndElementContent()
		{
		}
		
		private void XMLEndTag()
		{
			m_output.Append(">");
		}
		
		/// <summary>
		/// Each attribute is preceded by a tab rather than a space.
		/// </summary>
		private void XMLAttribute(string lpszAttributeName, string lpszValue)
		{
			XMLStartAttribute(lpszAttributeName);
			m_output.Append(lpszValue);
			XMLEndAttribute();
		}
		
		private void XMLStartAttribute(string lpszAttributeName)
		{
			m_output.Append("\t" + lpszAttributeName + "=\"");
		}
		
		private void XMLEndAttribute()
		{
			m_output.Append("\"");
		}
		
		/// <summary>
		/// Null data gives "". The first item is preceded by a space and later items by ", ", and
		/// null items are written as NULL.
		/// </summary>
		private static string GetParams(params object [] sData)
		{
			StringBuilder output = new StringBuilder();
			if (sData != null)
			{
				for(int i = 0; i < sData.Length; i++)
				{
					string delimiter = (i == 0) ? " " : ", ";
					if (sData[i] != null)
						output.Append(delimiter + VariantTools.VariantValToString(sData[i]));
					else
						output.Append(delimiter + "NULL");
				}
			}
			return output.ToString();
		}
	}
}
