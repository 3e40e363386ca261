// Stand-in for ZXing.Net.Mobile.Forms.ZXingScannerPage: while it is shown and scanning, each code the phone
// stand-in's camera reads (a "Camera" message) is handed to OnScanResult.
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            Title = "Scanner";
        }

        public bool IsScanning { get; set; }

        public event ScanResultDelegate OnScanResult;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsScanning = true;
            MessagingCenter.Subscribe<object, Result>(this, "Camera", (sender, result) =>
            {
                if (IsScanning)
                    OnScanResult?.Invoke(result);
            });
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<object, Result>(this, "Camera");
            IsScanning = false;
            base.OnDisappearing();
        }
    }
}
