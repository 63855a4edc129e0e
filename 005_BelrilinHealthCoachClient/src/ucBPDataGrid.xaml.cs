/*
 * Measurement grid used by two owners, chosen through gridOwner, with the parent ucBPData panel
 * passed in through BPData. On the data tab it shows measurements for a date range and toggles the
 * parent's controls. In data transfer it shows an in-memory list that is edited in MemoryUpdate
 * mode. Double-clicking a row opens chBPEditData. Its update event reloads the data tab, and its
 * memory-update event copies edited fields back and rebinds through UpdateGridSource. The Sorting
 * handler records the sort column and direction so each rebind can apply them again. The header
 * and row check boxes keep each other in step through CheckAll and SingleRecordUnselected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Client.HelperClasses;
using System.Windows.Media;
using Belrilin.HealthCoach.Core.Enums;
using System.Data;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucBPDataGrid.xaml
    /// </summary>
    public partial class ucBPDataGrid : UserControl
    {
        /// <summary>
        /// Row last picked in the grid, or null once the selection is cleared; the double-click
        /// handler only opens the editor when this is set.
        /// </summary>
        Measurements currentSelectedMeasurement;
        /// <summary>
        /// Dialog opened by the latest double-click; editData_OnMemoryUpdate reads its measurement
        /// to find and update the matching row.
        /// </summary>
        chBPEditData editData;

        //For Sorting
        private ListSortDirection sortDirection = ListSortDirection.Ascending;
        /// <summary>
        /// Stays empty until the first Sorting event, and UpdateGridSource only applies a sort once
        /// a name is recorded.
        /// </summary>
        private string sortColumnName = string.Empty;

        /// <summary>
        /// Used as an index into dgDataArea.Columns to set the sort arrow after rebinding.
        /// </summary>
        public int sortColumnIndex = 0;

        /// <summary>
        /// Set by editData_OnMemoryUpdate; nothing in this class clears it.
        /// </summary>
        public bool IsAnyRecordModified = false;
        /// <summary>
        /// Tells chkSelectAll_Unchecked that the header is being cleared because one row was
        /// unticked, so the other rows keep their ticks; that handler resets it.
        /// </summary>
        public bool SingleRecordUnselected = false;

        public ucBPData BPData;
        public chBPShowDataTransfer BPDataTransfer;
        /// <summary>
        /// Picks the behavior in Loaded, double-click and UpdateGridSource; with neither owner
        /// value, UpdateGridSource only clears the grid.
        /// </summary>
        public GridOwner gridOwner;
        public List<Measurements> gridSource;


        public ucBPDataGrid()
        {            
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ucBPDataGrid_Loaded);            
        }

        void ucBPDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // A transfer grid hides the check-box column and select-all box and shows the transfer
            // wording of the count label.
            if (gridOwner == GridOwner.DataTransfer)
            {
                chkCol.Visibility = Visibility.Collapsed;
                txtblkDataCount.Text = Application.Current.Resources["Analysis_TB_DataCountForDataTransfer"].ToString();
                chkSelectAll.Visibility = Visibility.Collapsed;
            }

            ShowStressLevelForAdvanceUser();
        }

        private void btnWHO_Click(object sender, RoutedEventArgs e)
        {
            chInformation ci = new chInformation();
            ci.ShowDialog();
        }

        private void dgDataArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                //When any row is Selected will record that selected BP Measurement into currentSelectedMeasurement object
                currentSelectedMeasurement = dgDataArea.SelectedItem as Measurements;
                // Set on every selection change, including one that leaves no row selected.
                GeneralDeclaration.isGridSelectionChange = true;
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }


        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Only a List<Measurements> source is ticked; a null source or any other type leaves
            // the rows as they are.
            List<Measurements> list = dgDataArea.ItemsSource as List<Measurements>;
            if (list!=null)
            {
               
                foreach (Measurements measurementRecord in list)
                {
                    measurementRecord.CheckAll = true;
                }

                // Refresh rebuilds the row views so the check boxes show the new CheckAll values.
                dgDataArea.Items.Refresh();
                       
            }
        }
        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // When one row's untick cleared the header, only the flag is reset. Example: with
            // three ticked rows, unticking one clears the header and leaves the other two ticked.
            if (!SingleRecordUnselected)
            {
                List<Measurements> list = dgDataArea.ItemsSource as List<Measurements>;
                if (list != null)
                {

                    foreach (Measurements measurementRecord in list)
                    {
                        measurementRecord.CheckAll = false;
                    }

                    dgDataArea.Items.Refresh();

                }
            }
            else
            {
                SingleRecordUnselected = false;
            }
        }

        private void dgDataArea_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                //When Any row is Double clicked after that record will be populated into chBPEditData controller                
                if (currentSelectedMeasurement != null)
                {
                    //When double clicked will populate the record into user control controller to edit
                    editData = new chBPEditData();
                    // The selected measurement is handed to the dialog and marked as not in add
                    // mode before the dialog opens.
                    editData.measure = currentSelectedMeasurement;
                    editData.measure.IsAddMode = false;
                    editData.OnUpdate += new RoutedEventHandler(editAnalysis_OnUpdate);
                    editData.OnMemoryUpdate += new RoutedEventHandler(editData_OnMemoryUpdate);

                    // Transfer rows pass their MeasurementMedicationRefToInsert list to the dialog
                    // and set its mode string to MemoryUpdate.
                    if (gridOwner == GridOwner.DataTransfer)
                    {
                        editData.memoryUpdatedMedications = currentSelectedMeasurement.MeasurementMedicationRefToInsert;
                        editData.operationMode = "MemoryUpdate";
                    }

                    editData.ShowDialog();
                }
                else
                    App.ShowOkMsg(Application.Current.Resources["UpdateValidation"].ToString());

            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }

        private void dgDataArea_LoadingRow(object sender, DataGridRowEventArgs e)
        {            
            Measurements measuement = e.Row.DataContext as Measurements;
            // Rows dated after the current local time get an AliceBlue background, others a
            // transparent one; setting both cases keeps a reused row container from showing a
            // stale color.
            if (measuement.MeasurementDate.Value > DateTime.Now)
            {
                e.Row.Background = new SolidColorBrush(Colors.AliceBlue);
            }
            else
            {
                e.Row.Background = new SolidColorBrush(Colors.Transparent);
            }
        }

        private void InnerCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Only an unticked header is rechecked; isAllDataSelected ticks it once no row has
            // CheckAll false, and that tick then runs chkSelectAll_Checked over rows that are
            // already all ticked.
            if (!chkSelectAll.IsChecked.Value)
            chkSelectAll.IsChecked = isAllDataSelected();
        }
        private void InnerCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            // The flag is set before the header is cleared because clearing it raises
            // chkSelectAll_Unchecked at once, which must not untick the other rows.
            if (chkSelectAll.IsChecked.Value)
            {
                SingleRecordUnselected = true;
                chkSelectAll.IsChecked = false;
            }
        }

        private void dgDataArea_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Sorting is raised before the grid changes the column's direction, so the next
            // direction is worked out here: none or descending becomes ascending, and ascending
            // becomes descending. Example: a first click on an unsorted column records Ascending,
            // a second records Descending.
            if (e.Column.SortDirection.HasValue)
            {
                sortDirection = e.Column.SortDirection.Value;
                if (sortDirection.Equals(ListSortDirection.Ascending))
                    sortDirection = ListSortDirection.Descending;
                else
                    sortDirection = ListSortDirection.Ascending;
            }
            else
                sortDirection = ListSortDirection.Ascending;

            // Member path and display index are kept so UpdateGridSource can sort the new binding
            // the same way and set the column's arrow.
            sortColumnName = e.Column.SortMemberPath;
            sortColumnIndex = e.Column.DisplayIndex;
        }
                

        #region Internal Methods

        /// <summary>
        /// Finds the edited row in the bound list by tempMeasurementID and copies the dialog's
        /// edited fields onto it; the grid must be bound to a List&lt;Measurements&gt; holding that
        /// ID.
        /// </summary>
        void editData_OnMemoryUpdate(object sender, RoutedEventArgs e)
        {
            List<Measurements> measureList = new List<Measurements>();
            measureList = dgDataArea.ItemsSource as List<Measurements>;

            Measurements measure = measureList.Where(m => m.tempMeasurementID == editData.measurement.tempMeasurementID).FirstOrDefault();


            measure.MeasurementDate = editData.measurement.MeasurementDate;
            measure.MeasurementTime = editData.measurement.MeasurementTime;
            measure.HeartRhythmDisturbance = editData.measurement.HeartRhythmDisturbance;
            measure.RestIndicator = editData.measurement.RestIndicator;
            measure.DeviceClassDurationSettingId = editData.measurement.DeviceClassDurationSettingId;
            measure.IncludeInGraph = editData.measurement.IncludeInGraph;
            measure.Comment = editData.measurement.Comment;
            measure.IsUpdatedManually = editData.measurement.IsUpdatedManually;
            measure.StressLevel = editData.measurement.StressLevel;
            measure.MeasurementMedicationRefToInsert = editData.measurement.MeasurementMedicationRefToInsert;

            if (editData.measurement.MeasurementMedicationRefToInsert!= null
                && editData.measurement.MeasurementMedicationRefToInsert.Any())
            {
                // Medication names are joined with "; ", and an existing comment is put in front
                // with " / ". Example: comment Tired with names A and B gives "Tired / A; B". With
                // no medications the result is empty even when a comment exists.
                List<string> medicationList = editData.measurement.MeasurementMedicationRefToInsert.Select(t => t.MedicationName).ToList();
                string displayResult = string.Empty;
                if (medicationList != null && medicationList.Any())
                {
                    foreach (var item in medicationList)
                    {
                        if (!string.IsNullOrEmpty(displayResult))
                            displayResult += "; ";

                        displayResult += item;
                    }

                    if(!string.IsNullOrEmpty(measure.Comment))
                        displayResult = measure.Comment + " / " +displayResult;
                }

                measure.CommentWithMedication = displayResult;
            }
            else
                measure.CommentWithMedication = string.Empty;

            // Rebinding the same list clears the header tick, reapplies the owner's display rules
            // and the remembered sort, and then the modified flag is raised.
            UpdateGridSource(measureList);
            IsAnyRecordModified = true;
        }

        void editAnalysis_OnUpdate(object sender, RoutedEventArgs e)
        {
            // Only the data tab reloads, using the global date range; a transfer grid ignores this
            // event.
            if(gridOwner == GridOwner.DataTab)
            {
                BPData.FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }                        
        }

        /// <summary>
        /// Clears the header tick and the binding first, so every call starts from an unbound grid
        /// whatever the owner.
        /// </summary>
        public void UpdateGridSource(List<Measurements> measure)
        {
            chkSelectAll.IsChecked = false;
            dgDataArea.ItemsSource = null;

            if (gridOwner == GridOwner.DataTab)
            {
                // A null or empty list hides the parent's grid, count texts and medication icon
                // and shows its message label instead, with the count text set to 0.
                if (measure == null || measure.Count == 0)
                {                    
                    txtblkCount.Text = "0";
                    BPData.ucBPDataGrid.Visibility = Visibility.Collapsed;
                    BPData.txtblkDataCount.Visibility = Visibility.Collapsed;
                    BPData.txtblkCount.Visibility = Visibility.Collapsed;
                    BPData.imgAddMedicine.Visibility = Visibility.Collapsed;
                    BPData.lblMsg.Visibility = Visibility.Visible;
                }
                else
                {
                    BPData.ucBPDataGrid.Visibility = Visibility.Visible;
                    BPData.txtblkDataCount.Visibility = Visibility.Visible;
                    BPData.txtblkCount.Visibility = Visibility.Visible;
                    BPData.imgAddMedicine.Visibility = Visibility.Visible;
                    BPData.lblMsg.Visibility = Visibility.Collapsed;
                    ShowStressLevelForAdvanceUser();

                    // ShowRestIndicator gets the list before
                    // GeneralDeclaration.IsRestIndicatorShow is read, and that flag overrides the
                    // rest-indicator visibility ShowStressLevelForAdvanceUser just set.
                    HelperClass hc = new HelperClass();
                    hc.ShowRestIndicator(measure);

                    if (GeneralDeclaration.IsRestIndicatorShow)
                    {
                        dgRestIndicator.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        dgRestIndicator.Visibility = Visibility.Collapsed;
                    }

                    dgDataArea.ItemsSource = measure;

                    // The remembered sort is added to the new binding and refreshed, and the
                    // column's header arrow is set to match.
                    if(sortColumnName !="")
                    {
                        dgDataArea.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription(sortColumnName, sortDirection));
                        dgDataArea.Items.Refresh();
                        dgDataArea.Columns[sortColumnIndex].SortDirection = sortDirection;
                    }

                    txtblkCount.Text = " " + measure.Count;
                }

                // Checking User level of selected patient or current patient
                if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    BPData.imgAddMedicine.Visibility = Visibility.Visible;
                }
                else
                {
                    BPData.imgAddMedicine.Visibility = Visibility.Collapsed;
                }

                // The busy indicator is hidden only on the data tab path.
                App.ShowHideBusyIndicator(false);
            }
            else if (gridOwner == GridOwner.DataTransfer)
            {
                try
                {
                    // A single row shows its plain comment in CommentWithMedication.
                    if (measure.Count == 1)
                    {
                        measure[0].CommentWithMedication = measure[0].Comment;
                    }

                    if (dgDataArea.ItemsSource == null)
                    {
                        dgDataArea.ItemsSource = measure;
                    }
                    else
                    {
                        ICollectionView view = CollectionViewSource.GetDefaultView(dgDataArea.ItemsSource);
                        using (view.DeferRefresh())
                        {
                            dgDataArea.ItemsSource = measure;
                        }
                    }
                }
                catch (Exception)
                {
                    //Do not rise excepion if grid update fails
                }
            }
        }

        /// <summary>
        /// Reads the selected patient's measurements between the two dates. Convert.ToDateTime
        /// turns a null date into DateTime.MinValue. A null or empty result comes back as null, not
        /// as an empty list.
        /// </summary>
        public List<Measurements> GetFilteredData(DateTime? fromDate, DateTime? toDate)
        {
            List<Measurements> measurements = new List<Measurements>();
            MeasurementsService measurementsService = new MeasurementsService();
            measurements = measurementsService.SelectMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, Convert.ToDateTime(fromDate), Convert.ToDateTime(toDate));

            if (measurements != null && measurements.Count > 0)
                return measurements;
            else
                return null;
        }

        /// <summary>
        /// An Advanced patient gets the full comment header and the heart-rhythm and rest-indicator
        /// columns. Any other level, or no current patient, gets the basic header with both columns
        /// hidden. The level string is matched to the enum name ignoring case.
        /// </summary>
        public void ShowStressLevelForAdvanceUser()
        {
            // Checking User level of selected patient or current patient
            if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                dgComment.Header = Application.Current.Resources["Analysis_DG_Comment"].ToString();
                dgHeartRhythmDisturbance.Visibility = Visibility.Visible;
                dgRestIndicator.Visibility = Visibility.Visible;
            }
            else
            {
                dgComment.Header = Application.Current.Resources["Analysis_DG_CommentBasic"].ToString();
                dgHeartRhythmDisturbance.Visibility = Visibility.Collapsed;
                dgRestIndicator.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// True when no row has CheckAll false, so an empty list counts as all selected; the source
        /// must be a List&lt;Measurements&gt;.
        /// </summary>
        public bool isAllDataSelected()
        {
           return ((dgDataArea.ItemsSource as List<Measurements>).Where(t => t.CheckAll == false).Select(t => t.MeasurementID).ToList().Count>0?false:true);
        }

        #endregion
               

    }
}
