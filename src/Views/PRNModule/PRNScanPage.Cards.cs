/*
 * Shows a scan page bound to a PRNScanPageModel and builds, in code, the card used for each
 * scanned item. The constructor loads the XAML, creates the view model with the page's navigation,
 * sets it as the binding context and keeps the display awake. Each card is a shadowed frame
 * holding a grid of labels bound to the item's SkuCode, SkuLongName, EanCode, QTY and CostPrice,
 * plus a delete image. Tapping that image runs DeleteBtn_Clicked, which hands the item to the view
 * model's UpdateQtyCommand. Card fonts are looked up in the page's resources first and then in the
 * application's.
 */
using TalriTra.ViewModels.PRNModule;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.PRNModule
{
    /// <summary>
    /// PRNScanPage.xaml.cs
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PRNScanPage : ContentPage
    {
        #region Properties
        /// <summary>
        /// Created once in the constructor; DeleteBtn_Clicked relies on it to reach
        /// UpdateQtyCommand, so it must be set before any card can be tapped.
        /// </summary>
        PRNScanPageModel viewModel;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public PRNScanPage()
        {
            // Loads the page's XAML, including the page Resources that GetFontFamily searches
            // before the application's.
            InitializeComponent();
            // The view model gets this page's INavigation rather than building its own.
            viewModel = new PRNScanPageModel(this.Navigation);
            // Page-level bindings resolve against the view model, while each card from the
            // template gets its own list item as binding context.
            this.BindingContext = viewModel;
            // KeepScreenOn is a device-wide Xamarin.Essentials flag; it stays set until something
            // assigns false.
            Xamarin.Essentials.DeviceDisplay.KeepScreenOn = true;
        }
        #endregion

        #region Explicit implementations
        #endregion

        #region Implicit implementations
        #endregion

        #region Cleanup
        #endregion

        #region Callbacks
        /// <summary>
        /// The sender is the tapped delete image, so its BindingContext is that card's item and its
        /// StyleId is "DeleteBtn".
        /// </summary>
        public void DeleteBtn_Clicked(object sender, System.EventArgs e)
        {
            // The delete icon built in CreateItemTemplate is an Image and raises this handler; the
            // command expects a Controls.ExtendedButton, so one carrying the card's binding context is passed.
            var view = (View)sender;
            // The item and the "DeleteBtn" StyleId are both copied onto the button, so the command
            // sees which card raised the tap.
            viewModel.UpdateQtyCommand.Execute(new Controls.ExtendedButton { BindingContext = view.BindingContext, StyleId = view.StyleId });
        }
        #endregion

        #region Commands
        #endregion

        #region Item template
        /// <summary>
        /// Builds the card shown for each scanned item.
        /// </summary>
        private DataTemplate CreateItemTemplate()
        {
            // The factory runs once per cell the list creates, so every card gets its own
            // controls, its own tap recognizer and a fresh font lookup.
            return new DataTemplate(() =>
            {
                // Null when the key is in neither resource dictionary or is not a string; the
                // labels then fall back to the platform default font.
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
                // Three equal star columns share whatever width is left after the fixed 40-unit
                // delete column; on a 340-unit-wide grid each star column gets 100.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                var skuCodeLabel = new Label
                {
                    FontFamily = fontFamily,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = itemColor
                };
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
                // Spanning columns 1 to 3 gives long names the whole width beside the SKU code,
                // wrapped to at most two lines.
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
                // Each caption sits in row 1 and its bound value sits directly below it in row 2
                // of the same column.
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
                eanCodeLabel.SetBinding(Label.TextProperty, "EanCode");
                Grid.SetRow(eanCodeLabel, 1);
                Grid.SetColumn(eanCodeLabel, 0);
                // The EAN sits under the SKU code in row 1 and may run across columns 0 to 2.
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
                // Image has no Clicked event, so a single-tap recognizer gives the delete icon its
                // tap handling.
                var deleteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                deleteTap.Tapped += DeleteBtn_Clicked;
                deleteBtn.GestureRecognizers.Add(deleteTap);
                Grid.SetRow(deleteBtn, 0);
                Grid.SetColumn(deleteBtn, 3);
                // Spanning rows 0 to 2 lets the centered icon sit vertically in the middle of the
                // card's text.
                Grid.SetRowSpan(deleteBtn, 3);
                grid.Children.Add(deleteBtn);

                var frame = new Controls.CustomShadowFrame
                {
                    Margin = new Thickness(0, 5, 0, 5),
                    Padding = new Thickness(2),
                    CornerRadius = 4,
                    HasShadow = true,
                    HeightRequest = 95,
                    Content = grid
                };
                // Dynamic resources keep the frame's colors tied to the "Gray-White" key, so they
                // update if that resource is replaced at runtime.
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
                frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

                var cell = new Renderers.ExtendedViewCell();
                // Sets the background shown when the list row is selected.
                cell.SetValue(Renderers.ExtendedViewCell.SelectedBackgroundColorProperty, Color.LightGray);
                cell.View = frame;
                return cell;
            });
        }

        /// <summary>
        /// Looks the key up in the page's resources and, only when that misses, in the
        /// application's; returns null if it is absent or the value is not a string.
        /// </summary>
        private string GetFontFamily(string key)
        {
            object value;
            // The Application.Current check skips the fallback lookup when no application instance
            // exists, rather than dereferencing null.
            if (!Resources.TryGetValue(key, out value) && Application.Current != null)
            {
                Application.Current.Resources.TryGetValue(key, out value);
            }
            return value as string;
        }
        #endregion
    }
}
