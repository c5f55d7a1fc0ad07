/*
 * Declares producing UCF text and parsing UCF text back into a UCFModel.
 */
using LACModel.UCFData;

namespace ELRITRA.UCF
{
    internal interface IUCFOperations
    {
        string GenerateUCF();
        UCFModel ParseUCF(string ucfData);
    }
}
