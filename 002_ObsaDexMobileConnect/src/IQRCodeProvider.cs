/*
 * Returns a QR code image in the requested color without being given the data to encode.
 */
using System.Drawing;

namespace ObsaDex.MobileConnect
{
    public interface IQRCodeProvider
    {
        Image GetQRImage(Color expectedColor);
    }
}
