/*
 * Appends fixed-width lines to one batch-import log file under the common application data folder.
 * Every field is static, so all instances share the counter and flags. The first write after
 * callers reset LogCounter to 0 may delete an oversized file, then writes a timestamped header
 * block before the line.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;

namespace EDUI
{
	public class ImportBatchLog
	{
		// --- FIELDS ---
		private static bool blnDatafromfile;
		private static bool blnDatafromsystem;
		private const string CONST_ACNTNO = "Account No.";
		private const string CONST_BATCH_IMPORT_LOGFILE = "BatchImportlog.log";
		private const string CONST_DESCRIPTION = "Description";
		private const string CONST_LOCATION = "Location ";
		/// <summary>
		/// Static, so creating a new ImportBatchLog does not reset it; only the LogCounter setter
		/// does.
		/// </summary>
		private static int intErrLogCounter;

		// --- PROPERTIES ---
		public bool IsDatafromFile
		{
			get
			{
				return blnDatafromfile;
			}
			set
			{
				blnDatafromfile = value;
			}
		}

		public bool IsDatafromSystem
		{
			get
			{
				return blnDatafromsystem;
			}
			set
			{
				blnDatafromsystem = value;
			}
		}

		public int LogCounter
		{
			get
			{
				return intErrLogCounter;
			}
			set
			{
				intErrLogCounter = value;
			}
		}

		// --- METHODS ---
		public ImportBatchLog()
		{
		}

		/// <summary>
		/// Pads the location to 20 characters and the account to 15, then appends the description;
		/// longer values are not truncated. For example, "Main  A-123" gains 4 spaces.
		/// </summary>
		public void WriteImportLog(string sLocation, string sAcctNo, string sDescription)
		{
			intErrLogCounter++;
			int locationWidth = 20;
			string locationPadding = "";
			int accountWidth = 15;
			string accountPadding = "";
			string path = null;
			if (sLocation.ToString().Length < locationWidth)
			{
				locationPadding = new string(' ', locationWidth - sLocation.Length);
				sLocation = sLocation + locationPadding;
			}
			if (sAcctNo.ToString().Length < accountWidth)
			{
				accountPadding = new string(' ', accountWidth - sAcctNo.Length);
				sAcctNo = sAcctNo + accountPadding;
			}
			string message = sLocation + sAcctNo + sDescription;
			string columnHeader = string.Concat(new string[] { "Location ", "           ", "Account No.", "    ", "Description" });
			DateTime now = DateTime.Now;
			string dateLine = "  " + now.ToString();
			string separatorLine = "=====================================================";
			path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Example Vendor\EDUI\BatchImportlog.log");
			try
			{
				// On the first write of a batch only, a file larger than 1,000,000 bytes is
				// deleted so the log starts over.
				if ((intErrLogCounter == 1) && (File.Exists(path) && (new FileInfo(path).Length > 0xf4240L)))
				{
					File.Delete(path);
				}
				// AppendText creates the file if it is missing. A missing folder or any other I/O
				// error is swallowed, and the line is lost.
				StreamWriter writer = File.AppendText(path);
				if (intErrLogCounter == 1)
				{
					writer.WriteLine("");
					writer.WriteLine(separatorLine);
					writer.WriteLine(dateLine);
					writer.WriteLine(separatorLine);
					writer.WriteLine(columnHeader);
					writer.WriteLine("-----------------------------------------------------------------------------------------------");
					writer.WriteLine("");
				}
				writer.WriteLine(message);
				writer.Close();
			}
			catch (Exception exception)
			{
			}
		}
	}
}
