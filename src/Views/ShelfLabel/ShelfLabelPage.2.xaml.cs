using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.KeyboardHelper;
using TalriTra.Helpers;
using TalriTra.Constants;
using TalriTra.Native;
using TalriTra.Interfaces.Indent;
using System.Reflection;
using System.Linq;
using TalriTra.Renderers;
using TalriTra.Controls;
using TalriTra.Converters;
using TalriTra.Models;
using TalriTra.ViewModels.ShelfLabel;
using TalriTra.ViewModels.Indent;
using TalriTra.Model;
using System.Text.RegularExpressions;
using TalriTra.Views.Indent;
using static TalriTra.Helpers.DataBaseHelper;
using TalriTra.Helpers.Common;
using TalriTra.ViewModels.ShelfLabel.ItemViewModel;
using Rg.Plugins.Popup.Extensions;
using TalriTra.Services.Interface.Dialog;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Syncfusion.SfBusyIndicator.XForms;
using TalriTra.Services.Implementation.Dialog;

namespace TalriTra.Views.ShelfLabel
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelfLabelPage : ContentPage
    {
        private Image ItemCount;
        private CustomEntry Scantxt;
        private Image Key;
        private Image scanImage;
        private SfBusyIndicator busyindicatorLogin;
        private ListView list;

        ShelfLabelItemViewModel LabelItemViewModel;
        public ShelfLabelPage()
        {
            InitializeComponent();
            LabelItemViewModel = new ShelfLabelItemViewModel();
            // Only the list gets this view model. The header, spinner and buttons also use
            // bindings, but they get no BindingContext here.
            list.BindingContext = LabelItemViewModel;
        }

        private void InitializeComponent()
        {
            var styles = new ResourceDictionary();
            styles.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/ShelfLabel/Styles.xaml", typeof(ShelfLabelPage).GetTypeInfo().Assembly, null);
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(styles);
            Resources.Add("ColorConverter", new BooleanToColorConverter());
            Resources.Add("BadgeConverter", new StringToBadgeIconConverter());
            Resources.Add("GlyphConverter", new StringToGlyphConverter());
            Resources.Add("TextConverter", new StringToMessageTypeConverter());
            Resources.Add("BooleanToColorConverter", new BooleanToColorConverter());

            SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            NavigationPage.SetHasNavigationBar(this, false);

            object semiBoldResource;
            if (!Resources.TryGetValue("Montserrat-SemiBold", out semiBoldResource) && Application.Current?.Resources != null)
            {
                Application.Current.Resources.TryGetValue("Montserrat-SemiBold", out semiBoldResource);
            }
            var semiBold = semiBoldResource as string;

            SfGradientView CreateGradientView()
            {
                return new SfGradientView
                {
                    BackgroundBrush = new SfLinearGradientBrush
                    {
                        GradientStops =
                        {
                            new SfGradientStop { Color = Color.FromHex("#00CCFF"), Offset = 0 },
                            new SfGradientStop { Color = Color.FromHex("#99CCFF"), Offset = 1 }
                        }
                    }
                };
            }

            ImageSource PlatformImage(string file)
            {
                return Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android
                    ? ImageSource.FromFile(file)
                    : ImageSource.FromFile("Assets/" + file);
            }

            Label CreateHeading(string text, int column, int columnSpan, double fontSize)
            {
                var heading = new Label
                {
                    Text = text,
                    FontSize = fontSize,
                    FontFamily = semiBold,
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(heading, 0);
                Grid.SetColumn(heading, column);
                Grid.SetColumnSpan(heading, columnSpan);
                return heading;
            }

            Button CreateActionButton(string text, int column, Thickness margin, string commandPath)
            {
                var button = new Button
                {
                    Text = text,
                    CornerRadius = 20,
                    Margin = margin,
                    BackgroundColor = Color.FromHex("#00CCFF"),
                    TextColor = Color.White
                };
                Grid.SetRow(button, 0);
                Grid.SetColumn(button, column);
                button.SetBinding(Button.CommandProperty, commandPath);
                button.SetBinding(VisualElement.IsEnabledProperty, "IsPostButtonEnableDisable");
                return button;
            }

            // Header
            var header = new Grid { HeightRequest = 60 };
            header.Children.Add(CreateGradientView());
            header.Children.Add(new Label
            {
                Text = "Shelf Label",
                TextColor = Color.White,
                FontFamily = semiBold,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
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
            header.Children.Add(ItemCount);
            var itemCountLabel = new Label
            {
                TextColor = Color.Red,
                FontFamily = semiBold,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                InputTransparent = true
            };
            itemCountLabel.SetBinding(Label.TextProperty, "ItemCount");
            header.Children.Add(itemCountLabel);

            // Body
            var body = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var scanRow = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = 50 }
                }
            };
            Grid.SetRow(scanRow, 0);

            Scantxt = new CustomEntry
            {
                FontFamily = semiBold,
                FontSize = 14,
                Placeholder = "Scan SKU/EAN Code"
            };
            Scantxt.Completed += Scantxt_Completed;
            Grid.SetRow(Scantxt, 0);
            Grid.SetColumn(Scantxt, 0);
            Scantxt.SetBinding(KeyboardEffect.EnableKeyboardProperty, "KB");
            Scantxt.Effects.Add(new KeyboardEnableEffect());

            var scanFrame = new Frame
            {
                Padding = 0,
                Margin = 0,
                BackgroundColor = Color.White,
                HasShadow = false,
                BorderColor = Color.Black,
                CornerRadius = 15,
                HeightRequest = 45,
                VerticalOptions = LayoutOptions.Center,
                Content = Scantxt
            };
            Grid.SetRow(scanFrame, 0);
            Grid.SetColumn(scanFrame, 0);
            scanRow.Children.Add(scanFrame);

            Key = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = PlatformImage("KeyBoard.png")
            };
            var keyTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            keyTap.Tapped += Button_Clicked_1;
            Key.GestureRecognizers.Add(keyTap);
            Grid.SetRow(Key, 0);
            Grid.SetColumn(Key, 1);
            scanRow.Children.Add(Key);

            scanImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = PlatformImage("ScanImage.png")
            };
            var scanTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            scanTap.Tapped += Button_Clicked;
            scanImage.GestureRecognizers.Add(scanTap);
            Grid.SetRow(scanImage, 0);
            Grid.SetColumn(scanImage, 2);
            scanRow.Children.Add(scanImage);

            body.Children.Add(scanRow);

            var headingBar = new Grid();
            Grid.SetRow(headingBar, 1);
            headingBar.Children.Add(CreateGradientView());
            var headings = new Grid
            {
                RowDefinitions = { new RowDefinition() },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 30 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 80 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 40 }
                }
            };
            headings.Children.Add(CreateHeading("SKU/EAN Code", 0, 2, 14));
            headings.Children.Add(CreateHeading("SkuName", 2, 2, 14));
            headings.Children.Add(CreateHeading("Scanned", 4, 1, 14));
            headings.Children.Add(CreateHeading("Print", 5, 1, 14));
            headings.Children.Add(CreateHeading("Stick", 6, 1, 13));
            headingBar.Children.Add(headings);
            body.Children.Add(headingBar);

            busyindicatorLogin = new SfBusyIndicator
            {
                Title = "Loading...",
                AnimationType = AnimationTypes.Ball,
                ViewBoxHeight = 100,
                ViewBoxWidth = 100,
                TextColor = Color.FromHex("#E83F94")
            };
            Grid.SetRow(busyindicatorLogin, 2);
            busyindicatorLogin.SetBinding(SfBusyIndicator.IsBusyProperty, "RunSpinner");
            body.Children.Add(busyindicatorLogin);

            list = new ListView
            {
                IsVisible = true,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            Grid.SetRow(list, 2);
            list.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            list.SetBinding(ListView.ItemsSourceProperty, "ShelfLabelData");
            body.Children.Add(list);

            // Footer
            var actions = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = 50 } },
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition(),
                    new ColumnDefinition()
                }
            };
            actions.Children.Add(CreateActionButton("RETURN", 0, new Thickness(10, 0, 0, 10), "ReturnCommand"));
            actions.Children.Add(CreateActionButton("LOAD", 1, new Thickness(10, 0, 0, 10), "LoadCommand"));
            actions.Children.Add(CreateActionButton("SUBMIT", 2, new Thickness(0, 0, 10, 10), "SubmitCommand"));

            var footer = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = { actions }
            };

            Content = new StackLayout
            {
                Children = { header, body, footer }
            };
        }

        public void Scantxt_Completed(object sender, EventArgs e)
        {
            string keyText = "";

            // Everything below runs only for non-empty text, but the iOS refocus at the end runs
            // either way.
            if (!string.IsNullOrEmpty(Scantxt.Text))
            {
            // Line breaks are stripped before matching so a trailing CR or LF on the input does
            // not decide which branch runs.
            if (Regex.IsMatch(Scantxt.Text.Replace("\n", "").Replace("\r", ""), Constant.AllowOnlyNumeric))
            {
                // Input that matches AllowOnlyNumeric is accepted only when it contains a "/". The
                // slash is removed. Anything else is cleared and a Scancount toast is shown.
                if (Scantxt.Text.Contains("/"))
                {
                    keyText = Scantxt.Text.Replace("/", "").ToUpperInvariant();
                    Scantxt.Text = "";
                }
                else
                {
                    Scantxt.Text = "";
                    keyText = "";
                    UI.GetDialogService().Toast(Constant.Scancount);
                }

            }
            else
            {
                // Input that does not match AllowOnlyNumeric is kept whole, upper-cased, and still
                // has any line breaks.
                if (Scantxt.Text != null)
                {
                    keyText = Scantxt.Text.ToUpperInvariant();
                    Scantxt.Text = "";
                }

            }

            if (!(string.IsNullOrWhiteSpace(keyText)))
            {
                // Line breaks are stripped again because the non-matching branch kept them.
                string scanData = keyText.Replace("\n", "").Replace("\r", "");
                var datafromdb = DB.Instance.getTableData<Page_ShelfLabel_Items>(m => m.EANCode == scanData);
                // Stock comes from the first stored row with the same EANCode, or "0" when the
                // code has not been stored yet.
                string tobaleStock = datafromdb.Count > 0 ? datafromdb.Select(m => m.StockAvailable).FirstOrDefault() : "0";
                //get max send on value from data base
                int maxsendonvalue = datafromdb.Count > 0 ? Convert.ToInt32(datafromdb.Select(m => m.SendOn).Max()) : 0;
                Scantxt.Text = "";


                // Only codes that match AllowOnlyNumeric and are 4 or 6 characters long are saved.
                // Every other code gets the ScanNotValid alert.
                if ((Regex.IsMatch(scanData, Constant.AllowOnlyNumeric)) == true && (scanData.Length == 6 || scanData.Length == 4))
                {
                    DependencyService.Get<IBarcodeInter>().vibrate();
                    // A code of exactly "0" is dropped without any alert.
                    if (!(keyText.Equals("0")))
                    {
                        // SendOn is one above the highest stored SendOn for this code. If rows
                        // with 3 and 5 exist, the new row gets 6; a code's first scan gets 1.
                        var Data = new Page_ShelfLabel_Items()
                        {
                            EANCode = scanData,
                            SKU = scanData,
                            Scanitems = false,
                            SkuName = scanData,
                            StockAvailable = tobaleStock,
                            SyncStatus = SyncStatus.NotSynced.ToString(),
                            ScanCount = 1,
                            tobalescanCount = scanData,
                            Stick = true,
                            Print = 0,
                            SendOn = maxsendonvalue + 1
                        };
                      
                        DB.Instance.InsertorReplacedata(Data);
                        // The counts are refreshed only after the row is written, so they include
                        // this scan.
                        UpdateSubmitLoadCount();
                        ShowHideLabelSpinner();

                    }
                    else if ((keyText.Equals("0")))
                    {
                        Scantxt.Text = "";
                        keyText = "";
                    }
                }
                else
                {
                    string buttonDisplayText = AppResources.Alert;
                    string tobale = AppResources.ScanNotValid;
                    UI.GetDialogService().ShowAlert(buttonDisplayText, tobale);
                    Scantxt.Text = "";
                    keyText = "";
                }
            }
            }

            // Only on iOS is the field refocused after each completion.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                Scantxt.Focus();
            }
        }

        void scanreq_Clicked(object sender, System.EventArgs e)
        {
            // This flag tells ScanViewPage it was opened from the shelf label screen.
            bool IsLabelPage = true;
            // The entry loses focus before the modal scanner opens over it.
            Scantxt.Unfocus();
            Page_IndentPageViewModel PageIndentPage = new Page_IndentPageViewModel();
            var mpage = new ScanViewPage
            {
                ViewModel = PageIndentPage,
                IsLabelPage = IsLabelPage,
            };
            Navigation.PushModalAsync(mpage);
        }
        void Key_OnFocused(object sender, EventArgs e)
        {
            Scantxt.Unfocus();
        }

        public void Button_Clicked(object sender, EventArgs e)
        {
            scanreq_Clicked(sender, e);
        }
        public void Button_Clicked_1(object sender, EventArgs e)
        {
            print_Clicked(sender, e);
        }


    }

}
