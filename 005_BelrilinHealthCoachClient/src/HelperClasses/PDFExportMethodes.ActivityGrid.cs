/*
 * Builds one bordered table of activity measurements and appends it to the last section of a
 * RadDocument, creating that section when the document has none. An optional shaded header row of
 * ten column titles is followed by a thin spacer row. Each measurement day that has detail records
 * then adds a data row of daily totals, a shaded sub-header row, one row per detail record, and a
 * taller spacer row when the day is not the last one counted. Every alignment, title and width
 * comes from the PDFExportMesurmentActivity passed in, so columns in all these rows share one
 * configuration.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belrilin.HealthCoach.Core.Entity;
using Telerik.Windows.Documents.FormatProviders.Pdf;
using Telerik.Windows.Documents.Model;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    public static partial class PDFExportMethodes
    {
        #region -- Activity -----
        
        /// <summary>
        /// Appends the activity grid to document. measurmen supplies both the rows
        /// (ActivityMeasurement) and the per-column layout, and must not be null, nor may its
        /// ActivityMeasurement list be, since foreach on a null list throws. With an empty list,
        /// only the header and its spacer (or nothing, when isShowColumnHeaders is false) end up in
        /// the table, which is still added to the document.
        /// </summary>
        public static void CreateActivityGridDocument(RadDocument document, PDFExportMesurmentActivity measurmen, bool isShowColumnHeaders = true)
        {
            // Only the last section is used, so the grid lands after whatever earlier export
            // methods already put there. The as-cast also yields null when the last section is
            // some other type, and that case creates a fresh section just like an empty Sections
            // collection does.
            Section section = document.Sections.LastOrDefault() as Section;
            if (section == null)
            {
                section = new Section();
                document.Sections.Add(section);
            }

            Table table = new Table();
            // One border setting for the whole table: 1 unit thick, single line, mid-grey; the
            // spacer cells further down override it with zero-width cell borders.
            table.Borders = new TableBorders(new Border(1, BorderStyle.Single, Color.FromRgb(150, 150, 150)));

            // The table is attached to the section before any row exists; every row added below
            // goes into this same table object.
            section.Blocks.Add(table);

            //Header
            #region - header Column ------

            if (isShowColumnHeaders)
            {
                // With isShowColumnHeaders false, neither this header row nor the 5-unit spacer
                // under it is created, and the table starts directly with the first day's data
                // row.
                TableRow headerRow = new TableRow();
                table.Rows.Add(headerRow);
                
                // One variable is reused for all ten header cells; each block builds a new cell
                // and adds it, so the order of the blocks fixes the column order that the data
                // rows below must follow.
                TableCell headerRowItem;
                // 1
                headerRowItem = new TableCell();
                // Every header cell takes its alignment from the matching *_Alignment field, the
                // same field the data cell of that column uses, so titles and values line up the
                // same way.
                headerRowItem.TextAlignment = measurmen.MeasurementDate_Alignment;
                // Same padding on every header and body cell; only the smile-level data cell below
                // differs, with 5 instead of 0 as its last argument.
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                // The title text is the matching *_Header string from measurmen.
                AddHeaderCellValue(headerRowItem, measurmen.MeasurementDate_Header);
                // The date column's width field is Date_Size, while its alignment and title use
                // the MeasurementDate_ prefix.
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.Date_Size);
                // RGB 215 light grey marks header cells; the per-day sub-header row below reuses
                // the same shade.
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 2
                headerRowItem = new TableCell();
                headerRowItem.TextAlignment = measurmen.TotalStepsWalked_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.TotalStepsWalked_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.TotalStepsWalked_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 3
                headerRowItem = new TableCell();
                headerRowItem.TextAlignment = measurmen.TotalStepsRun_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.TotalStepsRun_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.TotalStepsRun_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 4
                headerRowItem = new TableCell();
                headerRowItem.TextAlignment = measurmen.TotalNormalDuration_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.TotalNormalDuration_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.TotalNormalDuration_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 5
                headerRowItem = new TableCell();
                headerRowItem.TextAlignment = measurmen.TotalIntensiveDuration_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.TotalIntensiveDuration_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.TotalIntensiveDuration_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 6
                headerRowItem = new TableCell();
                // Columns 6 and 7 hold the normal and intensive distances; their data cells show
                // the *DistanceDisplay values, not a raw kilometre number.
                headerRowItem.TextAlignment = measurmen.TotalNormalDistanceKm_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.TotalNormalDistanceKm_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.TotalNormalDistanceKm_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 7
                headerRowItem = new TableCell();
                headerRowItem.TextAlignment = measurmen.TotalIntensiveDistanceKm_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.TotalIntensiveDistanceKm_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.TotalIntensiveDistanceKm_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 8
                headerRowItem = new TableCell();
                headerRowItem.TextAlignment = measurmen.FatBurnt_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.FatBurnt_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.FatBurnt_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 9
                headerRowItem = new TableCell();
                headerRowItem.TextAlignment = measurmen.DailyKKcal_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.DailyKKcal_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.DailyKKcal_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem);

                // 10
                headerRowItem = new TableCell();
                // The smile-level column is the tenth and last; its width, SmileLevel_Size, is
                // reused for the comment column of the detail rows.
                headerRowItem.TextAlignment = measurmen.SmileLevel_Alignment;
                headerRowItem.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerRowItem.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerRowItem, measurmen.SmileLevel_Header);
                headerRowItem.PreferredWidth = new TableWidthUnit(measurmen.SmileLevel_Size);
                headerRowItem.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerRowItem); 
                
                //row for seperation - empty
                TableRow headerRowEmpty = new TableRow();
                // A 5-unit high row that separates the header from the first day of data.
                headerRowEmpty.Height = 5;
                table.Rows.Add(headerRowEmpty);

                TableCell headerRowItemEmpty = new TableCell();
                // The spacer is one cell spanning all ten columns; if a column is added or
                // removed, this span and the one in the per-day spacer below must change with it.
                headerRowItemEmpty.ColumnSpan = 10;
                headerRowItemEmpty.TextAlignment = measurmen.Comment_SubAlignment;
                // The cell gets an empty value, so it still holds content while showing no text.
                AddCellValue(headerRowItemEmpty, "", false);
                headerRowItemEmpty.PreferredWidth = new TableWidthUnit(0 );
                // Zero-thickness, style-none borders keep the spacer cell from drawing lines of
                // its own.
                headerRowItemEmpty.Borders = new TableCellBorders(new Border(0, BorderStyle.None, Color.FromRgb(150, 150, 150)));
                headerRowEmpty.Cells.Add(headerRowItemEmpty);            
            #endregion ------
            }
            #region - activity  ---
            // Counts only the days that produced rows; it starts at 1 so that, after a day is
            // written, it equals the number of rendered days so far.
            int index = 1;
            foreach (PDFExportActivityMasterMeasurementData item in measurmen.ActivityMeasurement)
            {
                // Days with a null or empty detail list are skipped entirely: no data row, no
                // sub-header, no spacer, and index does not advance.
                if (item.ASMeasurementDetails != null && item.ASMeasurementDetails.Count > 0)
                {
                    // Daily totals row: ten cells in the same order as the header, each with the
                    // header column's alignment and width.
                    TableRow row = new TableRow();
                    table.Rows.Add(row);

                    TableCell cell = new TableCell();
                    cell.TextAlignment = measurmen.MeasurementDate_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    // Only the date part is printed, formatted by ToShortDateString, which follows
                    // the current culture's short date pattern.
                    AddCellValue(cell,item.MeasurementDate.Date.ToShortDateString(), false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.Date_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.TotalStepsWalked_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    // Nullable totals print their value or leave the cell empty; a walked-step
                    // count of 8500 becomes "8500", no value becomes "".
                    AddCellValue(cell, item.TotalStepsWalked.HasValue ? item.TotalStepsWalked.ToString() : string.Empty, false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.TotalStepsWalked_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.TotalStepsRun_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    AddCellValue(cell, item.TotalStepsRun.HasValue ? item.TotalStepsRun.ToString() : string.Empty, false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.TotalStepsRun_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.TotalNormalDuration_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    AddCellValue(cell, item.TotalNormalDuration.HasValue ? item.TotalNormalDuration.ToString() : string.Empty, false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.TotalNormalDuration_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.TotalIntensiveDuration_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    AddCellValue(cell, item.TotalIntensiveDuration.HasValue ? item.TotalIntensiveDuration.ToString() : string.Empty, false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.TotalIntensiveDuration_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.TotalNormalDistanceKm_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    // The distance display values are reference-checked for null rather than
                    // HasValue, and whatever their ToString returns is what appears in the cell.
                    AddCellValue(cell, item.TotalNormalDistanceDisplay != null ? item.TotalNormalDistanceDisplay.ToString() : string.Empty, false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.TotalNormalDistanceKm_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.TotalIntensiveDistanceKm_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    AddCellValue(cell, item.TotalIntensiveDistanceDisplay != null ? item.TotalIntensiveDistanceDisplay.ToString() : string.Empty, false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.TotalIntensiveDistanceKm_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.FatBurnt_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    // FatBurnt is null-checked the same way; a null shows as an empty cell.
                    AddCellValue(cell, item.FatBurnt != null ? item.FatBurnt.ToString() : string.Empty, false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.FatBurnt_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.DailyKKcal_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    // The daily kilocalorie total follows the HasValue pattern of the other
                    // nullable totals.
                    AddCellValue(cell, item.DailyKKcal.HasValue ? item.DailyKKcal.ToString() : string.Empty, false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.DailyKKcal_Size);
                    row.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.SmileLevel_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 5);
                    // The smile cell is filled by AddCellImage instead of AddCellValue, given the
                    // SmileLevelImage value as a string, or an empty string when it is null.
                    AddCellImage(cell,item.SmileLevelImage != null ? item.SmileLevelImage.ToString() : string.Empty,false);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.SmileLevel_Size);
                    row.Cells.Add(cell); 

                    #region - activity detail --

                    //row for activity sub header
                    TableRow rowActivity = new TableRow();
                    // Sub-header row for this day's detail records, repeated once per rendered day
                    // and shaded like the main header.
                    table.Rows.Add(rowActivity);

                    // The first sub-header cell is blank so the detail columns start under the
                    // second top-level column. None of the sub-header cells sets a preferred
                    // width.
                    TableCell cellActivity = new TableCell();
                    cellActivity.TextAlignment = measurmen.MeasurementDate_Alignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, "");
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);
                    
                    // 1
                    cellActivity = new TableCell();
                    // Sub-header titles and alignments come from the *_SubHeader and
                    // *_SubAlignment fields, separate from the top-level ones.
                    cellActivity.TextAlignment = measurmen.MeasurementDate_SubAlignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.MeasurementDate_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);
                    // 2
                    cellActivity = new TableCell();
                    cellActivity.TextAlignment = measurmen.MeasurementTime_SubAlignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.MeasurementTime_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);

                    // 3
                    cellActivity = new TableCell();
                    cellActivity.TextAlignment = measurmen.NormalDuration_SubAlignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.NormalDuration_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);

                    // 4
                    cellActivity = new TableCell();
                    cellActivity.TextAlignment = measurmen.IntensiveDuration_SubAlignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.IntensiveDuration_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);

                    // 5
                    cellActivity = new TableCell();
                    cellActivity.TextAlignment = measurmen.StepWalked_SubAlignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.StepWalked_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);

                    // 6
                    cellActivity = new TableCell();
                    cellActivity.TextAlignment = measurmen.StepRun_SubAlignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.StepRun_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);

                    // 7
                    cellActivity = new TableCell();
                    // This column takes ImageForIsManually_Alignment, the same field its detail
                    // cell uses, instead of a *_SubAlignment field.
                    cellActivity.TextAlignment = measurmen.ImageForIsManually_Alignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.ImageForIsManually_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);

                    // 8
                    cellActivity = new TableCell();
                    cellActivity.TextAlignment = measurmen.IncludeInGraph_SubAlignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.IncludeInGraph_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity); 
                    
                    // 9
                    cellActivity = new TableCell();
                    // Comment title in the tenth column, under the smile-level column of the rows
                    // above.
                    cellActivity.TextAlignment = measurmen.Comment_SubAlignment;
                    cellActivity.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    cellActivity.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(cellActivity, measurmen.Comment_SubHeader);
                    cellActivity.Background = Color.FromRgb(215, 215, 215);
                    rowActivity.Cells.Add(cellActivity);
                    

                    //detail activity measurment data -----------------
                    foreach (PDFExportActivityDetailMeasurementData detailitem in item.ASMeasurementDetails)
                    {
                        // One row per detail record, in list order, each with ten cells matching
                        // the sub-header row above.
                        TableRow rowDetail = new TableRow();
                        table.Rows.Add(rowDetail);

                        // Blank leading cell, mirroring the blank first sub-header cell.
                        TableCell celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.MeasurementDate_Alignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        AddCellValue(celldetail, string.Empty, false);
                        rowDetail.Cells.Add(celldetail);

                        // 1
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.MeasurementDate_SubAlignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        // Detail date, date part only, in the current culture's short date format.
                        AddCellValue(celldetail, detailitem.MeasurementDate.Date.ToShortDateString(), false);
                        rowDetail.Cells.Add(celldetail);

                        // 2
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.MeasurementTime_SubAlignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        // The time is printed with ToShortTimeString when present; a missing time
                        // leaves the cell empty.
                        AddCellValue(celldetail, detailitem.MeasurementTime.HasValue ? detailitem.MeasurementTime.Value.ToShortTimeString(): string.Empty, false);
                        rowDetail.Cells.Add(celldetail);

                        // 3
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.NormalDuration_SubAlignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        // Durations print their value or stay empty, the same pattern as the daily
                        // totals.
                        AddCellValue(celldetail, detailitem.NormalDuration.HasValue ? detailitem.NormalDuration.ToString() : string.Empty, false);
                        rowDetail.Cells.Add(celldetail);

                        // 4
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.IntensiveDuration_SubAlignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        AddCellValue(celldetail, detailitem.IntensiveDuration.HasValue ? detailitem.IntensiveDuration.ToString() : string.Empty, false);
                        rowDetail.Cells.Add(celldetail);

                        // 5
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.StepWalked_SubAlignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        // Walked and run step counts of a single record, empty when absent.
                        AddCellValue(celldetail, detailitem.StepWalked.HasValue ? detailitem.StepWalked.ToString() : string.Empty, false);
                        rowDetail.Cells.Add(celldetail);

                        // 6
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.StepRun_SubAlignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        AddCellValue(celldetail, detailitem.StepRun.HasValue ? detailitem.StepRun.ToString() : string.Empty, false);
                        rowDetail.Cells.Add(celldetail);

                        // 7
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.ImageForIsManually_Alignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        // This AddCellValue overload takes a column key instead of a bool, so the
                        // manual-entry marker is rendered by the key's own rule. In detail rows,
                        // only this column, the chart column and the comment column set a preferred
                        // width. The other columns take their widths from the rows above.
                        AddCellValue(celldetail, detailitem.ImageForIsManually != null ? detailitem.ImageForIsManually.ToString() : string.Empty, "ImageForIsManually");
                        celldetail.PreferredWidth = new TableWidthUnit(measurmen.ImageForIsManually_Size);
                        rowDetail.Cells.Add(celldetail);

                        // 8
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.IncludeInGraph_SubAlignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        // IncludeInGraph is converted with ToString without a null check, and the
                        // "IncludeInGraph" key picks the overload that renders this column by its
                        // own rule.
                        AddCellValue(celldetail, detailitem.IncludeInGraph.ToString(), "IncludeInGraph") ;
                        celldetail.PreferredWidth = new TableWidthUnit(measurmen.IncludeInGraph_Size);
                        rowDetail.Cells.Add(celldetail);
                        
                        // 9
                        celldetail = new TableCell();
                        celldetail.TextAlignment = measurmen.Comment_SubAlignment;
                        celldetail.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                        AddCellValue(celldetail,detailitem.CommentWithMedication != null ? detailitem.CommentWithMedication.ToString(): string.Empty, false);
                        // The comment column is sized with SmileLevel_Size, matching the width of
                        // the tenth column in the header and totals rows.
                        celldetail.PreferredWidth = new TableWidthUnit(measurmen.SmileLevel_Size);
                        rowDetail.Cells.Add(celldetail);
                    }

                    //row for activity sub header seperator empty
                    if (measurmen.ActivityMeasurement.Count != index)
                    {
                        // A spacer follows each day unless the count of rendered days equals the
                        // total item count of ActivityMeasurement; with three days that all have
                        // details, spacers follow the first and second day only.
                        TableRow rowActivitySeperater = new TableRow();
                        // At 30 units, this spacer is taller than the 5-unit one under the main
                        // header and sets days clearly apart.
                        rowActivitySeperater.Height = 30;
                        table.Rows.Add(rowActivitySeperater);

                        TableCell cellActivitySeperater = new TableCell();
                        // Spans all ten columns like the header spacer, empty, without its own
                        // cell borders.
                        cellActivitySeperater.ColumnSpan = 10;
                        cellActivitySeperater.TextAlignment = measurmen.Comment_SubAlignment;
                        AddCellValue(cellActivitySeperater, "", false);
                        cellActivitySeperater.PreferredWidth = new TableWidthUnit(0);
                        cellActivitySeperater.Borders = new TableCellBorders(new Border(0, BorderStyle.None, Color.FromRgb(150, 150, 150)));
                        rowActivitySeperater.Cells.Add(cellActivitySeperater);
                    }
                    #endregion -------
                    // Advanced only inside the details check, so skipped days do not count toward
                    // the spacer comparison above.
                    index++;
                }
            }
            #endregion ---
        }

        #endregion ----- 

    }
}
