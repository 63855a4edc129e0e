/*
 * Password confirmation dialog: the caller sets userName and password before showing it, and reads
 * validPassword after it closes.
 */
using System.Windows;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;


namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ChUserCredentials.xaml
    /// </summary>
    public partial class chUserCredentials : Window
    {
        #region Public Variables

        public string userName;
        public string password;
        public bool validPassword = false;

        #endregion

        public chUserCredentials()
        {
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();            
            this.Loaded+=new RoutedEventHandler(chUserCredentials_Loaded);
        }

        private void chUserCredentials_Loaded(object sender, RoutedEventArgs e)
        {
            // userName is appended to the title when the window loads, so it must be set before
            // the dialog is shown.
            this.Title = Title + " " + userName;
            txtPassword.Focus();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtPassword.Password))
                App.ShowWarningMsg(Application.Current.Resources["User_TT_EmptyPassword"].ToString());
            else
            {
                // Plain, case-sensitive comparison with the password supplied by the caller.
                if (txtPassword.Password == password)
                {
                    validPassword = true;
                    // Closes the dialog with DialogResult false even on success, so callers must
                    // check validPassword and not the dialog result.
                    this.DialogResult = false;
                }
                else
                    App.ShowWarningMsg(Application.Current.Resources["User_TT_WrongPassword"].ToString());
            }

        }         
    }
}
