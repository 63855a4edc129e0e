/*
 * When it loads, this window decides what the main navigation area shows, based on how many
 * patients exist. With none, it opens the profile tab control. With exactly one, it selects that
 * patient and opens the home page. With several, it builds a two-column grid of clickable tiles.
 * Clicking a tile loads that patient by id, asks for the password through chUserCredentials if one
 * is stored, records the patient in GeneralDeclaration and sets DialogResult. On closing, the home
 * page is shown unless the profile page was opened during loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using System.Windows.Controls.Primitives;
using System.Collections;
using Belrilin.HealthCoach.Core.Enums;


namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chSelectUser.xaml
    /// </summary>
    public partial class chSelectUser : Window
    {
        /// <summary>
        /// Created in the Loaded handler and created again on each tile click.
        /// </summary>
        private PatientService patientService;
        /// <summary>
        /// Set only when no patients exist, so the closing handler leaves the profile page in place
        /// instead of replacing it with the home page.
        /// </summary>
        private bool profilePageOpened;
        public chSelectUser()
        {
            InitializeComponent(); 
          
            this.Loaded += new RoutedEventHandler(chSelectUser_Loaded);
            // HANDLE WINDOW CLOSING EVENT TO LEAVE W/O SELECTING A USER
            Closing += new System.ComponentModel.CancelEventHandler(chSelectUser_Closing);
            Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// Default funtion called when the Selct user form is closing
        /// </summary>
        /// <param name="sender">Object Reference</param>
        /// <param name="e">Evennt Args</param>
        private void chSelectUser_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without this early return, closing the window would immediately swap the freshly
            // opened profile control for the home page.
            if (profilePageOpened)
                return;
            // Every other close, whether after picking a tile, after auto-selecting a single
            // patient or without choosing, ends on the home page.
            ucHomePage ucHome = new ucHomePage();
            NavigateToPage(ucHome);
        }

        /// <summary>
        /// Event handler for Select User window loaded event
        /// </summary>
        /// <param name="sender">Object as window</param>
        /// <param name="e">Window event Args</param>
        private void chSelectUser_Loaded(object sender, RoutedEventArgs e)
        {
            patientService = new PatientService();
            List<Patient> lstPatient = patientService.SelectPatientFullName();

            // A null or empty result sends the user to profile creation, since there is nobody to
            // select.
            if (lstPatient == null || lstPatient.Count == 0)
            {
                ucUserProfileTabControl ucProfile = new ucUserProfileTabControl();
                NavigateToPage(ucProfile);
                profilePageOpened = true;
            }
            else if (lstPatient.Count == 1)
            {

                // With a single patient, the id is stored directly, with no tile or password
                // prompt.
                GeneralDeclaration.currentSelectedPatientId = lstPatient.ElementAt(0).PatientID;
                ucHomePage ucHome = new ucHomePage();
                NavigateToPage(ucHome);
            }
            else
            {
                //Dynamic Row allocation
                int row = 0;
                int col = 0;
                // Only the tile elements are removed here; row definitions are appended below, one
                // per patient.
                userGrid.Children.Clear();
                foreach (var patient in lstPatient)
                {
                    //Add new Row Definition
                   
                    RowDefinition rowDef = new RowDefinition();

                    userGrid.RowDefinitions.Add(rowDef);

                    rowDef.Height = new GridLength(47.0);

                    //Display Name Text
                    TextBlock textBlock = new TextBlock();
                    textBlock.Margin = new System.Windows.Thickness(3, 0, 0, 0);
                    // Names over 35 characters are cut to 35 and get "..", so a 40-character name
                    // shows its first 35 characters followed by "..".
                    textBlock.Text = patient.FullName.Length > 35 ? patient.FullName.Substring(0, 35) + ".." : patient.FullName;
                    textBlock.Style = Application.Current.Resources["TextNormal"] as Style;

                    //img Arrow for Name
                    Image lmgselect1 = new Image();

                    BitmapImage lmbitimgselct1 = new BitmapImage();
                    lmbitimgselct1.BeginInit();
                    lmbitimgselct1.UriSource = new Uri("/Images/icon_arrow.png", UriKind.Relative);

                    lmbitimgselct1.EndInit();
                    lmgselect1.Margin = new Thickness(8, 0, 3, 0);
                    lmgselect1.Source = lmbitimgselct1;
                    lmgselect1.Height = 15;
                    lmgselect1.Width = 15;
                    lmgselect1.VerticalAlignment = VerticalAlignment.Stretch;
                    lmgselect1.HorizontalAlignment = HorizontalAlignment.Left;

                    // New border as button
                    Border border = new Border();

                    // Stack panel to arrange text and border

                    StackPanel newStackPanel1 = new StackPanel();
                    newStackPanel1.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    newStackPanel1.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    newStackPanel1.VerticalAlignment = VerticalAlignment.Center;
                    newStackPanel1.MinWidth = 120;
                    newStackPanel1.Children.Add(lmgselect1);

                    border.Style = Application.Current.Resources["BorderStyle"] as Style;
                    newStackPanel1.Children.Add(textBlock);
                    border.Child = newStackPanel1;
                    //Add mouse click event for the border
                    border.MouseLeftButtonUp += new MouseButtonEventHandler(userBorder_MouseLeftButtonUp);
                    //Add tag to the border
                    border.Tag = patient.PatientID;
                    //Dynamically fill Rows and Columns
                    if (col % 2 == 0)
                    {
                        // Tiles fill two columns per row: the first patient gets col 0 and row
                        // becomes 1 (grid row 0), the second falls to the else branch at col 1,
                        // and the third finds col 2, resets to 0 and starts grid row 1. Only
                        // left-column tiles get the 10-unit left margin.
                        col = 0;
                        row++;
                        border.Margin = new Thickness(10, 10, 10, 0);
                    }
                    else
                    {
                        border.Margin = new Thickness(0, 10, 10, 0);
                    }
                    // The row counter is incremented before use, so it is one ahead of the
                    // zero-based grid row.
                    Grid.SetRow(border, row - 1);
                    Grid.SetColumn(border, col);
                    userGrid.Children.Add(border);
                    col++;
                }
            }
        }

        /// <summary>
        /// Mouse click event for user selection tiles, it set the selected to current
        /// </summary>
        /// <param name="sender">Current Border</param>
        /// <param name="e">Standard Eventargs</param>
        private void userBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            patientService = new PatientService();
            Border border = sender as Border;
            // The Tag was set to the PatientID when the tile was built during loading.
            int selectID = Convert.ToInt32(border.Tag);
            // This flag is set before the password check, so it stays true even when the password
            // is rejected.
            GeneralDeclaration.IsSelectUser = true;
            Patient patient = patientService.SelectPatientByID(selectID);

            // A patient with a stored password must pass the credentials dialog; on failure the
            // method returns and this window stays open for another choice.
            if (!String.IsNullOrEmpty(patient.Password))
            {
                chUserCredentials chPassword = new chUserCredentials();
                chPassword.password = patient.Password;
                chPassword.userName = patient.FullName;
                chPassword.ShowDialog();
                if (!chPassword.validPassword)
                    return;
            }
            GeneralDeclaration.alreadySavedPassword = true;
            GeneralDeclaration.currentSelectedPatientId = selectID;
            GeneralDeclaration.currentPatientDetails = patient;
            // DialogResult is false even after a successful selection, and the closing handler
            // then navigates to the home page.
            this.DialogResult = false;
        }


        /// <summary>
        /// Replaces the content of the main navigation border and always resets the tab category to
        /// HomePage, whatever control is passed, including the profile control.
        /// </summary>
        public void NavigateToPage(UserControl objUsercontrol)
        {

            GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.HomePage;
            App.MainPageNavigationBorder.Child = objUsercontrol;

        }
    }
}
