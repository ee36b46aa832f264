using System.Drawing;

namespace AutoGraph.Properties
{
    /// <summary>
    /// The parameters' icons, embedded from Resources/ (blank 24x24 placeholders).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Selreto_DataDescription => Load("Selreto_DataDescription.png");

        internal static Bitmap Elefront_DataDescription => Load("Elefront_DataDescription.png");

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(name));
        }
    }
}
