using Belrilin.HealthCoach.Core.Entity;
using System.Windows;
using System.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    public partial class chHealthvaultRegionSelect : Window
    {
        #region Constructors

        public chHealthvaultRegionSelect()
        {
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Occurs when btnCancel is Clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Contains state information and event data associated with a routed event.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // isSaved is explicitly cleared on Cancel so a reused instance does not keep an
            // earlier save.
            isSaved = false;
            this.DialogResult = false;
        }

        /// <summary>
        /// Occurs when btnSave is Clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Contains state information and event data associated with a routed event.</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            isSaved = true;
            // Both buttons close with DialogResult false, so callers must test isSaved to tell
            // Save from Cancel.
            this.DialogResult = false;
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// Stays false when the window is closed any other way than Save.
        /// </summary>
        public bool isSaved;
        public HVOnlineStorage hvOnlineStorage = new HVOnlineStorage();

        #endregion Fields
    }
}
