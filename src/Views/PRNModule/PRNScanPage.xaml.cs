using TalriTra.Class;
using TalriTra.Models.PRNModel;
using TalriTra.Renderers;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.PRNModule;
using TalriTra.Views.Home;
using TalriTra.Views.Transfer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace TalriTra.Views.PRNModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PRNScanPage : ContentPage
    {
        public INotifyPropertyChanged Model { get; set; }
        Popup_ViewModel pv = new Popup_ViewModel();
        ZXingScannerPage scanPage;

        public PRNScanPage(PRNScanViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
            // Any "PRNSCanText" message moves focus back to the barcode entry, on the main thread.
            MessagingCenter.Subscribe<string, bool>("TalriTra", "PRNSCanText", (sender, arg) =>
            {

                Device.BeginInvokeOnMainThread(() => { SKU_EANTxt.Focus(); });
            });
            // The vendor message sets both the shown name and the code stored on the view model.
            MessagingCenter.Subscribe<string, PRNVendor>("PRN", "VendorModel", (sender, arg) =>
            {
                PRNScanViewModel data = BindingContext as PRNScanViewModel;
                PRNVendor tempData = arg;
                VendorTxt.Text = tempData.VendorName;
                data.Vendor = tempData.VendorCode;
            });

        }
        protected override async void OnAppearing()
        {
            try
            {
                SKU_EANTxt.Text = "";
                SKU_EANTxt.Focus();

                // Items are loaded only while the list is empty, so coming back from a details
                // page keeps the lines already scanned.
                if ((BindingContext as PRNScanViewModel).PRNScanData.Count() <= 0)
                {
                    await LoadItems(true);
                }
            }
            catch (Exception ex) { }
        }
        void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<string, PRNSkucodelist>("TalriTra", "PRNModelData");
            MessagingCenter.Unsubscribe<string, bool>("TalriTra", "PRNSCanText");
            MessagingCenter.Unsubscribe<string, PRNSkucodelist>("LordaliaPRN", "LordaliaPRNListFocus");

        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true consumes the hardware back press, so it never leaves this page.
                return true;

            }
            catch (Exception ex)
            {

                return false;
            }

        }

        async void PoScanList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item;
        }
        void SKU_EANTxt_Completed(object sender, EventArgs e)
        {
            try
            {
                PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    string tempData = string.Empty;
                    // The entry text is read after an 80 ms delay, not at the moment Completed
                    // fires.
                    await Task.Delay(80);

                    tempData = SKU_EANTxt.Text;
                    if (!string.IsNullOrEmpty(tempData))
                    {
                        // Spaces are removed throughout the value, not only at the ends.
                        tempData = tempData.Replace(" ", string.Empty);
                        // Setting ScanedText hands the code to the view model, and the entry is
                        // cleared for the next scan.
                        vm.ScanedText = tempData;
                        SKU_EANTxt.Text = "";
                        SKU_EANTxt.Focus();
                    }
                    else
                    {
                        // Empty input shows an alert and adds nothing.
                        pv.PopupAlertMethod("Alert", "No Data Available.", "Return");
                        SKU_EANTxt.Text = "";
                        SKU_EANTxt.Focus();
                    }
                    SKU_EANTxt.Text = "";
                    SKU_EANTxt.Focus();
                });
            }
            catch (Exception ex) { }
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
                    // Scanning stops at the first result so the callback does not fire again while
                    // the modal is closing.
                    scanPage.IsScanning = false;
                    var format = result.BarcodeFormat.ToString();
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The scanner modal is popped before the scanned text is handed to the
                        // view model, so focus returns to the entry on this page.
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string tempData = string.Empty;
                        await Task.Delay(80);
                        tempData = result.Text;

                        PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;
                        vm.ScanedText = tempData;
                        OnPropertyChanged(vm.ScanedText);
                        SKU_EANTxt.Focus();
                    });
                };

                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
            }
            catch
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
                    var format = result.BarcodeFormat.ToString();

                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string tempData = string.Empty;
                        await Task.Delay(80);
                        tempData = result.Text;

                        PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;
                        vm.ScanedText = tempData;
                        OnPropertyChanged(vm.ScanedText);
                        SKU_EANTxt.Focus();
                    });
                };

                await Application.Current.MainPage.Navigation.PushModalAsync(scanPage);
            }
            catch
            {
            }

        }
        async void DeleteBtn_Clicked(object sender, EventArgs e)
        {

            try
            {
                PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;
                Image image = (Image)sender;
                var temp = image.BindingContext;
                // This assumes the tapped sender is an Image bound to a PRNSkucodelist. A failed
                // cast is swallowed below, but the totals are still refreshed.
                PRNSkucodelist tempList = (PRNSkucodelist)temp;
                if (tempList.BatchFlag == true)
                {
                    if (await this.DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel"))
                    {
                        // Batch lines are matched on SKU code and expiry date together, both
                        // compared case-insensitively, so only the tapped batch is removed. The
                        // first match goes, so duplicates leave one behind for each tap.
                        tempList = vm.PRNScanData.Where(a => a.SkuCode.ToLower() == tempList.SkuCode.ToLower() && a.Expirydate.ToLower() == tempList.Expirydate.ToLower()).FirstOrDefault();
                        vm.PRNScanData.Remove(tempList);
                        vm.ItemCount = vm.ItemCount - 1;
                        if (vm.PRNScanData.Count() == 0)
                        {
                            // The vendor can be chosen again only once the list is empty, so lines
                            // never mix vendors through this path.
                            vm.VendorButtonEnable = true;

                        }
                    }
                    else
                        return;
                }
                else
                {
                    if (await this.DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel"))
                    {
                        // Non-batch lines are matched on SKU code alone, case-insensitively. The
                        // first matching line is removed.
                        tempList = vm.PRNScanData.Where(a => a.SkuCode.ToLower() == tempList.SkuCode.ToLower()).FirstOrDefault();
                        vm.PRNScanData.Remove(tempList);
                        vm.ItemCount = vm.ItemCount - 1;
                        if (vm.PRNScanData.Count() == 0)
                        {
                            vm.VendorButtonEnable = true;
                        }
                    }
                    else
                        return;
                }
            }
            catch (Exception ex) { }
            finally
            {
                PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;
                // This runs in finally, so the totals are rebuilt on every path: after a removal,
                // after Cancel returns early, and after a caught exception. Example: lines of QTY
                // 2 at cost 1.50 and QTY 3 at cost 4 give "T.QTY- 5.00" and "Total- 15.00".
                vm.TotalQTY = "T.QTY- " + vm.PRNScanData.Sum(a => a.QTY).ToString("0.00");
                vm.TotalIncl = "Total- " + vm.PRNScanData.Sum(a => a.CostPrice * a.QTY).ToString("0.00");
            }
        }
        async void PrnScan_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var item = e.Item;
                var tempData = e.Item as PRNSkucodelist;
                // The details page receives the tapped line object itself.
                await Application.Current.MainPage.Navigation.PushModalAsync(new PRNDetailsPage(new PRNDetailsViewModel(tempData)));
            }
            catch (Exception ex)
            {

            }

        }
        void Invoice_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;
                vm.InvoiceNo = vm.InvoiceNo;
            }
            catch (Exception ex) { }
        }
    }
}
