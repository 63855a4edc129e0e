/*
 * A WPF value converter that flags calendar dates on which the current patient has measurements
 * for the currently selected device class. Convert keeps a per-instance dictionary of measurement
 * dates and rebuilds it from the matching measurement service only when the device class differs
 * from the one last loaded, or when the shared GeneralDeclaration flags report a patient change or
 * an inserted or updated record. Each lookup then returns string.Empty for a date in the
 * dictionary and null for any other date, so a binding can treat null as "no flag". Callers must
 * set GeneralDeclaration's patient id and device class before the control asks for a date.
 */
using Belrilin.HealthCoach.Service;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using System.Windows.Controls;
namespace Belrilin.HealthCoach.Client.HelperClasses
{
    public class FlagDates : IValueConverter
    {
        private int previousSelectedPatientId;
        private DeviceClassName previousSelectedDeviceClassName;
        //It has date flags of selected Patient ( which appear on the control)
        public Dictionary<DateTime, string> dict = new Dictionary<DateTime, string>(); // stores dates and accnames foe each patient
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //clear the Dictionary if device class has been changed
            if (previousSelectedDeviceClassName != GeneralDeclaration.CurrentSelectedDeviceClassName || GeneralDeclaration.IsRecordInsertedOrUpdated || GeneralDeclaration.IsPatientSelectionChanged)
            {
                // The patient-change flag is consumed here on every rebuild check, even if no
                // branch below matches the device class.
                GeneralDeclaration.IsPatientSelectionChanged = false;

                
                    if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.BloodPressure)
                    {
                        // Recording the class first means later calls for the same class skip the
                        // reload until one of the global flags is raised again. If no branch
                        // matches, this field keeps its old value and the check above succeeds on
                        // every call.
                        previousSelectedDeviceClassName = GeneralDeclaration.CurrentSelectedDeviceClassName;
                        var measurementService = new MeasurementsService();

                        var bmList = measurementService.SelectMeasurementDatesByPatientId(GeneralDeclaration.currentSelectedPatientId, false);

                        // A fresh dictionary replaces the old one, so dates from the previous
                        // patient or class do not linger.
                        dict = new Dictionary<DateTime, string>();
                        foreach (var dtTemp in bmList)
                        {
                            // Dictionary.Add throws on a duplicate key, so repeated dates from the
                            // service are skipped here.
                            if (!dict.ContainsKey(dtTemp))
                            {
                                dict.Add(dtTemp, string.Empty);
                            }
                        }
                        // Cleared only after the reload, so an insert or update forces exactly one
                        // rebuild.
                        GeneralDeclaration.IsRecordInsertedOrUpdated = false;
                    }
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Scale)
                    {
                        previousSelectedDeviceClassName = GeneralDeclaration.CurrentSelectedDeviceClassName;
                        var scaleMeasurementService = new ScaleMeasurementService();
                        var bmList = scaleMeasurementService.GetAllScaleMeasurementDatesByPatientId(GeneralDeclaration.currentSelectedPatientId, false);

                        dict = new Dictionary<DateTime, string>();
                        foreach (var dtTemp in bmList)
                        {
                            if (!dict.ContainsKey(dtTemp))
                            {
                                dict.Add(dtTemp, string.Empty);
                            }
                        }
                        GeneralDeclaration.IsRecordInsertedOrUpdated = false;
                    }
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Glucose)
                    {
                        previousSelectedDeviceClassName = GeneralDeclaration.CurrentSelectedDeviceClassName;
                        var gmService = new GlucoseMeasurementService();
                        var bmList = gmService.GetAllGlucoseMeasurementDateByPatientId(GeneralDeclaration.currentSelectedPatientId, false);

                        dict = new Dictionary<DateTime, string>();
                        foreach (var dtTemp in bmList)
                        {
                            if (!dict.ContainsKey(dtTemp))
                            {
                                dict.Add(dtTemp, string.Empty);
                            }
                        }
                        GeneralDeclaration.IsRecordInsertedOrUpdated = false;
                    }
                    else if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Scale)
                    {
                        previousSelectedDeviceClassName = GeneralDeclaration.CurrentSelectedDeviceClassName;
                        var measurementsService = new ASMeasurementService();
                        var bmList = measurementsService.GetAllASMeasurementDatesByPatientID(GeneralDeclaration.currentSelectedPatientId, false);

                        dict = new Dictionary<DateTime, string>();
                        foreach (var dtTemp in bmList)
                        {
                            if (!dict.ContainsKey(dtTemp))
                                dict.Add(dtTemp, string.Empty);
                        }
                        GeneralDeclaration.IsRecordInsertedOrUpdated = false;
                    }
                }
            
            // The unboxing cast requires value to be a DateTime and throws otherwise. The match is
            // exact, so a time part that differs from the stored key counts as no flag.
            if (!dict.TryGetValue((DateTime)value, out string accName))
            {
                accName = null;
            }

            return accName;
        }

        /// <summary>
        /// Returns null because dates are never converted back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
    
}
