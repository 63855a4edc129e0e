/*
 * A WPF tooltip control that shows one blood pressure chart point: a localized summary line plus a
 * grid of the readings behind it. Callers set currentItem and IsMADSelected before the control
 * loads. The Loaded handler then builds the text from application resources and sets column
 * visibility from the current patient's user level. It also writes the shared static flag
 * GeneralDeclaration.IsRestIndicatorShow.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using System;
using System.Linq;
using System.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucBPGraphToolTip : UserControl
    {
        /// <summary>
        /// The chart point shown by the tooltip; if it is still null when the control loads,
        /// nothing is filled in.
        /// </summary>
        private ChartData _currentItem;
        public ChartData currentItem
        {
            get { return _currentItem; }
            set { _currentItem = value; }
        }

        private Core.Enums.MeasurementType _measurementType;
        public Core.Enums.MeasurementType measurementType
        {
            get { return _measurementType; }
            set { _measurementType = value; }
        }


        public ucBPGraphToolTip()
        {
            // Required to initialize variables
            InitializeComponent();
            // Filling waits for Loaded so that properties assigned after construction are already
            // in place.
            this.Loaded += ucBPGraphToolTip_Loaded;
        }

        void ucBPGraphToolTip_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (currentItem != null)
                {
                    ShowHideControls();
                    // The resource key is built from the TimePeriod name, so a period named X
                    // needs a resource "PatientDetail_CHK_X"; a missing key returns null and
                    // ToString throws into the catch below.
                    string tooltipContentText = System.Windows.Application.Current.Resources["PatientDetail_CHK_" + currentItem.TimePeriod.ToString()].ToString();
                    // Order is systolic, mmHg, then MAD only when IsMADSelected, then diastolic,
                    // mmHg and pulse; for example, with MAD off this reads "Systolic 120 mmHg,
                    // Diastolic 80 mmHg, Pulse 70" using the localized labels.
                    this.txtblkAverageValue.Text = System.Windows.Application.Current.Resources["PatientDetail_TT_Systolic"].ToString() + " " + currentItem.Systolic + " " + System.Windows.Application.Current.Resources["PatientDetail_TB_mmHg"].ToString() + ", " + (this.IsMADSelected ? System.Windows.Application.Current.Resources["PatientDetail_TT_MAD"].ToString() + " " + currentItem.MAD + ", " : string.Empty) + System.Windows.Application.Current.Resources["PatientDetail_TT_Diastolic"].ToString() + " " + currentItem.Diastolic + " " + System.Windows.Application.Current.Resources["PatientDetail_TB_mmHg"].ToString() + ", " + System.Windows.Application.Current.Resources["PatientDetail_TT_Pulse"].ToString() + " " + currentItem.Pulse;
                    this.txtblkAverage.Text = System.Windows.Application.Current.Resources["DataAnalysis_TXT_Average"].ToString() + " : " + currentItem.MeasurementDate + " " + tooltipContentText;
                    // Reset first so that a non-Advanced patient, or missing patient details,
                    // leaves the shared flag false instead of keeping an earlier tooltip's value.
                    GeneralDeclaration.IsRestIndicatorShow = false;
                    if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A rest indicator column is needed only when at least one reading came
                        // from the BM70 device or was entered manually; other readings have no
                        // rest state to show.
                        GeneralDeclaration.IsRestIndicatorShow = (currentItem.AllData.Where<ChartData>(x => (x.DeviceId == Convert.ToInt32(Core.Enums.Devices.BM70) && x.DeviceId != null) || x.IsManually == true).ToList<ChartData>().Count > 0 ? true : false);
                    }
                    // For Advanced users this decides the rest column that ShowHideControls left
                    // alone; for other users the column is already collapsed.
                    if (GeneralDeclaration.IsRestIndicatorShow)
                    {
                        this.dgRestIndicator.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        this.dgRestIndicator.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    this.dgDataArea.ItemsSource = currentItem.AllData;
                }
            }
            catch (Exception ex)
            {
                // Any failure above stops filling at that point, so the tooltip can show partly
                // set text.
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Advanced users get the detailed comment header and the heart rhythm column. Other users
        /// get the basic header, with the rest and heart rhythm columns hidden.
        /// </summary>
        private void ShowHideControls()
        {
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                this.dgComment.Header = System.Windows.Application.Current.Resources["Analysis_DG_Comment"].ToString();
                this.dgHeartRhythmDisturbance.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.dgComment.Header = System.Windows.Application.Current.Resources["Analysis_DG_CommentBasic"].ToString();
                this.dgRestIndicator.Visibility = System.Windows.Visibility.Collapsed;
                this.dgHeartRhythmDisturbance.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private bool _isMADSelected;
        /// <summary>
        /// When true, the summary adds the MAD value between systolic and diastolic; it is only
        /// read when the control loads.
        /// </summary>
        public bool IsMADSelected
        {
            get { return _isMADSelected; }
            set { _isMADSelected = value; }
        }
    }
}
