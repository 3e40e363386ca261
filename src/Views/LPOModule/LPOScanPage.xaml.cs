using TalriTra.Models.LPOModel;
using TalriTra.Models.PRNModel;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.LPOModule;
using TalriTra.Views.Home;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace TalriTra.Views.LPOModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LPOScanPage : ContentPage
    {
        public INotifyPropertyChanged Model { get; set; }
        ZXingScannerPage scanPage;
        Popup_ViewModel pv = new Popup_ViewModel();
        public LPOScanPage(LPOScanViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
            // Focus must be set on the main thread, because the message can arrive from elsewhere.
            MessagingCenter.Subscribe<String, bool>("TalriTra", "LPOSCanText", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SKU_EANTxt.Focus();
                });
            });
            // When a vendor is picked, its name is shown, its code is stored on the view model,
            // and the invoice is set up for that code.
            MessagingCenter.Subscribe<string, LPOVendor>("LPO", "LPOVendorModel", (sender, arg) =>
            {
                LPOScanViewModel scanViewModel = BindingContext as LPOScanViewModel;
                LPOVendor LPOVendor = arg;
                VendorTxt.Text = LPOVendor.VendorName;
                scanViewModel.Vendor = LPOVendor.VendorCode;
                scanViewModel.Invoice(LPOVendor.VendorCode);

            });
        }
        protected async override void OnAppearing()
        {
            try
            {
                SKU_EANTxt.Text = "";
                SKU_EANTxt.Focus();
                // Items load only when the list is empty, so returning from a pushed page keeps
                // the lines already scanned.
                if ((BindingContext as LPOScanViewModel).LPOScanData.Count() <= 0)
                {
                    await LoadItems(true);
                }
            }
            catch (Exception e)
            {

            }
        }
        protected async override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<String, PRNSkucodelist>("LocalPurchase", "LPODataTransfer");
            MessagingCenter.Unsubscribe<String, bool>("TalriTra", "LPOSCanText");
            MessagingCenter.Unsubscribe<string, PRNSkucodelist>("LordaliaLPO", "LordaliaLPOListFocus");
            MessagingCenter.Unsubscribe<string, PRNSkucodelist>("LPO", "AdvanceSearchSKU");
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true consumes the hardware back button, so it never leaves this page.
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        private async Task LoadItems(bool showActivityIndicator)
        {
        }
        void SKU_EANTxt_Completed(object sender, EventArgs e)
        {
            try
            {
                LPOScanViewModel vm = BindingContext as LPOScanViewModel;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string text = string.Empty;
                    // Waits 80 ms before reading the entry, so the read happens after the pending
                    // input has reached it.
                    await Task.Delay(80);
                    text = SKU_EANTxt.Text;

                    if (!string.IsNullOrEmpty(text))
                    {
                        // Removes every space, not just the outer ones. For example, "50 12 34"
                        // becomes "501234".
                        text = text.Replace(" ", string.Empty);
                        // Setting ScanedText hands the code to the view model. The entry is then
                        // cleared and refocused for the next scan.
                        vm.ScanedText = text;
                        SKU_EANTxt.Text = "";
                        SKU_EANTxt.Focus();
                    }
                    else
                    {

                        pv.PopupAlertMethod("Alert", "No Data Available.", "Return");
                        SKU_EANTxt.Text = "";
                        SKU_EANTxt.Focus();
                    }
                    SKU_EANTxt.Text = "";
                    SKU_EANTxt.Focus();
                });

            }
            catch (Exception ex)
            { }

        }
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
        }
        async Task Button_ClickedAsync(object sender, EventArgs e)
        {
            try
            {
                scanPage = new ZXingScannerPage();

                scanPage.OnScanResult += (result) =>
                {
                    // Scanning stops at the first result, so one scan is handled per opening of
                    // the scanner page.
                    scanPage.IsScanning = false;
                    string bType = result.BarcodeFormat.ToString();

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The scanner modal is closed before the result is passed on and focus
                        // returns to the entry.
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string text = string.Empty;

                        await Task.Delay(80);
                        text = result.Text;

                        LPOScanViewModel scanViewModel = BindingContext as LPOScanViewModel;
                        scanViewModel.ScanedText = text;
                        OnPropertyChanged(scanViewModel.ScanedText);

                        SKU_EANTxt.Focus();
                    });
                };
                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);

            }
            catch (Exception e1)
            {
            }
        }
        async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                scanPage = new ZXingScannerPage();

                scanPage.OnScanResult += (result) =>
                {
                    scanPage.IsScanning = false;
                    string bType = result.BarcodeFormat.ToString();

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string text = string.Empty;

                        await Task.Delay(80);
                        text = result.Text;
                        LPOScanViewModel scanViewModel = BindingContext as LPOScanViewModel;
                        scanViewModel.ScanedText = text;
                        OnPropertyChanged(scanViewModel.ScanedText);

                        SKU_EANTxt.Focus();
                    });
                };
                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);

            }
            catch (Exception e1)
            {
            }
        }
        async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                LPOScanViewModel vm = BindingContext as LPOScanViewModel;
                Image obj = (Image)sender;
                LPOSkucodelist SelectedPrn = (LPOSkucodelist)(obj.BindingContext);
                // Batch lines need their expiry date matched as well, because one SKU can appear
                // once per expiry.
                if (SelectedPrn.BatchFlag)
                {

                    var mResult = await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel");
                    if (mResult)
                    {
                        // Batch lines are matched on SKU code and expiry date, ignoring case, so
                        // only the line with that expiry is removed. Only the first match goes.
                        var skurow = vm.LPOScanData.Where(a => a.SkuCode.ToLower() == SelectedPrn.SkuCode.ToLower() && a.Expirydate.ToLower() == SelectedPrn.Expirydate.ToLower()).FirstOrDefault();
                        vm.LPOScanData.Remove(skurow);
                        // Vendor selection is turned back on only once the list is empty, so the
                        // vendor cannot change while lines exist.
                        if (vm.LPOScanData.Count() == 0)
                        {
                            vm.VendorButtonEnable = true;
                        }
                        // Dropped by one for each confirmed removal, in step with the line
                        // removed.
                        vm.ItemCount = vm.ItemCount - 1;
                    }
                }
                else
                {
                    var mResult = await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel");
                    if (mResult)
                    {
                        // Non-batch lines are matched on SKU code alone, ignoring case. Only the
                        // first matching line is removed.
                        var skurow = vm.LPOScanData.Where(a => a.SkuCode.ToLower() == SelectedPrn.SkuCode.ToLower()).FirstOrDefault();
                        vm.LPOScanData.Remove(skurow);
                        if (vm.LPOScanData.Count() == 0)
                        {
                            vm.VendorButtonEnable = true;
                        }
                        vm.ItemCount = vm.ItemCount - 1;
                    }
                }
            }
            catch (Exception x1)
            {
            }
            finally
            {
                // This runs even when the user cancels or the removal throws, so the totals always
                // reflect the list as it now stands. With no lines, both totals read "0.00".
                LPOScanViewModel vm = BindingContext as LPOScanViewModel;
                // Sums quantities to two decimals. For example, lines with QTY 2 and 3.5 give
                // "T.QTY- 5.50".
                vm.TotalQTY = "T.QTY- " + (from a in vm.LPOScanData
                                           select a.QTY).Sum().ToString("0.00");
                // Sums cost times quantity per line. For example, 10 × 2 and 4 × 3.5 give "Total-
                // 34.00".
                vm.TotalIncl = "Total- " + (from a in vm.LPOScanData
                                            select a.CostPrice * a.QTY).Sum().ToString("0.00");
            }
        }
        async void PrnScan_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                LPOSkucodelist skulist = e.Item as LPOSkucodelist;
                await Application.Current.MainPage.Navigation.PushModalAsync(new LPODetailsPage(new LPODetailsViewModel(skulist)));
            }
            catch (Exception err)
            {
            }
        }
        void Invoice_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                var vm = BindingContext as LPOScanViewModel;
                vm.InvoiceNo = vm.InvoiceNo;
            }
            catch (Exception e1)
            {
            }
        }
        async void AdvanceSearch_Button(object sender, EventArgs e)
        {
            try
            {
                var scanViewModel = BindingContext as LPOScanViewModel;
                // The product search is per supplier, so a vendor code must be chosen first.
                if (string.IsNullOrEmpty(scanViewModel.Vendor))
                {

                    pv.PopupAlertMethod("Info", "Please select Vendor Name", "Return");
                    return;
                }

                LPOScanSKUPage scanSKUPage;
                // The search popup is built with the vendor code, so it only lists that supplier's
                // products.
                scanSKUPage = new LPOScanSKUPage(new LPOSearchSKUViewModel(scanViewModel.Vendor));
                await PopupNavigation.Instance.PushAsync(scanSKUPage, true);
            }
            catch (Exception e1)
            {
            }
        }

    }
}
