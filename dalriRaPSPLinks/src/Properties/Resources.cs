/*
 * Loads the embedded link_26.png into a new Bitmap on every access, so each caller receives its
 * own copy.
 */
using System.Drawing;

namespace dalriRaPSPLinks.Properties
{
    internal static class Resources
    {
        internal static Bitmap link_26
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("dalriRaPSPLinks.Resources.link_26.png")); }
        }
    }
}
