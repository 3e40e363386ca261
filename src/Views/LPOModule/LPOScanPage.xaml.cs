/*
 * Runs the scan screen of a local purchase order: the user picks a vendor, enters or camera-scans
 * SKU/EAN codes, and manages the scanned lines with running totals. The view model passed to the
 * constructor becomes the BindingContext, and every handler casts it back to LPOScanViewModel. The
 * layout and the per-row cell are built in code, and all data reaches them through binding paths.
 * MessagingCenter subscriptions made in the constructor let other screens refocus the code entry
 * or deliver a chosen vendor, and OnDisappearing removes them. Typed codes, camera codes and
 * deletions all change the page by writing to view-model properties and the LPOScanData
 * collection.
 */
using TalriTra.Models.LPOModel;
using TalriTra.Models.PRNModel;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.LPOModule;
using TalriTra.Views.Home;
using TalriTra.Controls;
using TalriTra.Converters;
using TalriTra.Renderers;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Graphics;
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
        /// <summary>
        /// Holds the same object that becomes BindingContext, typed only as INotifyPropertyChanged.
        /// </summary>
        public INotifyPropertyChanged Model { get; set; }
        /// <summary>
        /// Replaced on every camera tap; the OnScanResult closure reads this field, so it always
        /// acts on the most recently created scanner page.
        /// </summary>
        ZXingScannerPage scanPage;
        /// <summary>
        /// Shared popup helper used for the alert and info messages on this page.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        public LPOScanPage(LPOScanViewModel model)
        {
            Model = model;
            // Must run before the subscriptions below, because their callbacks use SKU_EANTxt and
            // VendorTxt, which are created here.
            InitializeComponent();
            BindingContext = Model;
            // The subscriber is the string literal "TalriTra", not the page, so OnDisappearing
            // must pass the same literal, message and generic types to remove it.
            MessagingCenter.Subscribe<String, bool>("TalriTra", "LPOSCanText", (sender, arg) =>
            {
                // The message can arrive off the UI thread, and focusing a control has to happen
                // on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    SKU_EANTxt.Focus();
                });
            });
            // A vendor choice shows the name in the read-only vendor entry, stores the code on the
            // view model and passes the code to Invoice.
            MessagingCenter.Subscribe<string, LPOVendor>("LPO", "LPOVendorModel", (sender, arg) =>
            {
                LPOScanViewModel scanViewModel = BindingContext as LPOScanViewModel;
                LPOVendor LPOVendor = arg;
                VendorTxt.Text = LPOVendor.VendorName;
                scanViewModel.Vendor = LPOVendor.VendorCode;
                scanViewModel.Invoice(LPOVendor.VendorCode);

            });
        }
        /// <summary>
        /// Runs again each time a modal page over this one closes, so the code entry is cleared and
        /// refocused on every return.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                SKU_EANTxt.Text = "";
                SKU_EANTxt.Focus();
                // Data loads only while the list is empty, so lines scanned before opening a
                // details page survive the return.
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
            // A page pushed over this one (details, scanner) needs the subscriptions; only leaving drops them.
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
                return;
            // Each pair must match the subscriber, message and generic types of its Subscribe call
            // exactly, or that registration stays active.
            MessagingCenter.Unsubscribe<String, LPOSkucodelist>("LocalPurchase", "LPODataTransfer");
            MessagingCenter.Unsubscribe<String, bool>("TalriTra", "LPOSCanText");
            MessagingCenter.Unsubscribe<string, PRNSkucodelist>("LordaliaLPO", "LordaliaLPOListFocus");
            MessagingCenter.Unsubscribe<string, LPOSkucodelist>("LPO", "AdvanceSearchSKU");
            MessagingCenter.Unsubscribe<string, LPOVendor>("LPO", "LPOVendorModel");
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so the page is left through the
        /// footer's BACK command instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Gives OnAppearing an awaitable wrapper around GetData.
        /// </summary>
        private async Task LoadItems(bool showActivityIndicator)
        {
            await GetData();
        }
        /// <summary>
        /// Handles Completed for both the SKU/EAN entry and the vendor entry.
        /// </summary>
        void SKU_EANTxt_Completed(object sender, EventArgs e)
        {
            try
            {
                LPOScanViewModel vm = BindingContext as LPOScanViewModel;
                // Exceptions thrown inside this posted lambda occur after the surrounding try has
                // returned, so that catch does not see them.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string text = string.Empty;
                    // The entry text is read only after an 80 ms pause, not when Completed fires.
                    await Task.Delay(80);
                    text = SKU_EANTxt.Text;

                    if (!string.IsNullOrEmpty(text))
                    {
                        // Only space characters are removed; for example "6291 0412" becomes
                        // "62910412" before it is handed to ScanedText.
                        text = text.Replace(" ", string.Empty);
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
                    // Both branches end with an empty, focused entry, so the next code goes
                    // straight into it.
                    SKU_EANTxt.Text = "";
                    SKU_EANTxt.Focus();
                });

            }
            catch (Exception ex)
            { }

        }
        /// <summary>
        /// Opens a new HomePage modally on top of this page.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
        }
        /// <summary>
        /// Follows the same scan flow as Button_Clicked but returns a Task.
        /// </summary>
        async Task Button_ClickedAsync(object sender, EventArgs e)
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
        /// <summary>
        /// Wired to the scan icon. It opens a camera scanner modally and feeds the decoded text to
        /// the view model.
        /// </summary>
        async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                scanPage = new ZXingScannerPage();

                scanPage.OnScanResult += (result) =>
                {
                    // Stops the scanner before anything else, so that a single barcode produces
                    // only one pop and one assignment.
                    scanPage.IsScanning = false;
                    string bType = result.BarcodeFormat.ToString();

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // PopModalAsync removes the top modal page, which at this point is the
                        // scanner that was just pushed.
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        string text = string.Empty;

                        await Task.Delay(80);
                        text = result.Text;
                        LPOScanViewModel scanViewModel = BindingContext as LPOScanViewModel;
                        // Camera text is passed on without the space stripping that typed text
                        // receives.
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
        /// <summary>
        /// The tapped Image inherits its BindingContext from the cell, which gives the row's
        /// LPOSkucodelist. Cancelling the confirmation leaves the data unchanged.
        /// </summary>
        async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                LPOScanViewModel vm = BindingContext as LPOScanViewModel;
                Image obj = (Image)sender;
                LPOSkucodelist SelectedPrn = (LPOSkucodelist)(obj.BindingContext);
                // Batch rows are matched on SKU plus expiry date and other rows on SKU alone, both
                // case-insensitively; only the first match is removed.
                if (SelectedPrn.BatchFlag)
                {

                    var mResult = await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel");
                    if (mResult)
                    {
                        // A null SkuCode or Expirydate makes ToLower throw; the catch absorbs it
                        // and the finally block still runs.
                        var skurow = vm.LPOScanData.Where(a => a.SkuCode.ToLower() == SelectedPrn.SkuCode.ToLower() && a.Expirydate.ToLower() == SelectedPrn.Expirydate.ToLower()).FirstOrDefault();
                        vm.LPOScanData.Remove(skurow);
                        // The vendor button is re-enabled only once no lines remain, so the vendor
                        // can change only while the order is empty.
                        if (vm.LPOScanData.Count() == 0)
                        {
                            vm.VendorButtonEnable = true;
                        }
                        vm.ItemCount = vm.ItemCount - 1;
                    }
                }
                else
                {
                    var mResult = await DisplayAlert("Confirmation", "Are you sure you want to Remove?", "OK", "Cancel");
                    if (mResult)
                    {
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
                // Totals are recomputed whether or not a row was removed. Rows of QTY 2 at 1.5 and
                // QTY 3 at 2 give "T.QTY- 5.00" and "Total- 9.00".
                LPOScanViewModel vm = BindingContext as LPOScanViewModel;
                vm.TotalQTY = "T.QTY- " + (from a in vm.LPOScanData
                                           select a.QTY).Sum().ToString("0.00");
                vm.TotalIncl = "Total- " + (from a in vm.LPOScanData
                                            select a.CostPrice * a.QTY).Sum().ToString("0.00");
            }
        }
        /// <summary>
        /// Opens the tapped line modally in LPODetailsPage; closing it triggers OnAppearing here
        /// again.
        /// </summary>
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
        /// <summary>
        /// Re-assigning InvoiceNo to itself runs the view model's setter again with the current
        /// value when the invoice field loses focus.
        /// </summary>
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
        /// <summary>
        /// The SKU search needs a vendor code. Without one, an info popup appears and nothing is
        /// pushed.
        /// </summary>
        async void AdvanceSearch_Button(object sender, EventArgs e)
        {
            try
            {
                var scanViewModel = BindingContext as LPOScanViewModel;
                if (string.IsNullOrEmpty(scanViewModel.Vendor))
                {

                    pv.PopupAlertMethod("Info", "Please select Vendor Name", "Return");
                    return;
                }

                LPOScanSKUPage scanSKUPage;
                scanSKUPage = new LPOScanSKUPage(new LPOSearchSKUViewModel(scanViewModel.Vendor));
                // Shows the search page as an animated Rg popup, not as a navigation page.
                await PopupNavigation.Instance.PushAsync(scanSKUPage, true);
            }
            catch (Exception e1)
            {
            }
        }


        /// <summary>
        /// These controls are assigned in InitializeComponent; handlers reach them only after
        /// construction.
        /// </summary>
        Image ItemCount, ScanBtn, Advancesearch;
        CustomEntry VendorTxt, SKU_EANTxt;
        SfBusyIndicator busyindicatorLogin;
        ListView LPOScanList;

        #region Layout
        /// <summary>
        /// Builds the whole page in code. It merges Styles.xaml and registers ColorConverter before
        /// any control looks up a resource. The header holds a gradient, a cart icon and the
        /// ItemCount label. A 3×4 field grid holds vendor, SKU/EAN and invoice, with action icons
        /// in column 3. The list and busy indicator share content row 1, and the footer holds the
        /// totals and the Details, BACK and POST buttons. Binding paths resolve once the
        /// constructor sets BindingContext. The "T.Lines-{0:F2}" format turns an ItemCount of 3
        /// into "T.Lines-3.00".
        /// </summary>
        private void InitializeComponent()
        {
            ResourceDictionary styles = new ResourceDictionary();
            styles.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/LPOModule/Styles.xaml", typeof(LPOScanPage).Assembly, null);
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(styles);
            Resources.Add("ColorConverter", new BooleanToColorConverter());

            Title = "LPO Scan";
            SetDynamicResource(BackgroundColorProperty, "Gray-200");
            NavigationPage.SetHasNavigationBar(this, false);

            Color headerColor = Color.FromHex("#00CCFF");
            string semiBold = GetResourceString("Montserrat-SemiBold");

            // Header
            SfLinearGradientBrush headerBrush = new SfLinearGradientBrush();
            headerBrush.GradientStops.Add(new SfGradientStop { Color = headerColor, Offset = 0 });
            headerBrush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#99CCFF"), Offset = 1 });

            Grid headerGrid = new Grid { HeightRequest = 60 };
            headerGrid.Children.Add(new SfGradientView { BackgroundBrush = headerBrush });
            headerGrid.Children.Add(new Label
            {
                Text = "Local Purchase Order",
                TextColor = Color.White,
                FontFamily = semiBold,
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });

            ItemCount = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true,
                HeightRequest = 30,
                Source = PlatformImage("Cart.png")
            };
            headerGrid.Children.Add(ItemCount);

            Label itemCountLabel = new Label
            {
                TextColor = Color.Red,
                FontFamily = semiBold,
                FontAttributes = FontAttributes.Bold,
                FontSize = 13,
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                InputTransparent = true
            };
            itemCountLabel.SetBinding(Label.TextProperty, "ItemCount");
            headerGrid.Children.Add(itemCountLabel);

            StackLayout headerLayout = new StackLayout();
            headerLayout.Children.Add(headerGrid);

            // Scan fields
            Grid contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(120) },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            Grid fieldGrid = new Grid
            {
                Margin = new Thickness(5, 0, 5, 0),
                BackgroundColor = Color.White,
                RowDefinitions = { new RowDefinition(), new RowDefinition(), new RowDefinition() },
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition() }
            };

            fieldGrid.Children.Add(CreateFieldLabel("Vendor Name", 13, semiBold, headerColor), 0, 0);

            VendorTxt = new CustomEntry
            {
                FontSize = 13,
                Placeholder = "Vendor Name",
                FontFamily = semiBold,
                IsEnabled = false
            };
            VendorTxt.Completed += SKU_EANTxt_Completed;
            VendorTxt.SetValue(CustomEntry.CornerRadiusProperty, 0d);
            fieldGrid.Children.Add(VendorTxt, 1, 3, 0, 1);

            Button vendorButton = new Button
            {
                Text = "≡",
                BackgroundColor = Color.White,
                FontSize = 16,
                WidthRequest = 40,
                HeightRequest = 50,
                CornerRadius = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            };
            vendorButton.SetBinding(IsEnabledProperty, "VendorButtonEnable");
            vendorButton.SetBinding(Button.CommandProperty, "VendorLoadCommand");
            fieldGrid.Children.Add(vendorButton, 3, 0);

            fieldGrid.Children.Add(CreateFieldLabel("SKU/EAN", 13, semiBold, headerColor), 0, 1);

            SKU_EANTxt = new CustomEntry
            {
                FontSize = 13,
                Placeholder = "SKU/EAN",
                FontFamily = semiBold
            };
            SKU_EANTxt.Completed += SKU_EANTxt_Completed;
            SKU_EANTxt.SetValue(CustomEntry.CornerRadiusProperty, 0d);
            fieldGrid.Children.Add(SKU_EANTxt, 1, 3, 1, 2);

            ScanBtn = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = PlatformImage("ScanImage.png")
            };
            TapGestureRecognizer scanTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            scanTap.Tapped += Button_Clicked;
            ScanBtn.GestureRecognizers.Add(scanTap);
            fieldGrid.Children.Add(ScanBtn, 3, 1);

            fieldGrid.Children.Add(CreateFieldLabel("Invoice No", 14, semiBold, headerColor), 0, 2);

            CustomEntry invoiceEntry = new CustomEntry
            {
                Placeholder = "Invoice No",
                FontFamily = semiBold,
                FontSize = 14,
                MaxLength = 20
            };
            invoiceEntry.Unfocused += Invoice_Unfocused;
            invoiceEntry.SetValue(CustomEntry.CornerRadiusProperty, 0d);
            invoiceEntry.SetBinding(Entry.TextProperty, "InvoiceNo");
            fieldGrid.Children.Add(invoiceEntry, 1, 3, 2, 3);

            Advancesearch = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = PlatformImage("SearchImage.png")
            };
            TapGestureRecognizer searchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            searchTap.Tapped += AdvanceSearch_Button;
            Advancesearch.GestureRecognizers.Add(searchTap);
            fieldGrid.Children.Add(Advancesearch, 3, 2);

            contentGrid.Children.Add(fieldGrid, 0, 0);

            busyindicatorLogin = new SfBusyIndicator
            {
                Title = "Loading...",
                AnimationType = AnimationTypes.Ball,
                ViewBoxHeight = 100,
                ViewBoxWidth = 100,
                TextColor = Color.FromHex("#E83F94")
            };
            busyindicatorLogin.SetBinding(SfBusyIndicator.IsBusyProperty, "RunSpinner");
            contentGrid.Children.Add(busyindicatorLogin, 0, 1);

            LPOScanList = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(LoadScanItemTemplate)
            };
            LPOScanList.SetBinding(ListView.ItemsSourceProperty, "LPOScanData");
            LPOScanList.ItemTapped += PrnScan_ItemTapped;
            contentGrid.Children.Add(LPOScanList, 0, 1);

            // Totals and actions
            Grid footerGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(50) }
                },
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition() }
            };

            Label linesLabel = CreateTotalLabel(semiBold);
            linesLabel.SetBinding(Label.TextProperty, new Binding("ItemCount", stringFormat: "T.Lines-{0:F2}"));
            footerGrid.Children.Add(linesLabel, 0, 0);

            Label qtyLabel = CreateTotalLabel(semiBold);
            qtyLabel.SetBinding(Label.TextProperty, "TotalQTY");
            footerGrid.Children.Add(qtyLabel, 1, 0);

            Label totalLabel = CreateTotalLabel(semiBold);
            totalLabel.SetBinding(Label.TextProperty, "TotalIncl");
            footerGrid.Children.Add(totalLabel, 2, 0);

            footerGrid.Children.Add(CreateFooterButton("Details", "DetailsCommand", new Thickness(0), headerColor), 3, 0);
            footerGrid.Children.Add(CreateFooterButton("BACK", "BackCommand", new Thickness(10, 0, 0, 10), headerColor), 0, 2, 1, 2);
            footerGrid.Children.Add(CreateFooterButton("POST", "PostCommand", new Thickness(0, 0, 10, 10), headerColor), 2, 4, 1, 2);

            StackLayout footerLayout = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
            footerLayout.Children.Add(footerGrid);

            StackLayout pageLayout = new StackLayout();
            pageLayout.Children.Add(headerLayout);
            pageLayout.Children.Add(contentGrid);
            pageLayout.Children.Add(footerLayout);
            Content = pageLayout;
        }

        /// <summary>
        /// Builds the white-on-colour caption cell placed in column 0 of each field row.
        /// </summary>
        private Label CreateFieldLabel(string text, double fontSize, string fontFamily, Color backgroundColor)
        {
            return new Label
            {
                Text = text,
                FontSize = fontSize,
                FontFamily = fontFamily,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = backgroundColor,
                TextColor = Color.White
            };
        }

        /// <summary>
        /// Shared style for the three footer total labels; their text comes from bindings added by
        /// the caller.
        /// </summary>
        private Label CreateTotalLabel(string fontFamily)
        {
            return new Label
            {
                FontFamily = fontFamily,
                FontSize = 11,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// The caller supplies the command path. Because every footer button binds IsEnabled to
        /// IsPostButtonEnableDisable, Details and BACK are enabled or disabled together with POST.
        /// </summary>
        private Button CreateFooterButton(string text, string commandPath, Thickness margin, Color backgroundColor)
        {
            Button button = new Button
            {
                Text = text,
                CornerRadius = 20,
                Margin = margin,
                BackgroundColor = backgroundColor,
                TextColor = Color.White
            };
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetBinding(IsEnabledProperty, "IsPostButtonEnableDisable");
            return button;
        }

        /// <summary>
        /// On UWP the name gets an "Assets/" prefix, so "Cart.png" becomes "Assets/Cart.png"; other
        /// platforms use the bare name.
        /// </summary>
        private static ImageSource PlatformImage(string fileName)
        {
            return Device.RuntimePlatform == Device.UWP ? ImageSource.FromFile("Assets/" + fileName) : ImageSource.FromFile(fileName);
        }

        /// <summary>
        /// Looks in the page's resources first, then the application's. A missing key or a
        /// non-string value gives null.
        /// </summary>
        private string GetResourceString(string key)
        {
            object value;
            if (Resources.TryGetValue(key, out value) || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
                return value as string;
            return null;
        }

        /// <summary>
        /// The card of one scanned line, built once per row.
        /// </summary>
        private object LoadScanItemTemplate()
        {
            // The DataTemplate calls this factory for every cell, so each row gets its own
            // controls and its own delete tap handler.
            ExtendedViewCell viewCell = new ExtendedViewCell
            {
                SelectedBackgroundColor = Color.LightGray
            };
            #region Outer Frame
            CustomShadowFrame outerFrame = new CustomShadowFrame();
            outerFrame.Margin = new Thickness(0, 5, 0, 5);
            outerFrame.Padding = new Thickness(2);
            outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            outerFrame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");
            outerFrame.CornerRadius = 4f;
            outerFrame.HasShadow = true;
            outerFrame.HeightRequest = 95;
            #endregion
            #region Grid 
            //Below defined Grid is used to design inside the frame.
            Grid pStack = new Grid();
            // Parsing "Auto" yields GridLength.Auto, so every row sizes to its content.
            pStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            pStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            pStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            pStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            // Three equal star columns share the width left after the fixed 40-unit column that
            // holds the delete icon.
            pStack.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            pStack.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            pStack.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            pStack.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40") });

            // Unlike GetResourceString, the resource indexer throws if the "Montserrat-SemiBold"
            // key is missing.
            Label ItemCode = new Label
            {
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.FromRgb(53, 79, 60),
            };
            Grid.SetRow(ItemCode, 0);
            Grid.SetColumn(ItemCode, 0);
            ItemCode.SetBinding(Label.TextProperty, "SkuCode");
            pStack.Children.Add(ItemCode);

            Label ItemDesc = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.FromRgb(53, 79, 60),
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 2

            };
            Grid.SetRow(ItemDesc, 0);
            Grid.SetColumn(ItemDesc, 1);
            // Spanning three columns lets the description run from column 1 through the delete
            // column.
            Grid.SetColumnSpan(ItemDesc, 3);
            ItemDesc.SetBinding(Label.TextProperty, "SkuLongName");
            pStack.Children.Add(ItemDesc);

            Label lblQuantity = new Label
            {
                Text = "Quantity",
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblQuantity, 1);
            Grid.SetColumn(lblQuantity, 1);
            pStack.Children.Add(lblQuantity);

            Label lblQuantityValue = new Label
            {
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                FontSize = 15,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblQuantityValue, 2);
            Grid.SetColumn(lblQuantityValue, 1);
            // Row 1 holds the captions and row 2 the bound quantity and cost price values under
            // them.
            lblQuantityValue.SetBinding(Label.TextProperty, "QTY");
            pStack.Children.Add(lblQuantityValue);

            Label lblPrice = new Label
            {
                Text = "Cost Price ",
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblPrice, 1);
            Grid.SetColumn(lblPrice, 2);
            pStack.Children.Add(lblPrice);

            Label lblPriceValue = new Label
            {
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                FontSize = 15,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblPriceValue, 2);
            Grid.SetColumn(lblPriceValue, 2);
            lblPriceValue.SetBinding(Label.TextProperty, "CostPrice");
            pStack.Children.Add(lblPriceValue);

            Label lblCode = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 13,
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };
            Grid.SetRow(lblCode, 1);
            Grid.SetColumn(lblCode, 0);
            Grid.SetColumnSpan(lblCode, 3);
            lblCode.SetBinding(Label.TextProperty, "EanCode");
            pStack.Children.Add(lblCode);

            //Image Delete
            var deleteimage = new Image()
            {
                StyleId = "DeleteBtn",
                Source = new OnPlatform<ImageSource>
                {
                    iOS = "Delete.png",
                    Android = "Delete.png",
                    WinPhone = "Assets/Delete.png"
                },
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The delete icon spans rows 0 to 2 of the fixed-width last column.
            Grid.SetRow(deleteimage, 0);
            Grid.SetColumn(deleteimage, 3);
            Grid.SetRowSpan(deleteimage, 3);
            TapGestureRecognizer tapGestureRecognizerDelete = new TapGestureRecognizer();
            // DeleteBtn_Clicked relies on the sender being this Image, whose BindingContext is the
            // row item.
            tapGestureRecognizerDelete.Tapped += DeleteBtn_Clicked;
            tapGestureRecognizerDelete.NumberOfTapsRequired = 1;
            deleteimage.GestureRecognizers.Add(tapGestureRecognizerDelete);
            pStack.Children.Add(deleteimage);
            #endregion
            // Add Grid to Main Frame.
            outerFrame.Content = pStack;
            viewCell.View = outerFrame;
            return viewCell;
        }
        #endregion
    }
}
