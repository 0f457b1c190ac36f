/*
 * Updates the DalnoVan install in the working directory. It compares a local VERSION file with one
 * fetched from URL_BASE and, when they differ, downloads and runs a patch executable. The work can
 * pass through up to three processes, chosen by command-line stage. The first run checks versions
 * and starts a temp copy with -relocate; that copy patches directly if it runs as administrator,
 * or otherwise relaunches itself through runas with -elevate and waits for it. Before patching, it
 * stops running DalnoVan clients and shows a progress dialog on its own thread, and it reports
 * failures in a tray balloon and a log file.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Security.Principal;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DalnoVan
{
    public class Updater
    {
        /// <summary>
        /// Patch exit codes that count as success besides zero; doUpdate checks the patch's exit
        /// code against this list.
        /// </summary>
        private static int[] VPATCH_OK_CODES = new int[] { 1250, 1240 };

        /// <summary>
        /// Replaced by the text after -updateHost=; file names are appended to it directly, so the
        /// value must end with its own separator.
        /// </summary>
        private static string URL_BASE = "https://updates.example/"; 

        // constants
        private const string LOCAL_VERSION_FILE = "VERSION";
        private const string ONLINE_PATCH_DIR = "patch";
        private const string ONLINE_VERSION_FILE = "VERSION";
        /// <summary>
        /// 131072 bytes per read in downloadPatch.
        /// </summary>
        private const int BUF_SIZE = 1024 * 128;
        /// <summary>
        /// Maximum of the progress bar; download progress is scaled to the range 0 to 100.
        /// </summary>
        private const int DOWNLOAD_PERCENT_MAX = 100;
        /// <summary>
        /// File name of the downloaded patch in the temp folder; FileMode.Create overwrites any
        /// earlier one.
        /// </summary>
        private const string LOCAL_PATCH_FILENAME = "DalnoVanPatch.exe";
        private const string PATCH_ARGS = "";
        /// <summary>
        /// Relative path; isBBExeRunning resolves it with Path.GetFullPath against the working
        /// directory.
        /// </summary>
        private const string DALNOVAN_EXE = "DalnoVan.exe";
        /// <summary>
        /// Process name without extension, as Process.ProcessName reports it.
        /// </summary>
        private const string DALNOVAN_EXE_PROCESSNAME = "DalnoVan";
        private const string CONTACT_SUPPORT_MSG = "Please visit support.example for more details.";
        private const string STANDARD_FAIL_MSG = "DalnoVan couldn't update to the latest version. ";

        /// <summary>
        /// Marks which process in the relaunch chain this is, set by -relocate or -elevate; it
        /// stays INITIAL when neither flag is given.
        /// </summary>
        private enum Stage
        {
            INITIAL, RELOCATE, ELEVATE
        }

        /// <summary>
        /// Main passes these values to Environment.Exit, and elevateExe casts the elevated child's
        /// exit code back into this type, so every process in the chain shares these numbers.
        /// </summary>
        private enum ExitCode
        {
            NO_UPDATE_NEEDED = 0,
            UPDATE_REQUIRED = 1,
            UPDATE_WAS_SUCCESSFUL = 2,
            UPDATE_FAILED_DOWNLOAD_ERROR = 3,
            UPDATE_PATCH_INSTALL_FAILED = 4,
            UPDATE_OTHER_FAILURE = 5,
            UPDATE_RUNNING_ON_OTHER_PROCESS = 6,
            UPDATE_REQUIRES_ADMIN_FAILURE = 7,
        }

        /// <summary>
        /// Created on the dialog thread by dialogThread; it stays null until startProgressDialog
        /// has run.
        /// </summary>
        private static Dialog dialog = null;
        /// <summary>
        /// Trimmed local VERSION text, set by getLocalVersion and sent as the version query in
        /// downloadPatch.
        /// </summary>
        private static string version;
        private static Stage stage = Stage.INITIAL;
        /// <summary>
        /// Set by the dialog's Load handler on the dialog thread; startProgressDialog polls it.
        /// </summary>
        private static bool dialogLoaded = false;
        /// <summary>
        /// Set by -restart; Main honours it only in the RELOCATE stage.
        /// </summary>
        private static bool startDalnoVanAfterUpdate = false;
        /// <summary>
        /// Comma-separated list taken from -rargs, split later by restartDalnoVan.
        /// </summary>
        private static string startDalnoVanArgs = null;


        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            ExitCode result = update();
            // Only the relocated process restarts the client. The INITIAL process returns right
            // after starting the copy, and an elevated run returns to the relocated one waiting on
            // it, which then restarts DalnoVan whatever the result.
            if (startDalnoVanAfterUpdate && stage == Stage.RELOCATE)
            {
                // Without -rargs the value is null, and null + ",-noupdatecheck" gives
                // ",-noupdatecheck"; restartDalnoVan then drops the empty first segment.
                startDalnoVanArgs += ",-noupdatecheck";
                restartDalnoVan(Directory.GetCurrentDirectory(), startDalnoVanArgs);
            }

            // errorMessage created a tray icon. Close the progress window, then keep pumping
            // messages so the balloon's click or close events can set stopNotifyIcon, waiting at
            // most 15 seconds.
            if (notifyIcon != null)
            {
                if (dialog != null)
                {
                    CloseControl(dialog);
                }
                DateTime now = DateTime.Now;
                while(!stopNotifyIcon && DateTime.Now.Subtract(now).TotalSeconds < 15)
                {
                    Application.DoEvents();
                    Thread.Sleep(1);
                }
                notifyIcon.Visible = false;
            }

            Environment.Exit((int)result);
        }

        private delegate void CloseFormDel(System.Windows.Forms.Form c);
        /// <summary>
        /// The dialog belongs to the thread that called ShowDialog, so a call from another thread
        /// is marshalled through Invoke, where the recursive call takes the Close branch.
        /// </summary>
        private static void CloseControl(System.Windows.Forms.Form c)
        {
            if (c.InvokeRequired)
            {
                c.Invoke(new CloseFormDel(CloseControl), new object[] { c });
            }
            else
            {
                c.Close();
            }
        }

        /// <summary>
        /// Parses the arguments, then acts on the stage. Exceptions not handled inside, including
        /// the one stopRunningDalnoVan throws after 40 seconds, reach the outer catch and give
        /// UPDATE_OTHER_FAILURE with a message.
        /// </summary>
        private static ExitCode update()
        {
            try
            {
                String[] args = Environment.GetCommandLineArgs();

                bool noUpdateCheck = false;
                // Index 0 is the program path; it is skipped here and reused by relocateExe and
                // elevateExe.
                for (int i = 1; i < args.Length; i++)
                {
                    if (args[i].Equals("-c"))
                    {
                        // With -c the run only checks: when the versions differ it returns
                        // UPDATE_REQUIRED instead of updating.
                        noUpdateCheck = true;

                    }
                    else if (args[i].Equals("-restart"))
                    {
                        startDalnoVanAfterUpdate = true;
                    }
                    else if (args[i].Equals("-rargs"))
                    {
                        // -rargs consumes the next argument as its value.
                        startDalnoVanArgs = args[i + 1];
                        i++;
                    }
                    else if (args[i].Equals("-relocate"))
                    {
                        stage = Stage.RELOCATE;
                    }
                    else if (args[i].Equals("-elevate"))
                    {
                        stage = Stage.ELEVATE;
                    }
                    else if (args[i].StartsWith("-updateHost="))
                    {
                        URL_BASE = args[i].Substring(12);
                    }
                    else
                    {
                        // relocateExe and elevateExe forward every argument, so each stage has to
                        // accept every flag the first run was given.
                        errorMessage("Invalid argument: " + args[i]);
                        return ExitCode.UPDATE_OTHER_FAILURE;
                    }
                }

                // Only the first process compares versions; relocated and elevated runs go
                // straight on to updating.
                if (stage == Stage.INITIAL)
                {
                    String onlineVers = null;
                    try
                    {
                        onlineVers = getOnlineVersion();
                    }
                    catch (WebException)
                    {
                        // An unreachable server shows no message; only the exit code reports it.
                        return ExitCode.UPDATE_FAILED_DOWNLOAD_ERROR;
                    }

                    try
                    {
                        getLocalVersion();
                    }
                    catch (Exception)
                    {
                        errorMessage(STANDARD_FAIL_MSG + "Reason: Couldn't read the local version information. " + "\n\n" + CONTACT_SUPPORT_MSG);
                        return ExitCode.UPDATE_OTHER_FAILURE;
                    }

                    // Plain string equality: any difference, newer or older, leads to an update.
                    if (onlineVers.Equals(version))
                    {
                        return ExitCode.NO_UPDATE_NEEDED;
                    }

                    if (noUpdateCheck)
                    {
                        return ExitCode.UPDATE_REQUIRED;
                    }
                }

                if (stage == Stage.INITIAL)
                {
                    // The INITIAL process does not wait for the temp copy it starts.
                    relocateExe(args);
                    return ExitCode.UPDATE_RUNNING_ON_OTHER_PROCESS;
                }
                else if (stage == Stage.RELOCATE)
                {
                    // 0 means already administrator, 1 means elevation is possible, and any other
                    // value means it is not.
                    int result = needToElevate();
                    if (result == 1)
                    {
                        // The relocated process blocks until the elevated copy finishes, then
                        // returns that copy's code.
                        return elevateExe(args);
                    }
                    else if (result == 0)
                    {
                        return doUpdate();
                    }
                    else
                    {
                        return ExitCode.UPDATE_REQUIRES_ADMIN_FAILURE;
                    }
                }
                else
                {
                    return doUpdate();
                }
            }
            catch (Exception e)
            {
                errorMessage(STANDARD_FAIL_MSG + "Reason: " + e.ToString() + ". " + CONTACT_SUPPORT_MSG);
                return ExitCode.UPDATE_OTHER_FAILURE;
            }
        }


        /// <summary>
        /// Runs in the process that installs. It reads the version again because stages after
        /// INITIAL skip the version check, then shows the dialog, stops clients, downloads the
        /// patch to the temp folder and runs it in the install folder.
        /// </summary>
        private static ExitCode doUpdate()
        {
            getLocalVersion();
            startProgressDialog();

            // Must come before the patch runs; it throws if clients are still running after 40
            // seconds.
            stopRunningDalnoVan();

            String patchTmpPath = Path.GetTempPath() + "\\" + LOCAL_PATCH_FILENAME;// default patch exe path to be /tmp dir
            FileStream outFile = new FileStream(patchTmpPath, FileMode.Create, FileAccess.Write);
            UpdateProgressBarDelegate updateProgress = new UpdateProgressBarDelegate(updateProgressBar);
            try
            {
                downloadPatch(outFile, updateProgress);
            }
            catch (WebException)
            {
                errorMessage("A problem occurred downloading the update. DalnoVan will retry automatically next time you restart.");
                return ExitCode.UPDATE_FAILED_DOWNLOAD_ERROR;
            }
            finally
            {
                // Closing in finally releases the file handle, whether the download failed or
                // executePatch is about to start the file.
                outFile.Close();
            }


            String patchDirectory = Directory.GetCurrentDirectory();
            // The patch's working directory is this process's working directory, the same folder
            // VERSION was read from.
            System.Diagnostics.Process p = executePatch(patchTmpPath, patchDirectory);
            List<int> vpatch_ok_codes = new List<int>(VPATCH_OK_CODES);
            // Waits with no timeout.
            p.WaitForExit();
            // Zero or any code in VPATCH_OK_CODES counts as success.
            if (p.ExitCode != 0 && !vpatch_ok_codes.Contains(p.ExitCode))
            {
                errorMessage(STANDARD_FAIL_MSG + "The patch failed with error code " + p.ExitCode + ". " + CONTACT_SUPPORT_MSG);
                return ExitCode.UPDATE_PATCH_INSTALL_FAILED;
            }

            return ExitCode.UPDATE_WAS_SUCCESSFUL;
        }

        /// <summary>
        /// Starts the downloaded patch directly with PATCH_ARGS and returns the Process, so the
        /// caller can wait on it and read its exit code.
        /// </summary>
        private static System.Diagnostics.Process executePatch(String patchFile, String patchDirectory)
        {
            ProcessStartInfo pstartinfo = new ProcessStartInfo();
            pstartinfo.FileName = patchFile;
            pstartinfo.Arguments = PATCH_ARGS;
            pstartinfo.WorkingDirectory = patchDirectory;
            pstartinfo.UseShellExecute = false;
            return System.Diagnostics.Process.Start(pstartinfo);

        }

        /// <summary>
        /// Streams the patch at URL_BASE plus "patch" into outFile, reporting percent progress
        /// through del on the dialog thread when the size is known.
        /// </summary>
        private static void downloadPatch(FileStream outFile, UpdateProgressBarDelegate del)
        {

            string patchURL = URL_BASE + ONLINE_PATCH_DIR;

            // Only non-file bases get the version query.
            if (!URL_BASE.StartsWith("file:///"))
            {
                patchURL = patchURL + "?version=" + version;
            }

            using (WebClient webClient = new WebClient())
            using (Stream stream = webClient.OpenRead(patchURL))
            {
                string length = webClient.ResponseHeaders.Get("Content-Length");
                // A missing Content-Length gives -1, and then the bar never advances.
                long fileSize = (length != null) ? long.Parse(length) : -1;
                byte[] buffer = new byte[BUF_SIZE];

                int bytes;
                long totalRead = 0;
                while ((bytes = stream.Read(buffer, 0, BUF_SIZE)) != 0)
                {
                    outFile.Write(buffer, 0, bytes);
                    totalRead += bytes;
                    if (fileSize != -1)
                    {
                        // Multiplying before dividing keeps precision: 500000 bytes read of
                        // 2000000 gives 50000000 / 2000000 = 25.
                        int percentComplete = (int)(totalRead * DOWNLOAD_PERCENT_MAX / fileSize);
                        // Invoke runs updateProgressBar on the dialog thread and blocks until it
                        // has run; startProgressDialog has already made sure dialog exists.
                        dialog.Invoke(del, percentComplete);
                    }
                }
            }
        }

        /// <summary>
        /// ShowDialog blocks, so the dialog gets its own thread, and the caller spins until Load
        /// has fired so that later Invoke calls find the window created.
        /// </summary>
        private static void startProgressDialog()
        {
            new Thread(new ThreadStart(dialogThread)).Start();

            while (!dialogLoaded)
            {
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Copies this executable into the temp folder and starts the copy with the same arguments
        /// plus -relocate.
        /// </summary>
        private static void relocateExe(String[] args)
        {
            String tempDir = Path.GetTempPath();
            // Keeps the same file name; the true argument to File.Copy overwrites an earlier copy.
            String destination = tempDir + "\\" + Path.GetFileName(args[0]);
            File.Copy(args[0], destination, true);

            ProcessStartInfo pstartinfo = new ProcessStartInfo();
            pstartinfo.FileName = destination;

            StringBuilder argBuilder = new StringBuilder();

            for (int i = 1; i < args.Length; i++)
            {
                // Each forwarded argument is wrapped in quotes so values containing spaces stay
                // whole.
                argBuilder.Append("\"" + args[i] + "\" ");
            }

            argBuilder.Append(" -relocate ");

            pstartinfo.UseShellExecute = false;
            pstartinfo.Arguments = argBuilder.ToString();        
            // Keeping the working directory lets the copy find VERSION and DalnoVan.exe in the
            // install folder.
            pstartinfo.WorkingDirectory = Directory.GetCurrentDirectory();

            Process.Start(pstartinfo);
        }

        /// <summary>
        /// Relaunches this executable with -elevate through the shell's runas verb and returns the
        /// elevated run's exit code.
        /// </summary>
        private static ExitCode elevateExe(String[] args)
        {
            ProcessStartInfo pstartinfo = new ProcessStartInfo();
            pstartinfo.FileName = args[0];

            StringBuilder argBuilder = new StringBuilder();

            for (int i = 1; i < args.Length; i++)
            {
                argBuilder.Append("\"" + args[i] + "\" ");
            }

            argBuilder.Append(" -elevate ");

            // The runas verb works only through the shell, so UseShellExecute must be true here.
            pstartinfo.UseShellExecute = true;
            pstartinfo.Verb = "runas";
            pstartinfo.Arguments = argBuilder.ToString();
            pstartinfo.WorkingDirectory = Directory.GetCurrentDirectory();

            System.Diagnostics.Process p = null;
            try
            {
                p = System.Diagnostics.Process.Start(pstartinfo);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                if (ex.NativeErrorCode == 740 || ex.NativeErrorCode == 1223) // #define ERROR_ELEVATION_REQUIRED	740, #define ERROR_CANCELLED 1223
                {
                    // A refused or declined elevation is reported as needing admin; other Win32
                    // errors reach update's outer catch.
                    return ExitCode.UPDATE_REQUIRES_ADMIN_FAILURE;
                }
                throw;
            }
            p.WaitForExit();
            // The child's exit code is cast straight back into ExitCode.
            return (ExitCode)p.ExitCode;
        }

        /// <summary>
        /// Returns 0 when the user is an administrator. On an OS whose major version is below 6 it
        /// shows an error and returns 2; otherwise it returns 1.
        /// </summary>
        private static int needToElevate()
        {
            if (IsAnAdministrator())
            {
                return 0;
            }

            OperatingSystem osInfo = Environment.OSVersion;
            if (osInfo.Version.Major < 6) // Vista or newer needs elevation for Program Files
            {
                errorMessage(STANDARD_FAIL_MSG + "The local user doesn't have administrative rights. " + CONTACT_SUPPORT_MSG);
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// Reads VERSION from the working directory. A missing file throws: update reports that as
        /// unreadable local version information, and from doUpdate it reaches the outer catch.
        /// </summary>
        private static void getLocalVersion()
        {
            // read local version
            using (StreamReader localFileReader = new StreamReader(".\\" + LOCAL_VERSION_FILE))
            {
                version = localFileReader.ReadToEnd().Trim();
            }
        }
        
        /// <summary>
        /// Downloads the online VERSION file and decodes it as UTF-8; a WebException propagates to
        /// update.
        /// </summary>
        private static String getOnlineVersion()
        {
            // get the version number
            WebClient webClient = new WebClient();
            byte[] response = webClient.DownloadData(URL_BASE + ONLINE_VERSION_FILE);
            return Encoding.UTF8.GetString(response).Trim();
        }

        /// <summary>
        /// Set by errorMessage; Main waits for the balloon only when this is non-null.
        /// </summary>
        private static NotifyIcon notifyIcon = null;
        private static bool stopNotifyIcon = false;

        private static void errorMessage(String s)
        {
            try
            {
                notifyIcon = new NotifyIcon();
                // The icon comes from DalnoVan.exe in the working directory; if that or any later
                // step throws, a modal MessageBox shows the text instead.
                notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(DALNOVAN_EXE);
                notifyIcon.Visible = true;
                notifyIcon.BalloonTipClicked += new EventHandler(notifyIcon_BalloonTipClicked);
                notifyIcon.BalloonTipClosed += new EventHandler(notifyIcon_BalloonTipClosed);
                notifyIcon.BalloonTipText = s;
                notifyIcon.BalloonTipTitle = "DalnoVan update failed";
                notifyIcon.ShowBalloonTip(15000);
            }
            catch (Exception)
            {
                MessageBox.Show(s, "DalnoVan update failed");
            }

            try
            {
                String logDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\DalnoVan\\Logs";
                Directory.CreateDirectory(logDir);
                // The message is appended to updatelog.txt under local application data; any
                // logging error is ignored.
                File.AppendAllText(logDir + "\\updatelog.txt", s);
            }
            catch (Exception)
            {
            }
        }

        private static void notifyIcon_BalloonTipClosed(object sender, EventArgs e)
        {
            // Either closing or clicking the balloon ends Main's wait loop.
            stopNotifyIcon = true;
        }

        private static void notifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            stopNotifyIcon = true;
        }

        /// <summary>
        /// Body of the dialog thread: ShowDialog runs this thread's message loop until CloseControl
        /// closes the form.
        /// </summary>
        public static void dialogThread()
        {
            dialog = new Dialog();
            dialog.progressBar.Minimum = 0;
            dialog.progressBar.Maximum = DOWNLOAD_PERCENT_MAX;
            dialog.Load += new EventHandler(dialog_Load);
            dialog.ShowDialog();
        }

        private delegate void UpdateProgressBarDelegate(int percent);

        /// <summary>
        /// Runs on the dialog thread through Invoke.
        /// </summary>
        private static void updateProgressBar(int percent)
        {
            dialog.progressBar.Value = percent;
        }

        private static void dialog_Load(object sender, System.EventArgs e)
        {
            dialogLoaded = true;
        }

        /// <summary>
        /// Starts DalnoVan.exe in patchDirectory, quoting each non-empty comma-separated part of
        /// args; for example "-a,,-b" becomes "\"-a\" \"-b\" ".
        /// </summary>
        private static void restartDalnoVan(String patchDirectory, String args)
        {
            ProcessStartInfo pstartinfo = new ProcessStartInfo();
            pstartinfo.FileName = DALNOVAN_EXE;
            pstartinfo.WorkingDirectory = patchDirectory;

            if(args != null)
            {
                string[] argSplit = args.Split(',');
                StringBuilder argSB = new StringBuilder();

                foreach(string arg in argSplit)
                {
                    if(arg.Length > 0)
                    {
                        argSB.Append("\"" + arg + "\" ");
                    }
                }

                pstartinfo.Arguments = argSB.ToString();
            }

            pstartinfo.UseShellExecute = false;
            Process.Start(pstartinfo);
        }


        /// <summary>
        /// True when the current Windows identity is in the built-in Administrators role.
        /// </summary>
        private static bool IsAnAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Looks for a running DalnoVan client from this install and, when kill is true, kills the
        /// first one found.
        /// </summary>
        private static bool isBBExeRunning(bool kill)
        {
            string exeFullName = Path.GetFullPath(DALNOVAN_EXE);

            foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcesses())
            {
                // A process that has ended since GetProcesses has no name to read: it isn't the client
                try
                {
                    bool monoProgram = exeFullName.Equals(monoProgramPath(p), StringComparison.InvariantCultureIgnoreCase);
                    // A match needs the process name DalnoVan and a main module at DalnoVan.exe's
                    // full path, or else a Mono process running that path.
                    if ((p.ProcessName == DALNOVAN_EXE_PROCESSNAME || monoProgram) && !p.HasExited)
                    {
                        System.Diagnostics.ProcessModule mainModule = p.MainModule;
                        if (mainModule.FileName.Equals(exeFullName, StringComparison.InvariantCultureIgnoreCase) || monoProgram)
                        {
                            // Only the first match is handled per call; stopRunningDalnoVan calls
                            // again on each pass.
                            if (kill) p.Kill();
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        // Under Mono a program's process is named and moduled after the runtime; the program is
        // the runtime's first argument, relative to the folder the process started in.
        private static string monoProgramPath(System.Diagnostics.Process p)
        {
            try
            {
                string proc = "/proc/" + p.Id;
                // cmdline holds NUL-separated arguments, so index 1 is the first argument after
                // the runtime.
                string[] cmdline = File.ReadAllText(proc + "/cmdline").Split('\0');
                byte[] cwd = new byte[4096];
                // readlink does not add a terminating NUL, so only length bytes are decoded below.
                int length = readlink(proc + "/cwd", cwd, cwd.Length);
                if (cmdline.Length < 2 || length < 0)
                {
                    return null;
                }
                // Path.Combine keeps cmdline[1] unchanged when it is already absolute.
                return Path.GetFullPath(Path.Combine(Encoding.UTF8.GetString(cwd, 0, length), cmdline[1]));
            }
            catch (Exception)
            {
                // Any failure, such as there being no /proc, gives null, which never equals the
                // full path.
                return null;
            }
        }

        /// <summary>
        /// Polls every 10 ms. On the first sighting of a client it starts DalnoVan.exe -exit once,
        /// after 20 seconds it kills matching processes on each pass, and after 40 seconds it
        /// throws.
        /// </summary>
        private static void stopRunningDalnoVan()
        {
            bool launchedCloseProcess = false;
            DateTime startTime = DateTime.Now;
            while (true)
            {
                if (isBBExeRunning(false))
                {
                    if (!launchedCloseProcess)
                    {
                        ProcessStartInfo pstartinfo = new ProcessStartInfo();
                        pstartinfo.FileName = DALNOVAN_EXE;
                        pstartinfo.WorkingDirectory = Directory.GetCurrentDirectory();
                        pstartinfo.Arguments = "-exit";
                        pstartinfo.UseShellExecute = false;
                        Process.Start(pstartinfo);
                        launchedCloseProcess = true;
                    }
                }
                else
                {
                    break;
                }

                if (DateTime.Now.Subtract(startTime).TotalSeconds > 20)
                {
                    // Kills one match per pass until none are left.
                    isBBExeRunning(true);
                }

                if (DateTime.Now.Subtract(startTime).TotalSeconds > 40)
                {
                    throw new System.Exception("Failed to stop other running DalnoVan processes");
                }
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
