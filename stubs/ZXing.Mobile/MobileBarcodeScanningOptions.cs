// Stand-in for ZXing.Net.Mobile's MobileBarcodeScanningOptions: how the camera scan decodes.
namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        /// <summary>
        /// Also try the image turned by 90 degrees, for codes held sideways.
        /// </summary>
        public bool? AutoRotate { get; set; }
    }
}
