/*
 * Builds the row template for a list of shelf labels entirely in code. Each row is a view cell
 * that wraps a shadowed frame around a three-row, seven-column grid. The grid shows an item's SKU
 * code, long name and EAN code, plus check boxes for its scanned, printed and stuck states. Every
 * value is bound to a ShelfLabelModel property, so each row reads from whatever binding context
 * the list gives it. Only the stick box can be edited, and its changes go to the page's
 * stickcheck_StateChanged handler.
 */
namespace TalriTra.Views.ShelfLabel
{
    using TalriTra.Controls;
    using TalriTra.Renderers;

    using Syncfusion.XForms.Buttons;

    using Xamarin.Forms;

    public partial class ShelfLabelPage : ContentPage
    {
        /// <summary>
        /// Each call creates a fresh set of controls and bindings, so no two rows share views; the
        /// only shared piece is the page's event handler.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var skuCodeLabel = new Label()
            {
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as string,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 12 : Device.Idiom == TargetIdiom.Tablet ? 15 : 18,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The binding path comes from nameof, so renaming the model property keeps the path in
            // step instead of silently breaking the binding.
            skuCodeLabel.SetBinding(Label.TextProperty, nameof(Models.ShelfLabel.ShelfLabelModel.SkuCode));
            Grid.SetColumn(skuCodeLabel, 0);
            Grid.SetRow(skuCodeLabel, 0);
            // Spanning two columns covers the fixed 30-unit column plus the first star column.
            Grid.SetColumnSpan(skuCodeLabel, 2);

            var skuLongNameLabel = new Label()
            {
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as string,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 10 : Device.Idiom == TargetIdiom.Tablet ? 15 : 18,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            skuLongNameLabel.SetBinding(Label.TextProperty, nameof(Models.ShelfLabel.ShelfLabelModel.SkuLongName));
            Grid.SetColumn(skuLongNameLabel, 2);
            Grid.SetRow(skuLongNameLabel, 0);
            Grid.SetColumnSpan(skuLongNameLabel, 2);
            // Spanning columns 2–3 and rows 0–1 lets a long name wrap onto a second line, and the
            // centered text alignment keeps the wrapped lines centered.
            Grid.SetRowSpan(skuLongNameLabel, 2);

            var eanCodeLabel = new Label()
            {
                FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as string,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 10 : Device.Idiom == TargetIdiom.Tablet ? 15 : 18,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            eanCodeLabel.SetBinding(Label.TextProperty, nameof(Models.ShelfLabel.ShelfLabelModel.EanCode));
            Grid.SetColumn(eanCodeLabel, 0);
            Grid.SetRow(eanCodeLabel, 1);
            Grid.SetColumnSpan(eanCodeLabel, 2);
            // Rows 1 and 2 are the two fixed 20-unit rows, so the EAN code sits under the SKU code
            // in the same two columns.
            Grid.SetRowSpan(eanCodeLabel, 2);

            var scannedCheckBox = new SfCheckBox()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsEnabled = false,
                CornerRadius = 5,
                StyleId = "scannedcheck"
            };
            scannedCheckBox.SetBinding(ToggleButton.IsCheckedProperty, nameof(Models.ShelfLabel.ShelfLabelModel.Scannedstatus));
            Grid.SetColumn(scannedCheckBox, 4);
            Grid.SetRow(scannedCheckBox, 0);
            Grid.SetRowSpan(scannedCheckBox, 2);

            var printCheckBox = new SfCheckBox()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsEnabled = false,
                CornerRadius = 5,
                StyleId = "printcheck"
            };
            printCheckBox.SetBinding(ToggleButton.IsCheckedProperty, nameof(Models.ShelfLabel.ShelfLabelModel.Printstatus));
            Grid.SetColumn(printCheckBox, 5);
            Grid.SetRow(printCheckBox, 0);
            Grid.SetRowSpan(printCheckBox, 2);

            var stickCheckBox = new SfCheckBox()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                CornerRadius = 5,
                StyleId = "stickcheck",
            };
            stickCheckBox.SetBinding(ToggleButton.IsCheckedProperty, nameof(Models.ShelfLabel.ShelfLabelModel.Stickstatus));
            // Whether the user may tick this box is decided per row by the model's
            // EnableStatusStick value rather than fixed here.
            stickCheckBox.SetBinding(VisualElement.IsEnabledProperty, nameof(Models.ShelfLabel.ShelfLabelModel.EnableStatusStick));
            // Each created cell subscribes the page's handler, so the page hears state changes
            // from every row.
            stickCheckBox.StateChanged += this.stickcheck_StateChanged;
            Grid.SetColumn(stickCheckBox, 6);
            Grid.SetRow(stickCheckBox, 0);
            Grid.SetRowSpan(stickCheckBox, 2);

            // Column 0 is 30 units wide and column 6 is 40, while columns 1–5 share the remaining
            // width equally; row 0 takes the height left after the two 20-unit rows.
            var grid = new Grid()
            {
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition { Height = new GridLength(20) },
                    new RowDefinition { Height = new GridLength(20) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(40) },
                },
            };
            // Positions come from the Grid attached values set above, so the add order only
            // decides which view draws on top where spans overlap.
            grid.Children.Add(skuCodeLabel);
            grid.Children.Add(skuLongNameLabel);
            grid.Children.Add(eanCodeLabel);
            grid.Children.Add(scannedCheckBox);
            grid.Children.Add(printCheckBox);
            grid.Children.Add(stickCheckBox);

            var frame = new CustomShadowFrame()
            {
                Margin = new Thickness(0, 5, 0, 5),
                Padding = new Thickness(2),
                CornerRadius = 4,
                HasShadow = true,
                HeightRequest = 70,
                Content = grid
            };
            // A dynamic resource is looked up by key and follows later changes to that resource;
            // using the same key for the border makes it match the background.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

            return new ExtendedViewCell()
            {
                SelectedBackgroundColor = Color.LightGray,
                View = frame
            };
        }
    }
}
