#region Using Directives
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
#endregion

namespace Belrilin.HealthCoach.Client
{
    public partial class ucMissingDriverInfo : UserControl
    {
        #region Class Members
        /// <summary>
        /// Object of DriverInformation holding the driver details
        /// and the values displayed on this page.
        /// </summary>
        public DriverInformation driverInfo = new DriverInformation();
        #endregion

        #region Constructor, Events
        /// <summary>
        /// Constructors
        /// </summary>
        public ucMissingDriverInfo()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucMissingDriverInfo_Loaded);
        }

        /// <summary>
        /// When the "Loaded" event of this control is triggered,
        /// display the default installation status.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ucMissingDriverInfo_Loaded(object sender, RoutedEventArgs e)
        {
            //if driver is not installed then display default status
            txtblkInstallationStatus.Text = Application.Current.Resources["MissingDriverInfo_DriverStatus_NotInstalled"].ToString();
        }

        /// <summary>
        /// This method will install driver, if found
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            txtblkInstallationStatus.Text = Application.Current.Resources["MissingDriverInfo_DriverStatus_Installing"].ToString();
            InstallDriver();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Method Name : SetControlsAndTheirValues()
        /// This method is used set controls & their properties at page load.
        /// </summary>
        public void SetControlsAndTheirValues()
        {
            string devName = string.Empty;
            foreach (string device in driverInfo.DeviceName)
            {
                // A separator is added only once a name is already present, so three devices read
                // "A, B, C" with no trailing comma.
                if (!string.IsNullOrEmpty(devName))
                    devName += ", ";

                // Each entry in DeviceName is a resource key, not display text; a key with no
                // resource makes ToString throw.
                devName += Application.Current.Resources[device].ToString();
            }
            txtblkDeviceName.Text = devName;
        }

        /// <summary>
        /// This method will install driver, if found
        /// </summary>
        private void InstallDriver()
        {
            if (File.Exists(driverInfo.DriverPath))
            {
                App.ShowHideBusyIndicator(true);
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = driverInfo.DriverPath;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.CreateNoWindow = true;
                // The "runas" verb asks Windows to elevate the installer, which needs
                // UseShellExecute left at its default of true; the user can refuse the prompt,
                // which makes Start throw.
                startInfo.Verb = "runas";
                Int32 returnCode;
                try
                {
                    using (Process process = Process.Start(startInfo))
                    {
                        // This wait runs on the UI thread, so the screen does not respond until
                        // the installer exits.
                        process.WaitForExit();
                        returnCode = process.ExitCode;
                    }
                }
                catch (Exception)
                {
                }
                // The busy indicator is hidden after the try block so it is cleared even when
                // starting the installer throws.
                App.ShowHideBusyIndicator(false);

                // Success is judged by checking for the driver after the run, not by the
                // installer's exit code, so a refused prompt or a failed start still ends here and
                // reports failure.
                bool isDevInstalled = HelperMethods.CheckIfDeviceDriversInstalled(driverInfo.DriverName);
                if (isDevInstalled)
                {
                    txtblkInstallationStatus.Text = Application.Current.Resources["MissingDriverInfo_DriverStatus_Installed"].ToString();
                    App.ShowOkMsg(Application.Current.Resources["MissingDriverInfo_DriverStatus_InstallationSuccessMessage"].ToString());
                }
                else
                {
                    txtblkInstallationStatus.Text = Application.Current.Resources["MissingDriverInfo_DriverStatus_InstallationFailed"].ToString();
                    // The "[val1]" placeholder in the resource text is replaced with a line break.
                    App.ShowErrorMsg(Application.Current.Resources["MissingDriverInfo_DriverStatus_InstallationFailedMessage"].ToString().Replace("[val1]", Environment.NewLine), "");
                }
            }
            else
            {
                // A missing installer file leaves the status at "not installed" and only warns the
                // user.
                txtblkInstallationStatus.Text = Application.Current.Resources["MissingDriverInfo_DriverStatus_NotInstalled"].ToString();
                App.ShowWarningMsg(Application.Current.Resources["MissingDriverInfo_NoDriverFound"].ToString());
            }
        }
        #endregion
    }
}
