using System;
using System.Diagnostics;

namespace FrontEnd_DotNet
{
    public partial class DotNetUtils
    {
        // Opens a help address in the system's browser; on Unix through xdg-open, since Mono
        // can't hand a web address to the shell there
        public static void OpenHelpWebPage(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", url);
            else
                Process.Start(url);
        }
    }
}
