using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Belrilin.DeviceCommunicator.SupportLib;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.HealthCoach.ServiceRef;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucHeader.xaml
    /// </summary>
    public partial class ucHeader : UserControl
    {
        #region Event Handlers
        private void dataTransferResults_OnInsert(object sender, RoutedEventArgs e)
        {
            try
            {
                HelperClass helper = new HelperClass();
                helper.SelectMedicationForAllUsers(MedicationDataType.MedicationRef);

                helper.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                if (GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.Cockpit)
                    App.dashBoard.DoPageLoad();
                else
                {
                    if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.BloodPressure)
                        App.tabControl.LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, true);
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Scale)
                        App.scaleTabControl.LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, true);
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Glucose)
                        App.glucoseTabControl.LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, true);
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.ActivitySensor)
                        App.asTabControl.LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, true);
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
                
            }
        }


        #endregion
        #region Controls Helper Methods
        public void NavigateToPage(UserControl objUsercontrol)
        {
            App.MainPageNavigationBorder.Child = objUsercontrol;
        }
        public void FillPatientCombo()
        {
            try
            {
                patientService = new PatientService();
                GeneralDeclaration.HVPatientDetails = patientService.GetHealthVaultInformationForAllUsers();

                patientDetailsObj = GeneralDeclaration.patientList.OrderByDescending(data => (data.PatientID)).FirstOrDefault();
                cmbPatientName.ItemsSource = GeneralDeclaration.patientList;
                cmbPatientName.SelectedValuePath = "PatientID";
               
                if (GeneralDeclaration.patientList == null || !GeneralDeclaration.patientList.Any())
                {
                    imgNewPatient.Visibility = Visibility.Hidden;
                    cmbPatientName.Visibility = Visibility.Hidden;
                    App.ucHeader.txtblkUserName.Text = string.Empty;

                }
                else
                {
                    imgNewPatient.Visibility = Visibility.Visible;
                    cmbPatientName.Visibility = Visibility.Visible;
                    txtblkUserName.Visibility = Visibility.Visible;
                    if (GeneralDeclaration.patientList.Count == 1)
                        cmbPatientName.SelectedIndex = 0;
                    else
                    {
                        App.ucHeader.txtblkUserName.Text = Application.Current.Resources["MainWindow_TT_UserChild"].ToString();
                        cmbPatientName_MouseEnter((ComboBox)cmbPatientName, null);
                        cmbPatientName_MouseLeave((ComboBox)cmbPatientName, null);
                    }
                }
                if (GeneralDeclaration.IsSelectUser == true)
                {
                    int selectedPatientIndex = 0;
                    List<Belrilin.HealthCoach.Core.Entity.Patient> lstPatient = App.ucHeader.cmbPatientName.ItemsSource as List<Belrilin.HealthCoach.Core.Entity.Patient>;
                    selectedPatientIndex = lstPatient.FindIndex(t => t.PatientID == GeneralDeclaration.currentSelectedPatientId);
                    cmbPatientName.SelectedIndex = selectedPatientIndex;
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }
        private string ConnectionErrorMessage(ConnectionErrorCode errorCode)
        {
            string ErrorMessage = string.Empty;
            switch (errorCode)
            {
                case ConnectionErrorCode.NoDeviceDriverDetected:
                    ErrorMessage = Application.Current.Resources["TransferError_NoDeviceDriverInstalled"].ToString();
                    break;
                case ConnectionErrorCode.NoDeviceDetected:
                    if (dataTransferDetails.deviceClassName == DeviceClassName.BloodPressure)
                        ErrorMessage = Application.Current.Resources["TransferError_NoDeviceBloodPressure"].ToString();
                    else
                        ErrorMessage = Application.Current.Resources["TransferError_NoDevice"].ToString();
                    break;
                case ConnectionErrorCode.NoDataFound:
                    if (dataTransferDetails.deviceClassName == DeviceClassName.BloodPressure)
                        ErrorMessage = Application.Current.Resources["TransferError_NoDataFoundBP"].ToString();
                    else if (dataTransferDetails.deviceClassName == DeviceClassName.Scale)
                        ErrorMessage = Application.Current.Resources["TransferError_NoDataFoundScale"].ToString();
                    else if (dataTransferDetails.deviceClassName == DeviceClassName.Glucose)
                        ErrorMessage = Application.Current.Resources["TransferError_NoDataFoundGlucose"].ToString();

                    else if (dataTransferDetails.deviceClassName == DeviceClassName.ActivitySensor)
                        ErrorMessage = Application.Current.Resources["TransferError_NoDataFoundAS"].ToString();
                    break;
                case ConnectionErrorCode.DeviceNeedsToBeDetectedAgain:
                    ErrorMessage = Application.Current.Resources["TransferError_DetectAgain"].ToString();
                    break;
                case ConnectionErrorCode.DataTransferFailure:
                    ErrorMessage = Application.Current.Resources["TransferError_TransferFailure"].ToString();
                    break;
                case ConnectionErrorCode.DeviceNeedsToReset:
                    ErrorMessage = Application.Current.Resources["TransferError_PressReset"].ToString();
                    break;
                default:
                    ErrorMessage = Application.Current.Resources["TransferError_NoDevice"].ToString();
                    break;
            }
            return ErrorMessage;
        }
        public void ShowHideIcons(bool doShow = true)
        {
            if (doShow)
            {
                brdUserDevice.Visibility = Visibility.Visible;
                btnPrint.Visibility = Visibility.Visible;
                btnPrint1.Visibility = Visibility.Visible;
                btnUSBDevice.Visibility = Visibility.Visible;
                btnUSBDevice1.Visibility = Visibility.Visible;
            }
            else
            {
                brdUserDevice.Visibility = Visibility.Hidden;
                btnPrint.Visibility = Visibility.Hidden;
                btnPrint1.Visibility = Visibility.Hidden;
                btnUSBDevice.Visibility = Visibility.Hidden;
                btnUSBDevice1.Visibility = Visibility.Hidden;
            }

            if (cmbPatientName.SelectedValue == null)
            {
                imgNewPatient.Visibility = Visibility.Hidden;
                btnCockpit.Visibility = Visibility.Hidden;
                btnCockpit1.Visibility = Visibility.Hidden;
            }
            else
            {
                imgNewPatient.Visibility = Visibility.Visible;
                btnCockpit.Visibility = Visibility.Visible;
                btnCockpit1.Visibility = Visibility.Visible;
            }
        }
        public void CheckForUsers()
        {
            FillSettingsCombo();
            if (cmbPatientName.Items.Count == 0 || cmbPatientName.SelectedIndex == -1 || GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.HomePage)
                ShowHideIcons(false);
            else
                ShowHideIcons(true);
        }
        private void ChangeUser()
        {
            if (cmbPatientName.SelectedValue != null)
            {
                GeneralDeclaration.IsPatientSelectionChanged = true;
                CheckForUsers();
                GeneralMethods.GetSettingsAndDevicesForCurrentUser(GeneralDeclaration.currentSelectedPatientId);
                FillUserDeviceCombo();
                HelperClass helper = new HelperClass();
                helper.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                if (GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.DeviceClassTab)
                {
                    if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.BloodPressure)
                    {
                        cmbUserDevices.SelectedIndex = 0;
                        App.tabControl.LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, true);
                    }
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Scale)
                    {
                        cmbUserDevices.SelectedIndex = 1;
                        App.scaleTabControl.LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, true);
                    }
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Glucose)
                    {
                        cmbUserDevices.SelectedIndex = 2;
                        App.glucoseTabControl.LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, true);
                    }
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.ActivitySensor)
                    {
                        cmbUserDevices.SelectedIndex = 3;
                        App.asTabControl.LoadUserControl(GeneralDeclaration.currentSelectedTabIndex, true);
                    }
                }
                else if (GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.UserProfileTab)
                {
                    if (App.profileTabControl != null)
                        App.profileTabControl.EnableLoadControls();
                    if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.BloodPressure)
                        cmbUserDevices.SelectedIndex = 0;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Scale)
                        cmbUserDevices.SelectedIndex = 1;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Glucose)
                        cmbUserDevices.SelectedIndex = 2;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.ActivitySensor)
                        cmbUserDevices.SelectedIndex = 3;
                    if (App.profileTabControl != null)
                        App.profileTabControl.LoadUserControl(App.profileTabControl.tbUserProfileMainControl.SelectedIndex);
                }
                else if (GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.HomePage)
                {
                    if (App.homePage != null)
                        App.homePage.FillUserDeviceDetails();
                }
                else if (GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.Cockpit)
                {
                    if (App.dashBoard != null)
                        App.dashBoard.DoPageLoad();
                    if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.BloodPressure)
                        cmbUserDevices.SelectedIndex = 0;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Scale)
                        cmbUserDevices.SelectedIndex = 1;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Glucose)
                        cmbUserDevices.SelectedIndex = 2;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.ActivitySensor)
                        cmbUserDevices.SelectedIndex = 3;
                }
                else if (GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.Medication)
                {
                    if (App.medicationData != null)
                        App.medicationData.DoPageLoad();
                    if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.BloodPressure)
                        cmbUserDevices.SelectedIndex = 0;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Scale)
                        cmbUserDevices.SelectedIndex = 1;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Glucose)
                        cmbUserDevices.SelectedIndex = 2;
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.ActivitySensor)
                        cmbUserDevices.SelectedIndex = 3;
                }
            }
            else
            {
                //when patient deleted
                if (App.profileTabControl != null)
                    App.profileTabControl.DisableLoadControls();
            }
            // User rights
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(),StringComparison.InvariantCultureIgnoreCase) )
            {
                btnMedication.Visibility = Visibility.Visible;
                btnMedication1.Visibility = Visibility.Visible;
            }
            else
            {
                btnMedication.Visibility = Visibility.Hidden;
                btnMedication1.Visibility = Visibility.Hidden;
                //The following code is done to change tab to profile, if admin only tabs are set on homepage
                if (GeneralDeclaration.currentSelectedTabCategory == TabControlCatagory.Medication)
                {
                    App.ShowOkMsg(App.Current.Resources["NavigateToProfilePage"].ToString());
                    ucUserProfileTabControl ucUserProfileTabControl = new ucUserProfileTabControl();
                    NavigateToPage(ucUserProfileTabControl);
                    GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.UserProfileTab;
                }

            }
        }

        public void StartDataTransfer(string deviceName, int userOnDevice, string unit = "")
        {
            selectedDevice = (Devices)Enum.Parse(typeof(Devices), deviceName);
#if !TRIAL
            BloodPressureObservation BPresponse = new BloodPressureObservation();
            DiagnosticScaleObservation DiaScaleResponse = new DiagnosticScaleObservation();
            BloodGlucoseObservation BGlucoseresponse=new BloodGlucoseObservation ();
            ActivitySensorObservation ASresponse = new ActivitySensorObservation();
#endif
            // A device without a case below leaves this empty result, reported as a failed transfer.
            dataTransferDetails = new DataTransferDetails();
            switch (selectedDevice)
            {
#if !TRIAL
                case Devices.SBM45:
                    DeviceCommunicator.SupportLib.Devices.BloodPressure.SBM45 sbm45 = new DeviceCommunicator.SupportLib.Devices.BloodPressure.SBM45();
                    BPresponse = sbm45.ReadData(GeneralDeclaration.dataTransferPort);
                    ProcessBloodPressureData(BPresponse, userOnDevice);
                    break;
                case Devices.SBF48:
                    DeviceCommunicator.SupportLib.Devices.DiagnosticScale.SBF48 sbf48 = new DeviceCommunicator.SupportLib.Devices.DiagnosticScale.SBF48();
                    DiaScaleResponse = sbf48.ReadData();
                    ProcessDiagnosticScaleData(DiaScaleResponse, userOnDevice);
                    break;
                case Devices.SBM44:
                    DeviceCommunicator.SupportLib.Devices.BloodPressure.SBM44 sbm44 = new DeviceCommunicator.SupportLib.Devices.BloodPressure.SBM44();
                    BPresponse = sbm44.ReadData(GeneralDeclaration.dataTransferPort);
                    ProcessBloodPressureData(BPresponse, userOnDevice);
                    break;
                case Devices.BM65:
                    BPresponse = new DeviceCommunicator.SupportLib.Devices.BloodPressure.BM65().ReadData(GeneralDeclaration.dataTransferPort);
                    ProcessBloodPressureData(BPresponse, userOnDevice);
                    break;
                case Devices.BC58:
                    BPresponse = new DeviceCommunicator.SupportLib.Devices.BloodPressure.BC58().ReadData(GeneralDeclaration.dataTransferPort);
                    ProcessBloodPressureData(BPresponse, userOnDevice);
                    break;
                case Devices.BM47Connect:
                    BPresponse = new DeviceCommunicator.SupportLib.Devices.BloodPressure.BM47().ReadData(GeneralDeclaration.dataTransferPort);
                    ProcessBloodPressureData(BPresponse, userOnDevice);
                    break;
                case Devices.BM70:
                    BPresponse = new DeviceCommunicator.SupportLib.Devices.BloodPressure.BM70().ReadData();
                    ProcessBloodPressureData(BPresponse, userOnDevice);
                    break;
                case Devices.BF100:
                    DiaScaleResponse = new DeviceCommunicator.SupportLib.Devices.DiagnosticScale.BF100().ReadData();
                    ProcessDiagnosticScaleData(DiaScaleResponse, userOnDevice);
                    break;
                case Devices.BG64:
                    DiaScaleResponse = new DeviceCommunicator.SupportLib.Devices.DiagnosticScale.BG64().ReadData();
                    ProcessDiagnosticScaleData(DiaScaleResponse, userOnDevice);
                    break;
                case Devices.GL32:
                    BGlucoseresponse = new DeviceCommunicator.SupportLib.Devices.BloodGlucose.GL32().ReadData();
                    ProcessBloodGlucoseData(BGlucoseresponse, userOnDevice, unit);
                    break;
                case Devices.GL40:
                    BGlucoseresponse = new DeviceCommunicator.SupportLib.Devices.BloodGlucose.GL40().ReadData();
                    ProcessBloodGlucoseData(BGlucoseresponse, userOnDevice, unit);
                    break;
                case Devices.GL44:
                    BGlucoseresponse = new DeviceCommunicator.SupportLib.Devices.BloodGlucose.GL44().ReadData();
                    ProcessBloodGlucoseData(BGlucoseresponse, userOnDevice, unit);
                    break;
                case Devices.GL50:
                    BGlucoseresponse = new DeviceCommunicator.SupportLib.Devices.BloodGlucose.GL50().ReadData();
                    ProcessBloodGlucoseData(BGlucoseresponse, userOnDevice, unit);
                    break;
#endif
            }
        }
        private DataTransferDetails ProcessBloodPressureData(Belrilin.DeviceCommunicator.SupportLib.Entity.BloodPressureObservation response, int userOnDevice)
        {
            dataTransferDetails = new DataTransferDetails();
            dataTransferService = new DataTransferService();
            dataTransferDetails.BPTransferedDataForAllUsers = new List<AllUsersBloodPresureTransferedData>();
            dataTransferDetails.connStatus = (ConnectionStatus)response.ConnectionStatus;
            dataTransferDetails.connErrorCode = (ConnectionErrorCode)response.ConnectionErrorCode;
            dataTransferDetails.deviceClassName = DeviceClassName.BloodPressure;
            if (response.ConnectionStatus == General.ConnectionStatus.Success)
            {
                List<BloodPressure> bpMesurements = new List<BloodPressure>();
                GeneralDeclaration.dataTransferPort = response.dataTransferPort;
                if (response.AllObservations != null && response.AllObservations.Any())
                {
                    if (response.AllObservations.Count == 1)
                    {
                        bpMesurements = response.AllObservations.FirstOrDefault().Value;
                        if (bpMesurements != null && bpMesurements.Any())
                        {
                            AllUsersBloodPresureTransferedData dataTransferResult = new AllUsersBloodPresureTransferedData();
                            dataTransferResult.PatientId = GeneralDeclaration.currentSelectedPatientId;
                            dataTransferResult.BPMeasurements = dataTransferService.PrepareMeasurementsFromRecivedBloodPressureData(bpMesurements, GeneralDeclaration.currentSelectedPatientId, deviceId);
                            dataTransferResult.TotalMeasurements = dataTransferResult.BPMeasurements.Count;
                            dataTransferDetails.BPTransferedDataForAllUsers.Add(dataTransferResult);
                        }
                    }
                    else
                    {
                        List<UserDevices> userDevices = new List<UserDevices>();
                        userDevices = patientService.GetAllUserDevices();
                        foreach (KeyValuePair<int, List<BloodPressure>> item in response.AllObservations)
                        {
                            AllUsersBloodPresureTransferedData dataTransferResult = new AllUsersBloodPresureTransferedData();
                            List<int?> patientIds = userDevices.Where(t => t.PatientId != null && t.DeviceId == deviceId && t.UserOnDevice == item.Key).Select(t => t.PatientId).ToList();
                            if (patientIds != null && patientIds.Any())
                            {
                                foreach (int? patientId in patientIds)
                                {
                                    dataTransferResult = new AllUsersBloodPresureTransferedData();
                                    dataTransferResult.PatientId = patientId.Value;
                                    dataTransferResult.PatientFullName = GeneralDeclaration.patientList.Where(t => t.PatientID == patientId).Select(t => t.FullName).FirstOrDefault();
                                    dataTransferResult.UserOnDevice = item.Key;
                                    dataTransferResult.BPMeasurements = dataTransferService.PrepareMeasurementsFromRecivedBloodPressureData(item.Value, patientId.Value, deviceId);
                                    dataTransferResult.TotalMeasurements = dataTransferResult.BPMeasurements.Count;
                                    if (dataTransferResult.TotalMeasurements > 0)
                                        dataTransferDetails.BPTransferedDataForAllUsers.Add(dataTransferResult);
                                }
                            }
                            else // if the userDevice dose not exist or user is non registered user
                            {
                                dataTransferResult.PatientId = 0;
                                dataTransferResult.PatientFullName = string.Empty;
                                dataTransferResult.UserOnDevice = item.Key;
                                dataTransferResult.BPMeasurements = dataTransferService.PrepareMeasurementsFromRecivedBloodPressureData(item.Value, dataTransferResult.PatientId, deviceId);
                                dataTransferResult.TotalMeasurements = dataTransferResult.BPMeasurements.Count;
                                if (dataTransferResult.TotalMeasurements > 0)
                                    dataTransferDetails.BPTransferedDataForAllUsers.Add(dataTransferResult);
                            }

                        }
                    }
                }
            }
            return dataTransferDetails;
        }

        #endregion
    }
}
