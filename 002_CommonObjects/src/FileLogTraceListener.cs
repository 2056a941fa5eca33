/*
 * A trace listener that appends each message to a log file, opening and closing the file on every
 * write so that no handle is held between calls. Any existing file with the same name is deleted
 * when the listener is created, so each run starts a fresh log.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace CommonObjects
{
    public class FileLogTraceListener : TraceListener
    {
        string m_FileName = "";
        string m_Path = "";

        public FileLogTraceListener(string outputPath, string baseFileName)
        {
            m_Path = outputPath;
            m_FileName = baseFileName;

            if (File.Exists(GetFileName()))
            {
                File.Delete(GetFileName());
            }
        }

        /// <summary>
        /// When a folder is given, ".log" is appended to the base name; when the folder is empty,
        /// the base name alone is used as the whole path.
        /// </summary>
        string GetFileName()
        {
            if (m_Path.Length > 0)
                return Path.Combine(m_Path, m_FileName + ".log");

            return m_FileName;
        }


        public override void Write(string message)
        {
            using (FileStream fs = File.Open(GetFileName(), FileMode.Append, FileAccess.Write))
            using (StreamWriter sw = new StreamWriter(fs))
            {
                try
                {
                    sw.Write(message);
                }
                catch (Exception) { }
            }
        }

        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }
    }
}
