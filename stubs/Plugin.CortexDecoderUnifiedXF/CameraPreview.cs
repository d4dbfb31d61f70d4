// Stand-in for the Cortex decoder plugin's camera preview view (Plugin.CortexDecoderUnifiedXF,
// vendor package not available here). On a device a renderer shows the camera picture in it;
// here there is no camera, so it is an empty view that only records which camera it shows.
using Xamarin.Forms;

namespace Plugin.CortexDecoderUnifiedXF.Abstractions
{
    public enum CameraOptions
    {
        Rear
    }

    public class CameraPreview : View
    {
        public static readonly BindableProperty CameraProperty =
            BindableProperty.Create(nameof(Camera), typeof(CameraOptions), typeof(CameraPreview), CameraOptions.Rear);

        public CameraOptions Camera
        {
            get => (CameraOptions)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }
    }
}
