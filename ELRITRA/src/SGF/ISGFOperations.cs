/*
 * Declares generating an SGFModel, parsing one from text, and turning one into JSON.
 */
using LACModel.SGFData;
using System.Runtime.Serialization.Json;

namespace ELRITRA.SGF
{
    internal interface ISGFOperations
    {
        SGFModel GenerateSGF();

        SGFModel ParseSGF(string sgfData);

        string ConvertToJSON(SGFModel sgfModel);
    }
}
