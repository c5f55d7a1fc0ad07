/*
 * Declares building a data string and turning a string into a Bitmap.
 */
using System.Drawing;

namespace ELRITRA
{
    public interface IQrCodeBuilder
    {
        Bitmap BuildQRCodeImage(string dataString);
        string BuildQRCodeData();
    }
}
