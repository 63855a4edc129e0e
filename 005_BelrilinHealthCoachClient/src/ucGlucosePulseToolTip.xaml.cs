/*
 * Fills a glucose tooltip's text and grid when it loads, using the item in currentItem and the
 * current patient's settings. A caller must set currentItem before the control loads, because the
 * text is built only once, in the Loaded handler. The comment column header depends on the
 * patient's user level, and the glucose value and column header depend on the display unit. Any
 * exception goes to GeneralMethods.HandleError, so a failed lookup leaves the tooltip partly
 * filled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core;
namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucGlucosePulseToolTip.xaml
    /// </summary>
    public partial class ucGlucosePulseToolTip : UserControl
    {
        /// <summary>
        /// The chart point shown by this tooltip; it is read only in the Loaded handler.
        /// </summary>
        public Core.Entity.GlucoseChartData currentItem { get; set; }
        public bool IsWeight { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ucGlucosePulseToolTip()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucGlucosePulseToolTip_Loaded);
        }

        /// <summary>
        /// called when tooltip loaded, sets the text to be shown in the tooltip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ucGlucosePulseToolTip_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The user level is stored as text, so it is compared with the enum name, ignoring
                // case.
                if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    dgComment.Header = Application.Current.Resources["ScalePulse_TIP_Comment"].ToString();
                }
                else
                {
                    dgComment.Header = Application.Current.Resources["ScalePulse_TIP_CommentBasic"].ToString();
                }

                // With no item, only the comment header is set, and the text and grid stay empty.
                if (currentItem != null)
                {
                    // The time block's name doubles as the resource key for its label.
                    txtblkAverage.Text = Application.Current.Resources["ScalePulse_TB_Average"].ToString() + ": " + currentItem.MeasurementDate.ToShortDateString() + " " + Application.Current.Resources[currentItem.GlucoseTimeBlock.ToString()].ToString();
                    // Any unit other than mg_dL is shown as mmol.
                    if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(Core.Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // mg/dL values round to a whole number, with halves away from zero: 127.5
                        // shows as 128.
                        txtblkAverageValue.Text = Application.Current.Resources["GlucosePulse_TB_Glucose"].ToString() + " " 
                            + ((int)Math.Round(currentItem.SugarLevel.Value, 0, MidpointRounding.AwayFromZero)) + " " 
                            + Application.Current.Resources["GlucosePulse_TB_MGDL"].ToString();
                        sugarLevelColumn.Header = Application.Current.Resources["Glucose_DG_SugarLevel"].ToString() + " " + Application.Current.Resources["GlucosePulse_TB_MGDL"].ToString();
                    }
                    else
                    {
                        // mmol values keep one decimal: 6.25 shows as 6.3.
                        txtblkAverageValue.Text = Application.Current.Resources["GlucosePulse_TB_Glucose"].ToString() + " "
                            + Math.Round(currentItem.SugarLevel.Value, 1, MidpointRounding.AwayFromZero) + " " 
                            + Application.Current.Resources["GlucosePulse_TB_MMOL"].ToString();
                        sugarLevelColumn.Header = Application.Current.Resources["Glucose_DG_SugarLevel"].ToString() + " " + Application.Current.Resources["GlucosePulse_TB_MMOL"].ToString();
                    }
                    dgDataArea.ItemsSource = currentItem.AllData;
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }
    }
}
