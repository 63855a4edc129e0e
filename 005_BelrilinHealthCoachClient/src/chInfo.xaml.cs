/*
 * A dialog that shows one explanatory tooltip panel, selected by currentPage, and titles the
 * window to match. The constructor first runs the BMI rule lookup and computes ideal weight from
 * the current patient's height in centimetres, before the XAML is initialized. Once the window has
 * loaded, ShowUserControl makes the matching panel visible. The caller must therefore assign
 * currentPage after construction and before the window is shown.
 */
namespace Belrilin.HealthCoach.Client
{
    using System;
    using System.Windows;
    using Belrilin.HealthCoach.Core.Enums;

    /// <summary>
    /// Interaction logic for chInfo.xaml
    /// </summary>
    public partial class chInfo : Window
    {
        #region Declarations
        /// <summary>
        /// Chooses which tooltip panel and title appear; it is read only in the Loaded handler.
        /// </summary>
        public ScaleToolTip currentPage;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the chInfo class.
        /// </summary>
        public chInfo()
        {
            // The BMI tooltip reads the current user's BMI bands and ideal weights when it is built.
            HelperClasses.BMIRules.GetBMIValues();
            // Uses the stored height of the current patient, read through HeightCm.Value.
            Core.HelperMethods.GetIdealWeightFromHeight(Core.GeneralDeclaration.currentPatientDetails.HeightCm.Value);
            this.InitializeComponent();

            try
            {
                // The main window becomes the owner when it can be set; any exception is
                // swallowed.
                this.Owner = Application.Current.MainWindow;
            }
            catch (Exception)
            {
            }
            Loaded += this.chInfo_Loaded;   
        }
        #endregion

        #region Private Events
        /// <summary>
        /// chInfo_Loaded
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Routed Event Arguments</param>
        private void chInfo_Loaded(object sender, RoutedEventArgs e)
        {
            // The panel is chosen on Loaded, so a currentPage value set after the constructor
            // still takes effect.
            this.ShowUserControl(this.currentPage);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// To display the selected user control 
        /// </summary>
        /// <param name="currentPage">Current Page</param>
        private void ShowUserControl(ScaleToolTip currentPage)
        {
            // Each case reveals one panel and sets the title from a resource; a value with no case
            // leaves the panels as the XAML defines them and the title unchanged.
            switch (currentPage)
            {
                case ScaleToolTip.ActivityLevel:
                    this.ucActivityLevelTooltip.Visibility = this.Visibility;
                    this.Title = Application.Current.Resources["ActivityLevel_LBL_ActivityLevelHeader"].ToString();
                    break;

                case ScaleToolTip.AMR:
                    this.ucAMRTooltip.Visibility = this.Visibility;
                    this.Title = Application.Current.Resources["AMR_LBL_AMRHeader"].ToString();
                    break;

                case ScaleToolTip.BMR:
                    this.ucBMRTooltip.Visibility = this.Visibility;
                    this.Title = Application.Current.Resources["BMR_LBL_BMRHeader"].ToString();
                    break;

                case ScaleToolTip.BMI:
                    this.ucBMITooltip.Visibility = this.Visibility;
                    this.Title = Application.Current.Resources["BMI_LBL_BMIHeader"].ToString();
                    break;

                case ScaleToolTip.IdealWeight:
                    this.ucIdealWeightTooltip.Visibility = this.Visibility;
                    this.Title = Application.Current.Resources["IdealWeight_LBL_IdealWeightHeader"].ToString();
                    break;
                    
	        	case ScaleToolTip.Bodyfat:
                    ucBodyFatTooltip.Visibility = Visibility.Visible;
                    this.Title = Application.Current.Resources["BodyFat_LBL_BodyFatHeader"].ToString();
                    break;

                case ScaleToolTip.MuscleMass:
                    this.ucMuscleTooltip.Visibility = Visibility.Visible;
                    this.Title = Application.Current.Resources["Muscle_LBL_ProportionOfMuscleHeader"].ToString();
                    break;

                case ScaleToolTip.WaterPct:
                    this.ucWaterTooltip.Visibility = Visibility.Visible;
                    this.Title = Application.Current.Resources["Water_LBL_BodyWaterHeader1"].ToString();
                    break;

                case ScaleToolTip.WHR:
                    this.ucWHRTolltip.Visibility = Visibility.Visible;
                    this.Title = Application.Current.Resources["WHR_LBL_WHRHeader"].ToString();
                    break;

                default:
                    break;
            }
        } 
        #endregion
    }
}
