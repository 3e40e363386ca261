/*
 * Lets a user type or camera-scan SKU/EAN codes and hands each code to the bound PRNScanViewModel
 * through ScanedText. Every handler casts BindingContext back to that view model. The constructor
 * subscribes to MessagingCenter messages that refocus the entry and fill in the vendor, and
 * OnDisappearing removes them when the page is leaving. Camera scans push a ZXingScannerPage
 * modally, then pop it and pass on the result. Deleting a row recomputes the totals, and
 * CreateItemTemplate builds each row in code with its delete image wired to DeleteBtn_Clicked.
 */
using TalriTra.Models.PRNModel;
using TalriTra.Renderers;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.PRNModule;
using TalriTra.Views.Home;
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
        /// <summary>
        /// Holds the view model passed to the constructor; BindingContext is set from it only after
        /// InitializeComponent, so the XAML bindings resolve against this instance.
        /// </summary>
        public INotifyPropertyChanged Model { get; set; }
        /// <summary>
        /// Used here only for the alert shown when the entry is completed with no text.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        /// <summary>
        /// Each camera button press replaces this with a new scanner page; the result handler reads
        /// the field rather than a local, so it stops scanning on the most recently created page.
        /// </summary>
        ZXingScannerPage scanPage;

        public PRNScanPage(PRNScanViewModel model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
            // The bool payload is ignored; any "PRNSCanText" message only returns focus to the
            // entry. The Focus call is posted to the main thread because it touches a control.
            MessagingCenter.Subscribe<string, bool>("TalriTra", "PRNSCanText", (sender, arg) =>
            {

                Device.BeginInvokeOnMainThread(() => { SKU_EANTxt.Focus(); });
            });
            // The entry shows the vendor's name while the view model keeps only its code, so the
            // two can differ if either is edited elsewhere.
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

                // Items are loaded only while the list is empty, so returning from a pushed page
                // with rows already scanned does not reload them.
                if ((BindingContext as PRNScanViewModel).PRNScanData.Count() <= 0)
                {
                    await LoadItems(true);
                }
            }
            catch (Exception ex) { }
        }
        protected override void OnDisappearing()
        {
            // A page pushed over this one (details, scanner) needs the subscriptions; only leaving drops them.
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
                return;
            // Each Unsubscribe must use the same sender type, sender name and message as its
            // Subscribe, or the subscription stays alive.
            MessagingCenter.Unsubscribe<string, PRNSkucodelist>("TalriTra", "PRNModelData");
            MessagingCenter.Unsubscribe<string, bool>("TalriTra", "PRNSCanText");
            MessagingCenter.Unsubscribe<string, PRNSkucodelist>("LordaliaPRN", "LordaliaPRNListFocus");
            MessagingCenter.Unsubscribe<string, PRNVendor>("PRN", "VendorModel");

        }
        /// <summary>
        /// Returning true tells Xamarin.Forms the hardware back press was handled, so it never
        /// leaves this page; the home tap handler is the way out.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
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
        /// <summary>
        /// Runs when the user presses return in the entry. The work is posted to the main thread
        /// and reads Text after an 80 ms pause. All spaces are stripped before the code is stored,
        /// so "8901 2345" becomes "89012345". In both branches the entry is cleared and refocused
        /// so the next scan can follow at once.
        /// </summary>
        void SKU_EANTxt_Completed(object sender, EventArgs e)
        {
            try
            {
                PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    string tempData = string.Empty;
                    await Task.Delay(80);

                    tempData = SKU_EANTxt.Text;
                    if (!string.IsNullOrEmpty(tempData))
                    {
                        // Only the space character is removed; tabs and other whitespace stay in
                        // the code.
                        tempData = tempData.Replace(" ", string.Empty);
                        vm.ScanedText = tempData;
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
            catch (Exception ex) { }
        }

        /// <summary>
        /// Opens a fresh HomePage with a new view model modally on top of the current main page.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));

        }

        /// <summary>
        /// Runs the same scanner flow as Button_Clicked but returns a Task, so a caller can await
        /// the push of the scanner page.
        /// </summary>
        async Task Button_ClickedAsync(object sender, EventArgs e)
        {
            try
            {
                scanPage = new ZXingScannerPage();
                scanPage.OnScanResult += (result) =>
                {
                    // Turning scanning off first keeps OnScanResult from firing again for the same
                    // barcode while the page is being closed.
                    scanPage.IsScanning = false;
                    var format = result.BarcodeFormat.ToString();
                    // The scan result is handled off the UI thread, so popping the page and
                    // setting the entry's focus are posted to the main thread.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The scanner is popped before focusing, so focus lands on this page's
                        // entry and not on the closing scanner.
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
        /// <summary>
        /// Wires a new ZXingScannerPage on every press. Unlike typed input, the scanned text is
        /// stored without stripping spaces and without an empty check.
        /// </summary>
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
                        // Closing the modal scanner first returns this page to the top before the
                        // view model is updated.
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
        /// <summary>
        /// The sender is the row's delete Image, and its BindingContext is that row's
        /// PRNSkucodelist. Batch rows are matched by SkuCode and Expirydate, ignoring case. Other
        /// rows are matched by SkuCode alone, so the first row with that SKU is removed. For
        /// example, batch rows (ABC, 01/25) and (abc, 02/25) are told apart by expiry date. Cancel
        /// returns from inside try, so the finally block still runs.
        /// </summary>
        async void DeleteBtn_Clicked(object sender, EventArgs e)
        {

            try
            {
                PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;
                Image image = (Image)sender;
                var temp = image.BindingContext;
                PRNSkucodelist tempList = (PRNSkucodelist)temp;
                if (tempList.BatchFlag == true)
                {
                    if (await this.DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel"))
                    {
                        // The row to remove is found again in the collection by key, and the
                        // tapped instance is replaced with the match.
                        tempList = vm.PRNScanData.Where(a => a.SkuCode.ToLower() == tempList.SkuCode.ToLower() && a.Expirydate.ToLower() == tempList.Expirydate.ToLower()).FirstOrDefault();
                        vm.PRNScanData.Remove(tempList);
                        // ItemCount is kept by hand beside the collection, so it drops by one on
                        // every confirmed removal.
                        vm.ItemCount = vm.ItemCount - 1;
                        if (vm.PRNScanData.Count() == 0)
                        {
                            // Once the last row is gone the vendor can be picked again; while rows
                            // exist the button stays as the view model last set it.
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
                // Runs after a removal, after Cancel and after an exception, so the totals always
                // match the current rows. For example, QTY 2 at cost 10.5 and QTY 1 at cost 4 give
                // "T.QTY- 3.00" and "Total- 25.00".
                PRNScanViewModel vm = this.BindingContext as PRNScanViewModel;
                vm.TotalQTY = "T.QTY- " + vm.PRNScanData.Sum(a => a.QTY).ToString("0.00");
                vm.TotalIncl = "Total- " + vm.PRNScanData.Sum(a => a.CostPrice * a.QTY).ToString("0.00");
            }
        }
        /// <summary>
        /// Opens the tapped row in a PRNDetailsPage modally, with the item passed to its view
        /// model.
        /// </summary>
        async void PrnScan_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var item = e.Item;
                var tempData = e.Item as PRNSkucodelist;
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

        /// <summary>
        /// Builds the card shown for each scanned item.
        /// </summary>
        private DataTemplate CreateItemTemplate()
        {
            // The factory runs once per realized cell, so each row gets its own controls and tap
            // recognizer. The grid has four auto-height rows, three equal star columns and a fixed
            // 40-unit column for the delete icon.
            return new DataTemplate(() =>
            {
                // Looked up each time a cell is built; if the key is missing, null leaves the
                // labels on the platform default font.
                string fontFamily = GetFontFamily("Montserrat-SemiBold");
                Color itemColor = Color.FromHex("#354F3C");

                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                var skuCodeLabel = new Label
                {
                    FontFamily = fontFamily,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = itemColor
                };
                // Bindings use property names as strings, so renaming SkuCode, SkuLongName, QTY,
                // CostPrice or EanCode on the model silently blanks the matching label.
                skuCodeLabel.SetBinding(Label.TextProperty, "SkuCode");
                Grid.SetRow(skuCodeLabel, 0);
                Grid.SetColumn(skuCodeLabel, 0);
                grid.Children.Add(skuCodeLabel);

                var skuNameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontFamily = fontFamily,
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 2,
                    FontSize = 15,
                    TextColor = itemColor
                };
                skuNameLabel.SetBinding(Label.TextProperty, "SkuLongName");
                Grid.SetRow(skuNameLabel, 0);
                Grid.SetColumn(skuNameLabel, 1);
                // The name spans columns 1 to 3 in row 0 and wraps to at most two lines.
                Grid.SetColumnSpan(skuNameLabel, 3);
                grid.Children.Add(skuNameLabel);

                var quantityCaption = new Label
                {
                    Text = "Quantity",
                    FontFamily = fontFamily,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(quantityCaption, 1);
                Grid.SetColumn(quantityCaption, 1);
                grid.Children.Add(quantityCaption);

                var quantityLabel = new Label
                {
                    FontFamily = fontFamily,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                quantityLabel.SetBinding(Label.TextProperty, "QTY");
                Grid.SetRow(quantityLabel, 2);
                Grid.SetColumn(quantityLabel, 1);
                grid.Children.Add(quantityLabel);

                var costPriceCaption = new Label
                {
                    Text = "Cost Price ",
                    FontFamily = fontFamily,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(costPriceCaption, 1);
                Grid.SetColumn(costPriceCaption, 2);
                grid.Children.Add(costPriceCaption);

                var costPriceLabel = new Label
                {
                    FontFamily = fontFamily,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                costPriceLabel.SetBinding(Label.TextProperty, "CostPrice");
                Grid.SetRow(costPriceLabel, 2);
                Grid.SetColumn(costPriceLabel, 2);
                grid.Children.Add(costPriceLabel);

                var eanCodeLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    FontSize = 13,
                    FontFamily = fontFamily,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                // The EAN code sits in row 1 across the first three columns, beside the captions.
                eanCodeLabel.SetBinding(Label.TextProperty, "EanCode");
                Grid.SetRow(eanCodeLabel, 1);
                Grid.SetColumn(eanCodeLabel, 0);
                Grid.SetColumnSpan(eanCodeLabel, 3);
                grid.Children.Add(eanCodeLabel);

                var deleteBtn = new Image
                {
                    StyleId = "DeleteBtn",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Source = new OnPlatform<ImageSource>
                    {
                        iOS = "Delete.png",
                        Android = "Delete.png",
                        WinPhone = "Assets/Delete.png"
                    }
                };
                var deleteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The same handler serves every row; the recognizer passes the tapped Image as
                // sender, which is what DeleteBtn_Clicked casts.
                deleteTap.Tapped += DeleteBtn_Clicked;
                deleteBtn.GestureRecognizers.Add(deleteTap);
                Grid.SetRow(deleteBtn, 0);
                Grid.SetColumn(deleteBtn, 3);
                // The delete icon spans three rows of the last column, so it is centred vertically
                // against the text.
                Grid.SetRowSpan(deleteBtn, 3);
                grid.Children.Add(deleteBtn);

                // The fixed HeightRequest of 95 bounds the card, so a two-line name shares that
                // height with the other rows.
                var frame = new Controls.CustomShadowFrame
                {
                    Margin = new Thickness(0, 5, 0, 5),
                    Padding = new Thickness(2),
                    CornerRadius = 4,
                    HasShadow = true,
                    HeightRequest = 95,
                    Content = grid
                };
                // Dynamic resources follow later changes to the "Gray-White" entry, unlike a color
                // read once.
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
                frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

                var cell = new Renderers.ExtendedViewCell();
                // Sets the cell's selected-row background to light gray through the custom cell's
                // bindable property.
                cell.SetValue(Renderers.ExtendedViewCell.SelectedBackgroundColorProperty, Color.LightGray);
                cell.View = frame;
                return cell;
            });
        }

        /// <summary>
        /// Checks the page's own resources first and falls back to the application's, so a
        /// page-level entry overrides an app-wide one with the same key. A value that is not a
        /// string yields null.
        /// </summary>
        private string GetFontFamily(string key)
        {
            object value;
            if (!Resources.TryGetValue(key, out value) && Application.Current != null)
            {
                Application.Current.Resources.TryGetValue(key, out value);
            }
            return value as string;
        }
    }
}
