/*
 * Runs the page where receipt lines are scanned, either by typing or by a hardware scanner into
 * SKU_EANTxt or through a modal camera scanner. Both paths strip the scanned text and hand it to
 * the bound POScanViewModel through ScannedText. Row images open a line's details or remove it.
 * After either action, the totals are rebuilt from POScanData. After each scan and each time the
 * page appears, the entry is cleared and refocused so that the next scan lands there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.POScan;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalriTra.Views.POReceiving;

namespace TalriTra.Views.POScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POScanPage : ContentPage
    {
        /// <summary>
        /// Kept as a field so that the result handler can stop the camera page it was attached to.
        /// </summary>
        ZXingScannerPage scanPage;
        public INotifyPropertyChanged Model { get; set; }
        /// <summary>
        /// Used only to show the empty-scan alert.
        /// </summary>
        private ViewModels.Popup_ViewModel pv = new ViewModels.Popup_ViewModel();

        public POScanPage(POScanViewModel model)
        {
            Model = model;
            InitializeComponent();
            // The rows use the code-built template (POScanPage.Template.cs): it binds the line's own names.
            PoScanList.ItemTemplate = new DataTemplate(CreateScanItemCell);
            // The handlers below cast BindingContext back to POScanViewModel, so the page depends
            // on the constructor's model being that type.
            BindingContext = Model;
            // Any message published under this sender type and name only refocuses the entry, and
            // the bool argument is ignored.
            MessagingCenter.Subscribe<string, bool>("LordaliaPo", "LordaliaGRNScan", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SKU_EANTxt.Focus();
                });
            });
        }
        /// <summary>
        /// Runs again when a modal page above this one closes, so the entry is ready for scanning
        /// after returning.
        /// </summary>
        protected override async void OnAppearing()
        {
            SKU_EANTxt.Text = "";
            SKU_EANTxt.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so the page is left only through
            // navigation such as the home tap.
            return true;
        }

        async void PoScanList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var DetailsList = e.Item as PODetailModel;
            // The tapped row's line is wrapped in a new receiving view model and shown modally.
            await Application.Current.MainPage.Navigation.PushModalAsync(new Views.POReceiving.POReceivingPage(new ViewModels.POReceiving.POReceivingViewModel(DetailsList)));
        }

        void SKU_EANTxt_Completed(object sender, EventArgs e)
        {
            try
            {
                POScanViewModel vm = this.BindingContext as POScanViewModel;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string scannedValue = string.Empty;
                    // Text is read after an 80 ms wait, not at the moment Completed fires.
                    await Task.Delay(80);
                    scannedValue = this.SKU_EANTxt.Text;
                    if (!string.IsNullOrEmpty(scannedValue))
                    {
                        // Every space is removed, so "590 1234 5678" reaches ScannedText as
                        // "59012345678".
                        scannedValue = scannedValue.Replace(" ", string.Empty);
                        vm.ScannedText = scannedValue;
                        SKU_EANTxt.Text = "";
                        SKU_EANTxt.Focus();
                    }
                    else
                    {
                        // Null or empty text shows an alert and never touches the view model.
                        pv.PopupAlertMethod("Alert", "No Data Available.", "Return");
                        SKU_EANTxt.Text = "";
                        SKU_EANTxt.Focus();
                    }
                    // Both branches end here as well, so the entry is cleared and focused whatever
                    // was scanned.
                    SKU_EANTxt.Text = "";
                    SKU_EANTxt.Focus();
                });
            }
            catch (Exception)
            {
            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new Home.HomePage(new HomePageViewModel()));
        }
        async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {

                scanPage = new ZXingScannerPage();

                scanPage.OnScanResult += (result) =>
                {
                // Stop analysis until we navigate away so we don't keep reading barcodes
                scanPage.IsScanning = false;
                string type = result.BarcodeFormat.ToString();
                    
                    // The UI work is posted to the main thread because the scan result handler
                    // runs outside it.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The scanner is popped before the value is assigned, so focus returns to
                        // this page's entry.
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string scannedValue = string.Empty;
                        await Task.Delay(80);
                        scannedValue = result.Text;
                        POScanViewModel vm = this.BindingContext as POScanViewModel;
                        vm.ScannedText = scannedValue;
                        OnPropertyChanged(vm.ScannedText);
                        SKU_EANTxt.Focus();
                        
                    });
                };
                // Shows the scanner, and the result arrives later through the handler above.
                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
            }
            catch (Exception ex)
            {
            }
        }

        async void ViewBtn_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                var model = this.BindingContext;
                // The tapped image's BindingContext is the row's line, because the image sits
                // inside the row template.
                PODetailModel tempList = (PODetailModel)((Image)sender).BindingContext;
                await Application.Current.MainPage.Navigation.PushModalAsync(new POSKUDetailsPage(tempList));
            }
            catch (Exception)
            {
            }
            finally
            {

                // Runs once the push completes or fails. For example, RecQty 2 at CostPrice 10.50
                // plus RecQty 1 at 4 gives "T.QTY- 3.00" and "Total- 25.00".
                POScanViewModel vm = this.BindingContext as POScanViewModel;
                vm.TotalQTY = "T.QTY- " + vm.POScanData.Sum(a => a.RecQty).ToString("0.00");
                vm.TotalIncl = "Total- " + vm.POScanData.Sum(a => a.CostPrice * a.RecQty).ToString("0.00");
            }
        }

        async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            POScanViewModel vm = null;
            try
            {
                vm = this.BindingContext as POScanViewModel;
                Image img = (Image)sender;
                PODetailModel tempList = (PODetailModel)((Image)sender).BindingContext;
                if (await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel"))
                {
                    // Matches on skucode and Expirydate ignoring case, and only the first match is
                    // removed, with ItemCount lowered by one.
                    tempList = vm.POScanData.Where(a => a.skucode.ToLower() == tempList.skucode.ToLower() && a.Expirydate.ToLower() == tempList.Expirydate.ToLower()).FirstOrDefault();
                    vm.POScanData.Remove(tempList);
                    vm.ItemCount = vm.ItemCount - 1;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {

                // Recomputes the same totals as the view handler, including when removal is
                // cancelled.
                POScanViewModel model = this.BindingContext as POScanViewModel;
                model.TotalQTY = "T.QTY- " + model.POScanData.Sum(a => a.RecQty).ToString("0.00");
                model.TotalIncl = "Total- " + model.POScanData.Sum(a => a.CostPrice * a.RecQty).ToString("0.00");
            }

        }
    }
}
