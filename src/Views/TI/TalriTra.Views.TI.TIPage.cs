/*
 * Builds the transfer-in page's whole visual tree in code: a gradient header, a scan toolbar,
 * column headings, a bound item list with a busy overlay, a read-only remarks entry and two
 * command buttons. Most content comes from bindings to the page's BindingContext, while scan and
 * icon taps go to handlers declared elsewhere in the class. Small helpers build the repeated
 * pieces, and FindStaticResource resolves keys such as the font family.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using TalriTra.Converters;
using TalriTra.Renderers;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using Xamarin.KeyboardHelper;

namespace TalriTra.Views.TI {
    public partial class TIPage : ContentPage {

        /// <summary>
        /// Resources are set up before any control is created because the font lookups below read
        /// them.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ResourceDictionary();
            Resources = resources;

            var stylesDictionary = new ResourceDictionary();
            stylesDictionary.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/TI/Styles.xaml", typeof(TIPage).Assembly, null);
            resources.MergedDictionaries.Add(stylesDictionary);
            resources.Add("ColorConverter", new BooleanToColorConverter());
            resources.Add("BadgeConverter", new StringToBadgeIconConverter());
            resources.Add("GlyphConverter", new StringToGlyphConverter());
            resources.Add("TextConverter", new StringToMessageTypeConverter());
            resources.Add("BooleanToColorConverter", new BooleanToColorConverter());

            SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            NavigationPage.SetHasNavigationBar(this, false);

            var rootLayout = new StackLayout();

            // Page header
            var headerGrid = new Grid { HeightRequest = 80d };
            headerGrid.Children.Add(CreateGradientView());

            var titleLabel = new Label {
                Text = "Transfer In",
                TextColor = Color.White,
                FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(10d, 0d, 0d, 0d),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            headerGrid.Children.Add(titleLabel);

            var locationNameLabel = new Label {
                TextColor = Color.Red,
                FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 12d,
                Margin = new Thickness(10d, 30d, 80d, 0d),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            locationNameLabel.SetBinding(Label.TextProperty, "LocationName");
            headerGrid.Children.Add(locationNameLabel);

            ItemCount = new Image {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true,
                HeightRequest = 30d
            };
            ItemCount.Source = new OnPlatform<ImageSource> {
                iOS = "Cart.png",
                Android = "Cart.png",
                WinPhone = "Assets/Cart.png"
            };
            headerGrid.Children.Add(ItemCount);

            var itemCountLabel = new Label {
                TextColor = Color.Red,
                FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(10d, 0d, 10d, 0d),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                InputTransparent = true
            };
            itemCountLabel.SetBinding(Label.TextProperty, "ItemCount");
            headerGrid.Children.Add(itemCountLabel);

            rootLayout.Children.Add(headerGrid);

            // Main area
            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Scan toolbar
            var toolbarGrid = new Grid();
            Grid.SetRow(toolbarGrid, 0);
            toolbarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            toolbarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            toolbarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            toolbarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            toolbarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var scanFrame = new Frame {
                Padding = new Thickness(0d),
                Margin = new Thickness(0d),
                BackgroundColor = Color.White,
                HasShadow = false,
                BorderColor = Color.Black,
                CornerRadius = 15f,
                HeightRequest = 45d,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(scanFrame, 0);
            Grid.SetColumn(scanFrame, 0);

            Scantxt = new CustomEntry {
                FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                Placeholder = "Scan SKU/EAN Code",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry))
            };
            Scantxt.Completed += Scantxt_Completed;
            Grid.SetRow(Scantxt, 0);
            Grid.SetColumn(Scantxt, 0);
            Scantxt.SetBinding(KeyboardEffect.EnableKeyboardProperty, "KB");
            Scantxt.Effects.Add(new KeyboardEnableEffect());
            scanFrame.Content = Scantxt;
            toolbarGrid.Children.Add(scanFrame);

            Key = CreateToolbarIcon("KeyBoard.png", 1, Button_Clicked_1);
            toolbarGrid.Children.Add(Key);

            scanImage = CreateToolbarIcon("ScanImage.png", 2, Button_Clicked);
            toolbarGrid.Children.Add(scanImage);

            Location = CreateToolbarIcon("Location.png", 4, LocationButton_Clicked);
            toolbarGrid.Children.Add(Location);

            TxtPicker = new Picker {
                Title = "Select Sub Type",
                FontSize = 15d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                TitleColor = Color.OrangeRed
            };
            Grid.SetRow(TxtPicker, 0);
            Grid.SetColumn(TxtPicker, 3);
            TxtPicker.SetBinding(Picker.ItemsSourceProperty, "TransferInNo");
            TxtPicker.ItemDisplayBinding = new Binding("TOutNo");
            TxtPicker.SetBinding(Picker.SelectedItemProperty, "SelectedTOutNo");
            toolbarGrid.Children.Add(TxtPicker);

            mainGrid.Children.Add(toolbarGrid);

            // Column headers
            var columnHeaderArea = new Grid();
            Grid.SetRow(columnHeaderArea, 1);
            columnHeaderArea.Children.Add(CreateGradientView());

            var columnHeaderGrid = new Grid();
            columnHeaderGrid.RowDefinitions.Add(new RowDefinition());
            columnHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            columnHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            columnHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            columnHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            columnHeaderGrid.Children.Add(CreateColumnHeader("SKU/EAN Code", 0));
            columnHeaderGrid.Children.Add(CreateColumnHeader("SKUName", 1));
            columnHeaderGrid.Children.Add(CreateColumnHeader("Quantity", 2));
            columnHeaderGrid.Children.Add(CreateColumnHeader("Del", 3));
            columnHeaderArea.Children.Add(columnHeaderGrid);

            mainGrid.Children.Add(columnHeaderArea);

            // Item list
            list = new ListView {
                IsVisible = true,
                HasUnevenRows = true
            };
            Grid.SetRow(list, 2);
            list.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            list.SetBinding(ListView.ItemsSourceProperty, "TIData");

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new cc {
                parentValues = new object[] { itemTemplate, list, mainGrid, rootLayout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            list.ItemTemplate = itemTemplate;
            mainGrid.Children.Add(list);

            busyindicatorLogin = new SfBusyIndicator {
                Title = "Loading...",
                AnimationType = AnimationTypes.Ball,
                ViewBoxHeight = 100,
                ViewBoxWidth = 100,
                TextColor = Color.FromHex("#E83F94")
            };
            Grid.SetRow(busyindicatorLogin, 2);
            busyindicatorLogin.SetBinding(SfBusyIndicator.IsBusyProperty, "RunSpinner");
            mainGrid.Children.Add(busyindicatorLogin);

            rootLayout.Children.Add(mainGrid);

            // Remarks
            var remarksLayout = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
            var remarksGrid = new Grid();
            Grid.SetRow(remarksGrid, 3);
            remarksGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            remarksGrid.ColumnDefinitions.Add(new ColumnDefinition());

            TxtReason = new Entry {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
                FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                Placeholder = "Remarks",
                IsEnabled = false,
                TextColor = Color.Red
            };
            TxtReason.SetBinding(Entry.TextProperty, "ReasonDesc");
            remarksGrid.Children.Add(TxtReason);
            remarksLayout.Children.Add(remarksGrid);
            rootLayout.Children.Add(remarksLayout);

            // Action buttons
            var buttonLayout = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
            var buttonGrid = new Grid();
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition());
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var returnButton = new Button {
                Text = "RETURN",
                CornerRadius = 20,
                Margin = new Thickness(10d, 0d, 0d, 10d),
                BackgroundColor = Color.FromHex("#00CCFF"),
                TextColor = Color.White
            };
            Grid.SetRow(returnButton, 0);
            Grid.SetColumn(returnButton, 0);
            returnButton.SetBinding(Button.CommandProperty, "ReturnCommand");
            returnButton.SetBinding(VisualElement.IsEnabledProperty, "IsPostButtonEnableDisable");
            buttonGrid.Children.Add(returnButton);

            var submitButton = new Button {
                Text = "SUBMIT",
                CornerRadius = 20,
                Margin = new Thickness(0d, 0d, 10d, 10d),
                BackgroundColor = Color.FromHex("#00CCFF"),
                TextColor = Color.White
            };
            Grid.SetRow(submitButton, 0);
            Grid.SetColumn(submitButton, 1);
            submitButton.SetBinding(Button.CommandProperty, "SubmitCommand");
            submitButton.SetBinding(VisualElement.IsEnabledProperty, "IsPostButtonEnableDisable");
            buttonGrid.Children.Add(submitButton);

            buttonLayout.Children.Add(buttonGrid);
            rootLayout.Children.Add(buttonLayout);

            Content = rootLayout;
        }

        private object FindStaticResource(string key) {
            // Page resources are searched before application resources, so a page key shadows an
            // application key with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            // A missing key throws instead of returning null.
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }

        /// <summary>
        /// Each call returns a new view and brush, because the header and the column-heading area
        /// each need their own child.
        /// </summary>
        private static SfGradientView CreateGradientView() {
            var brush = new SfLinearGradientBrush();
            brush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#00CCFF"), Offset = 0d });
            brush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#99CCFF"), Offset = 1d });
            return new SfGradientView { BackgroundBrush = brush };
        }

        private Label CreateColumnHeader(string text, int column) {
            var label = new Label {
                Text = text,
                FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Places the heading in row 0 of the four-column heading grid, whose last column is a
            // fixed 40 units wide.
            Grid.SetColumn(label, column);
            Grid.SetRow(label, 0);
            return label;
        }

        private static Image CreateToolbarIcon(string fileName, int column, EventHandler tapped) {
            var image = new Image {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, column);
            // Only the WinPhone path gets a folder prefix, so "KeyBoard.png" becomes
            // "Assets/KeyBoard.png" there.
            image.Source = new OnPlatform<ImageSource> {
                iOS = fileName,
                Android = fileName,
                WinPhone = "Assets/" + fileName
            };
            // A single tap on the image calls the given handler with the recognizer as sender.
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += tapped;
            image.GestureRecognizers.Add(tapGesture);
            return image;
        }
    }
}
