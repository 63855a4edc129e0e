/*
 * Reads App.customMessage when loaded, shows its text and optional icon, and shows only the
 * buttons its MessageButtons value calls for. Yes and Save close the dialog with a true
 * DialogResult, and No and Don't Save with false. selectedButton is what tells Save from Don't
 * Save.
 */
using System;
using System.Windows;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// The program's message dialog: shows App.customMessage, which the App.Show...Msg helpers
    /// fill in before ShowDialog.
    /// </summary>
    public partial class chMessageBox : Window
    {
        /// <summary>
        /// The button pressed in the Save / Don't Save / Cancel form; read by
        /// App.SaveDontSaveCancelMsg.
        /// </summary>
        public SelectedButton selectedButton = SelectedButton.Cancel;

        public chMessageBox()
        {
            InitializeComponent();
            try
            {
                // A failure to set the owner is swallowed, and the dialog still shows.
                this.Owner = Application.Current.MainWindow;
            }
            catch (Exception)
            {
            }
            Loaded += chMessageBox_Loaded;
        }

        void chMessageBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Read at Loaded, so App.customMessage must be filled before ShowDialog.
            CustomMessageBox message = App.customMessage;
            this.Title = GeneralDeclaration.applicationTitle;
            txtblkMessage.Text = message.MessageText;
            if (!string.IsNullOrEmpty(message.MessageBoxDeviceImage))
                imgMessageIcon.Source = App.GetBitmapImage(message.MessageBoxDeviceImage, UriKind.Relative);

            CustomMessageBox.MessageBoxButtons buttons = message.MessageButtons;
            // Example: Info shows OK alone, while SaveDontSaveExit shows Save, Don't Save and
            // Cancel.
            btnOk.Visibility = Show(buttons == CustomMessageBox.MessageBoxButtons.Ok || buttons == CustomMessageBox.MessageBoxButtons.Info || buttons == CustomMessageBox.MessageBoxButtons.OkCancel);
            btnYes.Visibility = btnNo.Visibility = Show(buttons == CustomMessageBox.MessageBoxButtons.YesNo || buttons == CustomMessageBox.MessageBoxButtons.YesNoCancel);
            btnSave.Visibility = btnDontSave.Visibility = Show(buttons == CustomMessageBox.MessageBoxButtons.SaveDontSaveExit);
            btnCancel.Visibility = Show(buttons == CustomMessageBox.MessageBoxButtons.YesNoCancel || buttons == CustomMessageBox.MessageBoxButtons.OkCancel || buttons == CustomMessageBox.MessageBoxButtons.SaveDontSaveExit);
        }

        static Visibility Show(bool show)
        {
            return show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            this.DialogResult = true;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            selectedButton = SelectedButton.Save;
            this.DialogResult = true;
        }

        private void btnDontSave_Click(object sender, RoutedEventArgs e)
        {
            selectedButton = SelectedButton.DontSave;
            // Returns false just like No, so only selectedButton tells them apart; it stays Cancel
            // when the window closes any other way.
            this.DialogResult = false;
        }
    }
}
