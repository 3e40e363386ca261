/*
 * Builds the LPO scan screen in code and routes its events. The screen has a header with a cart
 * image and item count, vendor, SKU/EAN and invoice entry rows, a list of scanned lines over a
 * busy indicator, and a footer of totals and command buttons. OnAppearing sets a new
 * LPOScanViewModel as the binding context, and most bindings resolve against it. The handlers pass
 * the same entry and image controls to the view model and to the pages they push, so those pages
 * can update this screen's controls. The save and post popups share the Box text and VendorData,
 * and closing either popup resets them.
 */
using System;
using System.Collections.Generic;
using TalriTra.Converters;
using TalriTra.Models;
using TalriTra.Renderers;
using TalriTra.Services;
using TalriTra.Utility;
using TalriTra.Views.POScan;
using TalriTra.Views.common;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Graphics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.LPOModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LPOScanPage : ContentPage
    {
        public LPOScanPage()
        {
            InitializeComponent();
            // The cart image is given the page as its own context, while other controls inherit
            // the view model set in OnAppearing.
            ItemCount.BindingContext = this;
            // Focus is tried before the page is on screen, and any exception is discarded.
            // OnAppearing asks for focus again.
            try
            {
                SKU_EANTxt.Focus();
            }
            catch (Exception ex)
            {

            }
        }

        #region Layout
        /// <summary>
        /// Resources must be set before GetResourceString runs, because it reads them first. The
        /// content grid's first row is fixed at 120 for the three field rows. The busy indicator
        /// and the list share the second row, and the list, added later, draws on top. Vendor, SKU
        /// and invoice entries span columns 1–2, with their buttons in column 3. If ItemCount is
        /// numeric, the footer's "T.Lines" label formats it with two decimals, so 5 shows as
        /// "T.Lines-5.00".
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
            InvoiceNo = invoiceEntry;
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
        /// Builds a centred field caption in white text on the given background, used for the three
        /// row captions.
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
        /// Returns an unbound bold label, and the caller binds its text to a totals property.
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
        /// Every footer button binds IsEnabled to the same IsPostButtonEnableDisable flag, so
        /// Details, BACK and POST are enabled or disabled together.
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
        /// UWP loads bundled images from the Assets folder, so "Cart.png" becomes "Assets/Cart.png"
        /// there and stays "Cart.png" on other platforms.
        /// </summary>
        private static ImageSource PlatformImage(string fileName)
        {
            return Device.RuntimePlatform == Device.UWP ? ImageSource.FromFile("Assets/" + fileName) : ImageSource.FromFile(fileName);
        }

        private string GetResourceString(string key)
        {
            object value;
            // Page resources are checked first, then application resources if an application
            // exists.
            if (Resources.TryGetValue(key, out value) || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
                return value as string;
            // A missing key, or a value that is not a string, yields null, which leaves the font
            // at its default.
            return null;
        }
        #endregion

        #region Gets/Sets
        private LPOHeaderData _vendorData;
        /// <summary>
        /// Both SaveInvoked and PostInvoked write the parsed box into this, so it must be set
        /// before either popup button is used. CancelInvoked clears it.
        /// </summary>
        public LPOHeaderData VendorData
        {
            get
            {
                return _vendorData;
            }
            set
            {
                _vendorData = value;
                OnPropertyChanged("VendorData");
            }
        }

        private string _Box;
        /// <summary>
        /// Raw box-number text from the popup, parsed only when saving or posting.
        /// </summary>
        public string Box
        {
            get
            {
                return _Box;
            }
            set
            {
                _Box = value;
                OnPropertyChanged("Box");
            }
        }

        private string _SKUTxt;
        /// <summary>
        /// Cleared together with QtyTxt by Clear_Invoked.
        /// </summary>
        public string SKUTxt
        {
            get
            {
                return _SKUTxt;
            }
            set
            {
                _SKUTxt = value;
                OnPropertyChanged("SKUTxt");
            }
        }


        private string _QtyTxt;
        public string QtyTxt
        {
            get
            {
                return _QtyTxt;
            }
            set
            {
                _QtyTxt = value;
                OnPropertyChanged("QtyTxt");
            }
        }


        private bool _savePopupSessionVisibility;
        public bool SavePopupSessionVisibility
        {
            get
            {
                return _savePopupSessionVisibility;
            }
            set
            {
                _savePopupSessionVisibility = value;
                OnPropertyChanged("SavePopupSessionVisibility");
            }
        }

        private bool _postPopupSessionVisibility;
        public bool PostPopupSessionVisibility
        {
            get
            {
                return _postPopupSessionVisibility;
            }
            set
            {
                _postPopupSessionVisibility = value;
                OnPropertyChanged("PostPopupSessionVisibility");
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Each time the page appears, a fresh view model is built and handed the cart image and
        /// entries so it can update them directly.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            BindingContext = new LPOScanViewModel(ItemCount, VendorTxt, SKU_EANTxt);
            SKU_EANTxt.Focus();
            LPOScanData = (BindingContext as LPOScanViewModel).LPOScanData;
            // When the view model has no scanned lines, it saves a header first.
            if (LPOScanData.Count == 0)
            {
                (BindingContext as LPOScanViewModel).SaveHeader();
            }
            // Sets the page back as the cart image's context after the page context has been
            // replaced.
            ItemCount.BindingContext = this;
        }

        /// <summary>
        /// Both the vendor and SKU entries raise this, but only the SKU text is scanned. Empty text
        /// is ignored, and CanExecute decides whether the scan runs.
        /// </summary>
        private void SKU_EANTxt_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(SKU_EANTxt.Text))
            {
                bool response = (BindingContext as LPOScanViewModel)._scanCommand.CanExecute(SKU_EANTxt.Text);
                if (response)
                    (BindingContext as LPOScanViewModel)._scanCommand.Execute(SKU_EANTxt.Text);
            }
        }
        /// <summary>
        /// Scan image tap event to navigate to scan page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // The "P" series is a shared setting that later steps read, for example PostInvoked
            // passes it to Post.
            Settings.PSeries = "P";
            await Navigation.PushAsync(new ScanPage(VendorTxt, ItemCount, SKU_EANTxt, InvoiceNo, true, false, 2));
        }
        /// <summary>
        /// Button click event navigated to post page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void AdvanceSearch_Button(System.Object sender, System.EventArgs e)
        {
            // Resets the shared post flag before the post page opens.
            Settings.postclicked = false;
            Settings.PSeries = "P";
            await Navigation.PushAsync(new LPOScanPostPage(ItemCount, VendorTxt, SKU_EANTxt, true, 2, InvoiceNo));
        }
        /// <summary>
        /// To navigate to post page from details scanned page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Post_Button(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new POScan.PostPage(ItemCount, VendorTxt, SKU_EANTxt, true));
        }
        /// <summary>
        /// POSCAn Entered Item data from this event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void PrnScan_ItemTapped(System.Object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A tapped item that is not LPOScanData makes selectItem null, and the exception
                // is discarded by the catch below.
                LPOScanData selectItem = e.Item as LPOScanData;
                // Rows flagged "DWOD" or "QT LIMIT" open no edit page, but their selection is
                // still cleared.
                if (selectItem.LPODWODQFlag != "DWOD" && selectItem.LPODWODQFlag != "QT LIMIT")
                {
                    List<LPOScanData> items = new List<LPOScanData>();
                    LPODWODScanList item = new LPODWODScanList();
                    // DW and OD follow the row flag, and both toggles are locked. For example,
                    // "DW" gives DW true with warehouse 0, while "OD" gives OD true and looks the
                    // warehouse up.
                    item.DW = selectItem.LPODWODQFlag == "DW";
                    item.IsDWEnable = false;
                    item.IsODEnable = false;
                    item.OD = selectItem.LPODWODQFlag == "OD";
                    //update warehouse and invoice quantity
                    if (item.DW == false)
                    {
                        items.Add(selectItem);
                        // The console lookup gets a one-item list, and the warehouse is read from
                        // the first result.
                        item.Warehouse = VendorStoreService._instance.GetLPOConsoleQTY(items)[0].Warehouse;
                    }
                    else
                        item.Warehouse = 0;

                    item.SKU = selectItem.LPOSKU;
                    item.Quantity = selectItem.LPOInvoiceQTY;//qty in lpoinvoice
                    item.StyleName = "";
                    item.Sizing = "";
                    item.UID = Guid.NewGuid().ToString();
                    item.EAN = selectItem.LPOUPC;
                    item.DateTimeField = DateTime.Now.Date;
                    item.ConsoleQTY = selectItem.ConsoleQTY;
                    // Opens the scan page in edit mode with this page's view model, so edits land
                    // in the same session.
                    await Navigation.PushAsync(new ScanPage(BindingContext, item, 2));
                }
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Event to save session data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveToSession_Invoked(object sender, EventArgs e)
        {
            Settings.PSeries = "P";
            // Saves the session without first checking CanExecute.
            LPOScanegories.SaveSessionCommand.Execute(null);
        }

        /// <summary>
        /// To Navigate to session list view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SynchronizeSessions_Invoked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new LPOSyncPage(true, true, ItemCount, VendorTxt, SKU_EANTxt, true, 2));
        }

        /// <summary>
        /// To show Select Fields page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GridField_Invoked(object sender, EventArgs e)
        {
            Settings.PSeries = "P";
            Navigation.PushAsync(new common.SelectFields(ItemCount, VendorTxt, SKU_EANTxt, false, true));
        }

        /// <summary>
        /// To navigate to Qty factor page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void QtyFactor_Invoked(object sender, EventArgs e)
        {
            Settings.PSeries = "P";
            Navigation.PushAsync(new common.QtyFactorPage(true, 2));
        }

        /// <summary>
        /// Cancel button click event of saving and posting popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CancelInvoked(object sender, EventArgs e)
        {
            // The popup is dismissed without awaiting. Both visibility flags and the vendor data
            // are reset, so the next popup starts clean.
            PopupNavigation.Instance.PopAsync();
            SavePopupSessionVisibility = false;
            PostPopupSessionVisibility = false;
            VendorData = null;
        }

        /// <summary>
        /// Button click event in saving and posting popup to save item data in current session
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveInvoked(object sender, EventArgs e)
        {
            // The box number must be non-empty before it is stored on the vendor data.
            // Text that is not a whole number is treated as an invalid box.
            if (string.IsNullOrEmpty(Box) == false && int.TryParse(Box, out int box))
            {
                // int.TryParse accepts surrounding spaces, so " 7 " stores 7. "1.5", "7a" and
                // values beyond int range such as "99999999999" all raise the alert instead.
                VendorData.Box = box;
                LPOScanegories.SaveSessionCommand.Execute(null);
                // Closes the popup and resets its state only after a successful save. The alert
                // path leaves the popup open.
                CancelInvoked(sender, e);
            }
            else
            {
                DisplayAlert("Alert", "Invalid Box", "OK");
            }
        }
        /// <summary>
        /// Button click event in saving and posting popup to post item data 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void PostInvoked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Box) == false && int.TryParse(Box, out int box))
            {
                VendorData.Box = box;
                // Unlike SaveInvoked, posting saves only when CanExecute allows, and the popup
                // stays open afterwards.
                var response = LPOScanegories.SaveSessionCommand.CanExecute(null);
                if (response)
                {
                    LPOScanegories.SaveSessionCommand.Execute(null);
                    // The box goes to Post as text together with the current series setting.
                    await (BindingContext as LPOScanViewModel).Post(VendorData.Box.ToString(), Settings.PSeries);

                }
            }
            else
            {
                DisplayAlert("Alert", "Invalid Box", "OK");
            }
        }

        void Clear_Invoked(object sender, EventArgs e)
        {
            SKUTxt = "";
            QtyTxt = "";
        }

        void INV_Invoked(object sender, EventArgs e)
        {
            // Removes stored PO details for the current session's LPO number, then clears the SKU
            // and quantity fields.
            ScanDataService._instance.DeletePODetails(Sessions.LPONo);
            Clear_Invoked(sender, e);
        }

        void Invoice_Unfocused(object sender, FocusEventArgs e)
        {
            // Trimming, for example " INV1 " to "INV1", happens before the invoice number is
            // saved.
            InvoiceNo.Text = InvoiceNo.Text.Trim();
            LPOScanegories._LPODataServices.SaveLPOInvoice(InvoiceNo.Text);
        }
        async void Delet_Invoked(object sender, EventArgs e)
        {
            POScan.PrincipalViewModel dataBase = new POScan.PrincipalViewModel();
            // Clears all LPO data first, then deletes through the view model when its command
            // allows.
            LPOScanegories.DeletAllCommand.CanExecute(null);
            LPOScanegories.DeletAllCommand.Execute(null);
            var response = (BindingContext as LPOScanViewModel).DeleteCommand.CanExecute(SKU_EANTxt.Text);
            if (response)
                (BindingContext as LPOScanViewModel).DeleteCommand.Execute(null);
            // A new view model replaces the old one so the list and totals reload after deletion.
            BindingContext = new LPOScanViewModel(ItemCount, VendorTxt, SKU_EANTxt);

        }
        #endregion
    }
}
