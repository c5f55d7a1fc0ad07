using LACModel.UCFData;
using Newtonsoft.Json;
using System;

namespace ELRITRA.UCF
{
    /// <summary>
    /// Builds the UCF text from the provider and parses UCF JSON; failures return an empty string
    /// or null rather than throwing.
    /// </summary>
    internal class UCFOperations : IUCFOperations
    {
        #region Fields
        private readonly IUCFProvider _ucfProvider;
        #endregion

        #region Constructor
        public UCFOperations(IUCFProvider ucfProvider)
        {
            _ucfProvider = ucfProvider;
        }
        #endregion

        #region Interface Methods
        public string GenerateUCF()
        {
            string retVal = string.Empty;

            try
            {
                // Arrays the provider excludes (GSoE) give an empty string.
                if (_ucfProvider.CanGenerateUCF())
                {
                    // One group holding one array, both with their default ids and names.
                    var array = new UCFArray()
                    {
                        Type = _ucfProvider.GetArratType(),
                        Humidity = _ucfProvider.GetHumidity(),
                        Temperature = _ucfProvider.GetTemprature(),
                        AmplificationType = _ucfProvider.GetAmplificationType(),
                        UcfFilters = _ucfProvider.GetFilters(),
                        UnitsRelatives = _ucfProvider.GetUCFUnitsRelativeInput()
                    };
                    retVal = ConvertToJSON(new UCFModel(_ucfProvider.GetCultureInformation(), new UCFGroup(array)));
                }
            }
            catch (Exception)
            {
                retVal = string.Empty;
            }

            return retVal;
        }

        public UCFModel ParseUCF(string ucfData)
        {
            UCFModel retVal = null;

            try
            {
                // Malformed JSON yields null.
                retVal = JsonConvert.DeserializeObject<UCFModel>(ucfData);
            }
            catch
            {
                retVal = null;
            }

            return retVal;
        }
        #endregion

        #region Computation
        private string ConvertToJSON(UCFModel ucfModel)
        {
            string retVal = string.Empty;

            try
            {
                retVal = JsonConvert.SerializeObject(ucfModel);
            }
            catch
            {
                retVal = string.Empty;
            }

            return retVal;
        }
        #endregion
    }
}
