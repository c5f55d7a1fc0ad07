using System.Windows.Media.Imaging;

namespace ELRITRA
{
    /// <summary>
    /// BuildQRCodeData produces the text that BuildQRCodeImage renders.
    /// </summary>
    public interface IQrCodeBuilder
    {
        BitmapImage BuildQRCodeImage(string dataString);
        string BuildQRCodeData();
    }
}
