/*
 * Holds one list of strings, stored and returned as given without copying or checks.
 */
using System.Collections.Generic;

namespace Belrilin.HealthCoach.Core.Entity {
    public class PDFExportUserInformation {
       /// <summary>
       /// Stays null until a list is assigned through the property below.
       /// </summary>
       private List<string> header_values;

       public List<string> headerAndValues {
           get { return header_values; }
           set { header_values = value; }
       }

    }
}
