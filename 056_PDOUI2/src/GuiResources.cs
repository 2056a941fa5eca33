using System.Resources;

namespace PDOUI2
{
    /// <summary>
    /// Label texts of the custom editors, looked up by name in the string table
    /// PDOUI2.GuiResources; a name the table does not hold is shown as it is.
    /// </summary>
    public static class GuiResources
    {
        private static ResourceManager s_ResourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (s_ResourceManager == null)
                    s_ResourceManager = new ResourceManager("PDOUI2.GuiResources", typeof(GuiResources).Assembly);
                return s_ResourceManager;
            }
        }

        public static string GetString(string name)
        {
            string text = null;
            try
            {
                text = ResourceManager.GetString(name);
            }
            catch (MissingManifestResourceException)
            {
            }
            return text ?? name;
        }
    }
}
