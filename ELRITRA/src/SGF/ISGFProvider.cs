/*
 * Declares Initialize, a culture name getter, and building an SGFGroup.
 */
using LACModel.SGFData;

namespace ELRITRA.SGF
{
    internal interface ISGFProvider
    {
        void Initialize();
        string GetCultureInformation();
        SGFGroup GetGroup();
    }
}
