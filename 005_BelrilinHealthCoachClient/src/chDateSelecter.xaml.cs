/*
 * A modal dialog for choosing a from/to date range, seeded from the shared GeneralDeclaration
 * dates and barred from any date after today. On load the stored dates fill both pickers and the
 * future is blacked out. Clicking Search, or pressing Return in the from-date picker, runs
 * validation. If the dates pass, they are written back to GeneralDeclaration and
 * HelperMethods.SetDates and the dialog closes. Callers check isDateSelected afterwards to learn
 * whether a range was applied.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Client.HelperClasses;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chDateSelecter.xaml
    /// </summary>
    public partial class chDateSelecter : Window
    {
        public chDateSelecter()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(chDateSelecter_Loaded);
            Owner = Application.Current.MainWindow;
        }

       public DateTime fromDate;
       public DateTime toDate;
       public bool isDateSelected = false;

        private void chDateSelecter_Loaded(object sender, RoutedEventArgs e)
        {
            HelperClasses.FlagDates flgs = new HelperClasses.FlagDates();
            SetDatePickerDate();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        public void SearchData()
        {
            string strErrMessage = ValidateDates();
            if (string.IsNullOrEmpty(strErrMessage))
            {
                // The .Value reads cannot fail here, because ValidateDates returns empty only when
                // both pickers hold a date. SetDates takes the to-date before the from-date.
                HelperMethods.SetDates(Belrilin.HealthCoach.Core.Enums.DateSearchCriteria.SelectDate, dpToDate.SelectedDate.Value, dpFromDate.SelectedDate.Value);
                GeneralDeclaration.FromDate = dpFromDate.SelectedDate.Value;
                GeneralDeclaration.ToDate = dpToDate.SelectedDate.Value;
                isDateSelected = true;
                // Setting DialogResult closes a dialog shown with ShowDialog, so the false result
                // here does not mean failure; isDateSelected is the success signal.
                this.DialogResult = false;
            }
            else
                App.ShowWarningMsg(strErrMessage);
        }

        private void dpFromDate_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            GeneralValidations.ValidDateCharacters(sender, e);
        }
        private void dpToDate_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        private void dpFromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void dpToDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void dpFromDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Moving focus off the picker first lets it commit any typed text to SelectedDate
                // before validation reads it; Handled stops the key going further.
                btnSearch.Focus();
                SearchData();
                e.Handled = true;
            }
        }

        private string ValidateDates()
        {
            string strErrromessage = string.Empty;

            // Each missing field adds its label on a new line, then the whole list is prefixed
            // with the FieldsRequired resource.
            if (dpFromDate.SelectedDate == null)
                strErrromessage = strErrromessage + "\n" + txtblkFromDate.Text;
            if (dpToDate.SelectedDate == null)
                strErrromessage = strErrromessage + "\n" + txtblkToDate.Text;
            if (!string.IsNullOrEmpty(strErrromessage))
                strErrromessage = Application.Current.Resources["FieldsRequired"] + strErrromessage + "\n";

            // The order check runs only when both dates exist, so the result is either the
            // required-fields text or the order text, never both.
            if (dpFromDate.SelectedDate != null && dpToDate.SelectedDate != null)
            {
                if (dpFromDate.SelectedDate > dpToDate.SelectedDate)
                {
                    strErrromessage = Application.Current.Resources["DateValidation"].ToString() + "\n" + strErrromessage;
                }
            }
            return strErrromessage;
        }

        private void SetDatePickerDate()
        {
            dpFromDate.SelectedDate = GeneralDeclaration.FromDate;
            dpToDate.SelectedDate = GeneralDeclaration.ToDate;

            // Blacking out tomorrow through the maximum date leaves today as the latest date that
            // can be selected.
            dpFromDate.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.Date.AddDays(1), DateTime.MaxValue.Date));
            dpToDate.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.Date.AddDays(1), DateTime.MaxValue.Date));
        }
    }
}
