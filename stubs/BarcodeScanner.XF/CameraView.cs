// Stand-in for BarcodeScanner.XF (GoogleVisionBarCodeScanner: a camera view that reads barcodes).
// There is no camera: CameraView.Detect raises OnDetected on the camera view shown last with the
// codes a caller feeds it. Methods.AskForRequiredPermission answers Methods.CameraPermissionGranted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GoogleVisionBarCodeScanner
{
    public class BarcodeResult
    {
        public BarcodeResult(string displayValue)
        {
            DisplayValue = displayValue;
        }

        public string DisplayValue { get; }
    }

    public class OnDetectedEventArg : EventArgs
    {
        public List<BarcodeResult> BarcodeResults { get; set; }
    }

    public class CameraView : View
    {
        /// <summary>
        /// Stored only as bindable values: with no camera, vibration, frame rate and scan interval
        /// change nothing here, unlike the library.
        /// </summary>
        public static readonly BindableProperty VibrationOnDetectedProperty = BindableProperty.Create(nameof(VibrationOnDetected), typeof(bool), typeof(CameraView), true);
        public static readonly BindableProperty RequestedFPSProperty = BindableProperty.Create(nameof(RequestedFPS), typeof(float), typeof(CameraView), 0f);
        public static readonly BindableProperty ScanIntervalProperty = BindableProperty.Create(nameof(ScanInterval), typeof(int), typeof(CameraView), 500);

        // The camera view created last, which Detect feeds.
        public static CameraView Last { get; private set; }

        public CameraView() => Last = this;

        public bool VibrationOnDetected
        {
            get => (bool)GetValue(VibrationOnDetectedProperty);
            set => SetValue(VibrationOnDetectedProperty, value);
        }

        public float RequestedFPS
        {
            get => (float)GetValue(RequestedFPSProperty);
            set => SetValue(RequestedFPSProperty, value);
        }

        public int ScanInterval
        {
            get => (int)GetValue(ScanIntervalProperty);
            set => SetValue(ScanIntervalProperty, value);
        }

        public event EventHandler<OnDetectedEventArg> OnDetected;

        // The camera reads these codes.
        public static void Detect(params string[] codes)
        {
            var camera = Last ?? throw new InvalidOperationException("No camera view is shown.");
            camera.OnDetected?.Invoke(camera, new OnDetectedEventArg { BarcodeResults = codes.Select(c => new BarcodeResult(c)).ToList() });
        }
    }

    public static class Methods
    {
        public static bool CameraPermissionGranted { get; set; } = true;

        /// <summary>
        /// Returns the stored setting without asking anything, unlike the library, which requests
        /// camera permission from the user.
        /// </summary>
        public static Task<bool> AskForRequiredPermission() => Task.FromResult(CameraPermissionGranted);
    }
}
