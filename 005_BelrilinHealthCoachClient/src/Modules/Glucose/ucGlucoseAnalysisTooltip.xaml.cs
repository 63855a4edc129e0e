/*
 * Sets the localized headers of the glucose grid's comment and sugar-level columns when the
 * control loads. The comment header depends on the current patient's user level, and the
 * sugar-level header ends with the user's display unit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Charting;
using Telerik.Windows.Documents;

namespace Belrilin.HealthCoach.Client.Modules.Glucose
{
    public partial class ucGlucoseAnalysisTooltip : UserControl
    {
        public ucGlucoseAnalysisTooltip()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucGlucoseAnalysisTooltip_Loaded);            
        }

        void ucGlucoseAnalysisTooltip_Loaded(object sender, RoutedEventArgs e)
        {           
            // The level text is compared ignoring case, so "advanced" also matches. Any other
            // level, whatever its value, gets the basic comment header.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                dgComment.Header = Application.Current.Resources["Glucose_DG_Comment"].ToString();
            }
            else
            {
                dgComment.Header = Application.Current.Resources["Glucose_DG_CommentBasic"].ToString();
            }
            // Every underscore in the unit becomes a slash, so a unit stored as "a_b" appears as
            // "a/b" after one space.
            sugarLevelColumn.Header = Application.Current.Resources["Glucose_DG_SugarLevel"].ToString() + " " + 
                                                GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Replace("_","/");            
        }     
    }
}
