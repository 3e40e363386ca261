/*
 * Builds the list cell in code: a gray-highlighted ExtendedViewCell holding a rounded shadow frame
 * whose four-column grid shows the SKU code over the EAN code, the long name, a minus/entry/plus
 * quantity strip bound two-way to Qty, and a delete image. The nested class x turns a
 * LoadDataTemplate call into the page's LoadItemTemplate through its root field, so each call
 * yields a fresh cell. Every cell has its own name scope and wires its controls to shared page
 * handlers. Label fonts come from the page's resources, else from the application's.
 */
using TalriTra.Controls;
using TalriTra.Interfaces;
using TalriTra.Renderers;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;

namespace TalriTra.Views.TO
{
    // The named elements and the list-cell template of the page that TOPage.Layout.cs builds in code.
    public partial class TOPage
    {
        private Image ItemCount;
        private CustomEntry Scantxt;
        private Image Key;
        private Image scanImage;
        private Image Location;
        private SfBusyIndicator busyindicatorLogin;
        private ListView list;

        /// <summary>
        /// Loads the list's cell: InitializeComponent hands it the page as root.
        /// </summary>
        private sealed class x
        {
            internal object[] parentValues;
            internal TOPage root;

            /// <summary>
            /// Needs root set first, since a null root throws NullReferenceException here; every
            /// call builds a new cell, as LoadItemTemplate creates all its elements afresh.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.LoadItemTemplate();
            }
        }

        #region Item template
        /// <summary>
        /// Builds the cart item cell with the quantity buttons and the delete icon
        /// </summary>
        /// <returns></returns>
        private object LoadItemTemplate()
        {
            var cell = new ExtendedViewCell();
            // Each cell gets its own name scope so the four names registered at the end can repeat
            // in every cell; registering one name twice in a single scope throws.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
            cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Color.LightGray);

            var frame = new CustomShadowFrame
            {
                Margin = new Thickness(0, 5, 0, 5),
                Padding = new Thickness(2),
                CornerRadius = 4,
                HasShadow = true,
                HeightRequest = 80
            };
            // A dynamic resource, so the frame follows the "Gray-White" entry if it is replaced
            // later; while no such key is found, both colors keep their defaults.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

            var itemGrid = new Grid();
            // Row 0 keeps the default star height and takes what the 20-unit second row leaves of
            // the frame's 80 height; columns 0 to 2 split the width left after the fixed 40-unit
            // column and the grid's spacing into equal thirds.
            itemGrid.RowDefinitions.Add(new RowDefinition());
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = 20 });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });

            // CreateItemLabel takes column before row: the SKU code sits in column 0 row 0, with
            // the EAN code under it in row 1, and the long name fills column 1 across both rows.
            itemGrid.Children.Add(CreateItemLabel("SkuCode", 0, 0));
            itemGrid.Children.Add(CreateItemLabel("EanCode", 0, 1));
            var nameLabel = CreateItemLabel("SkuLongName", 1, 0);
            Grid.SetRowSpan(nameLabel, 2);
            itemGrid.Children.Add(nameLabel);

            var quantityGrid = new Grid();
            Grid.SetColumn(quantityGrid, 2);
            Grid.SetRow(quantityGrid, 0);
            // The quantity strip fills column 2 over both rows and splits it into three equal
            // parts for minus, entry and plus.
            Grid.SetRowSpan(quantityGrid, 2);
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var decreaseButton = new Button
            {
                StyleId = "Decrease",
                Text = "-",
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            decreaseButton.SetValue(Button.BorderRadiusProperty, 30);
            Grid.SetRow(decreaseButton, 0);
            Grid.SetColumn(decreaseButton, 0);
            // Every cell attaches the same page method; the sender, whose BindingContext is that
            // cell's item, is what tells the rows apart.
            decreaseButton.Clicked += btnDecrease_Click;
            quantityGrid.Children.Add(decreaseButton);

            // MaxLength 6 limits the text to six characters, so 999999 is the largest whole
            // quantity that can be typed.
            var quantityEntry = new MyEntry
            {
                StyleId = "QTYtxt",
                MaxLength = 6,
                Keyboard = Keyboard.Numeric,
                FontSize = 10,
                WidthRequest = 70,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = true
            };
            Grid.SetRow(quantityEntry, 0);
            Grid.SetColumn(quantityEntry, 1);
            // Two-way: text typed here is written back to the item's Qty, and a Qty change that
            // the item reports shows up here.
            quantityEntry.SetBinding(Entry.TextProperty, "Qty", BindingMode.TwoWay);
            // TextChanged fires for binding updates too, including the first value arriving when
            // the cell receives its item, not only for typing.
            quantityEntry.TextChanged += QTYtxt_TextChanged;
            quantityGrid.Children.Add(quantityEntry);

            var increaseButton = new Button
            {
                StyleId = "Increase",
                Text = "+",
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            increaseButton.SetValue(Button.BorderRadiusProperty, 30);
            Grid.SetRow(increaseButton, 0);
            Grid.SetColumn(increaseButton, 2);
            increaseButton.Clicked += btnIncrease_Click;
            quantityGrid.Children.Add(increaseButton);

            itemGrid.Children.Add(quantityGrid);

            var deleteImage = new Image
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
            Grid.SetRow(deleteImage, 0);
            Grid.SetColumn(deleteImage, 3);
            Grid.SetRowSpan(deleteImage, 2);
            var deleteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            deleteTap.Tapped += DeleteBtn_Clicked;
            // The icon is an Image, so a one-tap gesture recognizer stands in for a click and
            // calls one shared page handler.
            deleteImage.GestureRecognizers.Add(deleteTap);
            itemGrid.Children.Add(deleteImage);

            nameScope.RegisterName("Decrease", decreaseButton);
            nameScope.RegisterName("QTYtxt", quantityEntry);
            nameScope.RegisterName("Increase", increaseButton);
            nameScope.RegisterName("DeleteBtn", deleteImage);

            frame.Content = itemGrid;
            cell.View = frame;
            return cell;
        }

        /// <summary>
        /// Creates a centered item label bound to the given path
        /// </summary>
        /// <param name="bindingPath"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private Label CreateItemLabel(string bindingPath, int column, int row)
        {
            var label = new Label
            {
                FontFamily = GetSemiBoldFont(),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                FontSize = new OnIdiom<double> { Phone = 12, Tablet = 18, Desktop = 18 }
            };
            // The path is resolved against the cell's BindingContext; a missing property leaves
            // the label empty instead of throwing.
            label.SetBinding(Label.TextProperty, bindingPath);
            Grid.SetColumn(label, column);
            Grid.SetRow(label, row);
            return label;
        }

        /// <summary>
        /// Page resources come first and the application's second, because TryGetValue looks only
        /// in that dictionary and its merged ones, not in parent elements; a missing key or a
        /// non-string value gives null, and the label then uses the platform's default font.
        /// </summary>
        private string GetSemiBoldFont()
        {
            object font;
            if (Resources != null && Resources.TryGetValue("Montserrat-SemiBold", out font))
                return font as string;
            if (Application.Current != null && Application.Current.Resources.TryGetValue("Montserrat-SemiBold", out font))
                return font as string;
            return null;
        }
        #endregion
    }
}
