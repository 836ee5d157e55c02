using System;
using System.Diagnostics;

namespace dorvaRel.Helpers.Classes
{
    public static class App
    {
        /// <summary>
        /// Opens an address in the browser or a file with the program the system assigns to it
        /// (through xdg-open where the system is not Windows).
        /// </summary>
        public static void OpenWithDefaultProgram(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "\"" + path + "\"");
            else
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
