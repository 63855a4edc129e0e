/*
 * Tries to install a driver from an inf file bundled in a folder beside the executable for one
 * hardware ID, and reports the outcome. Main calls the Newdev.dll export once and prints a restart
 * notice if one is needed. On failure it maps the Win32 error code to a message and passes it to
 * ApplicationErrorLog. ApplicationErrorLog and CheckForLogDirectory each choose the same log
 * folder before anything is written.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

namespace UpdatePL2303Driver
{
    class Program
    {
        /// <summary>
        /// Compared with Marshal.GetLastWin32Error in Main. The two Int32 values need unchecked
        /// casts because their high bit is set, so they only fit in an int as negative numbers.
        /// </summary>
        private const uint ERROR_FILE_NOT_FOUND = 0x2;
        private const uint ERROR_ACCESS_DENIED = 0x5;
        private const Int32 ERROR_NO_SUCH_DEVINST = unchecked((int)0xE000020B);
        private const Int32 ERROR_IN_WOW64 = unchecked((int)0xE0000235);
        private const uint ERROR_INVALID_FLAGS = 0x3EC;
        private const uint ERROR_INVALID_DATA = 0xD;
        private const uint ERROR_NO_MORE_ITEMS = 0x103;
        private const uint ERROR_ELEMENT_NOT_FOUND = 0x490;

        /// <summary>
        /// SetLastError = true makes the runtime keep the native error code so GetLastWin32Error
        /// can read it after a false return. CharSet.Ansi and LPStr marshal both strings as ANSI.
        /// </summary>
        [DllImport("Newdev.dll",CharSet = CharSet.Ansi, SetLastError = true)]
        static extern bool UpdateDriverForPlugAndPlayDevices(
            [In]IntPtr hwndParent, 
            [In, MarshalAs(UnmanagedType.LPStr)] string HardwareId, 
            [In, MarshalAs(UnmanagedType.LPStr)] string FullInfPath, 
            uint InstallFlags, 
            [Optional] out bool NeedReboot);
  
        static void Main(string[] args)
        {
            bool needReboot;

            // The path is built from the executable's folder, so the inf file must ship in that
            // subfolder. For a StartupPath of C:\App, the path becomes C:\App plus the package
            // folder and the file name.
            string DriverUpdatePath = Application.StartupPath + "\\PL2303 Package\\ser2pl.inf";

            // No parent window is given, and the flag value 1 is passed as is. needReboot is
            // tested afterwards whatever the return value.
            bool updated = UpdateDriverForPlugAndPlayDevices(IntPtr.Zero, "USB\\VID_067B&PID_2303", DriverUpdatePath, 1, out needReboot);
                        
            if (needReboot)
                Console.WriteLine("Your computer needs to be restarted.");

            if (updated)
                Console.WriteLine("Driver updated successfully.");
            else
            {
                // Each matching code writes one log entry. Any code not listed produces no console
                // output and no log entry.
                int err = Marshal.GetLastWin32Error();
                if (err == ERROR_FILE_NOT_FOUND)
                {
                    ApplicationErrorLog("The path that was specified for FullInfPath does not exist.");
                }
                if (err == ERROR_ACCESS_DENIED)
                {
                    ApplicationErrorLog("The caller does not have Administrator privileges.");
                }
                if (err == ERROR_IN_WOW64)
                {
                    ApplicationErrorLog("The calling application is a 32-bit application that is attempting to execute in a 64-bit environment.");
                }
                if (err == ERROR_NO_SUCH_DEVINST)
                {
                    ApplicationErrorLog("The value specified for HardwareId does not match any device on the system.");
                }
                if (err == ERROR_INVALID_FLAGS)
                {
                    ApplicationErrorLog("The value specified for Flags is not equal to zero or ROLLBACK_FLAG_NO_UI.");
                }
                if (err == ERROR_NO_MORE_ITEMS)
                {
                    ApplicationErrorLog("A backup driver is not set for the device.");
                }
            }
        }
     
        /// <summary>
        /// Logs to a folder under the startup path when a database file exists there, otherwise
        /// under the user's local application data. CheckForLogDirectory runs first because
        /// File.AppendAllText does not create missing directories. Each entry takes six separate
        /// appends, each opening and closing the file.
        /// </summary>
        static public void ApplicationErrorLog(string errorLog)
        {
            string logpath;

            if (System.IO.File.Exists(Application.StartupPath + "\\Database\\Belrilin.mdb"))
            {
                logpath = Application.StartupPath + @"\Logs\ApplicationErrorLog.txt";
            }
            else
            {
                DirectoryInfo CurrentUsrDirInfo = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                logpath = CurrentUsrDirInfo.FullName + @"\HealthCoach\Logs\ApplicationErrorLog.txt";
            }

            CheckForLogDirectory();

            File.AppendAllText(logpath, "=======================================================================================" + Environment.NewLine);
            File.AppendAllText(logpath, "Rollback PL-2303 Driver : ");
            File.AppendAllText(logpath, Environment.NewLine);
            // The fixed en-US culture keeps the separators the same whatever the user's locale.
            // The result is day/month/year, then hours:minutes:seconds, then a colon before the
            // milliseconds.
            File.AppendAllText(logpath, (DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff", new System.Globalization.CultureInfo("en-US"))) + " : " + errorLog);
            File.AppendAllText(logpath, Environment.NewLine);
            File.AppendAllText(logpath, "=======================================================================================" + Environment.NewLine);
        }

        /// <summary>
        /// Repeats ApplicationErrorLog's folder choice. Both must stay in step, or the folder
        /// created differs from the one written to. Directory.CreateDirectory also creates any
        /// missing parent folders.
        /// </summary>
        static public void CheckForLogDirectory()
        {
            string logpath;
            if (System.IO.File.Exists(Application.StartupPath + "\\Database\\Belrilin.mdb"))
            {
                logpath = Application.StartupPath + @"\Logs\";
            }
            else
            {
                DirectoryInfo CurrentUsrDirInfo = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                logpath = CurrentUsrDirInfo.FullName + @"\HealthCoach\Logs\";
            }

            if (!(Directory.Exists(logpath)))
                Directory.CreateDirectory(logpath);
        }
    }
}
