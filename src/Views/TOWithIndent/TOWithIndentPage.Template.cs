/*
 * Builds in code the row template for the page's item list: a selectable cell holding a shadowed
 * frame, whose grid shows the bound SKU code, EAN code and long name, a minus/entry/plus quantity
 * editor and a delete image. LoadItemTemplate assembles the row and hooks each control to the
 * page's handlers. Labels come from CreateItemLabel, which resolves their font through
 * FindStaticResource. All bindings are plain paths, so every cell reads from whatever item becomes
 * its BindingContext.
 */
using Newtonsoft.Json;
using TalriTra.Controls;
using TalriTra.Helpers;
using TalriTra.Interfaces;
using TalriTra.Models;
using TalriTra.Renderers;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Indent;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;

namespace TalriTra.Views.TOWithIndent
{
    public partial class TOWithIndentPage : ContentPage
    {
        /// <summary>
        /// Each call returns a fresh cell. The grid has two rows by four columns: codes stack in
        /// column 0, while the name, quantity editor and delete image each span both rows in
        /// columns 1 to 3.
        /// </summary>
        private ExtendedViewCell LoadItemTemplate ()
        {
            var cell = new ExtendedViewCell ();
            // Light gray is the background shown while the row is selected.
            cell.SetValue (ExtendedViewCell.SelectedBackgroundColorProperty, Color.LightGray);

            var frame = new CustomShadowFrame
            {
                Margin = new Thickness (0, 5, 0, 5),
                Padding = new Thickness (2),
                CornerRadius = 4,
                HasShadow = true,
                HeightRequest = 80
            };
            // A dynamic resource makes the frame follow later changes to the "Gray-White" value
            // instead of copying it once.
            frame.SetDynamicResource (VisualElement.BackgroundColorProperty, "Gray-White");
            frame.SetDynamicResource (Frame.BorderColorProperty, "Gray-White");

            var itemGrid = new Grid ();
            itemGrid.RowDefinitions.Add (new RowDefinition ());
            // The second row is fixed at 20 units, so the EAN label gets a thin strip and the
            // first row takes the rest of the 80-unit frame height.
            itemGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (20) });
            itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            // Three equal star columns share the width left after the fixed 40-unit delete column.
            itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (40) });

            itemGrid.Children.Add (CreateItemLabel ("SKUCode"), 0, 0);
            itemGrid.Children.Add (CreateItemLabel ("EanCode"), 0, 1);

            var longNameLabel = CreateItemLabel ("SkuLongName");
            Grid.SetRowSpan (longNameLabel, 2);
            itemGrid.Children.Add (longNameLabel, 1, 0);

            var quantityGrid = new Grid ();
            quantityGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            quantityGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            quantityGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            Grid.SetRowSpan (quantityGrid, 2);

            var decreaseButton = new Button
            {
                Text = "-",
                WidthRequest = 40,
                HeightRequest = 40,
                BorderRadius = 30,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                StyleId = "Decrease"
            };
            decreaseButton.Clicked += btnDecrease_Click;
            quantityGrid.Children.Add (decreaseButton, 0, 0);

            var quantityEntry = new MyEntry
            {
                Keyboard = Keyboard.Numeric,
                MaxLength = 6,
                FontSize = 10,
                WidthRequest = 70,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                StyleId = "QTYtxt"
            };
            // The two-way binding writes typed text back to the item's Qty. The TextChanged
            // handler also runs when Qty changes from the item side.
            quantityEntry.SetBinding (Entry.TextProperty, "Qty", BindingMode.TwoWay);
            quantityEntry.TextChanged += QTYtxt_TextChanged;
            quantityGrid.Children.Add (quantityEntry, 1, 0);

            var increaseButton = new Button
            {
                Text = "+",
                WidthRequest = 40,
                HeightRequest = 40,
                BorderRadius = 30,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                StyleId = "Increase"
            };
            increaseButton.Clicked += btnIncrease_Click;
            quantityGrid.Children.Add (increaseButton, 2, 0);

            // Placed at row 0, but the row span set earlier lets the editor cover both rows.
            itemGrid.Children.Add (quantityGrid, 2, 0);

            // OnPlatform chooses the image path per platform. Windows Phone loads it from the
            // Assets folder.
            var deleteImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                StyleId = "DeleteBtn",
                Source = new OnPlatform<ImageSource>
                {
                    iOS = "Delete.png",
                    Android = "Delete.png",
                    WinPhone = "Assets/Delete.png"
                }
            };
            // Image has no click event, so a single-tap recognizer gives it button behavior.
            var deleteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            deleteTap.Tapped += DeleteBtn_Clicked;
            deleteImage.GestureRecognizers.Add (deleteTap);
            Grid.SetRowSpan (deleteImage, 2);
            itemGrid.Children.Add (deleteImage, 3, 0);

            frame.Content = itemGrid;
            cell.View = frame;
            return cell;
        }

        /// <summary>
        /// Returns a centered black label whose Text binds to the given path. Font size is 12 on
        /// phones and 18 on tablets and desktops. The (string) cast throws if the font resource is
        /// not a string.
        /// </summary>
        private Label CreateItemLabel (string bindingPath)
        {
            var label = new Label
            {
                FontFamily = (string)FindStaticResource ("Montserrat-SemiBold"),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                FontSize = new OnIdiom<double> { Phone = 12, Tablet = 18, Desktop = 18 }
            };
            label.SetBinding (Label.TextProperty, bindingPath);
            return label;
        }

        /// <summary>
        /// Checks the page's own resources first, then falls back to the application dictionary.
        /// Its indexer throws when the key is in neither.
        /// </summary>
        private object FindStaticResource (string key)
        {
            if (Resources != null && Resources.TryGetValue (key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
