using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Data;
using Belrilin.HealthCoach.Core.Entity;


namespace Belrilin.HealthCoach.Service
{
    /// <summary>
    /// Thin service over CommonRepository for lookup values and dropdown list sources.
    /// </summary>
    public class CommonService
    {
        CommonRepository commonRepository;
        public CommonService()
        {
            commonRepository = new CommonRepository();
        }
        #region "Common Service"

        /// <summary>
        /// Get The LookupDetails values Based on LookupName.
        /// </summary>
        /// <param name="lookupName">lookupName</param>
        /// <param name="culture">culture</param>
        /// <returns>LookupDetails collection</returns>
        public List<LookupDetails> GetLookupDetailsByLookupMasterId(string lookupName, string culture)
        {
            // The lookup name is passed as given; despite the method name no master id is used.
            return commonRepository.GetLookupDetailsByLookupName(lookupName, culture);
        }

        /// <summary>
        /// Get the All LookupDetails values which is binded from Mant data_LookupDetails and Mant data_LookupMasterValues.
        /// </summary>
        /// <param name="culture">culture</param>
        /// <returns>LookupDetails collection</returns>
        public List<LookupDetails> GetAllLookupDetails(string culture)
        {
            return commonRepository.GetAllLookupDetails(culture);
        }

        /// <summary>
        /// GetLookupMaster - Retrieve Lookup Master
        /// </summary>
        /// <param name="lookupName">lookupName</param>
        /// <returns>Lookup Master</returns>
        public List<LookupMaster> GetLookupMaster(string lookupName)
        {
            return commonRepository.GetLookupMaster(lookupName);
        }

        /// <summary>
        /// Get the LookupDetails values which is binded from Mant data_LookupDetails and Mant data_LookupMasterValues.
        /// </summary>
        /// <param name="culture">culture</param>
        /// <returns>LookupDetails</returns>
        public List<LookupDetails> GetLookupDetails(string culture)
        {
            return commonRepository.GetLookupDetails(culture);
        }

        /// <summary>
        /// GetAll LookupMaster - Retrieve all Lookup Master
        /// </summary>
        /// <returns>Lookup Masters collection</returns>
        public List<LookupMaster> GetAllLookupMaster()
        {
            return commonRepository.GetAllLookupMaster();
        }

        #endregion

        #region "SetUp ComboBox"

        /// <summary>
        /// Get the LookupDetails value based on the LookupName.
        /// </summary>
        /// <param name="lookupName">lookupName</param>
        /// <param name="culture">culture</param>
        /// <returns>ComboBoxValues</returns>
        public List<ComboBoxValues> GetValuesByLookupName(string lookupName, string culture)
        {
            // The empty list created here is replaced by the mapped result.
            List<ComboBoxValues> comboBoxItemsSource = new List<ComboBoxValues>();
            // The result is used without a null check, so the repository must return a list; an
            // empty list gives an empty dropdown.
            List<LookupDetails> lookupDetail = commonRepository.GetLookupDetailsByLookupName(lookupName, culture);
            // Items are ordered by Sequence so the dropdown order is set by the lookup data. For
            // example, sequences 3, 1 and 2 list as 1, 2, 3. The default flag is carried over so
            // the caller can preselect an item.
            comboBoxItemsSource = lookupDetail.OrderBy(data => data.Sequence).Select(
                data => new ComboBoxValues
                {
                    DisplayMember = data.DisplayText,
                    ValueMember = data.Value,
                    IsDefualt = data.IsDefault
                }).ToList();

            return comboBoxItemsSource;
        }

        #endregion

    }
}
