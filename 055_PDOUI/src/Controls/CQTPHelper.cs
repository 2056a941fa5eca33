/*
 * Appends "caption|grid ID" lines to a text file in a folder whose path is read from the 64-bit
 * local machine registry view; Reset deletes that file.
 */
using System;

namespace PDOUI.Controls;

public class CQTPHelper
{
    public static void AddSpreadInfo(string strPanelControlCaption, string strGridID)
    {
        string FilePath = GetMainPDODirectory() + @"\QTPHelper.txt";
        System.IO.StreamWriter W = null;
        // Both branches write the same line: CreateText starts a new file and AppendText adds to
        // the end of an existing one.
        if (!System.IO.File.Exists(FilePath))
        {
            W = System.IO.File.CreateText(FilePath);
            W.WriteLine(strPanelControlCaption + "|" + strGridID);
        }
        else
        {
            W = System.IO.File.AppendText(FilePath);
            W.WriteLine(strPanelControlCaption + "|" + strGridID);
        }
        W.Close();
    }

    public static void Reset()
    {
        // File.Delete does nothing when the file is absent, so Reset can run before anything has
        // been written.
        System.IO.File.Delete(GetMainPDODirectory() + @"\QTPHelper.txt");
    }

    private static string GetMainPDODirectory()
    {
        var key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
        key = key.OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise");
        // Convert.ToString turns a null registry value into an empty string.
        return Convert.ToString(key.GetValue("Panels"));
    }
}
