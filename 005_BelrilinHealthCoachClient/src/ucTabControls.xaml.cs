using Belrilin.HealthCoach.Client.HelperClasses;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belrilin.HealthCoach.Core;
namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucTabControls.xaml
    /// </summary>
    public partial class ucTabControls : UserControl
    {
        /// Current tab number
        public int currentTab = 0;

        /// <summary>
        /// This method initializes this class
        /// </summary>
        public ucTabControls()
        {
            InitializeComponent();

            /// Set the events
            Loaded += new RoutedEventHandler(ucTabControls_Loaded);
        }

        /// <summary>
        /// This method is called when the control is loaded
        /// </summary>
        void ucTabControls_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Registers this control in App so other code can reach the tab panel.
                if (sender != null) 
                    App.tabControl = sender as ucTabControls;
                
                /// Hide the Date Range
                App.ShowHideDateRange(false);

                // Medication data for the currently selected patient is loaded every time the
                // control is loaded.
                HelperClass currentMed = new HelperClass();
                currentMed.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);

                ShowBPDeviceDefaultImage();
            }
            catch (Exception ex)
            {
                // Any failure during loading is passed to the common error handler rather than
                // thrown to WPF.
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// This method is called when select is changed
        /// </summary>
        private void tbMainControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged bubbles, so selection changes from nested selectors (grids,
                // combo boxes) inside a tab also reach this handler; only the tab control's own
                // event switches views.
                if (e.OriginalSource == tbMainControl)
                {
                    // SelectedIndex is -1 when no tab is selected, so there is nothing to load.
                    if (tbMainControl.SelectedIndex >= 0)
                    {
                        /// Store the user selected tab value to temporary memory.
                        GeneralDeclaration.currentSelectedTabIndex = tbMainControl.SelectedIndex;

                        // WPF raises SelectionChanged before the selected tab's page is loaded and
                        // has registered itself in App, so the page is loaded from tabPage_Loaded.
                        ((tbMainControl.SelectedItem as TabItem).Content as FrameworkElement).Loaded += new RoutedEventHandler(tabPage_Loaded);
                    }
                }
                else
                {
                    // A bubbled selection event from a child control clears the grid
                    // selection-change flag instead of reloading a view.
                    GeneralDeclaration.isGridSelectionChange = false;
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Runs once, on the Loaded of the page that was selected, after the page's own Loaded
        /// handler (added first, in its constructor) has registered it in App.
        /// </summary>
        private void tabPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as FrameworkElement).Loaded -= tabPage_Loaded;
                LoadUserControl(GeneralDeclaration.currentSelectedTabIndex);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Tab indexes 0 to 3 match the order of the TabItems in XAML; reordering the tabs requires
        /// changing these checks, and views not yet created in App are skipped.
        /// </summary>
        public void LoadUserControl(int currentTab, bool loadGraph = false)
        {
            /// Show the Device Default image
            ShowBPDeviceDefaultImage();

            /// Check if index is 0 - For BPPulse.
            if (currentTab == 0 && App.BPPulse != null)
            {
                // The BP/Pulse page loads its graph itself each time it is shown
                // (ucBPPulse_Loaded), so the selection handler does not pass loadGraph; callers
                // that reload the graph already shown pass it.
                if(loadGraph)
                    App.BPPulse.DoPageLoad();
            }
            /// Check if index is 1 - For BPPulse Distributed.
            else if (currentTab == 1 && App.distributedAnalysis != null)
            {
                App.distributedAnalysis.DoPageLoad();
            }
            /// Check if index is 2 - For Data Analysis. 
            else if (currentTab == 2 && App.dataAnalysis != null)
            {
                App.dataAnalysis.DoPageLoad();

            }
            /// Check if index is 3 - For Data. 
            else if (currentTab == 3 && App.data != null)
            {
                App.data.DoPageLoad();
            }
        }

        /// <summary>
        /// This method shows the medium image of the selected device.
        /// </summary>
        private void ShowBPDeviceDefaultImage()
        {
            if (App.ucHeader != null)
            {
                if (App.ucHeader.cmbUserDevices.SelectedItem != null)
                {
                    // Derives the medium image path from the thumbnail path, for example
                    // "X_Thumbnail.png" becomes "X_Medium.png"; a path without "Thumbnail.png" is
                    // used unchanged.
                    string bmpImage = (App.ucHeader.cmbUserDevices.SelectedItem as Core.Entity.DeviceClasses).Image.Replace("Thumbnail.png", "Medium.png");
                    imgDefaultDevice.Source = (ImageSource)App.GetBitmapImage(bmpImage, UriKind.Relative);
                }
            }
        }
    }
}
