/*
 * Builds the non-indent issuance page by hosting a TIGenericPage, and hand-builds a list row
 * template for its items. Each row is a cell holding a shadowed frame. Inside it, a grid shows
 * bound SKU, EAN and name labels, a minus/entry/plus quantity stepper and a delete image. User
 * actions on a row go to handlers on root. Root's resources are also searched first for fonts,
 * with the application resources as the fallback. Root must be set before LoadDataTemplate runs,
 * because wiring the handlers dereferences it.
 */
using TalriTra.ViewModels.Indent;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using TalriTra.Renderers;
using TalriTra.Models;
using TalriTra.Services;
using Syncfusion.DataSource;
using TalriTra.Converters;
using TalriTra.Controls;
using TalriTra.Interfaces;
using System.Resources;

namespace TalriTra.Views.TI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TIPage : ContentPage
    {
        public TIPage()
        {
            // The page shows a shared TIGenericPage in non-indent mode. The navigation shadow,
            // icon and title are set on this page, which hosts that inner view.
            var newView2 = new TIGenericPage(TIItem.NonIndentTI);
            NavigationPage.SetHasShadow(this, true);
            NavigationPage.SetTitleIcon(this, "TransferInvoice.png");
            // SetHeader builds the view shown in the navigation bar, so the page relies on this
            // title view rather than on its Title text.
            NavigationPage.SetTitleView(this, TopBarHeaderControl.SetHeader("Issuance-Non Indent"));
            this.Content  = newView2;
        }

        private sealed partial class cc
        {
            /// <summary>
            /// Every call builds a new, independent cell tree, so it can be used as a per-row
            /// factory. No controls or handlers are shared between rows, apart from the handler
            /// methods on root.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ExtendedViewCell();
                var nameScope = new NameScope();
                // Each cell gets its own name scope. The names "Decrease", "QTYtxt", "Increase"
                // and "DeleteBtn" are then unique within one row, even though every row registers
                // the same four.
                NameScope.SetNameScope(cell, nameScope);
                // ExtendedViewCell's SelectedBackgroundColorProperty sets the colour shown while
                // the row is selected, here light gray.
                cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Color.LightGray);

                var frame = new CustomShadowFrame
                {
                    Margin = new Thickness(0, 5, 0, 5),
                    Padding = new Thickness(2),
                    CornerRadius = 4f,
                    HasShadow = true,
                    HeightRequest = 80
                };
                // These are dynamic resources, so the frame's background and border follow later
                // changes to the "Gray-White" entry instead of copying its current value.
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
                frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

                // A default RowDefinition is Star-sized, so row 0 takes whatever row 1 leaves.
                // With a frame height of 80 and padding of 2 on each side, 76 remains: row 1 gets
                // 20 and row 0 gets 56. The three Star columns share the width equally, and column
                // 3 is fixed at 40 for the delete icon.
                var itemGrid = new Grid();
                itemGrid.RowDefinitions.Add(new RowDefinition());
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                var skuCodeLabel = CreateItemLabel("SkuCode");
                Grid.SetColumn(skuCodeLabel, 0);
                Grid.SetRow(skuCodeLabel, 0);
                itemGrid.Children.Add(skuCodeLabel);

                // The EAN code sits under the SKU code in the 20-high bottom row. The long name
                // spans both rows in column 1.
                var eanCodeLabel = CreateItemLabel("EanCode");
                Grid.SetColumn(eanCodeLabel, 0);
                Grid.SetRow(eanCodeLabel, 1);
                itemGrid.Children.Add(eanCodeLabel);

                var skuNameLabel = CreateItemLabel("SkuLongName");
                Grid.SetColumn(skuNameLabel, 1);
                Grid.SetRow(skuNameLabel, 0);
                Grid.SetRowSpan(skuNameLabel, 2);
                itemGrid.Children.Add(skuNameLabel);

                // The stepper fills column 2 across both rows. Its own three equal columns hold
                // minus, entry and plus, left to right.
                var qtyGrid = new Grid();
                Grid.SetColumn(qtyGrid, 2);
                Grid.SetRow(qtyGrid, 0);
                Grid.SetRowSpan(qtyGrid, 2);
                qtyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                qtyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                qtyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var decreaseButton = new Button
                {
                    Text = "-",
                    WidthRequest = 40,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    StyleId = "Decrease"
                };
                // A radius of 30 on a 40-by-40 button rounds its corners into a near-circle.
                decreaseButton.SetValue(Button.BorderRadiusProperty, 30);
                Grid.SetRow(decreaseButton, 0);
                Grid.SetColumn(decreaseButton, 0);
                decreaseButton.Clicked += root.btnDecrease_Click;
                ((INameScope)nameScope).RegisterName("Decrease", decreaseButton);
                qtyGrid.Children.Add(decreaseButton);

                var qtyEntry = new MyEntry { StyleId = "QTYtxt" };
                Grid.SetRow(qtyEntry, 0);
                Grid.SetColumn(qtyEntry, 1);
                // TwoWay writes typed text back to the row item's Qty, and the bound value fills
                // the entry. The TextChanged handler is attached before any binding context
                // exists. It therefore also runs when Qty first fills the entry, not only when the
                // user types.
                qtyEntry.SetBinding(Entry.TextProperty, new Binding("Qty", BindingMode.TwoWay));
                qtyEntry.TextChanged += root.QTYtxt_TextChanged;
                qtyEntry.Keyboard = Keyboard.Numeric;
                qtyEntry.FontSize = 8;
                qtyEntry.WidthRequest = 100;
                qtyEntry.FontAttributes = FontAttributes.Bold;
                qtyEntry.HorizontalOptions = LayoutOptions.Center;
                qtyEntry.VerticalOptions = LayoutOptions.Center;
                ((INameScope)nameScope).RegisterName("QTYtxt", qtyEntry);
                qtyGrid.Children.Add(qtyEntry);

                var increaseButton = new Button
                {
                    Text = "+",
                    WidthRequest = 40,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    StyleId = "Increase"
                };
                increaseButton.SetValue(Button.BorderRadiusProperty, 30);
                Grid.SetRow(increaseButton, 0);
                Grid.SetColumn(increaseButton, 2);
                increaseButton.Clicked += root.btnIncrease_Click;
                ((INameScope)nameScope).RegisterName("Increase", increaseButton);
                qtyGrid.Children.Add(increaseButton);

                itemGrid.Children.Add(qtyGrid);

                var deleteImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    StyleId = "DeleteBtn"
                };
                Grid.SetRow(deleteImage, 0);
                Grid.SetColumn(deleteImage, 3);
                Grid.SetRowSpan(deleteImage, 2);
                // OnPlatform picks the image path for the running platform. The Windows Phone path
                // points into an Assets folder.
                deleteImage.Source = new OnPlatform<ImageSource>
                {
                    iOS = "Delete.png",
                    Android = "Delete.png",
                    WinPhone = "Assets/Delete.png"
                };
                // An Image has no click event, so a single-tap gesture recognizer routes taps to
                // root's delete handler.
                var deleteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                deleteTap.Tapped += root.DeleteBtn_Clicked;
                deleteImage.GestureRecognizers.Add(deleteTap);
                ((INameScope)nameScope).RegisterName("DeleteBtn", deleteImage);
                itemGrid.Children.Add(deleteImage);

                frame.Content = itemGrid;
                cell.View = frame;
                return cell;
            }

            /// <summary>
            /// Gives the three text labels a shared font, colour, centring and idiom-based size.
            /// The binding path is resolved against each cell's binding context.
            /// </summary>
            private Label CreateItemLabel(string bindingPath)
            {
                var label = new Label
                {
                    FontFamily = FindStringResource("Montserrat-SemiBold"),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = ItemFontSize()
                };
                label.SetBinding(Label.TextProperty, new Binding(bindingPath));
                return label;
            }

            private string FindStringResource(string key)
            {
                // root's own resources win over the application's for the same key. A missing or
                // null root, or a missing root resource dictionary, falls through to the
                // application dictionary.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return (string)value;
                // This indexer throws if the key is absent. The cast throws if the stored value is
                // not a string.
                return (string)Application.Current.Resources[key];
            }

            /// <summary>
            /// A phone gets 12 and a tablet or desktop gets 18. Any other idiom returns 0, which is
            /// passed straight to the label's FontSize.
            /// </summary>
            private static double ItemFontSize()
            {
                switch (Device.Idiom)
                {
                    case TargetIdiom.Phone:
                        return 12;
                    case TargetIdiom.Tablet:
                    case TargetIdiom.Desktop:
                        return 18;
                    default:
                        return 0;
                }
            }
        }
    }
}
