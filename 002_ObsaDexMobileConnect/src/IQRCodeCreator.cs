/*
 * Renders the given data as a QR code image in the requested color.
 */
using System.Drawing;

namespace ObsaDex.MobileConnect
{
    public interface IQRCodeCreator
    {
        Image GetQRImage(string dataToEncode, Color expectedColor);
    }
}
