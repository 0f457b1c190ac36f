using System.Diagnostics;

namespace FrontEnd_DotNet
{
    public partial class DotNetUtils
    {
        // Opens a help address in the system's browser
        public static void OpenHelpWebPage(string url)
        {
            ProcessStartInfo info = new ProcessStartInfo(url);
            info.UseShellExecute = true;
            Process.Start(info);
        }
    }
}
