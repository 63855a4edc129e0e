/*
 * A WPF user control that lists glucose measurements in a grid, with one check box per row kept in
 * step with a select-all box. Column headers come from application resources and the current
 * user's glucose display unit. The selection handler stores the chosen measurement and sets a
 * shared flag in GeneralDeclaration; a double-click then opens that measurement in an edit dialog.
 * Updates from the dialog are relayed to OnGlucoseUpdate subscribers. The sort handler records the
 * column and the direction the grid is about to apply in public fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Belrilin.HealthCoach.ServiceRef;
using Belrilin.HealthCoach.Core.Entity;
using System.ComponentModel;
using Belrilin.HealthCoach.Core.Enums;
using System.Xml.Linq;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucGlucoseDataGrid : UserControl
    {
        /// <summary>
        /// Set by the selection handler and read by the double-click handler; it is null when
        /// nothing is selected or the selected item is not a GlucoseMeasurement.
        /// </summary>
        private Core.Entity.GlucoseMeasurement currentSelectedGlucoseMeasurement = null;
        private event RoutedEventHandler glucoseUpdateHandler;
        /// <summary>
        /// The custom accessors combine and remove delegates on the private field, which
        /// editGlucoseMeasurement_OnUpdate invokes.
        /// </summary>
        public event RoutedEventHandler OnGlucoseUpdate
        {
            add { glucoseUpdateHandler = (RoutedEventHandler)System.Delegate.Combine(glucoseUpdateHandler, value); }
            remove { glucoseUpdateHandler = (RoutedEventHandler)System.Delegate.Remove(glucoseUpdateHandler, value); }
        }
        public Belrilin.HealthCoach.Core.Enums.GridOwner gridOwner;
        public chAddEditGlucoseMeasurements editGlucoseMeasurement;
        /// <summary>
        /// Set just before a single row's uncheck clears the select-all box, so the select-all
        /// Unchecked handler resets this flag instead of unchecking every row.
        /// </summary>
        public bool SingleRecordUnselected = false;
        public ListSortDirection sortDirection = ListSortDirection.Ascending;
        public string sortColumnName = string.Empty;
        public int sortColumnIndex = 0;


        public ucGlucoseDataGrid()
        {
            InitializeComponent();
            this.Loaded += ucGlucoseDataGrid_Loaded;
            
        }

        public void ucGlucoseDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // The user level string is compared without regard to case against the name of the
            // Advanced enum value.
            if (Core.GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                dgComment.Header = Application.Current.Resources["Glucose_DG_Comment"].ToString();
            else
                dgComment.Header = Application.Current.Resources["Glucose_DG_CommentBasic"].ToString();

            // The unit name's underscore becomes a slash, so a setting of "mg_dL" gives a header
            // ending in "mg/dL".
            sugarLevelForSettingsUnitColumn.Header = Application.Current.Resources["Glucose_DG_SugarLevel"].ToString() + "\n" + Core.GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Replace("_", "/");

            // The device-unit column shows the other unit. A mg_dL setting gives an mmol/L header,
            // and any other setting gives mg/dL.
            if (Core.GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(Core.Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
                sugarLevelForDeviceUnitColumn.Header = Application.Current.Resources["Glucose_DG_SugarLevel"].ToString() + "\n" + Core.Enums.GlucoseUnit.mmol_L.ToString().Replace("_", "/");
            else
                sugarLevelForDeviceUnitColumn.Header = Application.Current.Resources["Glucose_DG_SugarLevel"].ToString() + "\n" + Core.Enums.GlucoseUnit.mg_dL.ToString().Replace("_", "/");
        }

        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Only a List of GlucoseMeasurement is handled; any other ItemsSource leaves the rows
            // unchanged.
            var myList = dgGlucoseMeasurement.ItemsSource as List<Belrilin.HealthCoach.Core.Entity.GlucoseMeasurement>;
            if (myList != null)
            {
                foreach (var user in myList)
                    user.IsChecked = true;

                // Refresh redraws the rows so the changed IsChecked values appear in the grid.
                dgGlucoseMeasurement.Items.Refresh();
            }
        }

        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!SingleRecordUnselected)
            {
                var myList = dgGlucoseMeasurement.ItemsSource as List<Belrilin.HealthCoach.Core.Entity.GlucoseMeasurement>;
                if (myList != null)
                {
                    foreach (var user in myList)
                        user.IsChecked = false;

                    dgGlucoseMeasurement.Items.Refresh();
                }
            }
            else
                SingleRecordUnselected = false;
        }

        private void InnerCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Select-all becomes checked only when this check leaves no unchecked row.
            if (!chkSelectAll.IsChecked.Value)
                chkSelectAll.IsChecked = isAllDataSelected();
        }

        private void InnerCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (chkSelectAll.IsChecked.Value)
            {
                // The flag must be set first, because setting IsChecked to false raises
                // chkSelectAll_Unchecked, which would otherwise clear every row.
                SingleRecordUnselected = true;
                chkSelectAll.IsChecked = false;
            }
        }

        private void dgGlucoseMeasurement_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // The grid has not yet changed the column's direction, so the current one is flipped
            // to predict the next. For example, Ascending is recorded as Descending, and an
            // unsorted (null) column is recorded as Ascending.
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
            // The column's path and display index are kept beside the direction in public fields.
            sortColumnName = e.Column.SortMemberPath;
            sortColumnIndex = e.Column.DisplayIndex;
        }

        private void dgGlucoseMeasurement_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                currentSelectedGlucoseMeasurement = (dgGlucoseMeasurement.SelectedItem as Core.Entity.GlucoseMeasurement);
                // Marks in shared state that the grid selection has changed.
                Core.GeneralDeclaration.isGridSelectionChange = true;
            }
            catch (Exception ex)
            {
                Core.GeneralMethods.HandleError(ex);
            }
        }

        private void dgDataArea_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With no selection, a message from the UpdateValidation resource is shown instead
                // of the dialog.
                if (currentSelectedGlucoseMeasurement != null)
                {
                    editGlucoseMeasurement = new chAddEditGlucoseMeasurements();
                    // For DataTransfer, the dialog edits in memory using the row's medication
                    // references and hides the medication link. DataTab uses Edit mode, and other
                    // owners keep the dialog's default mode.
                    if (gridOwner == Core.Enums.GridOwner.DataTransfer)
                    {
                        editGlucoseMeasurement.memoryUpdatedMedications = currentSelectedGlucoseMeasurement.MeasurementMedicationRefToInsert;
                        editGlucoseMeasurement.operationMode = chAddEditGlucoseMeasurements.OperationMode.MemoryEdit;
                        editGlucoseMeasurement.ShowMedicationLink = false;
                    }
                    else if(gridOwner == Core.Enums.GridOwner.DataTab)
                        editGlucoseMeasurement.operationMode = chAddEditGlucoseMeasurements.OperationMode.Edit;

                    // The handler is attached before ShowDialog because the dialog is modal and
                    // can raise OnUpdate before the call returns.
                    editGlucoseMeasurement.OnUpdate += new RoutedEventHandler(editGlucoseMeasurement_OnUpdate);
                    editGlucoseMeasurement.glucoseMeasurementToInsert = currentSelectedGlucoseMeasurement;
                    editGlucoseMeasurement.ShowDialog();
                }
                else
                    App.ShowOkMsg(Application.Current.Resources["UpdateValidation"].ToString());
            }
            catch (Exception ex)
            {
                Core.GeneralMethods.HandleError(ex);
            }
        }

        private void dgGlucoseMeasurement_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            Core.Entity.GlucoseMeasurement measurement = e.Row.DataContext as Core.Entity.GlucoseMeasurement;
            // Measurements dated after the current local time get an AliceBlue row, and all others
            // are set to Transparent so every loaded row gets a background.
            if (measurement.MeasurementDate > DateTime.Now)
                e.Row.Background = new SolidColorBrush(System.Windows.Media.Colors.AliceBlue);
            else
                e.Row.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
        }

        private void editGlucoseMeasurement_OnUpdate(object sender, RoutedEventArgs e)
        {
            // Subscribers receive a null sender and null arguments, so they cannot tell which
            // measurement changed.
            if (glucoseUpdateHandler != null)
                glucoseUpdateHandler(null, null);
        }

        private void btnGlucoseInfo_Click(object sender, RoutedEventArgs e)
        {
            chGlucoseInfo glucose = new chGlucoseInfo();
            glucose.ShowDialog();
        }

        private void btnGlucoseInfo_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void btnGlucoseInfo_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        public void ShowStressLevelForAdvanceUser()
        {
            if (Core.GeneralDeclaration.currentPatientDetails != null && Core.GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {                
            }
            else
            {                
            }
        }
        /// <summary>
        /// The result is true when no row has IsChecked false, which includes an empty list. For
        /// example, three rows with one unchecked give a count of 1, so the result is false.
        /// </summary>
        public bool isAllDataSelected()
        {
            return ((dgGlucoseMeasurement.ItemsSource as List<Belrilin.HealthCoach.Core.Entity.GlucoseMeasurement>).Where(t => t.IsChecked == false).Select(t => t.GlucoseMeasurementID)).ToList<int>().Count > 0 ? false : true;
        }
    }
}
