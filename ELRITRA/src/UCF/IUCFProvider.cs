/*
 * Declares the data source a UCF writer reads: array and environment settings as strings or
 * floats, per-box relative inputs and the filter set, with CanGenerateUCF gating export.
 */
using System.Collections.Generic;
using LACModel.UCFData;

namespace ELRITRA.UCF
{
    /// <summary>
    /// Provides dataset for UCF wrapper to serialize.
    /// </summary>
    interface IUCFProvider
    {
        bool CanGenerateUCF();
        string GetCultureInformation();
        string GetArratType();
        float GetTemprature();
        float GetHumidity();
        string GetAmplificationType();

        List<UCFUnitsRelativeInput> GetUCFUnitsRelativeInput();
        UCFFilters GetFilters();
    }
}
