/*
 * Shows a dialog for entering or editing one scale measurement (date, time, weight, body fat and
 * comment). When the window loads, every control is reset to blank values and the current date and
 * time. In Edit mode the controls are then filled from scaleMeasurementForCurrentUser.
 * ValidateAllControls gathers a message listing each required field left empty, plus a warning
 * when the date is in the future.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core.Enums;


namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chScaleEditData.xaml
    /// </summary>
    public partial class chScaleEditData : Window
    {
        public event RoutedEventHandler OnUpdate;
        /// <summary>
        /// Checked in the Loaded handler to decide whether the controls are only reset (Add) or
        /// also filled from scaleMeasurementForCurrentUser (Edit).
        /// </summary>
        private OperationMode operationMode = OperationMode.Add;

        #region Constructor
       /// <summary>
       /// Source for FillControlFromUserData in Edit mode; it must be assigned before the window
       /// loads, because its values are copied only once, in the Loaded handler.
       /// </summary>
       public ScaleMeasurement scaleMeasurementForCurrentUser = new ScaleMeasurement();

        public chScaleEditData()
        {
            InitializeComponent();                     
            Loaded += new RoutedEventHandler(chScaleEditData_Loaded);            
        }
        #endregion       
        #region Event Handlers
        private void chScaleEditData_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs in both modes before any filling, so in Edit mode the time picker keeps the
            // current time: FillControlFromUserData never sets txtTime.
            ClearControls();

            if (operationMode == OperationMode.Add)
            {                
            }
            else if (operationMode == OperationMode.Edit)
            {   
                FillControlFromUserData();
            }
         }        
                
        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void txtTime_DropDownClosed(object sender, RoutedEventArgs e)
        {
            if (txtTime.DateTimeText.Trim() != string.Empty)
            {
                if (Convert.ToDateTime(txtTime.DateTimeText) > DateTime.Now)
                {
                }
            }            
        }

        private void txtWeight_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Weight and body fat both pass their key presses to the same
            // GeneralValidations.ValidDecimal check.
            GeneralValidations.ValidDecimal(sender, e);            
        }

        private void txtBodyFat_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            GeneralValidations.ValidDecimal(sender, e);            
        }
        
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
        }                        
                        
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return false to the caller.
            this.DialogResult = false;
        }

        private void dpDate_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

         #endregion
        #region Helper functions
        private void ClearControls()
        {            
            txtBodyFat.Text = "";
            txtComment.Text = "";
            txtTime.SelectedTime = DateTime.Now.TimeOfDay;
            txtWeight.Text = "";
            dpDate.SelectedDate=DateTime.Now;            
        }

        private void FillControlFromUserData()
        {
            txtBodyFat.Text = scaleMeasurementForCurrentUser.BodyFatPct.ToString();
            txtWeight.Text = scaleMeasurementForCurrentUser.WeightKg.ToString();
            txtComment.Text = scaleMeasurementForCurrentUser.Comment;
            // Only the date part of MeasurementDate is copied; its time of day is not shown
            // anywhere in the dialog.
            dpDate.SelectedDate =Convert.ToDateTime(scaleMeasurementForCurrentUser.MeasurementDate.Date);
        }

        /// <summary>
        /// Returns an empty string when every check passes; otherwise each failure appends a
        /// newline followed by its text, e.g. empty weight and body fat give "\n" + lblWeight.Text
        /// + "\n" + lblBodyFat.Text.
        /// </summary>
        private string ValidateAllControls()
        {
            string strValidate = string.Empty;

            if (dpDate.Text.Trim() == string.Empty)
            {
                strValidate += "\n" + this.lblDate.Text;
            }
            else
            {
                // The future-date test only runs when the date text is non-empty; it compares
                // against DateTime.Now, so a date of today at midnight is not treated as future.
                if (dpDate.SelectedDate > DateTime.Now)
                {
                    strValidate += "\n" + Application.Current.Resources["DateWarning"].ToString();
                }
            }
            if (txtTime.DateTimeText.Trim() == string.Empty)
            {
                strValidate += "\n" + this.lblTime.Text;
            }


            if (txtWeight.Text.Trim() == string.Empty)
            {
                strValidate += "\n" + this.lblWeight.Text;
            }
            if (txtBodyFat.Text.Trim() == string.Empty)
            {
                strValidate += "\n" + this.lblBodyFat.Text;
            }
            

            return strValidate;

        }

        #endregion

    }
}
