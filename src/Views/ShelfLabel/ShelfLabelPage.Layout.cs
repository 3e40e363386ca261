/*
 * Builds the shelf-label page in code: a header with a bound item count, a scan entry whose
 * keyboard and scan images call page handlers, a list and busy indicator bound to the view model,
 * and three command buttons that share one enable flag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.KeyboardHelper;
using TalriTra.Helpers;
using System.Reflection;
using System.Linq;
using TalriTra.Renderers;
using TalriTra.Controls;
using TalriTra.Converters;
using TalriTra.Models;
using TalriTra.ViewModels.ShelfLabel;
using TalriTra.ViewModels.Indent;
using System.Text.RegularExpressions;
using TalriTra.Views.Indent;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Syncfusion.SfBusyIndicator.XForms;

namespace TalriTra.Views.ShelfLabel
{
    public partial class ShelfLabelPage : ContentPage
    {
        private Image ItemCount;
        private CustomEntry Scantxt;
        private Image Key;
        private Image scanImage;
        private SfBusyIndicator busyindicatorLogin;
        private ListView list;

        /// <summary>
        /// The font name is looked up in page resources first, then in application resources. If
        /// neither has it, semiBold stays null.
        /// </summary>
        private void InitializeComponent()
        {
            var styles = new Styles();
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
        void Key_OnFocused(object sender, EventArgs e)
        {
            Scantxt.Unfocus();
        }
    }

}
