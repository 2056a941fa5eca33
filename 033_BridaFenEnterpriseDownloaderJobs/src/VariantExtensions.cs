using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// The VariantTools checks called on a value, as the Allegro parser writes them.
    /// </summary>
    internal static class VariantExtensions
    {
        public static bool VariantIsEmpty(this object var)
        {
            return VariantTools.VariantIsEmpty(var);
        }

        public static bool VariantIsUsable(this object var)
        {
            return VariantTools.VariantIsUsable(var);
        }

        public static bool VariantIsBlankString(this object var)
        {
            return VariantTools.VariantIsBlankString(var);
        }

        public static bool VariantIsSerializableError(this object var)
        {
            return VariantTools.VariantIsSerializableError(var);
        }
    }
}
