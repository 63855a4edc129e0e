/*
 * Passes medication records and the links between measurements and medications straight through to
 * one MedicationRepository, returning its results unchanged. The service keeps a single repository
 * instance for its lifetime, so every call on one service object goes through that same instance;
 * no method here adds checks or changes its arguments.
 */
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Data;

namespace Belrilin.HealthCoach.Service
{
    public class MedicationService
    {
        /// <summary>
        /// Created together with the service object, so a new MedicationService means a new
        /// repository, while repeated calls on one service reuse it.
        /// </summary>
        MedicationRepository medicationRepository = new MedicationRepository();

        public  List<Medication> SelectMedicationByPatientId(int patientId)
        {
            return medicationRepository.SelectMedicationByPatientId(patientId);
        }

        public  Medication SelectMedicationById(int medicationId)
        {
            return medicationRepository.SelectMedicationById(medicationId);
        }

        public  List<Medication> SelectAllMedication()
        {
            return medicationRepository.SelectAllMedication();
        }

        public  string InsertMedication(Medication medication)
        {
            return medicationRepository.InsertMedication(medication);
        }

        public  string UpdateMedication(Medication medication)
        {
            return medicationRepository.UpdateMedication(medication);
        }

        public  int DeleteMedicationList(List<int> medicationId)
        {
            return medicationRepository.DeleteMedicationList(medicationId);
        }

        /// <summary>
        /// Single-object insert returning the repository's string result; the list forms below also
        /// take a DeviceClassName.
        /// </summary>
        public  string InsertMeasurementMedicationRef(MeasurementMedicationRef measurementMedicationRefObj)
        {
            return medicationRepository.InsertMeasurementMedicationRef(measurementMedicationRefObj);
        }
        /// <summary>
        /// Inserts entries into the MeasurementMedicationRef table
        /// </summary>
        /// <param name="measurementMedicationRefObj"></param>
        /// <returns></returns>
        public string InsertSingleMeasurementMedicationRef(List<MeasurementMedicationRef> measurementMedicationRefObj, Core.Enums.DeviceClassName currentTab, int MeasurementId = 0)
        {
            // MeasurementId defaults to 0 and is forwarded as is, together with the tab's
            // DeviceClassName.
            return medicationRepository.InsertSingleMeasurementMedicationRef(measurementMedicationRefObj, currentTab, MeasurementId);
        }
        public string InsertMultipleMeasurementMedicationRef(List<MeasurementMedicationRef> measurementMedicationRefObj, Core.Enums.DeviceClassName currentTab, List<int> MeasurementId)
        {
            // Takes a list of measurement ids rather than one, along with the same link list and
            // DeviceClassName.
            return medicationRepository.InsertMultipleMeasurementMedicationRef(measurementMedicationRefObj, currentTab, MeasurementId);
        }

        public  string UpdateMeasurementMedicationRef(MeasurementMedicationRef measurementMedicationRefObj)
        {
            return medicationRepository.UpdateMeasurementMedicationRef(measurementMedicationRefObj);
        }

        /// <summary>
        /// Deletes entries from the MeasurementMedicationRef table
        /// </summary>
        /// <param name="measurementMedicationRefObj"></param>
        /// <param name="deviceClassName"></param>
        public void DeleteMultipleMeasurementMedicationRef(List<int> measurementMedicationRefObj, Core.Enums.DeviceClassName deviceClassName)
        {
            // Returns nothing, so no result from the repository call reaches the caller.
            medicationRepository.DeleteMultipleMeasurementMedicationRef(measurementMedicationRefObj, deviceClassName);
        }

        public  List<Medication> SelectMedicationByMeasurementId(int MeasurementId, Core.Enums.DeviceClassName deviceClassName = Core.Enums.DeviceClassName.BloodPressure)
        {
            // The device class defaults to BloodPressure when none is passed.
            return medicationRepository.SelectMedicationByMeasurementId(MeasurementId, deviceClassName);
        }

        public  List<MeasurementMedicationRef> SelectMedicationByMedicationRefId(int measurementMedicationId)
        {
            return medicationRepository.SelectMedicationByMedicationRefId(measurementMedicationId);
        }


        /// <summary>
        /// Method to Get selected Medicines By PatientId
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="deviceClassName"></param>
        /// <returns></returns>
        public  List<MeasurementMedicationRef> GetSelectedMedicinesByPatientID(int patientId, Core.Enums.DeviceClassName deviceClassName)
        {
            // Both the patient id and the device class are forwarded; there is no default device
            // class here, unlike SelectMedicationByMeasurementId.
            return medicationRepository.GetSelectedMedicinesByPatientID(patientId,deviceClassName);
        }

        //Method added to select all the MeasurementMedicationRef
        public  List<MeasurementMedicationRef> SelectMeasurementMedicationRefs()
        {
            // Neither this nor SelectMedications below takes a filter argument; both hand back the
            // repository's MeasurementMedicationRef lists as they come.
            return medicationRepository.SelectMeasurementMedicationRefs();
        }

        public  List<MeasurementMedicationRef> SelectMedications()
        {
            return medicationRepository.SelectMedications();
        }
    }
}
