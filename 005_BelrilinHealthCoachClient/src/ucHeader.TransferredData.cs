using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core;
using System.Windows.Threading;
using System.Windows.Markup;
using WinForm = System.Windows.Forms;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using System.Diagnostics;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// This class defines a custom control used to design application header
    /// </summary>
    public partial class ucHeader : UserControl
    {       
        #region  Process Diagnostic Scale Data
        /// <summary>
        /// Builds one scale batch per (device user slot, patient) pair. A slot linked to several
        /// patients yields one batch per patient, and a slot linked to none yields a single batch
        /// with PatientId 0. Batches with no prepared measurements are never added, so the returned
        /// list holds only non-empty batches and is empty when the connection failed.
        /// </summary>
        private DataTransferDetails ProcessDiagnosticScaleData(DiagnosticScaleObservation diagnosticScaleObservation, int userOnDevice)
        {
            // Each call replaces the shared dataTransferDetails and dataTransferService fields, so
            // a caller still holding the previous result keeps its own object but the field now
            // points to the new one.
            dataTransferDetails = new DataTransferDetails();
            dataTransferService = new DataTransferService();
            dataTransferDetails.ScaleTransferedDataForAllUsers = new List<AllUsersScaleTransferedData>();
            dataTransferDetails.connStatus = (ConnectionStatus)diagnosticScaleObservation.ConnectionStatus;
            dataTransferDetails.connErrorCode = (ConnectionErrorCode)diagnosticScaleObservation.ConnectionErrorCode;
            dataTransferDetails.deviceClassName = DeviceClassName.Scale;
            dataTransferDetails.ScaleDeviceName = diagnosticScaleObservation.DeviceName;

            // On any status other than Success the result still carries the connection status,
            // error code, class and device name, with an empty user list, so the caller can report
            // the failure.
            if (diagnosticScaleObservation.ConnectionStatus == General.ConnectionStatus.Success)
            {
                 if (diagnosticScaleObservation.AllObservations != null && diagnosticScaleObservation.AllObservations.Any())
                {
                    List<UserDevices> allUserDevices = new List<UserDevices>();
                    allUserDevices = patientService.GetAllUserDevices();
                    foreach (var item in diagnosticScaleObservation.AllObservations)
                    {
                        // Every registered patient on this slot of this scale is collected; the
                        // list is empty when the slot is not linked to any patient, which sends
                        // the slot to the unknown-user branch.
                        var patientIdList = allUserDevices.Where(t=> t.DeviceId == deviceId && t.UserOnDevice == item.Key).Select(t => t.PatientId).ToList();

                        AllUsersScaleTransferedData transferedDataForAllUsers = new AllUsersScaleTransferedData();
                        transferedDataForAllUsers.UserDetails = new UserDetailsFromDevice();

                        if (patientIdList != null && patientIdList.Any())
                        {
                            foreach (var patientId in patientIdList)
                            {
                                // A fresh object per patient is required; reusing one instance
                                // would make every added batch share the last patient's id and
                                // measurements.
                                transferedDataForAllUsers = new AllUsersScaleTransferedData();
                                transferedDataForAllUsers.PatientId = patientId.Value;
                                transferedDataForAllUsers.PatientFullName = GeneralDeclaration.patientList.Where(t => t.PatientID == transferedDataForAllUsers.PatientId).Select(t => t.FullName).FirstOrDefault();
                                transferedDataForAllUsers.UserOnDevice = item.Key;

                                // Only the first entry in UserDetails whose key matches the slot
                                // is copied. If none matches, UserDetails stays null in this
                                // branch and the ActivityLevel read when preparing measurements
                                // throws.
                                foreach (var activityLevel in diagnosticScaleObservation.UserDetails)
                                {
                                    if (activityLevel.Key == transferedDataForAllUsers.UserOnDevice)
                                    {
                                        transferedDataForAllUsers.UserDetails = new UserDetailsFromDevice();
                                        transferedDataForAllUsers.UserDetails.UserID = patientId.Value;
                                        transferedDataForAllUsers.UserDetails.ActivityLevel = activityLevel.Value.ActivityLevel;
                                        transferedDataForAllUsers.UserDetails.Birthday = activityLevel.Value.Birthday;
                                        // Any device gender other than Male is mapped to Female.
                                        transferedDataForAllUsers.UserDetails.Gender = (activityLevel.Value.Gender == General.Gender.Male ? (int)Gender.Male : (int)Gender.Female);
                                        transferedDataForAllUsers.UserDetails.Height = activityLevel.Value.Height;
                                        transferedDataForAllUsers.UserDetails.NoOfObservations = activityLevel.Value.NoOfObservations;
                                        transferedDataForAllUsers.UserDetails.RemainingObservations = activityLevel.Value.RemainingObservations;
                                        transferedDataForAllUsers.UserDetails.TargetWeight = activityLevel.Value.TargetWeight;
                                        break;
                                    }
                                }
                                // Measurements are prepared separately for each patient sharing
                                // the slot, so each batch carries its own patient id on the same
                                // raw readings.
                                transferedDataForAllUsers.ScaleMeasurements = dataTransferService.PrepareMeasurementsFromRecivedDiagnosticScaleData(item.Value, diagnosticScaleObservation.Unit, transferedDataForAllUsers.UserDetails.ActivityLevel, transferedDataForAllUsers.PatientId, deviceId);
                                transferedDataForAllUsers.TotalMeasurements = transferedDataForAllUsers.ScaleMeasurements.Count;
                                if (transferedDataForAllUsers.TotalMeasurements > 0)
                                    dataTransferDetails.ScaleTransferedDataForAllUsers.Add(transferedDataForAllUsers);
                            }
                        }
                        else
                        {
                            // PatientId 0 marks a reading from an unlinked slot; the
                            // remove-existing step treats any id not above zero as an unknown user
                            // and never preselects it.
                            transferedDataForAllUsers.PatientId = 0;
                            transferedDataForAllUsers.PatientFullName = String.Empty;
                            transferedDataForAllUsers.UserOnDevice = item.Key;
                           
                            // Unlike the linked branch, UserDetails here was created up front, so
                            // a missing match leaves default profile values instead of null.
                            foreach (var activityLevel in diagnosticScaleObservation.UserDetails)
                            {
                                if (activityLevel.Key == transferedDataForAllUsers.UserOnDevice)
                                {
                                    transferedDataForAllUsers.UserDetails.ActivityLevel = activityLevel.Value.ActivityLevel;
                                    transferedDataForAllUsers.UserDetails.Birthday = activityLevel.Value.Birthday;
                                    transferedDataForAllUsers.UserDetails.Gender = (activityLevel.Value.Gender == General.Gender.Male ? (int)Gender.Male : (int)Gender.Female);
                                    transferedDataForAllUsers.UserDetails.Height = activityLevel.Value.Height;
                                    transferedDataForAllUsers.UserDetails.NoOfObservations = activityLevel.Value.NoOfObservations;
                                    transferedDataForAllUsers.UserDetails.RemainingObservations = activityLevel.Value.RemainingObservations;
                                    transferedDataForAllUsers.UserDetails.TargetWeight = activityLevel.Value.TargetWeight;
                                    break;
                                }
                            }
                            

                            transferedDataForAllUsers.ScaleMeasurements = dataTransferService.PrepareMeasurementsFromRecivedDiagnosticScaleData(item.Value, diagnosticScaleObservation.Unit, transferedDataForAllUsers.UserDetails.ActivityLevel, transferedDataForAllUsers.PatientId, deviceId);
                            transferedDataForAllUsers.TotalMeasurements = transferedDataForAllUsers.ScaleMeasurements.Count;
                            if (transferedDataForAllUsers.TotalMeasurements > 0)
                                dataTransferDetails.ScaleTransferedDataForAllUsers.Add(transferedDataForAllUsers);
                        }
                    }
                }
                else
                {
                }
            }
            else
            { 
            }
            return dataTransferDetails;
        }
        #endregion
        #region  Process Blood Glucose Data
        /// <summary>
        /// With exactly one user in the device data, that user's readings are taken whatever its
        /// key; otherwise only the entry whose key equals userOnDevice is used, and nothing is
        /// prepared when no key matches.
        /// </summary>
        private DataTransferDetails ProcessBloodGlucoseData(BloodGlucoseObservation bloodGlucoseReponse, int userOnDevice, string unit)
        {
            dataTransferDetails = new DataTransferDetails();
            dataTransferDetails.connStatus = (ConnectionStatus)bloodGlucoseReponse.ConnectionStatus;
            dataTransferDetails.connErrorCode = (ConnectionErrorCode)bloodGlucoseReponse.ConnectionErrorCode;
            dataTransferDetails.deviceClassName = DeviceClassName.Glucose;
            if (bloodGlucoseReponse.ConnectionStatus == General.ConnectionStatus.Success)
            {
                List<BloodGlucose> allBloodGlucoseMeasurements = new List<BloodGlucose>();
                // If AllObservations is null this test fails and the foreach below iterates null,
                // which throws.
                if (bloodGlucoseReponse.AllObservations != null && bloodGlucoseReponse.AllObservations.Count == 1)
                    allBloodGlucoseMeasurements = bloodGlucoseReponse.AllObservations.FirstOrDefault().Value;
                else
                {
                    foreach (var user in bloodGlucoseReponse.AllObservations)
                    {
                        if (user.Key == userOnDevice)
                        {
                            allBloodGlucoseMeasurements = user.Value;
                            break;
                        }
                    }
                }
                // glucoseMeasurementList is left unset when no readings were found, so callers
                // must allow for it being null.
                if (allBloodGlucoseMeasurements != null && allBloodGlucoseMeasurements.Any())
                {
                    dataTransferService = new DataTransferService();
                    dataTransferDetails.glucoseMeasurementList = dataTransferService.PrepareMeasurementsFromRecivedGlucoseData(allBloodGlucoseMeasurements, deviceId, unit);                            
                }
                else
                { 
                }
            }
            else
            { 
            }
            return dataTransferDetails;
        }
        #endregion
        #region  Process Activity Sensor Data
        /// <summary>
        /// Activity data is prepared only when both daily and hourly observations are present; one
        /// side alone leaves ASMeasurementList unset.
        /// </summary>
        private DataTransferDetails ProcessActivitySensorData(ActivitySensorObservation activitySensorReponse)
        {
            dataTransferDetails = new DataTransferDetails();
            dataTransferDetails.connStatus = (ConnectionStatus)activitySensorReponse.ConnectionStatus;
            dataTransferDetails.connErrorCode = (ConnectionErrorCode)activitySensorReponse.ConnectionErrorCode;
            dataTransferDetails.deviceClassName = DeviceClassName.ActivitySensor;
            if (activitySensorReponse.ConnectionStatus == General.ConnectionStatus.Success)
            {
                if ((activitySensorReponse.AllDailyObservations != null && activitySensorReponse.AllDailyObservations.Any()) && (activitySensorReponse.AllHourlyObservations != null && activitySensorReponse.AllHourlyObservations.Any()))
                {
                    dataTransferService = new DataTransferService();
                    dataTransferDetails.ASMeasurementList = dataTransferService.PrepareMeasurementsFromRecivedActivitySensorData(activitySensorReponse.AllDailyObservations, activitySensorReponse.AllHourlyObservations, deviceId);
                }
                else
                { 
                }
            }
            else
            { 
            }
            return dataTransferDetails;
        }
        #endregion
        #region Remove Existing Data
        /// <summary>
        /// Filters each blood pressure batch down to readings not already stored for its patient,
        /// then sets its selection state. The batches are changed in place, and the same list is
        /// returned.
        /// </summary>
        public List<AllUsersBloodPresureTransferedData> RemoveExistingBloodPressureData(List<AllUsersBloodPresureTransferedData> transferedMeasurements)
        {
            foreach(var data in transferedMeasurements)
            {
                if (data.PatientId > 0)
                {
                    newTransferedMeasurements = new List<Measurements>();
                    var allMeasurements = new List<Measurements>();
                    measurementService = new MeasurementsService();
                    allMeasurements = measurementService.SelectMeasurementsByPatientId(data.PatientId);
                    int tempMeasurementId = 1;

                    foreach (var measurement in data.BPMeasurements)
                    {
                        // A reading counts as a duplicate when a stored measurement has the same date
                        // and time of day; stored times come back as a time of day only.
                        var existingMeasurement = allMeasurements.Where(d => d.MeasurementDate.Value.Date == measurement.MeasurementDate.Value.Date && d.MeasurementTime.Value.TimeOfDay == measurement.MeasurementTime.Value.TimeOfDay).FirstOrDefault();
                        if (existingMeasurement == null)
                        {
                            // Outside test mode the new reading is kept without these fields being
                            // filled in here.
                            if (GeneralDeclaration.testMode)
                            {
                                measurement.PatientId = data.PatientId;
                                measurement.DeviceClassDurationSettingId = HelperMethods.GetDeviceClassDurationSettingId(measurement.MeasurementTime, Convert.ToInt32(DeviceClassName.BloodPressure), measurement.PatientId);
                                // Temporary ids count from 1 within each patient's batch, so two
                                // batches can both contain id 1.
                                measurement.tempMeasurementID = tempMeasurementId;
                                measurement.DeviceId = deviceId;
                                measurement.IsAddedManually = false;
                                measurement.IsUpdatedManually = false;
                                measurement.IncludeInGraph = true;
                                measurement.StressLevel = 5;
                                tempMeasurementId++;
                            }
                            newTransferedMeasurements.Add(measurement);
                        }
                    }

                    data.BPMeasurements = newTransferedMeasurements;
                    data.IsSaved = false;
                    // A patient missing from the loaded list, or one with a null password, is
                    // treated as having no password.
                    string patientPassword = GeneralDeclaration.patientList.Where(d => d.PatientID == data.PatientId).Select(d => d.Password).FirstOrDefault() ?? string.Empty;
                    // A password-protected batch is never preselected; it is only offered once the
                    // password is requested. A batch without a password is preselected only when
                    // it holds at least one new reading.
                    if (!patientPassword.Equals(string.Empty))
                    {
                        data.PatientPassword = patientPassword;
                        data.IsChecked = false;
                        data.AskForPassword = true;
                    }
                    else
                    {
                        data.IsChecked = newTransferedMeasurements.Count > 0 ? true : false;
                        data.AskForPassword = false;
                        data.PatientPassword = string.Empty;
                    }
                    // Only a known user's batch with new readings can be picked for saving.
                    data.IsCheckBoxEnabled = newTransferedMeasurements.Count > 0;
                }
                else
                {
                    data.IsSaved = false;
                    data.IsChecked = false;
                    data.AskForPassword = false;
                    data.PatientPassword = string.Empty;
                    // Unknown-user batches keep all their readings and are never selected, so
                    // NewMeasurements equals their full count and DuplicateMeasurements comes out
                    // as zero.
                    data.PatientFullName = Application.Current.Resources["ScaleAllUserTransferredData_TB_UnknownUser"].ToString();
                }

                data.NewMeasurements = data.BPMeasurements.Count;
                // Example: 10 received with 7 new gives 3 duplicates. This relies on
                // TotalMeasurements having been set to the count before filtering.
                data.DuplicateMeasurements = data.TotalMeasurements - data.NewMeasurements;
            }
            return transferedMeasurements;
        }
        /// <summary>
        /// Same rules as for blood pressure, except that a scale reading is a duplicate when a stored
        /// one has its date, time of day, weights and activity grade.
        /// </summary>
        private List<AllUsersScaleTransferedData> RemoveExistingDiagnosticScaleData(List<AllUsersScaleTransferedData> transferedMeasurements)
        {
            foreach(var data in transferedMeasurements)
            {
                if (data.PatientId > 0)
                {
                    newTransferedScaleMeasurements = new List<ScaleMeasurement>();
                    var allMeasurements = new List<ScaleMeasurement>();
                    scaleMeasurementService = new ScaleMeasurementService();
                    allMeasurements = scaleMeasurementService.GetAllScaleMeasurementByPatientId(data.PatientId);

                    int tempMeasurementId = 1;
                    foreach (var measurement in data.ScaleMeasurements)
                    {
                        // As ScaleMeasurementRepository's duplicate check: a BG64 keeps no time.
                        var existingMeasurement = allMeasurements.Where(d => d.MeasurementDate.Date == measurement.MeasurementDate.Date && d.MeasurementTime.TimeOfDay == measurement.MeasurementTime.TimeOfDay && d.WeightKg == measurement.WeightKg && d.WeightPound == measurement.WeightPound && d.ActivityGrade == measurement.ActivityGrade).FirstOrDefault();
                        if (existingMeasurement == null)
                        {
                            if (GeneralDeclaration.testMode)
                            {
                                measurement.PatientId = data.PatientId;
                                measurement.DeviceId = deviceId;
                                measurement.TempScaleMeasurementId = tempMeasurementId;
                                measurement.IncludeInGraph = true;
                                measurement.IsAddedManually = false;
                                measurement.StressLevel = 5;
                                tempMeasurementId++;
                            }
                            newTransferedScaleMeasurements.Add(measurement);
                        }
                    }

                    data.ScaleMeasurements = newTransferedScaleMeasurements;
                    data.IsSaved = false;
                    string patientPassword = GeneralDeclaration.patientList.Where(d => d.PatientID == data.PatientId).Select(d => d.Password).FirstOrDefault() ?? string.Empty;
                    if (!patientPassword.Equals(string.Empty))
                    {
                        data.PatientPassword = patientPassword;
                        data.IsChecked = false;
                        data.AskForPassword = true;
                    }
                    else
                    {
                        data.IsChecked = newTransferedScaleMeasurements.Count > 0 ? true : false;
                        data.AskForPassword = false;
                        data.PatientPassword = string.Empty;
                    }
                    data.IsCheckBoxEnabled = newTransferedScaleMeasurements.Count > 0;
                }
                else
                {
                    data.IsSaved = false;
                    data.IsChecked = false;
                    data.AskForPassword = false;
                    data.PatientPassword = string.Empty;
                    data.PatientFullName = Application.Current.Resources["ScaleAllUserTransferredData_TB_UnknownUser"].ToString();
                }

                data.NewMeasurements = data.ScaleMeasurements.Count;
                data.DuplicateMeasurements = data.TotalMeasurements - data.NewMeasurements;
            }
            return transferedMeasurements;
        }
        /// <summary>
        /// Checks against the stored readings of the currently selected patient only, not against
        /// any per-batch patient id. The result goes into the newTransferedGlucoseMeasurement
        /// field; nothing is returned.
        /// </summary>
        private void RemoveExistingGlucoseData(List<GlucoseMeasurement> transferedMeasurements)
        {
            newTransferedGlucoseMeasurement = new List<GlucoseMeasurement>();
            var allMeasurements = new List<GlucoseMeasurement>();
            glucoseMeasurementService = new GlucoseMeasurementService();
            allMeasurements = glucoseMeasurementService.GetAllGlucoseMeasurementByPatientId(GeneralDeclaration.currentSelectedPatientId);

            int tempMeasurementId = 1;
            foreach (var measurement in transferedMeasurements)
            {
                var existingMeasurement = allMeasurements.Where(d => d.MeasurementDate.Date == measurement.MeasurementDate.Date && d.MeasurementTime.TimeOfDay == measurement.MeasurementTime.TimeOfDay).FirstOrDefault();
                if (existingMeasurement == null)
                {
                    if (GeneralDeclaration.testMode)
                    {
                        // The settings-unit value is taken from the field of the display unit and
                        // the device-unit value from the other one. If DisplayUnit matches
                        // neither, both values are left unchanged.
                        if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                        {
                            measurement.SugarLevelForSettingsUnit = measurement.SugarLevelMgDL;
                            measurement.SugarLevelForDeviceUnit = measurement.SugarLevelMMOLL;
                        }
                        else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                        {
                            measurement.SugarLevelForSettingsUnit = measurement.SugarLevelMMOLL;
                            measurement.SugarLevelForDeviceUnit = measurement.SugarLevelMgDL;
                        }
                        measurement.PatientId = GeneralDeclaration.currentSelectedPatientId;
                        // The settings-unit string is built with an empty unit, and the
                        // device-unit string with the device unit.
                        measurement.SugarLevelStringForSettingsUnit = GeneralMethods.GetSugarLevelDisplayValue(measurement.SugarLevelForSettingsUnit, "");
                        measurement.SugarLevelStringForDeviceUnit = GeneralMethods.GetSugarLevelDisplayValue(measurement.SugarLevelForDeviceUnit, unit);
                        measurement.DeviceId = deviceId;
                        measurement.Unit = unit;
                        measurement.DeviceClassDurationSettingId = HelperMethods.GetDeviceClassDurationSettingId(measurement.MeasurementTime, Convert.ToInt32(DeviceClassName.Glucose), measurement.PatientId);
                        // The day-period label is looked up in the application resources by the
                        // key returned for the duration setting and marking; a missing key makes
                        // ToString throw.
                        measurement.DayDuration = Application.Current.Resources[Convert.ToString(HelperMethods.GetDurationForGlucoseMeasurements(measurement.DeviceClassDurationSettingId, (int)measurement.Marking))].ToString();
                        measurement.TempMeasurementID = tempMeasurementId;
                        measurement.IncludeInGraph = true;
                        measurement.GlucoseTargetColor = GeneralMethods.GetGlucoseTargetColor(measurement.SugarLevelForSettingsUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit);

                        tempMeasurementId++;
                    }
                    else
                        measurement.DayDuration = Application.Current.Resources[Convert.ToString(HelperMethods.GetDurationForGlucoseMeasurements(measurement.DeviceClassDurationSettingId, (int)measurement.Marking))].ToString();
                    
                    newTransferedGlucoseMeasurement.Add(measurement);
                }
            }
        }
        #endregion
    }
}
