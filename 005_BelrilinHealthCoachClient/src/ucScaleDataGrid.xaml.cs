/*
 * Shows a patient's scale measurements in a WPF data grid and lets the user check rows, sort
 * columns and edit a row in a modal dialog. The grid serves two owners: on the data tab it reloads
 * from the service after an edit and keeps the last sort, while in data transfer it edits rows in
 * memory and rebinds a copied list. UpdateGridSource is the single entry point for new data; it
 * resets the select-all box, rebinds, and reapplies the column headers and visibility that follow
 * the unit setting and the patient's user level. The header checkbox and the row checkboxes share
 * the SingleRecordUnselected flag so that unchecking one row does not clear every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using System.Windows.Media;
using System.Data;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucScaleDataGrid : UserControl
    {
        /// <summary>
        /// Set on each selection change and read by the double-click handler, which refuses to open
        /// the editor while it is null.
        /// </summary>
        ScaleMeasurement currentSelectedScaleMeasurement = null;         
        /// <summary>
        /// Becomes true after any in-memory edit from the dialog; nothing in this control resets
        /// it.
        /// </summary>
        public bool IsDataChanged = false;
        /// <summary>
        /// Kept as a field because editData_OnMemoryUpdate reads the edited values back from
        /// editData.measure after the dialog raises its event.
        /// </summary>
        chAddEditScaleMeasurement editData;

        /// <summary>
        /// Set just before a row checkbox forces the header box off, so chkSelectAll_Unchecked
        /// leaves the other rows checked; that handler clears it again.
        /// </summary>
        public bool SingleRecordUnselected = false;

        //used for sorting
        public ListSortDirection sortDirection = ListSortDirection.Ascending;
        /// <summary>
        /// Empty means no sort has been recorded yet, so UpdateGridSource skips reapplying one.
        /// </summary>
        public string sortColumnName = string.Empty;
        /// <summary>
        /// Holds the column's DisplayIndex, and UpdateGridSource uses it as an index into
        /// dgDataArea.Columns.
        /// </summary>
        public int sortColumnIndex = 0;

        public ucScaleData scaleData;
        public chScaleShowDataTransfer scaleDataTransfer;
        /// <summary>
        /// Chooses between data tab and data transfer behaviour; it is read in Loaded,
        /// UpdateGridSource and the edit handlers, so it must be set before the control loads or
        /// gets data.
        /// </summary>
        public GridOwner gridOwner;
        public ucScaleDataGrid()
        {
            InitializeComponent();
            // Headers are set on Loaded rather than in the constructor, so gridOwner, assigned
            // after construction, is already known.
            this.Loaded += new RoutedEventHandler(ucScaleDataGrid_Loaded);
        }

        /// <summary>
        /// SetGridHeader image and text
        /// </summary>
        /// <param name="ImagePath"></param>
        /// <param name="Texts"></param>
        /// <param name="tooltip"></param>
        /// <returns></returns>
        private StackPanel SetGridHeader(string ImagePath, string Texts, string tooltip)
        {
            // Builds a bottom-aligned horizontal header: a 16 by 27 icon, then the text 3 pixels
            // to its right, with the tooltip on the whole panel. It is used for the weight and
            // bone mass columns.
            StackPanel sp = new StackPanel();
            Image img = new Image();
            img.Height = 27; 
            img.Width = 16;
            img.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            BitmapImage btfWeightImage = App.GetBitmapImage(ImagePath,UriKind.Relative);
            img.Source = btfWeightImage;
            sp.Children.Add(img);

            sp.Orientation = Orientation.Horizontal;
            sp.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            sp.UseLayoutRounding = true;
            
            TextBlock txtblkWeight = new TextBlock();
            txtblkWeight.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            txtblkWeight.Margin = new Thickness(3, 0, 0, 0);
            txtblkWeight.Text = Texts;
            sp.Children.Add(txtblkWeight);
            sp.ToolTip = tooltip;
            return sp;
        }

        /// <summary>
        /// Sets up the column headers and visibility depending on the grid owner and unit format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucScaleDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Transfer data is not checked row by row here, so the checkbox column and the header
            // box are hidden and the count label gets its transfer wording.
            if (gridOwner == GridOwner.DataTransfer)
            {
                chkCol.Visibility =  System.Windows.Visibility.Hidden;
                chkSelectAll.Visibility = System.Windows.Visibility.Hidden;
                txtblkDataCount.Text = Application.Current.Resources["Analysis_TB_DataCountForDataTransfer"].ToString();
            }


            // Only the headers change with the unit setting. The weight, bone mass and target weight
            // columns bind the display strings, which follow the unit themselves.
            if (GeneralDeclaration.settings.MetricFormat.CheckStringEquality("Imperial"))
            {
                dgWeight.Header = SetGridHeader("/Images\\icon_scaleWeight_PDF.png", Application.Current.Resources["Scale_DG_Pound"].ToString(), Application.Current.Resources["ScaleAddEdit_TB_Weight1"].ToString());
                dgWaistCircumferenceCm.Header = Application.Current.Resources["Scale_DG_WaistCircumferenceInch"].ToString();
                dgHipCircumferenceCm.Header = Application.Current.Resources["Scale_DG_HipCircumferenceInch"].ToString();
                dgTargetWeightColumn.Header = Application.Current.Resources["Scale_DG_TergetWeightPound"].ToString();
            }
            else
            {
                dgWeight.Header = SetGridHeader("/Images\\icon_scaleWeight_PDF.png", Application.Current.Resources["Scale_DG_Kg"].ToString(), Application.Current.Resources["ScaleAddEdit_TB_Weight1"].ToString());
                dgWaistCircumferenceCm.Header = Application.Current.Resources["Scale_DG_WaistCircumference"].ToString();
                dgHipCircumferenceCm.Header =Application.Current.Resources["Scale_DG_HipCircumference"].ToString();
                dgTargetWeightColumn.Header = Application.Current.Resources["Scale_DG_TergetWeightKg"].ToString();
          
            }
        }

        /// <summary>
        /// To fince the sort state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgDataArea_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // The column still holds its previous direction when Sorting fires, so the handler
            // stores the flipped value: null or Descending becomes Ascending, and Ascending
            // becomes Descending. UpdateGridSource replays this after rebinding.
            if (e.Column.SortDirection != null)
            {
                sortDirection = (ListSortDirection)e.Column.SortDirection;

                if (sortDirection.Equals(ListSortDirection.Ascending))
                    sortDirection = ListSortDirection.Descending;
                else
                    sortDirection = ListSortDirection.Ascending;
            }
            else
                sortDirection = ListSortDirection.Ascending;

            // The member path and position are kept so the same sort can be rebuilt on a new
            // ItemsSource.
            sortColumnName = e.Column.SortMemberPath;
            sortColumnIndex = e.Column.DisplayIndex;
        }


        /// <summary>
        /// Applies a dialog edit to the bound row without saving: it finds the row, copies the
        /// edited fields into it, rebuilds the comment text, then rebinds a copied list so the grid
        /// shows the change.
        /// </summary>
        void editData_OnMemoryUpdate(object sender, System.Windows.RoutedEventArgs e)
        {
            // Get the measurement object to update for binding 
            IsDataChanged = true;
            List<ScaleMeasurement> scaleMeasurements = new List<ScaleMeasurement>();
            scaleMeasurements = dgDataArea.ItemsSource as List<ScaleMeasurement>;

            // Rows are matched by TempScaleMeasurementId, so the edited measure must carry the id
            // of a row in the current list; no match leaves measureToUpdate null.
            ScaleMeasurement measureToUpdate = scaleMeasurements.Where(m => m.TempScaleMeasurementId == editData.measure.TempScaleMeasurementId).FirstOrDefault();

            // Update its value based upon the inserted/updated measure value
            measureToUpdate.MeasurementDate = editData.measure.MeasurementDate;
            // CommentWithMedication is given the plain comment here, and the block below then
            // replaces it in every case.
            measureToUpdate.MeasurementTime = editData.measure.MeasurementTime;
            measureToUpdate.IncludeInGraph = editData.measure.IncludeInGraph;
            measureToUpdate.CommentWithMedication = editData.measure.Comment;
            measureToUpdate.IsUpdatedManually = editData.measure.IsUpdatedManually;
            measureToUpdate.MeasurementMedicationRefToInsert = editData.measure.MeasurementMedicationRefToInsert;


            // Medication names are joined with "; " and put after the row's comment with " / ".
            // For example, comment "after run" with Aspirin and Ibuprofen gives "after run /
            // Aspirin; Ibuprofen"; with no comment it gives "Aspirin; Ibuprofen".
            if(editData.measure.MeasurementMedicationRefToInsert != null && editData.measure.MeasurementMedicationRefToInsert.Any())
            {
                List<string> medications = editData.measure.MeasurementMedicationRefToInsert.Select(t => t.MedicationName).ToList();
                string strMedications = string.Empty;

                if (medications != null && medications.Any())
                {
                    foreach (string medication in medications)
                    {
                        if (!string.IsNullOrEmpty(strMedications))
                            strMedications += "; ";

                        strMedications += medication;
                    }

                    // The prefix comes from the grid row's own Comment, not from
                    // editData.measure.Comment.
                    if (!string.IsNullOrEmpty(measureToUpdate.Comment))
                        strMedications = measureToUpdate.Comment + " / " + strMedications;
                }


                // Without medications, the displayed text falls back to the row's comment alone.
                measureToUpdate.CommentWithMedication = strMedications;
            }
            else
                measureToUpdate.CommentWithMedication = measureToUpdate.Comment;

            // Rebinding copies, not the edited objects, makes the grid show the new values.
            this.UpdateListForBinding(scaleMeasurements);
        }
        /// <summary>
        /// Update datasource to reflect UI changes
        /// </summary>
        /// <param name="scaleMeasurements">List<ScaleMeasurement></param>
        private void UpdateListForBinding(List<ScaleMeasurement> scaleMeasurements)
        {
            // Copies every listed property into new ScaleMeasurement objects, in the same order,
            // and hands the new list to UpdateGridSource. IsChecked is not among the copied
            // properties; CheckAll is.
            List<ScaleMeasurement> newscalemeasurements = new List<ScaleMeasurement>();
            foreach (ScaleMeasurement scalemeasurement in scaleMeasurements)
            {
                ScaleMeasurement scalem = new ScaleMeasurement();

                #region update scalemeasurement values

            
                    scalem.ActivityGrade = scalemeasurement.ActivityGrade;
                    scalem.AMRKCal = scalemeasurement.AMRKCal;
                    scalem.BMI = scalemeasurement.BMI;
                    scalem.BMRKCal = scalemeasurement.BMRKCal;
                    scalem.BodyFatPct = scalemeasurement.BodyFatPct;
                    scalem.BodyFatPctLower = scalemeasurement.BodyFatPctLower;
                    scalem.BodyFatPctUpper = scalemeasurement.BodyFatPctUpper;
                    scalem.BoneMassKg = scalemeasurement.BoneMassKg;
                    scalem.BoneMassPound = scalemeasurement.BoneMassPound;
                    scalem.CheckAll = scalemeasurement.CheckAll;
                    scalem.Comment = scalemeasurement.Comment;

                    scalem.DataTransferUnit = scalemeasurement.DataTransferUnit;

                    scalem.DeviceId = scalemeasurement.DeviceId;


                    scalem.HipCircumferenceCm = scalemeasurement.HipCircumferenceCm;
                    scalem.HipCircumferenceInches = scalemeasurement.HipCircumferenceInches;

                    scalem.IdealWeight = scalemeasurement.IdealWeight;
                    scalem.IncludeInGraph = scalemeasurement.IncludeInGraph;
                    scalem.IsAddMode = scalemeasurement.IsAddMode;
                    scalem.IsAddedManually = scalemeasurement.IsAddedManually;
                    scalem.IsUpdatedManually = scalemeasurement.IsUpdatedManually;
                    scalem.MeasurementDate = scalemeasurement.MeasurementDate;
                    scalem.MeasurementTime = scalemeasurement.MeasurementTime;
                    scalem.MusclePct = scalemeasurement.MusclePct;
                    scalem.MusclePctLower = scalemeasurement.MusclePctLower;
                    scalem.MusclePctUpper = scalemeasurement.MusclePctUpper;

                    scalem.PatientId = scalemeasurement.PatientId;
                    scalem.ScaleMeasurementID = scalemeasurement.ScaleMeasurementID;
                    scalem.StressLevel = scalemeasurement.StressLevel;
                    scalem.TargetWeightKg = scalemeasurement.TargetWeightKg;
                    scalem.TargetWeightPound = scalemeasurement.TargetWeightPound;
                    scalem.TempScaleMeasurementId = scalemeasurement.TempScaleMeasurementId;
                    scalem.WaistCircumferenceCm = scalemeasurement.WaistCircumferenceCm;
                    scalem.WaistCircumferenceInches = scalemeasurement.WaistCircumferenceInches;

                    scalem.WaterPct = scalemeasurement.WaterPct;
                    scalem.WeightKg = scalemeasurement.WeightKg;
                    scalem.WeightPound = scalemeasurement.WeightPound;
                    scalem.WHR = scalemeasurement.WHR;

                    // The medication list is assigned, not cloned, so the copy and the old row
                    // refer to the same list object.
                    scalem.MeasurementMedicationRefToInsert = scalemeasurement.MeasurementMedicationRefToInsert;
                    scalem.CommentWithMedication = scalemeasurement.CommentWithMedication;
               
                    #endregion

                newscalemeasurements.Add(scalem);
            }
            // UpdateGridSource clears the header checkbox before it swaps ItemsSource, so any
            // resulting uncheck-all runs over the old rows, not these copies.
            UpdateGridSource(newscalemeasurements);
        }
        #region Grid Events
        /// <summary>
        /// Keeps track of the selected readings row
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgDataArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The cast gives null when nothing is selected, and the double-click check relies
                // on that.
                currentSelectedScaleMeasurement = dgDataArea.SelectedItem as ScaleMeasurement;
                // Raises a shared flag for code elsewhere; it is set but never cleared here.
                GeneralDeclaration.isGridSelectionChange = true;
            }
            catch (Exception exp)
            {
                exp.HandleError();
            }
        }


        /// <summary>
        /// CheckAll records
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Only a List<ScaleMeasurement> source is handled; any other source type, or none,
            // leaves the rows unchanged.
            List<ScaleMeasurement> scaleMeasurements = dgDataArea.ItemsSource as List<ScaleMeasurement>;

            if (scaleMeasurements != null)
            {
                foreach (ScaleMeasurement item in scaleMeasurements)
                {
                    item.CheckAll = true;
                    item.IsChecked = true;
                }
                // The flags are changed on the objects directly, so Refresh is needed for the
                // checkbox cells to redraw.
                dgDataArea.Items.Refresh();
            }
        }
        /// <summary>
        ///  Uncheck All records
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // When a single row caused the uncheck, only the header box should change, so the bulk
            // clear is skipped.
            if (!SingleRecordUnselected)
            {
                List<ScaleMeasurement> scaleMeasurements = dgDataArea.ItemsSource as List<ScaleMeasurement>;
                if (scaleMeasurements != null)
                {
                    foreach (ScaleMeasurement item in scaleMeasurements)
                    {
                        item.CheckAll = false;
                        item.IsChecked = false;
                    }
                    dgDataArea.Items.Refresh();
                }
            }
            else
            {
                // The flag is consumed here, so the next header uncheck by the user clears all
                // rows again.
                SingleRecordUnselected = false;
            }

        }

        #region advance edit
        private void dgDataArea_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Editing needs a selected row; otherwise a localized validation message is shown
                // instead of the dialog.
                if (currentSelectedScaleMeasurement != null)
                {
                    editData = new chAddEditScaleMeasurement();
                    // The dialog receives the row object itself, so edits it makes to measure act
                    // on the bound item.
                    editData.measure = currentSelectedScaleMeasurement;

                    editData.measure.IsAddMode = false;
                    editData.OnUpdate += new RoutedEventHandler(editAnalysis_OnUpdate);

                    editData.OnMemoryUpdate += new System.Windows.RoutedEventHandler(editData_OnMemoryUpdate);
                    // In transfer mode the dialog works in memory and is given the row's pending
                    // medications; it reports back through OnMemoryUpdate rather than saving.
                    if (gridOwner == GridOwner.DataTransfer)
                    {
                        editData.operationMode = "MemoryUpdate";
                        editData.memoryUpdatedMedications = currentSelectedScaleMeasurement.MeasurementMedicationRefToInsert;
                    }
                      
                    // ShowDialog blocks until the dialog closes, and its update events run the
                    // handlers wired above.
                    editData.ShowDialog();
                }
                else
                {
                    App.ShowOkMsg(Application.Current.Resources["UpdateValidation"].ToString());
                }
            }
            catch (Exception exp)
            {
                exp.HandleError();
            }
        }

        void editAnalysis_OnUpdate(object sender, RoutedEventArgs e)
        {
            // Only the data tab reloads after a saved edit, using the global date range and going
            // through scaleData, which must be set for that owner.
            if (gridOwner == GridOwner.DataTab)
            {
                scaleData.FillData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            }
        }
        #endregion advance edit
        #endregion Grid Events

        /// <summary>
        /// For future reading
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgDataArea_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            ScaleMeasurement scaleMeasurement = e.Row.DataContext as ScaleMeasurement;

            // Measurements dated after now get an AliceBlue row; the DataContext is assumed to be
            // a ScaleMeasurement.
            if (scaleMeasurement.MeasurementDate > DateTime.Now)
            {
                e.Row.Background = new SolidColorBrush(Colors.AliceBlue);
            }
            else
            {
                // The background is set in both cases, so a reused row container does not keep a
                // highlight from an earlier item.
                e.Row.Background = new SolidColorBrush(Colors.Transparent);
            }
        }
        private void InnerCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Only a header box that is off is updated, and only to true when isAllDataSelected
            // finds no row left unchecked; setting it true then runs chkSelectAll_Checked.
            if (!chkSelectAll.IsChecked.Value)
                chkSelectAll.IsChecked = isAllDataSelected();
        }
        private void InnerCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (chkSelectAll.IsChecked.Value)
            {
                // The flag must be set before IsChecked changes, because that assignment raises
                // the Unchecked handler straight away.
                SingleRecordUnselected = true;
                chkSelectAll.IsChecked = false;
            }
        }

        /// <summary>
        /// Update the gridsource for DataGrid
        /// </summary>
        /// <param name="measure">List<ScaleMeasurement></param>
        public void UpdateGridSource(List<ScaleMeasurement> measure)
        {
            // Clearing the header box first raises its Unchecked handler while the old list is
            // still bound.
            chkSelectAll.IsChecked = false;
            dgDataArea.ItemsSource = null;
            if (gridOwner == GridOwner.DataTab)
            {
                // An empty or null list hides the whole grid in the parent view and shows its
                // message label, with a count of "0".
                if (measure == null || measure.Count == 0)
                {
                    txtblkCount.Text = "0";
                    scaleData.ucScaleDataGrid.Visibility = System.Windows.Visibility.Hidden;
                    scaleData.lblMsg.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    scaleData.ucScaleDataGrid.Visibility = System.Windows.Visibility.Visible;
                    scaleData.lblMsg.Visibility = System.Windows.Visibility.Hidden;
                    dgDataArea.ItemsSource = measure;
                    #region to sort data grid
                    // The sort recorded by dgDataArea_Sorting is added back to the view, and the
                    // column's SortDirection is set so the header shows the arrow.
                    if (sortColumnName != "")
                    {
                        dgDataArea.Items.SortDescriptions.Add(new SortDescription(sortColumnName, sortDirection));
                        dgDataArea.Items.Refresh();
                        dgDataArea.Columns[sortColumnIndex].SortDirection = sortDirection;
                    }
                    #endregion to sort data grid
                    // The count text starts with a space.
                    txtblkCount.Text = " " + measure.Count.ToString();
                }

                // The busy indicator is hidden on both data-tab branches, empty or not.
                App.ShowHideBusyIndicator(false);
            }
            else if (gridOwner == GridOwner.DataTransfer)
            {
                //assigning new data source to reset due to some glitches in grid
                dgDataArea.ItemsSource = null;
                // Transfer mode binds the list as given, with no count update, empty-list message
                // or sort replay; other owners leave ItemsSource null.
                dgDataArea.ItemsSource = measure;
            }

            // Runs on every data update, so column visibility follows the current patient's level.
            ShowStressLevelForAdvanceUser();
        }


        public List<ScaleMeasurement> GetFilteredData(DateTime? fromDate, DateTime? toDate)
        {
            // The service result is queried for the patient in
            // GeneralDeclaration.currentSelectedPatientId. Convert.ToDateTime turns a null date
            // into DateTime.MinValue.
            List<ScaleMeasurement> scaleMeasurement = new List<ScaleMeasurement>();
            ScaleMeasurementService service = new ScaleMeasurementService();
            scaleMeasurement = service.GetScaleMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, Convert.ToDateTime(fromDate), Convert.ToDateTime(toDate), false);
            // An empty result is returned as null, which UpdateGridSource treats the same as an
            // empty list.
            if (scaleMeasurement != null && scaleMeasurement.Count > 0)
                return scaleMeasurement;
            else
                return null;
        }

        public void ShowStressLevelForAdvanceUser()
        {
            // The bone mass header is rebuilt here in pounds or kilograms, because this method
            // runs on each update, unlike Loaded.
            if (GeneralDeclaration.settings.MetricFormat.CheckStringEquality("Imperial"))
            {
                dgBoneMass.Header = SetGridHeader("/Images\\icon_scaleBone_PDF.png", Application.Current.Resources["Scale_DG_Pound"].ToString(), Application.Current.Resources["ScaleAddEdit_TT_BoneMass"].ToString());
            }
            else
            {
                dgBoneMass.Header = SetGridHeader("/Images\\icon_scaleBone_PDF.png", Application.Current.Resources["Scale_DG_Kg"].ToString(),Application.Current.Resources["ScaleAddEdit_TT_BoneMass"].ToString());
            }

            // Advanced columns are shown only when the patient's UserLevel equals "Advanced",
            // ignoring case; no patient details counts as basic and hides them.
            if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {

                dgComment.Header = Application.Current.Resources["Scale_DG_Comment"].ToString();
                dgBodyFatPctUpper.Visibility = System.Windows.Visibility.Visible;
                dgBodyFatDown.Visibility = System.Windows.Visibility.Visible;
                dgWaterPct.Visibility = System.Windows.Visibility.Visible;
                dgMusclePct.Visibility = System.Windows.Visibility.Visible;
                dgMusclePctUpper.Visibility = System.Windows.Visibility.Visible;
                dgMusclePctLower.Visibility = System.Windows.Visibility.Visible;
                dgBoneMass.Visibility = System.Windows.Visibility.Visible;
                dgBMRKCal.Visibility = System.Windows.Visibility.Visible;
                dgAMRKCal.Visibility = System.Windows.Visibility.Visible;
                dgActivityGrade.Visibility = System.Windows.Visibility.Visible;

                 dgWaistCircumferenceCm.Visibility = System.Windows.Visibility.Visible;
                 dgHipCircumferenceCm.Visibility = System.Windows.Visibility.Visible;
                 dgWHR.Visibility = System.Windows.Visibility.Visible;
                
                
            }
            else
            {
                dgComment.Header = Application.Current.Resources["Scale_DG_CommentBasic"].ToString();
                dgBodyFatPctUpper.Visibility = System.Windows.Visibility.Hidden;
                dgBodyFatDown.Visibility = System.Windows.Visibility.Hidden;
                dgWaterPct.Visibility = System.Windows.Visibility.Hidden;
                dgMusclePct.Visibility = System.Windows.Visibility.Hidden;
                dgMusclePctUpper.Visibility = System.Windows.Visibility.Hidden;
                dgMusclePctLower.Visibility = System.Windows.Visibility.Hidden;
                dgBoneMass.Visibility = System.Windows.Visibility.Hidden;
                dgBMRKCal.Visibility = System.Windows.Visibility.Hidden;
                dgAMRKCal.Visibility = System.Windows.Visibility.Hidden;
                dgActivityGrade.Visibility = System.Windows.Visibility.Hidden;
                dgWaistCircumferenceCm.Visibility = System.Windows.Visibility.Hidden;
                dgHipCircumferenceCm.Visibility = System.Windows.Visibility.Hidden;
                 dgWHR.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// to check whether any unchecked record is present in records or not
        /// </summary>
        /// <returns></returns>
        public bool isAllDataSelected()
        {
            // Returns true when no row has CheckAll false, so an empty list counts as all
            // selected. The source must be a List<ScaleMeasurement>; a null source throws.
            return (dgDataArea.ItemsSource as List<ScaleMeasurement>).Where(t => !t.CheckAll).Select(t => t.ScaleMeasurementID).ToList().Count > 0 ? false : true;
        }
    }
}
