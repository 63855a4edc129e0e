using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for MessageBoxTest.xaml
    /// </summary>
    public partial class MessageBoxTest : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MessageBoxTest()
        {
            InitializeComponent();
            // Title and focus are set on Loaded because Focus has no effect on a button that is
            // not yet loaded.
            this.Loaded += new RoutedEventHandler(MessageBoxTest_Loaded);
        }
        /// <summary>
        /// Loaded event of Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MessageBoxTest_Loaded(object sender, RoutedEventArgs e)
        {
            //reset title
            this.Title = GeneralDeclaration.applicationTitle;
            this.btnYes.Focus();
        }
        /// <summary>
        /// Event on No button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and becomes the value ShowDialog returns; it
            // throws if the window was not shown with ShowDialog.
            this.DialogResult = false;
        }
        /// <summary>
        /// Event on Yes button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
