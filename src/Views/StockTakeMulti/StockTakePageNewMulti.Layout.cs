/*
 * Builds the stock-take screen in code: merged styles and converters, a gradient title bar, a scan
 * row, column headers, an item list with a busy overlay, and three action buttons. Shown values
 * and commands come from bindings to named properties on the page's binding context. Entry
 * completion and icon taps go to handlers kept elsewhere in the class.
 */
using System;
using TalriTra.Helpers;
using TalriTra.Models;
using System.Windows.Input;
using Xamarin.Essentials;

using System.Threading.Tasks;
using Plugin.Connectivity;
using Syncfusion.Licensing;
using System.Security.Cryptography;
using Xamarin.Forms;
using TalriTra.Converters;
using TalriTra.Renderers;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.KeyboardHelper;

namespace TalriTra.Views.StockTakeMulti
{
    public partial class StockTakePageNewMulti : ContentPage
    {
        private Image ItemCount;
        /// <summary>
        /// Its Completed event runs Scantxt_Completed, and the bound KB property decides whether
        /// the soft keyboard shows.
        /// </summary>
        private CustomEntry Scantxt;
        private Image Key;
        private Image scanImage;
        private ListView list;
        /// <summary>
        /// Shares grid row 2 with the list and is added after it, so while RunSpinner is true it
        /// draws over the items.
        /// </summary>
        private SfBusyIndicator busyindicatorLogin;

        /// <summary>
        /// Resources are replaced before GetFontResource runs, so the font lookup can find keys
        /// from the merged Styles.xaml.
        /// </summary>
        private void InitializeComponent()
        {
            var styles = new ResourceDictionary();
            styles.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/StockTakeMulti/Styles.xaml", typeof(StockTakePageNewMulti).Assembly, null);
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(styles);
            Resources.Add("ColorConverter", new BooleanToColorConverter());
            Resources.Add("BadgeConverter", new StringToBadgeIconConverter());
            Resources.Add("GlyphConverter", new StringToGlyphConverter());
            Resources.Add("TextConverter", new StringToMessageTypeConverter());
            Resources.Add("BooleanToColorConverter", new BooleanToColorConverter());

            SetDynamicResource(BackgroundColorProperty, "Gray-White");
            NavigationPage.SetHasNavigationBar(this, false);

            string semiBoldFont = GetFontResource("Montserrat-SemiBold");

            // Title bar
            var titleGrid = new Grid { HeightRequest = 80 };
            titleGrid.Children.Add(CreateGradientView());

            var uniqueIdLabel = new Label
            {
                Margin = new Thickness(10),
                FontFamily = semiBoldFont,
                FontSize = 16,
                TextColor = Color.Red,
                VerticalOptions = LayoutOptions.Center
            };
            uniqueIdLabel.SetBinding(Label.TextProperty, "UniqueIdString");
            titleGrid.Children.Add(uniqueIdLabel);

            var titleLabel = new Label
            {
                Text = "Stock Take",
                TextColor = Color.White,
                FontFamily = semiBoldFont,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, titleLabel);
            titleGrid.Children.Add(titleLabel);

            ItemCount = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true,
                HeightRequest = 30,
                Source = GetPlatformImage("Cart.png")
            };
            titleGrid.Children.Add(ItemCount);

            var itemCountLabel = new Label
            {
                TextColor = Color.Red,
                FontFamily = semiBoldFont,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                InputTransparent = true
            };
            itemCountLabel.SetBinding(Label.TextProperty, "ItemCount");
            itemCountLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, itemCountLabel);
            titleGrid.Children.Add(itemCountLabel);

            // Main area
            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Scan row
            var scanGrid = new Grid();
            Grid.SetRow(scanGrid, 0);
            scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var scanFrame = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                BackgroundColor = Color.White,
                HasShadow = false,
                BorderColor = Color.Black,
                CornerRadius = 15,
                HeightRequest = 45,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(scanFrame, 0);
            Grid.SetColumn(scanFrame, 0);
            Grid.SetColumnSpan(scanFrame, 2);

            Scantxt = new CustomEntry
            {
                FontFamily = semiBoldFont,
                Placeholder = "Scan SKU/EAN Code"
            };
            Scantxt.Completed += Scantxt_Completed;
            Grid.SetRow(Scantxt, 0);
            Grid.SetColumn(Scantxt, 0);
            Grid.SetColumnSpan(Scantxt, 2);
            Scantxt.FontSize = Device.GetNamedSize(NamedSize.Small, Scantxt);
            Scantxt.SetBinding(KeyboardEffect.EnableKeyboardProperty, "KB");
            Scantxt.Effects.Add(new KeyboardEnableEffect());
            scanFrame.Content = Scantxt;
            scanGrid.Children.Add(scanFrame);

            Key = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = GetPlatformImage("KeyBoard.png")
            };
            Grid.SetRow(Key, 0);
            Grid.SetColumn(Key, 2);
            var keyTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            keyTap.Tapped += Button_Clicked_1;
            Key.GestureRecognizers.Add(keyTap);
            scanGrid.Children.Add(Key);

            scanImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = GetPlatformImage("ScanImage.png")
            };
            Grid.SetRow(scanImage, 0);
            Grid.SetColumn(scanImage, 3);
            var scanTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            scanTap.Tapped += Button_Clicked;
            scanImage.GestureRecognizers.Add(scanTap);
            scanGrid.Children.Add(scanImage);

            mainGrid.Children.Add(scanGrid);

            // Column headers
            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 1);
            headerGrid.Children.Add(CreateGradientView());

            var headerColumns = new Grid();
            headerColumns.RowDefinitions.Add(new RowDefinition());
            headerColumns.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerColumns.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerColumns.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerColumns.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            headerColumns.Children.Add(CreateColumnHeader("SKU/EAN Code", 0, semiBoldFont));
            headerColumns.Children.Add(CreateColumnHeader("SKUName", 1, semiBoldFont));
            headerColumns.Children.Add(CreateColumnHeader("Quantity", 2, semiBoldFont));
            headerColumns.Children.Add(CreateColumnHeader("Del", 3, semiBoldFont));
            headerGrid.Children.Add(headerColumns);

            mainGrid.Children.Add(headerGrid);

            // Stock list
            list = new ListView
            {
                IsVisible = true,
                HasUnevenRows = true
            };
            Grid.SetRow(list, 2);
            list.SetDynamicResource(BackgroundColorProperty, "Gray-White");
            list.SetBinding(ListView.ItemsSourceProperty, "StockData");
            list.ItemTemplate = LoadDataTemplate();
            mainGrid.Children.Add(list);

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
            mainGrid.Children.Add(busyindicatorLogin);

            // Action buttons
            var footer = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
            var buttonGrid = new Grid();
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition());
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition());
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition());
            buttonGrid.Children.Add(CreateActionButton("RETURN", 0, new Thickness(10, 0, 0, 10), "ReturnCommand", "IsReturnButtonEnable"));
            buttonGrid.Children.Add(CreateActionButton("REPORT", 1, new Thickness(0, 0, 10, 10), "ReportCommand", "IsPostButtonEnableDisable"));
            buttonGrid.Children.Add(CreateActionButton("SUBMIT", 2, new Thickness(0, 0, 10, 10), "SubmitCommand", "IsPostButtonEnableDisable"));
            footer.Children.Add(buttonGrid);

            var content = new StackLayout();
            content.Children.Add(titleGrid);
            content.Children.Add(mainGrid);
            content.Children.Add(footer);
            Content = content;
        }

        /// <summary>
        /// Returns a new view on each call because a Xamarin.Forms view can have only one parent.
        /// The title bar and the header each need their own.
        /// </summary>
        private static Syncfusion.XForms.Graphics.SfGradientView CreateGradientView()
        {
            var brush = new Syncfusion.XForms.Graphics.SfLinearGradientBrush();
            brush.GradientStops.Add(new Syncfusion.XForms.Graphics.SfGradientStop { Color = Color.FromHex("#00CCFF"), Offset = 0 });
            brush.GradientStops.Add(new Syncfusion.XForms.Graphics.SfGradientStop { Color = Color.FromHex("#99CCFF"), Offset = 1 });
            return new Syncfusion.XForms.Graphics.SfGradientView { BackgroundBrush = brush };
        }

        private static Label CreateColumnHeader(string text, int column, string fontFamily)
        {
            var label = new Label
            {
                Text = text,
                FontFamily = fontFamily,
                FontSize = 13,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(label, column);
            Grid.SetRow(label, 0);
            return label;
        }

        private static Button CreateActionButton(string text, int column, Thickness margin, string commandPath, string enabledPath)
        {
            var button = new Button
            {
                Text = text,
                CornerRadius = 20,
                Margin = margin,
                BackgroundColor = Color.FromHex("#00CCFF"),
                TextColor = Color.White
            };
            Grid.SetRow(button, 1);
            Grid.SetColumn(button, column);
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetBinding(IsEnabledProperty, enabledPath);
            return button;
        }

        private static ImageSource GetPlatformImage(string fileName)
        {
            // On iOS and Android the bare file name is used. Elsewhere "Cart.png" becomes
            // "Assets/Cart.png".
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                return ImageSource.FromFile(fileName);
            return ImageSource.FromFile("Assets/" + fileName);
        }

        private string GetFontResource(string key)
        {
            object value;
            // Page resources are checked first, then the application's. A key missing from both
            // yields null.
            if (!Resources.TryGetValue(key, out value) && (Application.Current == null || !Application.Current.Resources.TryGetValue(key, out value)))
                return null;
            // The implicit conversion picks the value for the current platform.
            if (value is OnPlatform<string> platformValue)
                return platformValue;
            return value as string;
        }
    }
}
