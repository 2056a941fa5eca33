using System;
using System.IO;

namespace Upgrade2E3
{
	/// <summary>
	/// Keeps track of error log entries in shared state.
	/// </summary>
	public class ErrorHandler
	{
		/// <summary>
		/// All state is static, so every instance shares one counter and the same flags.
		/// </summary>
		static int intErrLogCounter;
		static bool blnInValidPanelLog;
		static bool blnValidAccount;
		static bool blnCommandLineMode;

		public ErrorHandler()
		{
		}

		public void Reset()
		{
			intErrLogCounter = 0;
		}

		public int LogCounter
		{
			get
			{
				return intErrLogCounter;
			}
		}

		public bool InValidPanel
		{
			set
			{
				blnInValidPanelLog = value;
			}
			get
			{
				return blnInValidPanelLog;
			}
		}

		public bool ValidAccount
		{
			set
			{
				blnValidAccount = value;
			}
			get
			{
				return blnValidAccount;
			}
		}

		public bool CommandMode
		{
			set
			{
				blnCommandLineMode = value;
			}
			get
			{
				return blnCommandLineMode;
			}
		}

		public void WriteErrorLog(string sDatabase, string sAcctNo, string sDescription)
		{
			// The counter is incremented before writing, so the first entry of a run sees 1 and
			// restarts the log.
			intErrLogCounter++;
			string logfilepath = "DBConversion.log";
			int intDatabaseCharSize = 20;
			string strSpacesDatabase = "";
			int intAcctNoCharSize = 13;
			string strSpacesAcctNo = "";

			// Pad Database
			if (sDatabase.ToString().Length < intDatabaseCharSize)
			{
				strSpacesDatabase = new string(' ', intDatabaseCharSize - sDatabase.Length);
				sDatabase = sDatabase + strSpacesDatabase;
			}

			// Pad Account Number
			if (sAcctNo.ToString().Length < intAcctNoCharSize)
			{
				strSpacesAcctNo = new string(' ', intAcctNoCharSize - sAcctNo.Length);
				sAcctNo = sAcctNo + strSpacesAcctNo;
			}

			// Get the description
			string strDescription = sDatabase + sAcctNo + sDescription;

			// Get the header for the errors.
			string TextHeader = "Database          " + "  " + "Account No." + "  " + "Description";

			// Get title
			string Title = "DB Conversion " + System.DateTime.Now.ToString();

			// Get title spacer
			string TitleSpacer = "==================================";

				try
				{
					// A non-short-circuit & is used, so File.Exists runs on every call.
					if (intErrLogCounter == 1 & File.Exists(logfilepath))
					{
						// This removes the old log file.
						File.Delete(logfilepath);
					}

					// Create the file. This will append to an existing or create a new one.
					using (StreamWriter sw = File.AppendText(logfilepath))
					{
						// Header lines are written only with the first entry after Reset or start.
						if (intErrLogCounter == 1)
						{
							sw.WriteLine(Title);
							sw.WriteLine(TitleSpacer);
							sw.WriteLine(TextHeader);
							sw.WriteLine("-----------------------------------------------------------------------------------------------");
							sw.WriteLine("");
						}
						sw.WriteLine(strDescription);
					}
				}
				catch (Exception)
				{
				}
		}
	}
}
