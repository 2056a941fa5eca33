using System;
using System.IO;

namespace EDUIHelp
{
    /// <summary>
    /// Finds the image files of tool strip buttons: a custom image the user put in the shared
    /// data folder, else the default image shipped in the Images folder beside the programs.
    /// Both are PNG files named after the button text.
    /// </summary>
    public static class EDUIHelper_Images
    {
        /// <summary>
        /// True, with imagePath set, when a custom image exists for the button.
        /// </summary>
        public static bool GetButtonImage(string buttonText, ref string imagePath)
        {
            string custom = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                Path.Combine(@"TorriTec\EDUI\Images", FileNameOf(buttonText)));
            if (!File.Exists(custom))
                return false;
            imagePath = custom;
            return true;
        }

        /// <summary>
        /// Path of the shipped image of a button on the named tool strip; the file may not exist.
        /// </summary>
        public static string GetDefaultImageName(string buttonText, string toolStripName)
        {
            return Path.Combine(Path.Combine(HelpManager.ProgramFolder(), "Images"), Path.Combine(toolStripName ?? "", FileNameOf(buttonText)));
        }

        private static string FileNameOf(string buttonText)
        {
            string name = (buttonText ?? "").Replace("&", "");
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c.ToString(), "");
            return name + ".png";
        }
    }
}
