/*
 * Holds the layout of a table of measurements exported to PDF: a localized header text, an integer
 * width and a Telerik text alignment for each of fourteen columns, plus the list of data rows. The
 * constructor fills every setting with a default, and since all of them are settable, a caller can
 * change any of them before the table is built. All header texts come from the running WPF
 * application's resources, so the object can only be created inside that application.
 */
namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    ///This class stores the header name, 
    ///columns order, width and alignment for 
    ///export blood pressure mesurement in pdf.   
    ///</summary>

    public class PDFExportMesurment
    {
        #region Constructor
        /// <summary>
        /// Sets each column's header, width and alignment in three separate passes, then creates an
        /// empty row list. Any column added later needs an entry in each pass, or its header stays
        /// null and its width stays 0.
        /// </summary>
        public PDFExportMesurment()
        {
            // Each header is looked up by resource key in the current WPF application. If
            // Application.Current is null or a key resolves to null, the ToString call throws
            // NullReferenceException and the object is never built.
            Date_Header = System.Windows.Application.Current.Resources["Analysis_DG_Date"].ToString();

            Time_Header = System.Windows.Application.Current.Resources["Analysis_DG_Time"].ToString();

            DayDuration_Header = System.Windows.Application.Current.Resources["Analysis_DG_DayDuration"].ToString();

            Systolic_Header = System.Windows.Application.Current.Resources["Analysis_DG_ABR_Systolic"].ToString();

            Diastolic_Header = System.Windows.Application.Current.Resources["Analysis_DG_ABR_Diastolic"].ToString();

            Pulse_Header = System.Windows.Application.Current.Resources["Analysis_PDF_Pulse"].ToString();

            MAD_Header = System.Windows.Application.Current.Resources["Analysis_PDF_MAD"].ToString();

            // ImageForWHO_Header and ImageForIsManually_Header still get text headers, even though
            // their names suggest the cells themselves hold images.
            ImageForWHO_Header = System.Windows.Application.Current.Resources["Analysis_DG_WHOSpecification"].ToString();

            HeartDisorder_Header = System.Windows.Application.Current.Resources["Analysis_PDF_HeartRhythmDisorder"].ToString();

            RestingIndicator_Header = System.Windows.Application.Current.Resources["Analysis_PDF_RestingIndicator"].ToString();

            StressLevel_Header = System.Windows.Application.Current.Resources["Analysis_DG_StressLevel"].ToString();

            ImageForIsManually_Header = System.Windows.Application.Current.Resources["Analysis_DG_ABR_Manual"].ToString();

            IncludeInGraph_Header = System.Windows.Application.Current.Resources["Analysis_DG_ABR_IncludedinAnalysis"].ToString();

            Comment_Header = System.Windows.Application.Current.Resources["Analysis_DG_Comment"].ToString();


            // The widths are plain integers, with the unit left to the code that draws the table.
            // Together the fourteen defaults add up to 1158
            // (75+60+70+50+50+75+45+43+110+70+45+85+110+270).
            Date_Size = 75;

            Time_Size = 60;

            DayDuration_Size = 70;

            Systolic_Size = 50;

            Diastolic_Size = 50;

            Pulse_Size = 75;

            MAD_Size = 45;

            ImageForWHO_Size = 43;

            HeartDisorder_Size = 110;

            RestingIndicator_Size = 70;

            StressLevel_Size = 45;

            ImageForIsManually_Size = 85;

            IncludeInGraph_Size = 110;

            // Comment is by far the widest column: 270 of the 1158 total, about 23 percent, so
            // free text has the most room before it wraps.
            Comment_Size = 270;


            // Date, time, day-duration and comment text are left-aligned, like ordinary reading
            // text.
            Date_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;

            Time_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;

            DayDuration_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;

            // The numeric readings (Systolic, Diastolic, Pulse, MAD and, further down,
            // StressLevel) are right-aligned, so their digits line up by place value down the
            // column.
            Systolic_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;

            Diastolic_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;

            Pulse_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;

            MAD_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;

            // The columns with image or flag names (ImageForWHO, HeartDisorder, RestingIndicator,
            // ImageForIsManually, IncludeInGraph) are centered in their cells.
            ImageForWHO_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;

            HeartDisorder_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;

            RestingIndicator_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;

            StressLevel_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;

            ImageForIsManually_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;

            IncludeInGraph_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;

            Comment_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;

            // Starting with an empty list, rather than null, lets callers add rows at once. An
            // export with no rows leaves the list empty.
            Measurments = new System.Collections.Generic.List<Core.Entity.PDFExportMesurmentData>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// This is a public field, not a property, so callers can replace the whole list as well as
        /// add to it. If it is set to null, the guarantee given by the constructor is lost.
        /// </summary>
        public System.Collections.Generic.List<Belrilin.HealthCoach.Core.Entity.PDFExportMesurmentData> Measurments;

        /// <summary>
        /// Each header string can be set after construction to override the localized default for a
        /// single export.
        /// </summary>
        public string Date_Header { get; set; }
        
        public string Time_Header { get; set; }
        
        public string DayDuration_Header { get; set; }
        
        public string Systolic_Header { get; set; }
        
        public string Diastolic_Header { get; set; }
        
        public string Pulse_Header { get; set; }

        public string MAD_Header { get; set; }
        
        public string ImageForWHO_Header { get; set; }
        
        public string HeartDisorder_Header { get; set; }
        
        public string RestingIndicator_Header { get; set; }
        
        public string StressLevel_Header { get; set; }
        
        public string ImageForIsManually_Header { get; set; }
        
        public string IncludeInGraph_Header { get; set; }
        
        public string Comment_Header { get; set; }

        /// <summary>
        /// Width settings, one per column. The constructor gives each one a positive default.
        /// </summary>
        public int Date_Size { get; set; }

        public int Time_Size { get; set; }

        public int DayDuration_Size { get; set; }

        public int Systolic_Size { get; set; }

        public int Diastolic_Size { get; set; }

        public int Pulse_Size { get; set; }

        public int MAD_Size { get; set; }

        public int ImageForWHO_Size { get; set; }

        public int HeartDisorder_Size { get; set; }

        public int RestingIndicator_Size { get; set; }

        public int StressLevel_Size { get; set; }

        public int ImageForIsManually_Size { get; set; }

        public int IncludeInGraph_Size { get; set; }

        public int Comment_Size { get; set; }

        /// <summary>
        /// Alignment settings, one per column, using Telerik's RadTextAlignment values. The
        /// constructor uses only Left, Right and Center.
        /// </summary>
        public Telerik.Windows.Documents.Layout.RadTextAlignment Date_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment Time_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment DayDuration_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment Systolic_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment Diastolic_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment Pulse_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment MAD_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment ImageForWHO_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment HeartDisorder_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment RestingIndicator_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment StressLevel_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment ImageForIsManually_Alignment { get; set; }

        public Telerik.Windows.Documents.Layout.RadTextAlignment IncludeInGraph_Alignment { get; set; }

        /// <summary>
        /// Comment_Alignment defaults to Left, which matches the wide, free-text Comment column.
        /// </summary>
        public Telerik.Windows.Documents.Layout.RadTextAlignment Comment_Alignment { get; set; }
        
        #endregion
    }
}
