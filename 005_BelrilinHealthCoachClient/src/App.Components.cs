/*
 * Holds application-wide static references to the shell's user controls, child windows, dialogs,
 * busy indicators and services, so any part of the client can reach a shared instance through App
 * without passing it around. The helpers in App.xaml.cs read several of them without null checks.
 * Apart from patientService, which OnStartup creates, none is assigned here, so each one must be
 * set before a helper that dereferences it runs.
 */
using System.Windows;
using Telerik.Windows.Controls;
using Belrilin.HealthCoach.Client.Modules;
using Belrilin.HealthCoach.Client.Modules.Common;
using System.Windows.Controls;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Client;
using Belrilin.HealthCoach.Core.Enums;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Belrilin.HealthCoach.Client
{
    public partial class App : Application
    {

        #region Global Objects

        public static ucUser user;
        public static ucBPPulse BPPulse;
        public static ucBPData data;
        public static ucBPAnalysis dataAnalysis;
        public static ucTabControls tabControl;
        public static ucDistributedAnalysis distributedAnalysis;
        public static ucScalePulse scalePulse;
        public static ucScaleData scaleData;
        /// <summary>
        /// Every message helper in App replaces both of these fields (the Show*Msg methods and
        /// SaveDontSaveCancelMsg), so they only ever describe the most recent dialog.
        /// </summary>
        public static chMessageBox customMessageBox;
        public static CustomMessageBox customMessage;
        /// <summary>
        /// ShowOkMsg, ShowWarningMsg, ShowErrorMsg, ShowErrorMsgWithResult and ShowYesNoCancelMsg
        /// read this value. Only Warning or Error replaces their default icon. None of them resets
        /// it, so a value set once keeps applying to later messages.
        /// </summary>
        public static CustomMessageBox.MessageBoxIcon messageBoxHelpIcon;
        public static RadBusyIndicator printBusyIndicator;
        public static Border MainPageNavigationBorder;
        public static ucHeader ucHeader;
        public static Grid patientGrid;
        public static ucGlucoseTabControl glucoseTabControl;
        public static ucScaleTabControl scaleTabControl;
        public static ucUserProfileTabControl profileTabControl;
        public static ucUserDeviceSetting userDeviceSetting;
        public static ucHomePage homePage;
        public static ucScaleAnalysis scaleAnalysis;
        public static ucGlucoseAnalysis glucoseAnalysis;
        public static ucGlucoseDistributedAnalysis glucoseDistributedAnalysis;
        public static ucGlucoseData glucoseData;
        public static ucGlucosePulse glucosePulse;
        public static ucActivitySensorBarChart asBarChart;
        public static ucDashBoard dashBoard;
        public static chAddEditScaleMeasurement chScaleMeasurement;
        public static chAddEditGlucoseMeasurements chGlucoseMeasurement;
        public static chBPEditData chBloodPressureMeasurement;


        public static chSettings chSettings;
        public static chAddEditTargetWeight chTargetWeight;
        public static chAddEditWHR chWHR;
        /// <summary>
        /// While busy, ShowHideBusyIndicator turns off hit testing on this window, so it must be
        /// assigned before that helper is first called.
        /// </summary>
        public static MainWindow mainWindow;
        /// <summary>
        /// ShowHideBusyIndicator shows and toggles this indicator and dereferences it without a
        /// null check.
        /// </summary>
        public static RadBusyIndicator busyIndicator;
        public static chBPShowDataTransfer chBPDataTransfer;
        public static chScaleShowDataTransfer chScaleDataTransfer;
        public static chShowGlucoseDataTransfer chGlucoseDataTransfer;

        public static ucBPSetting bpSettings;
        public static ucScaleSetting scaleSettings;
        public static ucGlucoseSetting glucoseSettings;
        public static RadRichTextBox RadRichTextBoxForPrint;
        public static chPrintPreview printPreviewDialog;
        /// <summary>
        /// OnStartup creates this instance and uses it to load GeneralDeclaration.AllDevices.
        /// CheckIfDeviceIsConnected creates its own local PatientService instead of using this one.
        /// </summary>
        public static PatientService patientService;
        /// <summary>
        /// ShowHideDateRange writes the GeneralDeclaration dates into FromDate and ToDate as short
        /// date strings and shows or collapses this panel, so all three must be assigned before it
        /// is called.
        /// </summary>
        public static StackPanel DateRangeStackPanel;
        public static TextBlock FromDate;
        public static TextBlock ToDate;
        public static ucOverviewOfScale overviewOfScale;
        public static chSaveScaleAllUserTransferredData chScaleTransferedData;

        public static ucMedicationData medicationData;
        public static chAddEditMedication chAddEditMedication;

        #endregion
    }
}
