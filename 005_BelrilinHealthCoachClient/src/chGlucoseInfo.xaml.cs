/*
 * Fills the glucose information window's reference labels when it loads. It picks the text set
 * that matches the current user's glucose display unit. Three rows each get three resource
 * strings, and the mg/dL and mmol sets use parallel resource keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chGlucoseInfo.xaml
    /// </summary>
    public partial class chGlucoseInfo : Window
    {
        public chGlucoseInfo()
        {
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
            Loaded += chGlucoseInfo_Loaded;
        }

        void chGlucoseInfo_Loaded(object sender, RoutedEventArgs e)
        {
            // The stored unit string is matched against the `mg_dL` enum name without regard to
            // case. Any other value, including an unrecognized one, falls to the mmol branch.
            if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Row 2 gets the whole-blood values, row 3 venous plasma, and row 4 after eating.
                // The key suffixes 1 to 3 map to the three labels of each row.
                lblSystolicRow2.Text = Application.Current.Resources["GlucoseInfo_LBL_WholeBlood_mgdL1"].ToString();
                lblDistolicRow2.Text = Application.Current.Resources["GlucoseInfo_LBL_WholeBlood_mgdL2"].ToString();
                lblMeasureRow2.Text = Application.Current.Resources["GlucoseInfo_LBL_WholeBlood_mgdL3"].ToString();

                lblSystolicRow3.Text = Application.Current.Resources["GlucoseInfo_LBL_VenousPlasma_mgdL1"].ToString();
                lblDistolicRow3.Text = Application.Current.Resources["GlucoseInfo_LBL_VenousPlasma_mgdL2"].ToString();
                lblMeasureRow3.Text = Application.Current.Resources["GlucoseInfo_LBL_VenousPlasma_mgdL3"].ToString();

                lblSystolicRow4.Text = Application.Current.Resources["GlucoseInfo_LBL_AfterEating_mgdL1"].ToString();
                lblDistolicRow4.Text = Application.Current.Resources["GlucoseInfo_LBL_AfterEating_mgdL2"].ToString();
                lblMeasureRow4.Text = Application.Current.Resources["GlucoseInfo_LBL_AfterEating_mgdL3"].ToString();
            }
            else
            {
                // These use the same row and label layout as the mg/dL branch, taken from the mmol
                // resource keys.
                lblSystolicRow2.Text = Application.Current.Resources["GlucoseInfo_LBL_WholeBlood_mmol1"].ToString();
                lblDistolicRow2.Text = Application.Current.Resources["GlucoseInfo_LBL_WholeBlood_mmol2"].ToString();
                lblMeasureRow2.Text = Application.Current.Resources["GlucoseInfo_LBL_WholeBlood_mmol3"].ToString();

                lblSystolicRow3.Text = Application.Current.Resources["GlucoseInfo_LBL_VenousPlasma_mmol1"].ToString();
                lblDistolicRow3.Text = Application.Current.Resources["GlucoseInfo_LBL_VenousPlasma_mmol2"].ToString();
                lblMeasureRow3.Text = Application.Current.Resources["GlucoseInfo_LBL_VenousPlasma_mmol3"].ToString();

                lblSystolicRow4.Text = Application.Current.Resources["GlucoseInfo_LBL_AfterEating_mmol1"].ToString();
                lblDistolicRow4.Text = Application.Current.Resources["GlucoseInfo_LBL_AfterEating_mmol2"].ToString();
                lblMeasureRow4.Text = Application.Current.Resources["GlucoseInfo_LBL_AfterEating_mmol3"].ToString();
            }
        }
    }
}
