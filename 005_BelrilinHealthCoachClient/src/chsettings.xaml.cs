/*
 * Edits the application settings in a dialog window. When it loads, it registers itself as
 * App.chSettings and as the current child-window page. It fills the language, date, time and
 * metric combo boxes from lookup values for the saved language, then selects the saved values from
 * GeneralDeclaration.settings. Picking another language reloads the three format lists in that
 * culture, and returning to the saved language also restores the saved selections. Saving builds a
 * Settings object from the controls and writes it through SettingsService, where a result of 1
 * means success. Closing either skips the change check after a save or lets App.CheckForChanges
 * cancel the close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.RemoveHVCertificate;

using Telerik.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for chSetting.xaml
    /// </summary>
    public partial class chSettings : Window
    {
        /// <summary>
        /// Assigned only inside GetSettingsDetailsFromUserControl, so that method must run before
        /// UpdateSettings is called on it.
        /// </summary>
        private SettingsService settingService;
        private Settings settings;
        private RemoveHealthVaultCertificate removeHVCertificate;
        private CommonService commonService;
        /// <summary>
        /// Copied from the saved settings in FillControls, so the update targets the same settings
        /// record.
        /// </summary>
        private Int32 currentSettingsId = 0;

        private List<ComboBoxValues> dateFormat;
        private List<ComboBoxValues> timeFormat;
        private List<ComboBoxValues> metricFormat;
        private List<ComboBoxValues> languages;
        /// <summary>
        /// Set only after a successful save, so the closing handler can skip the unsaved-change
        /// check.
        /// </summary>
        public bool isDataSaved = false;

        public chSettings()
        {
            Owner = Application.Current.MainWindow;
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(chSettings_Loaded);
            Closing += new System.ComponentModel.CancelEventHandler(chSettings_Closing);
        }
        
        private void chSettings_Loaded(object sender, RoutedEventArgs e)
        {
            // Stored globally before DoPageLoad, which records App.chSettings as the current page.
            App.chSettings = sender as chSettings;
            DoPageLoad();
        }

        private void chSettings_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (isDataSaved)
            {
                App.SetCurrentPage(PageType.None, null, null);
            }
            else
            {
                // A false result cancels the close and keeps the dialog open; a true result clears
                // the current page as in the saved case.
                bool isCheckForChanges = App.CheckForChanges(true);
                if (isCheckForChanges == false)
                {
                    e.Cancel = true;
                }
                else
                    App.SetCurrentPage(PageType.None, null, null);
            }
        }
        
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                HVOnlineStorage hvOnline = new HVOnlineStorage();

                hvOnline.HealthServiceURL = string.Empty;
                hvOnline.ShellURL = string.Empty;
             
                PatientService patientservice = new PatientService();
                // This call also creates settingService, which the next line depends on.
                settings = GetSettingsDetailsFromUserControl();
                int result = settingService.UpdateSettings(settings);
                string message = string.Empty;
                Boolean isHVMigrationRequired = false;
                // Only a result of exactly 1 counts as success; any other value shows a warning
                // and keeps the window open with its edits.
                if (result == 1 )
                {
                        message = Application.Current.Resources["SaveMessage"].ToString() + Environment.NewLine +
                        Application.Current.Resources["SettingApplicationRestart"].ToString();
                    App.ShowOkMsg(message);
                    isDataSaved = true;
                    Close();
                }
                else
                {
                    App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString());
                }
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
            
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ending the dialog this way runs chSettings_Closing with isDataSaved still false,
                // so unsaved edits go through the change check.
                this.DialogResult = false;
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }

        private void rbHealthVaultDeutschlandUK_Checked(object sender, RoutedEventArgs e)
        {
            
        }

        
        private void rbHealthVaultUS_Checked(object sender, RoutedEventArgs e)
        {
            
        }

        private void cmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // FillLanguages sets ItemsSource to null before rebinding, which can raise this event
            // with no items or no value, so those cases are skipped.
            if (cmbLanguage.ItemsSource != null && cmbLanguage.Items.Count > 0 && cmbLanguage.SelectedValue != null)
            {
                // For example, if the saved language is selected again, the lists are refilled in
                // that culture and FillControls puts back the saved formats. For any other
                // language, each refilled list keeps its own default entry.
                if (GeneralDeclaration.settings.Language.Equals(cmbLanguage.SelectedValue.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    FillDateFormats(GeneralDeclaration.settings.Language);
                    FillTimeFormats(GeneralDeclaration.settings.Language);
                    FillMetricFormat(GeneralDeclaration.settings.Language);
                    FillControls();
                }
                else
                {
                    FillDateFormats(cmbLanguage.SelectedValue.ToString());
                    FillTimeFormats(cmbLanguage.SelectedValue.ToString());
                    FillMetricFormat(cmbLanguage.SelectedValue.ToString());
                }
            }

        }


        /// <summary>
        /// Page loads managed here
        /// </summary>
        public void DoPageLoad()
        {
            try
            {
                GeneralDeclaration.currentSelectedPage.PageName = App.chSettings;
                GeneralDeclaration.currentSelectedPage.PageType = PageType.ChildWindow;
                btnSave.Focus();
                // The combo boxes must be filled before FillControls, otherwise the saved
                // SelectedValue settings would have no matching items.
                BindCombo();
                FillControls();
            }
            catch (Exception exp)
            {
                GeneralMethods.HandleError(exp);
            }
        }



        /// <summary>
        /// Get data from usercontrol
        /// </summary>
        /// <returns></returns>
        public Settings GetSettingsDetailsFromUserControl()
        {
            settingService = new SettingsService();
            Settings settings = new Settings();
            settings.SettingID = currentSettingsId;

            // Each combo box must have a selected value, or ToString throws; btnSave_Click catches
            // that and hands it to GeneralMethods.HandleError.
            settings.DateFormat = cmbDateFormat.SelectedValue.ToString();
            settings.TimeFormat = cmbTimeFormat.SelectedValue.ToString();
            settings.MetricFormat = cmbMetricFormat.SelectedValue.ToString();
            settings.Language = cmbLanguage.SelectedValue.ToString();
            // The startup-guide flag has no control on this form, so it is carried over from the
            // saved settings to keep it unchanged.
            settings.IsShowStartupGuide = GeneralDeclaration.settings.IsShowStartupGuide;
          
            // IsChecked is a nullable bool; the indeterminate (null) state is saved as false.
            if (cbUpdateCheck.IsChecked != null)
            {
                settings.IsAutomaticUpdateCheck =  (Boolean)cbUpdateCheck.IsChecked;
            }
            else
            {
                settings.IsAutomaticUpdateCheck = false;
            }
            
            return settings;
        }


        /// <summary>
        /// Fill the controls
        /// </summary>
        public void FillControls()
        {
            // The new instance is replaced at once; every value shown comes from the global saved
            // settings.
            Settings settings = new Settings();
            settings = GeneralDeclaration.settings;
            cmbLanguage.SelectedValue = settings.Language;
            currentSettingsId = settings.SettingID;
            cmbDateFormat.SelectedValue = settings.DateFormat;
            cmbTimeFormat.SelectedValue = settings.TimeFormat;
            cmbMetricFormat.SelectedValue = settings.MetricFormat;
            cbUpdateCheck.IsChecked = settings.IsAutomaticUpdateCheck;
        }


        /// <summary>
        /// Check whether any change is 
        /// </summary>
        /// <returns></returns>
        public bool AskUserToDiscardChange()
        {
            // Returns false only when the form differs from the saved settings and the user
            // declines the prompt; true means it is fine to leave.
            bool isSettingsChanged = HelperMethods.CheckIfSettingsChanged(GeneralDeclaration.settings, GetSettingsDetailsFromUserControl());

            if (isSettingsChanged)
            {
                string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();

                // The message template's [val] placeholder is removed and [val1] becomes a line
                // break.
                message = message.Replace("[val]", string.Empty); //String.Empty
                message = message.Replace("[val1]", "\n");

                bool Istrue = App.ShowYesNoMsg(message,"");
                if (!Istrue)
                {
                    return false;
                }
            }

            return true;

        }


        /// <summary>
        /// Method to bind the comboboxes
        /// </summary>
        private void BindCombo()
        {
            // All four lists are loaded in the saved language's culture, not the one currently
            // shown in the language box.
            FillLanguages(GeneralDeclaration.settings.Language);
            FillDateFormats(GeneralDeclaration.settings.Language);
            FillTimeFormats(GeneralDeclaration.settings.Language);
            FillMetricFormat(GeneralDeclaration.settings.Language);
        }


        /// <summary>
        /// Fill Languages
        /// </summary>
        private void FillLanguages(string culture)
        {

            commonService = new CommonService();
            languages = commonService.GetValuesByLookupName(Lookup.Language.ToString(), culture);


            cmbLanguage.ItemsSource = null;
            cmbLanguage.ItemsSource = languages;
            cmbLanguage.DisplayMemberPath = "DisplayMember";
            cmbLanguage.SelectedValuePath = "ValueMember";
            // Preselects the first entry flagged IsDefualt; FillControls later overrides it with
            // the saved language.
            cmbLanguage.SelectedValue = languages.Where(t => t.IsDefualt == true).Select(t => t.ValueMember).FirstOrDefault().ToString();

        }


        /// <summary>
        /// Fill date format
        /// </summary>
        private void FillDateFormats(string culture)
        {
            commonService = new CommonService();
            // The culture argument selects which localized lookup list is loaded, so a language
            // change shows the formats in that language.
            dateFormat = commonService.GetValuesByLookupName(Lookup.DateFormat.ToString(), culture);
            cmbDateFormat.ItemsSource = null;
            cmbDateFormat.ItemsSource = dateFormat;
            cmbDateFormat.DisplayMemberPath = "DisplayMember";
            cmbDateFormat.SelectedValuePath = "ValueMember";
            cmbDateFormat.SelectedValue = dateFormat.Where(t => t.IsDefualt == true).Select(t => t.ValueMember).FirstOrDefault().ToString();
   
        }

        /// <summary>
        /// Fill time format
        /// </summary>
        private void FillTimeFormats(string culture)
        {
            commonService = new CommonService();
            // Same pattern as the date formats: reset ItemsSource, rebind, then preselect the
            // default entry.
            timeFormat = commonService.GetValuesByLookupName(Lookup.TimeFormat.ToString(), culture);
            cmbTimeFormat.ItemsSource = null;
            cmbTimeFormat.ItemsSource = timeFormat;
            cmbTimeFormat.DisplayMemberPath = "DisplayMember";
            cmbTimeFormat.SelectedValuePath = "ValueMember";
            cmbTimeFormat.SelectedValue = timeFormat.Where(t => t.IsDefualt == true).Select(t => t.ValueMember).FirstOrDefault().ToString();

        }

        /// <summary>
        /// Fill Metric Format
        /// </summary>
        private void FillMetricFormat(string culture)
        {
            commonService = new CommonService();
            metricFormat = commonService.GetValuesByLookupName(Lookup.MetricFormat.ToString(), culture);
            cmbMetricFormat.ItemsSource = null;
            cmbMetricFormat.ItemsSource = metricFormat;
            cmbMetricFormat.DisplayMemberPath = "DisplayMember";
            cmbMetricFormat.SelectedValuePath = "ValueMember";
            // Here the default is left in place when the language changes, and it is replaced by
            // the saved value only through FillControls.
            cmbMetricFormat.SelectedValue = metricFormat.Where(t => t.IsDefualt == true).Select(t => t.ValueMember).FirstOrDefault().ToString();

        }


    }


    
}
