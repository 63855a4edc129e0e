/*
 * Shows one row per missing driver in a grid while routing the application's shared busy indicator
 * to this window. Loaded points App.busyIndicator at this window's indicator and Closing points it
 * back at the main window's, so other code that shows progress through App.busyIndicator uses this
 * window while it is open. Callers fill missingDrivers and then call FillData to build the rows.
 */
#pragma warning disable 1591

namespace Belrilin.HealthCoach.Client {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Belrilin.HealthCoach.Core;
    using System.Collections.Generic;
    using Belrilin.HealthCoach.Core.Entity;
    using Telerik.Windows.Controls;
    using Belrilin.HealthCoach.Service;
    using Telerik.Windows.Documents.FormatProviders.Pdf;
    using Telerik.Windows.Documents.Model;
    
    
    /// <summary>
    /// chInstallMissingDrivers
    /// </summary>
    public partial class chInstallMissingDrivers : System.Windows.Window {
        /// <summary>
        /// missingDrivers
        /// </summary>
        public List<DriverInformation> missingDrivers = new List<DriverInformation>();

        /// <summary>
        /// Initializes a new instance of the chInstallMissingDrivers class.
        /// </summary>
        public chInstallMissingDrivers() {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.Loaded += new RoutedEventHandler(this.chInstallMissingDrivers_Loaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.chInstallMissingDrivers_Closing);
        }

        /// <summary>
        /// Loaded event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void chInstallMissingDrivers_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared indicator is swapped only once the window has loaded, so progress shown
            // before that still goes to the previously assigned indicator.
            App.busyIndicator = this.driverInstallerBusyIndicator;
        }

        /// <summary>
        /// Closing event handler.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">CancelEventArgs</param>
        private void chInstallMissingDrivers_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.busyIndicator = App.mainWindow.busyIndicator;
        }

        /// <summary>
        /// Fill Driver Install Details. 
        /// </summary>
        public void FillData()
        {
            // missingDrivers must be filled before this is called; nothing is cleared first, so a
            // second call appends another set of rows below the first.
            int rowCounter = 0;
            foreach (var driverInfo in this.missingDrivers)
            {
                RowDefinition currentRowDefinition = new RowDefinition();
                // A default GridLength is Auto, so each row takes the height of its driver
                // control.
                currentRowDefinition.Height = new GridLength();
                this.gdmissingDriversDetails.RowDefinitions.Add(currentRowDefinition);

                var ucMissingDriverInfo = new ucMissingDriverInfo();
                ucMissingDriverInfo.driverInfo = driverInfo;
                // driverInfo is assigned before SetControlsAndTheirValues is called, and each
                // control is placed in its own row of column 0.
                ucMissingDriverInfo.SetControlsAndTheirValues();
                Grid.SetRow(ucMissingDriverInfo, rowCounter);
                Grid.SetColumn(ucMissingDriverInfo, 0);
                this.gdmissingDriversDetails.Children.Add(ucMissingDriverInfo);
                rowCounter++;
            }
        }
    }
}
