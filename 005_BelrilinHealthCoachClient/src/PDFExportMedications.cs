/*
 * Holds the column layout for the medication table of a PDF export: a localized header, a width
 * and an alignment for each of seven columns, plus the rows to print. The constructor fills all of
 * them and reads the headers from application resources. It therefore needs a running WPF
 * application whose resources contain every Medication_PDF_ key; a missing key yields null, and
 * the ToString call on it then throws.
 */
using System.Collections.Generic;
using Belrilin.HealthCoach.Core;
using System.Windows;
using Telerik.Windows.Documents.Layout;
using Belrilin.HealthCoach.Core.Entity;
namespace Belrilin.HealthCoach.Client
{
    public class PDFExportMedications 
    {
        #region [ Properties ]

        public string MedicationName_Header { get; set; }
        public string StrengthDisplayValue_Header { get; set; }
        public string DoseDisplayValue_Header { get; set; }
        public string HowTaken_Header { get; set; }
        public string HowOftenTaken_Header { get; set; }
        public string ReasonForTaking_Header { get; set; }
        public string Note_Header { get; set; }

        public int MedicationName_Size { get; set; }
        public int StrengthDisplay_Size { get; set; }
        public int DoseDisplay_Size { get; set; }
        public int HowTaken_Size { get; set; }
        public int HowOftenTaken_Size { get; set; }
        public int ReasonForTaking_Size { get; set; }
        public int Note_Size { get; set; }

        public RadTextAlignment MedicationName_Alignment { get; set; }
        public RadTextAlignment StrengthDisplay_Alignment { get; set; }
        public RadTextAlignment DoseDisplay_Alignment { get; set; }
        public RadTextAlignment HowTaken_Alignment { get; set; }
        public RadTextAlignment HowOftenTaken_Alignment { get; set; }
        public RadTextAlignment ReasonForTaking_Alignment { get; set; }
        public RadTextAlignment Note_Alignment { get; set; }
       
        #endregion
        public List<PDFExportMedicationData> MasterMedications{get;set;}
        public PDFExportMedications()
        {
           
            MedicationName_Header = Application.Current.Resources["Medication_PDF_MedicationName"].ToString();
            StrengthDisplayValue_Header = Application.Current.Resources["Medication_PDF_Strength"].ToString();
            DoseDisplayValue_Header = Application.Current.Resources["Medication_PDF_Dose"].ToString();
            HowTaken_Header = Application.Current.Resources["Medication_PDF_HowTaken"].ToString();
            HowOftenTaken_Header = Application.Current.Resources["Medication_PDF_HowOftenTaken"].ToString();
            ReasonForTaking_Header = Application.Current.Resources["Medication_PDF_ReasonForTaking"].ToString();
            Note_Header = Application.Current.Resources["Medication_PDF_Note"].ToString();

            // The seven widths add up to 840 (140+120+90+90+130+130+140), so widening one column
            // raises that total by the same amount.
            MedicationName_Size = 140;
            StrengthDisplay_Size = 120;
            DoseDisplay_Size = 90;
            HowTaken_Size = 90;
            HowOftenTaken_Size = 130;
            ReasonForTaking_Size = 130;
            Note_Size = 140;
            // Every column starts left-aligned; a caller can change a single column through its
            // own property.
            MedicationName_Alignment = RadTextAlignment.Left;
            StrengthDisplay_Alignment = RadTextAlignment.Left;
            DoseDisplay_Alignment = RadTextAlignment.Left;
            HowTaken_Alignment = RadTextAlignment.Left;
            HowOftenTaken_Alignment = RadTextAlignment.Left;
            ReasonForTaking_Alignment = RadTextAlignment.Left;
            Note_Alignment = RadTextAlignment.Left;
            // Starts as an empty list rather than null, so rows can be added without a null check.
            MasterMedications = new List<PDFExportMedicationData>();
        }

    }
}
