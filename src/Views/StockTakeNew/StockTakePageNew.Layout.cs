/*
 * Builds the whole stock take page in code: a gradient header with a cart icon and bound item
 * count, a scan row with an entry and two tappable icons, gradient column headers, a list sharing
 * a star-sized row with a busy indicator, and a bottom bar with a checkbox and three command
 * buttons. Dynamic values arrive through bindings (ItemCount, KB, RunSpinner, StockData,
 * NonSelectedSKUZero and the commands), so the BindingContext must supply those paths.
 */
using System;
using TalriTra.Converters;
using TalriTra.Helpers;
using TalriTra.Interfaces;
using TalriTra.Models;
using TalriTra.Renderers;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using Xamarin.KeyboardHelper;
using System.Timers;
using Plugin.Connectivity;

namespace TalriTra.Views.StockTakeNew
{
    public partial class StockTakePageNew : ContentPage
    {
        private Image ItemCount;
        private CustomEntry Scantxt;
        private Image Key;
        private Image scanImage;
        private SfBusyIndicator busyindicatorLogin;
        private ListView list;
        private SfCheckBox chkCHecked;

        public StockTakePageNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resources are assigned before the font lookup so FindStaticResource can see keys merged
        /// in from Styles.
        /// </summary>
        private void InitializeComponent()
        {
            var rootLayout = new StackLayout();

            // The folder's styles are the code-built Styles class (it has no XAML to load).
            var mergedStyles = new Styles();

            var pageResources = new ResourceDictionary();
            pageResources.MergedDictionaries.Add(mergedStyles);
            pageResources.Add("ColorConverter", new BooleanToColorConverter());
            pageResources.Add("BadgeConverter", new StringToBadgeIconConverter());
            pageResources.Add("GlyphConverter", new StringToGlyphConverter());
            pageResources.Add("TextConverter", new StringToMessageTypeConverter());
            pageResources.Add("BooleanToColorConverter", new BooleanToColorConverter());
            Resources = pageResources;

            SetDynamicResource(BackgroundColorProperty, "Gray-White");
            NavigationPage.SetHasNavigationBar(this, false);

            string semiBoldFont = (string)FindStaticResource("Montserrat-SemiBold");

            // Header
            var headerGrid = new Grid { HeightRequest = 80 };
            headerGrid.Children.Add(CreateGradientView());

            var titleLabel = new Label
            {
                Text = "Stock Take",
                TextColor = Color.White,
                FontFamily = semiBoldFont,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            headerGrid.Children.Add(titleLabel);

            ItemCount = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true,
                HeightRequest = 30,
                Source = PlatformImage("Cart.png")
            };
            headerGrid.Children.Add(ItemCount);

            var itemCountLabel = new Label
            {
                TextColor = Color.Red,
                FontFamily = semiBoldFont,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                InputTransparent = true
            };
            itemCountLabel.SetBinding(Label.TextProperty, "ItemCount");
            headerGrid.Children.Add(itemCountLabel);

            rootLayout.Children.Add(headerGrid);

            // Scan row, column headers and list
            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var scanGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = 50 }
                }
            };
            Grid.SetRow(scanGrid, 0);

            Scantxt = new CustomEntry
            {
                FontFamily = semiBoldFont,
                Placeholder = "Scan SKU/EAN Code",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(CustomEntry))
            };
            Scantxt.Completed += Scantxt_Completed;
            Grid.SetRow(Scantxt, 0);
            Grid.SetColumn(Scantxt, 0);
            Grid.SetColumnSpan(Scantxt, 2);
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
            Grid.SetColumnSpan(scanFrame, 2);
            scanGrid.Children.Add(scanFrame);

            Key = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = PlatformImage("KeyBoard.png")
            };
            Grid.SetRow(Key, 0);
            Grid.SetColumn(Key, 2);
            var keyboardTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            keyboardTap.Tapped += Button_Clicked_1;
            Key.GestureRecognizers.Add(keyboardTap);
            scanGrid.Children.Add(Key);

            scanImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = PlatformImage("ScanImage.png")
            };
            Grid.SetRow(scanImage, 0);
            Grid.SetColumn(scanImage, 3);
            var scanTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            scanTap.Tapped += Button_Clicked;
            scanImage.GestureRecognizers.Add(scanTap);
            scanGrid.Children.Add(scanImage);

            contentGrid.Children.Add(scanGrid);

            var columnHeaderRow = new Grid();
            Grid.SetRow(columnHeaderRow, 1);
            columnHeaderRow.Children.Add(CreateGradientView());

            var columnHeaderGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition()
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 40 }
                }
            };
            columnHeaderGrid.Children.Add(CreateColumnHeader("SKU/EAN Code", 0, semiBoldFont));
            columnHeaderGrid.Children.Add(CreateColumnHeader("SKUName", 1, semiBoldFont));
            columnHeaderGrid.Children.Add(CreateColumnHeader("Quantity", 2, semiBoldFont));
            columnHeaderGrid.Children.Add(CreateColumnHeader("Del", 3, semiBoldFont));
            columnHeaderRow.Children.Add(columnHeaderGrid);

            contentGrid.Children.Add(columnHeaderRow);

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
            contentGrid.Children.Add(busyindicatorLogin);

            list = new ListView
            {
                IsVisible = true,
                HasUnevenRows = true
            };
            Grid.SetRow(list, 2);
            list.SetDynamicResource(BackgroundColorProperty, "Gray-White");
            list.SetBinding(ListView.ItemsSourceProperty, "StockData");
            list.ItemTemplate = LoadDataTemplate();
            contentGrid.Children.Add(list);

            rootLayout.Children.Add(contentGrid);

            // Actions
            var actionLayout = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };

            var actionGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 50 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition(),
                    new ColumnDefinition()
                }
            };

            chkCHecked = new SfCheckBox
            {
                Margin = new Thickness(20, 0, 0, 10),
                Text = "Are you sure? Non Scanned Items QTY Will be 0"
            };
            Grid.SetRow(chkCHecked, 0);
            Grid.SetColumnSpan(chkCHecked, 3);
            chkCHecked.SetBinding(SfCheckBox.IsCheckedProperty, "NonSelectedSKUZero");
            actionGrid.Children.Add(chkCHecked);

            actionGrid.Children.Add(CreateActionButton("RETURN", 0, new Thickness(10, 0, 0, 10), "ReturnCommand"));
            actionGrid.Children.Add(CreateActionButton("REPORT", 1, new Thickness(0, 0, 10, 10), "ReportCommand"));
            actionGrid.Children.Add(CreateActionButton("SUBMIT", 2, new Thickness(0, 0, 10, 10), "SubmitCommand"));

            actionLayout.Children.Add(actionGrid);
            rootLayout.Children.Add(actionLayout);

            Content = rootLayout;
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first; otherwise the application dictionary's indexer is
            // used, which throws if the key is in neither.
            if (Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        private static ImageSource PlatformImage(string fileName)
        {
            // Only the WinPhone path is prefixed, so "Cart.png" becomes "Assets/Cart.png" there.
            return new OnPlatform<ImageSource>
            {
                iOS = fileName,
                Android = fileName,
                WinPhone = "Assets/" + fileName
            };
        }

        private static SfGradientView CreateGradientView()
        {
            // A new view is built per call because the header and the column header row each need
            // their own instance.
            var brush = new SfLinearGradientBrush();
            brush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#00CCFF"), Offset = 0 });
            brush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#99CCFF"), Offset = 1 });
            return new SfGradientView { BackgroundBrush = brush };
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
            // Row 0 is the column header grid's single row.
            Grid.SetColumn(label, column);
            Grid.SetRow(label, 0);
            return label;
        }

        private static Button CreateActionButton(string text, int column, Thickness margin, string commandPath)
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
            // All three buttons bind to the same flag, so they enable and disable together.
            button.SetBinding(IsEnabledProperty, "IsPostButtonEnableDisable");
            return button;
        }
    }
}
