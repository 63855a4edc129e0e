/*
 * A WPF control that shows a master grid of measurement summaries, where each row can expand into
 * a nested grid of that entry's individual measurements. The sorting handlers record sort state
 * for the master grid and for all details grids. UpdateGridSource applies the master sort again
 * when data is reloaded, and the details sort is applied again as each row's details load. Details
 * column widths are copied from the master columns above them, so they are set again on size
 * change and on every details load. The checkbox handlers keep the select-all header and every
 * detail's IsChecked flag in step. Double-clicking a detail opens an edit dialog whose updates are
 * passed on through OnASUpdate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core.Entity;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucASDataGrid : UserControl
    {
        #region PRIVATE VARIABLES

        /// <summary>
        /// The detail last selected in any details grid. SelectionChanged sets it and the
        /// double-click handler reads it, where null means there is nothing to edit.
        /// </summary>
        private ASMeasurementDetails currentSelectedMeasurement;

        #endregion PRIVATE VARIABLES

        #region PUBLIC VARIABLES

        /// <summary>
        /// A new dialog instance is created on every double-click and stored here.
        /// </summary>
        public chAddEditASMeasurement addEditASMeasurement;

        public ucASData ASData;

        public chShowASDataTransfer ASDataTransfer;

        /// <summary>
        /// Raised with a null sender and null args whenever the edit dialog reports an update, so
        /// handlers must not rely on either argument.
        /// </summary>
        public event RoutedEventHandler OnASUpdate;

        /// <summary>
        /// Chooses the behaviour. DataTransfer hides the select-all box and checkbox column and
        /// edits in memory, while DataTab uses normal edit mode.
        /// </summary>
        public GridOwner gridOwner;

        public bool IsAnyRecordModified = false;
        /// <summary>
        /// InnerCheckBox_UnChecked sets this just before it clears the header box, so the resulting
        /// chkSelectAll_Unchecked leaves the other details checked. Only chkSelectAll_Checked
        /// resets it to false.
        /// </summary>
        public bool SingleRecordUnselected = false;

        public List<Measurements> gridSource;

        /// <summary>
        /// Master grid sort state, recorded by dgASMeasurements_Sorting and applied again in
        /// UpdateGridSource. An empty name means no sort has been chosen. A Date sort here also
        /// orders each details grid by MeasurementTime.
        /// </summary>
        public ListSortDirection sortDirection = System.ComponentModel.ListSortDirection.Ascending;
        public int sortColumnIndex = 0;
        public string sortColumnName = string.Empty;

        /// <summary>
        /// One sort state shared by every details grid. Sorting any of them sets the order used for
        /// each details grid loaded afterwards.
        /// </summary>
        public ListSortDirection detailsSortDirection = System.ComponentModel.ListSortDirection.Ascending;
        public int detailsSortColumnIndex = 0;
        public string detailsSortColumnName = string.Empty;

        #endregion PUBLIC VARIABLES

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor.
        /// </summary>
        public ucASDataGrid()
        {
            InitializeComponent();
            // Loaded can fire again when the control is re-added to the visual tree, so the
            // owner-specific setup and unit headers run again each time.
            Loaded += ucASDataGrid_Loaded;
        }

        #endregion CONSTRUCTORS

        #region EVENTS

        /// <summary>
        /// Event: Fired on page loaded
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An RoutedEventArgs that contains the event data.</param>
        public void ucASDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DoPageLoad();
            SetColumnHeader();
        }

        /// <summary>
        /// Event: Fired on size change of data grid control
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void ASDataGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Master column ActualWidths change with size, so every expanded details grid needs
            // its widths copied again. ContainerFromItem returns null for rows that have not been
            // realised, and those rows are skipped.
            foreach (object item in dgASMeasurements.Items)
            {

                DataGridRow row = null;
                row = dgASMeasurements.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (row != null && row.DetailsVisibility == Visibility.Visible)
                {

                    DataGridDetailsPresenter dp = null;
                    // Searches the row's visual tree for the details presenter, then resolves the
                    // named grid inside its template using the presenter as the templated parent.
                    dp = GetDetailsGridFromRowDetailsTemplate(row);
                    DataTemplate dt = dp.ContentTemplate;
                    DataGrid dg = (DataGrid)dt.FindName("dgASMeasurementDetails", dp);

                    foreach (DataGridColumn dgc in dg.Columns)
                        SetColumnAttributes(dgc);
                }

            }
        }
        /// <summary>
        /// Event: Fired in order to load details for each main grid record.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">DataGridRowDetailsEventArgs Event Data.</param>
        private void dgASMeasurements_LoadingRowDetails(object sender, System.Windows.Controls.DataGridRowDetailsEventArgs e)
        {
            if (e.Row.DataContext != null)
            {
                // This event is attached to the master grid, so sender's ItemsSource is the master
                // list. The summary behind this row is found again by ASMeasurementId.
                List<ASMeasurements> ASMs = (sender as DataGrid).ItemsSource as List<ASMeasurements>;
                ASMeasurements m = ASMs.Where(data => data.ASMeasurementId == ((ASMeasurements)e.Row.DataContext).ASMeasurementId).FirstOrDefault();

                if (m != null)
                {
                    // A master Date sort orders the details by MeasurementTime in the same
                    // direction, and any other master sort, or none, orders them ascending. For
                    // example, a master sort of Date descending lists each day's latest
                    // measurement first.
                    if (sortColumnName.Equals("Date", StringComparison.InvariantCultureIgnoreCase) && sortDirection.Equals(ListSortDirection.Ascending))
                        ((DataGrid)e.DetailsElement).ItemsSource = m.ASMeasurementDetails.OrderBy(d => d.MeasurementTime);
                    else if (sortColumnName.Equals("Date", StringComparison.InvariantCultureIgnoreCase) && sortDirection.Equals(ListSortDirection.Descending))
                        ((DataGrid)e.DetailsElement).ItemsSource = m.ASMeasurementDetails.OrderByDescending(d => d.MeasurementTime);
                    else
                        ((DataGrid)e.DetailsElement).ItemsSource = m.ASMeasurementDetails.OrderBy(d => d.MeasurementTime);

                    // Widths are copied after the source is bound so that these columns line up
                    // with the master columns above them.
                    foreach (DataGridColumn dgc in ((DataGrid)e.DetailsElement).Columns)
                        SetColumnAttributes(dgc);

                    // The recorded details sort is applied only when one exists and the master
                    // grid is not sorted by Date, so the Date ordering set above is kept. The
                    // index recorded from the clicked column's DisplayIndex chooses which header
                    // shows the arrow.
                    if (detailsSortColumnName != "" && !sortColumnName.Equals("Date", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ((DataGrid)e.DetailsElement).Items.SortDescriptions.Add(new SortDescription(detailsSortColumnName, detailsSortDirection));
                        ((DataGrid)e.DetailsElement).Items.Refresh();
                        ((DataGrid)e.DetailsElement).Columns[this.detailsSortColumnIndex].SortDirection = detailsSortDirection;
                    }
                }
            }
        }

        /// <summary>
        /// Event: fire on clicking of grid header's title.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">DataGridSortingEventArgs Event Data.</param>
        private void dgASMeasurements_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Sorting fires before the grid applies the new sort, so SortDirection still holds the
            // previous direction. The recorded direction is its opposite, and null (never sorted)
            // becomes Ascending. For example, a column showing Ascending is recorded as
            // Descending.
            if (e.Column.SortDirection != null)
            {
                this.sortDirection = e.Column.SortDirection.Value;
                if (sortDirection.Equals(ListSortDirection.Ascending))
                    this.sortDirection = ListSortDirection.Descending;
                else
                    this.sortDirection = ListSortDirection.Ascending;
            }
            else            
                this.sortDirection = ListSortDirection.Ascending;   

            // SortMemberPath is the property name that later SortDescriptions use and that is
            // compared with "Date".
            this.sortColumnName = e.Column.SortMemberPath;
            this.sortColumnIndex = e.Column.DisplayIndex;
        }

        /// <summary>
        /// Event: fire on clicking of grid header's title.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">DataGridSortingEventArgs Event Data.</param>
        private void dgASMeasurementDetails_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Uses the same toggle rule as the master grid, but writes the shared details state.
            if (e.Column.SortDirection != null)
            {
                this.detailsSortDirection = e.Column.SortDirection.Value;
                if (detailsSortDirection.Equals(ListSortDirection.Ascending))
                    this.detailsSortDirection = ListSortDirection.Descending;
                else
                    this.detailsSortDirection = ListSortDirection.Ascending;
            }
            else            
                this.detailsSortDirection = ListSortDirection.Ascending;   

            this.detailsSortColumnName = e.Column.SortMemberPath;
            this.detailsSortColumnIndex = e.Column.DisplayIndex;
        }

        /// <summary>
        /// Event: Fire on selection change of any record.
        /// </summary>
        /// <param name="sender">The source of the event.</param>  
        /// <param name="e">SelectionChangedEventArgs Event Data.</param>  
        private void dgASMeasurementDetails_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The as-casts give null when nothing is selected, for example after LostFocus
                // clears the selection.
                currentSelectedMeasurement = (sender as DataGrid).SelectedItem as ASMeasurementDetails;
                // Sets the application-wide flag on every selection change, including one that
                // clears the selection.
                GeneralDeclaration.isGridSelectionChange = true;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Event: Event raised when grid rows are loaded. This event is used to color rows having a date in the future.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data.</param>
        private void dgASMeasurementDetails_LoadingRowDetails(object sender, DataGridRowDetailsEventArgs e)
        {
            // Highlights rows that lie in the future, meaning a date after today, or today with a
            // time later than now. For example, at 14:00 a measurement for today at 15:30 is
            // highlighted. Because of the short-circuit, MeasurementTime is read only for today's
            // entries.
            ASMeasurementDetails grdUpd = e.Row.DataContext as ASMeasurementDetails;
            // The else branch resets the background explicitly, so a reused row container does not
            // keep a highlight set for an earlier item.
            if (grdUpd.MeasurementDate > DateTime.Now.Date || (grdUpd.MeasurementDate == DateTime.Now.Date && grdUpd.MeasurementTime.Value.TimeOfDay > DateTime.Now.TimeOfDay))
                e.Row.Background = new SolidColorBrush(Colors.AliceBlue);// RGB Code: #F0F8FF
            else
                e.Row.Background = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Event: Fired on doulble clicking of cell
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void dgASMeasurementDetails_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Without a selected detail the user only gets the validation message and no
                // dialog opens.
                if (currentSelectedMeasurement != null)
                {
                    addEditASMeasurement = new chAddEditASMeasurement();
                    // DataTransfer edits the in-memory record, passes its pending medication
                    // references and hides the medication link. DataTab uses plain Edit, and any
                    // other owner leaves the dialog's default mode.
                    if (gridOwner == GridOwner.DataTransfer)
                    {
                        addEditASMeasurement.memoryUpdatedMedications = currentSelectedMeasurement.MeasurementMedicationRefToInsert;
                        addEditASMeasurement.operationMode = chAddEditASMeasurement.OperationMode.MemoryEdit;
                        addEditASMeasurement.ShowMedicationLink = false;
                    }
                    else if (gridOwner == GridOwner.DataTab)
                        addEditASMeasurement.operationMode = chAddEditASMeasurement.OperationMode.Edit;
                    // The handler is attached before the dialog is shown so that any update made
                    // in it reaches OnASUpdate.
                    addEditASMeasurement.OnUpdate += addEditASMeasurement_OnUpdate;
                    addEditASMeasurement.asMeasurementUpdate = currentSelectedMeasurement;
                    addEditASMeasurement.ShowDialog();
                }
                else
                    App.ShowOkMsg(Application.Current.Resources["UpdateValidation"].ToString());
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Event: Fired on clicking of plus icon to show details grid
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void btnRowDetailsExpander_Click(object sender, RoutedEventArgs e)
        {
            // The expander image sits inside the row template, so the code walks up the visual
            // tree from the clicked element to find its DataGridRow.
            var presenter = (DependencyObject)e.OriginalSource;
            while (presenter != null && !(presenter is DataGridRow))
            {
                presenter = VisualTreeHelper.GetParent(presenter);
            }

            if (presenter != null && presenter is DataGridRow)
            {
                DataGridRow row = (DataGridRow)presenter;
                // Toggles the details and swaps the icon to match. Showing the details lets the
                // grid load them, which runs dgASMeasurements_LoadingRowDetails.
                if (row.DetailsVisibility == Visibility.Collapsed)
                {
                    row.DetailsVisibility = System.Windows.Visibility.Visible;
                    (sender as Image).Source = App.GetBitmapImage("/Images\\icon_gridCollapse.png", UriKind.Relative);
                }
                else
                {
                    row.DetailsVisibility = System.Windows.Visibility.Collapsed;
                    (sender as Image).Source = App.GetBitmapImage("/Images\\icon_gridExpand.png", UriKind.Relative);
                }
            }

        }

        /// <summary>
        /// Event: Fired on lost focus of the grid
        /// </summary>
        /// <param name="sender">The source of the event.</param>  
        /// <param name="e">RoutedEventArgs Event Data.</param>  
        private void dgASMeasurementDetails_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as DataGrid).SelectedItem = null;
        }

        /// <summary>
        /// Event: Fired on scrolling on the measurements grid
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void dgASMeasurements_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Scrolls by exactly one line per wheel event, whatever the size of Delta. Because
            // this is a tunnelling Preview event on the master grid, marking it handled also stops
            // nested details grids from scrolling by themselves.
            DataGrid dg = sender as DataGrid;
            if (dg != null)
            {
                // DG_ScrollViewer is the ScrollViewer name in the DataGrid template. If it is not
                // found, nothing scrolls, but the event is still marked handled.
                ScrollViewer verticalScroller = dg.Template.FindName("DG_ScrollViewer", dg) as ScrollViewer;
                if (verticalScroller != null)
                {
                    if (e.Delta > 0) ScrollBar.LineUpCommand.Execute(null, verticalScroller);
                    else ScrollBar.LineDownCommand.Execute(null, verticalScroller);
                }
            }

            e.Handled = true;
        }


        /// <summary>
        /// Event: Fired on updations successfully happened
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void addEditASMeasurement_OnUpdate(object sender, RoutedEventArgs e)
        {
            // Passes the dialog's update on to this control's listeners, if there are any.
            if (OnASUpdate != null)
                OnASUpdate(null, null);
        }



        /// <summary>
        /// Event: Fired on All checkbox Checking
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Requires ItemsSource to be a List<ASMeasurements>. All details from every master row
            // are flattened so that every detail is checked, and not only the details of expanded
            // rows.
            List<ASMeasurements> dataSource = dgASMeasurements.ItemsSource as List<ASMeasurements>;
            List<ASMeasurementDetails> ASMeasurementDetails = new List<ASMeasurementDetails>();
            foreach (ASMeasurements data in dataSource)
                ASMeasurementDetails.AddRange(data.ASMeasurementDetails);

            if (ASMeasurementDetails != null)
            {
                foreach (var data in ASMeasurementDetails)
                    data.IsChecked = true;

                // Refresh redraws the rows so that the nested checkboxes show the new IsChecked
                // values.
                dgASMeasurements.Items.Refresh();
            }

            // Clears the single-uncheck marker so that a later header uncheck clears every detail
            // again.
            SingleRecordUnselected = false;
        }

        /// <summary>
        /// Event: Fired on All checkbox unchecking
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // When the flag is set, the header was unchecked as a side effect of one detail being
            // unchecked, so the other details keep their state.
            if (!SingleRecordUnselected)
            {
                List<ASMeasurements> dataSource = dgASMeasurements.ItemsSource as List<ASMeasurements>;
                List<ASMeasurementDetails> ASMeasurementDetails = new List<ASMeasurementDetails>();
                foreach (ASMeasurements data in dataSource)
                    ASMeasurementDetails.AddRange(data.ASMeasurementDetails);

                if (ASMeasurementDetails != null)
                {
                    foreach (var data in ASMeasurementDetails)
                        data.IsChecked = false;

                    dgASMeasurements.Items.Refresh();
                }
            }
            else
                SingleRecordUnselected = true;
        }

        /// <summary>
        /// Event: Fired on individual checkbox checking
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void InnerCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Runs only while the header is unchecked. If this check completes the set, checking
            // the header runs chkSelectAll_Checked, which sets every detail again and changes
            // nothing.
            if (!chkSelectAll.IsChecked.Value)
                chkSelectAll.IsChecked = IsAllDataSelected();
        }

        /// <summary>
        /// Event: Fired on individual checkbox unchecking
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events data</param>
        private void InnerCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            // The flag must be set before the header is unchecked, because chkSelectAll_Unchecked
            // runs during that assignment and reads it.
            if (chkSelectAll.IsChecked.Value)
            {
                SingleRecordUnselected = true;
                chkSelectAll.IsChecked = false;
            }
        }
        #endregion EVENTS

        #region METHODS

        /// <summary>
        /// Page initial Loading
        /// </summary>
        public void DoPageLoad()
        {
            // Only DataTransfer changes the count label and hides select-all. Other owners keep
            // the defaults from the XAML.
            if (gridOwner == GridOwner.DataTransfer)
            {
                txtblkDataCount.Text = Application.Current.Resources["ASDataGrid_TB_DataCountForDataTransfer"].ToString();
                chkSelectAll.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// To check if all grid data is being seleted or not
        /// </summary>
        public bool IsAllDataSelected()
        {
            // Flattens every detail across the master rows, as the select-all handlers do.
            List<ASMeasurements> dataSource = dgASMeasurements.ItemsSource as List<ASMeasurements>;
            List<ASMeasurementDetails> ASMeasurementDetails = new List<ASMeasurementDetails>();
            foreach (ASMeasurements data in dataSource)
                ASMeasurementDetails.AddRange(data.ASMeasurementDetails);

            // True when no detail is unchecked, and therefore also true when there are no details.
            // For example, with three details and one unchecked, the result is false.
            bool result = (from t in ASMeasurementDetails where t.IsChecked == false select t.ASMeasurementDetailID).ToList().Count > 0 ? false : true;
            return result;
        }

        /// <summary>
        /// Updates the grid source and fill grid control
        /// </summary>
        /// <param name="asMeasures">Measured values to be bind to grid</param>
        public void UpdateGridSource(List<ASMeasurements> asMeasures)
        {
            // Unchecking the header here runs chkSelectAll_Unchecked against the old ItemsSource
            // before it is replaced, if the header was checked.
            chkSelectAll.IsChecked = false;
            DoPageLoad();
            dgASMeasurements.ItemsSource = null;
            // The grid stays collapsed unless there is data, so an empty reload shows only the
            // message.
            dgControls.Visibility = Visibility.Collapsed;//to avoid visible grid header
            if (asMeasures != null && asMeasures.Count > 0)
            {
                dgControls.Visibility = Visibility.Visible;
                lblMsg.Visibility = Visibility.Collapsed;
                dgASMeasurements.ItemsSource = asMeasures;
                // Applies the sort recorded by the last header click to the new data and marks its
                // column.
                if (sortColumnName != "")
                {
                    dgASMeasurements.Items.SortDescriptions.Add(new SortDescription(sortColumnName, sortDirection));
                    dgASMeasurements.Items.Refresh();
                    dgASMeasurements.Columns[sortColumnIndex].SortDirection = sortDirection;
                }
                // Counts individual details, not master rows. For example, two summaries with 3
                // and 4 details give " 7".
                txtblkCount.Text = " " + asMeasures.Sum(d => d.ASMeasurementDetails.Count());
            }
            else
            {
                dgControls.Visibility = Visibility.Collapsed;
                lblMsg.Visibility = Visibility.Visible;
            }
            // Headers are set again after each reload so that they follow the current units
            // setting.
            SetColumnHeader();

            // The busy indicator is hidden on both the data path and the empty path.
            App.ShowHideBusyIndicator(false);
        }

        /// <summary>
        /// Fill grid columns header.
        /// </summary>
        public void SetColumnHeader()
        {
            // When the units setting compares equal to "Imperial", the distance and fat headers
            // use the Imperial resources. Otherwise they use the metric resources.
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                //set column header according to units setting
                colTotalNormalDistanceKm.Header = Application.Current.Resources["ASActivity_Master_DG_TotalDistanceWalkedMiles"].ToString();
                colTotalIntensiveDistanceKm.Header = Application.Current.Resources["ASActivity_Master_DG_TotalDistanceRunMiles"].ToString();
                colFatBurnt.Header = Application.Current.Resources["ASActivity_Master_DG_FatBurntOunces"].ToString();
            }
            else
            {
                colTotalNormalDistanceKm.Header = Application.Current.Resources["ASActivity_Master_DG_TotalDistanceWalked"].ToString();
                colTotalIntensiveDistanceKm.Header = Application.Current.Resources["ASActivity_Master_DG_TotalDistanceRun"].ToString();
                colFatBurnt.Header = Application.Current.Resources["ASActivity_Master_DG_FatBurntGram"].ToString();
            }
        }

        /// <summary>
        /// To set column properties
        /// </summary>
        /// <param name="column">column of the grid.</param>  
        public void SetColumnAttributes(DataGridColumn column)
        {
            // Details columns are identified by the name held in CustomProperty. Each width is
            // copied from the master column it sits under, and columns with other names keep their
            // widths.
            switch (CustomProperty.GetName(column))
            {
                case "colCheckBox":
                    {
                        // The checkbox column takes the expander's width so that the later columns
                        // line up with the master columns.
                        column.Width = colExpander.ActualWidth;
                        if (gridOwner == GridOwner.DataTransfer)
                            column.Visibility = Visibility.Collapsed;
                        break;
                    }
                case "colTime":
                    {
                        // In DataTab the checkbox column already takes the expander's width, so it
                        // is subtracted. For example, a date width of 120 and an expander width of
                        // 30 give 91. In DataTransfer that column is hidden, so the full width
                        // plus 1 is used.
                        if (gridOwner == GridOwner.DataTransfer)
                            column.Width = (colDate.ActualWidth + 1);
                        else
                            column.Width = (colDate.ActualWidth - colExpander.ActualWidth + 1);
                        break;
                    }
                case "colStepWalked":
                    {
                        column.Width = colTotalStepsWalked.ActualWidth;
                        break;
                    }
                case "colStepRun":
                    {
                        column.Width = colTotalStepsRun.ActualWidth;
                        break;
                    }
                case "colNormalDuration":
                    {
                        column.Width = colTotalNormalDuration.ActualWidth;
                        break;
                    }
                case "colIntensiveDuration":
                    {
                        column.Width = colTotalIntensiveDuration.ActualWidth;
                        break;
                    }
                case "colIsManually":
                    {
                        column.Width = colTotalNormalDistanceKm.ActualWidth;
                        break;
                    }
                case "colIncludeInGraph":
                    {
                        column.Width = colTotalIntensiveDistanceKm.ActualWidth;
                        break;
                    }
                case "colComment":
                    {
                        // isExpert defaults to true when no patient details are loaded. Only the
                        // Basic user level makes it false, and this choice picks between the two
                        // comment header resources.
                        bool isExpert = true;
                        if (GeneralDeclaration.currentPatientDetails != null)
                            isExpert = !GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Basic.ToString(), StringComparison.InvariantCultureIgnoreCase);

                        if (!isExpert)
                            column.Header = Application.Current.Resources["ASDataGrid_DG_Comment"].ToString();
                        else
                            column.Header = Application.Current.Resources["ASDataGrid_DG_CommentBasic"].ToString();

                        // The comment column spans three master columns, so their widths are added
                        // together.
                        column.Width = (colSmileLevel.ActualWidth + colFatBurnt.ActualWidth + colDailyKCal.ActualWidth);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Get details grid
        /// </summary>
        /// <param name="visualParent">Visual parent data</param>
        public DataGridDetailsPresenter GetDetailsGridFromRowDetailsTemplate(Visual visualParent)
        {
            // A depth-first search through the visual tree that returns the first
            // DataGridDetailsPresenter it finds, or null if there is none. The SizeChanged caller
            // uses the result without a null check, so every row with visible details must contain
            // one.
            DataGridDetailsPresenter dg = null;
            int childCount = VisualTreeHelper.GetChildrenCount(visualParent);

            for (int i = 0; i < childCount; i++)
            {
                Visual childVisual = (Visual)VisualTreeHelper.GetChild(visualParent, i);
                dg = childVisual as DataGridDetailsPresenter;

                if (dg == null)
                    dg = GetDetailsGridFromRowDetailsTemplate(childVisual);

                // Stops at the first match so that a sibling subtree cannot overwrite a result
                // already found.
                if (dg != null)
                    break;
            }
            return dg;
        }
        #endregion METHODS
    }
}
