/*
 * Builds, in code, the list cell for the PO scan page. Each cell is a shadowed frame around a
 * four-column grid whose labels bind to an item's SKU code, long name, EAN code, PO quantity,
 * received quantity and cost price, with tappable view and delete images. CreateScanItemCell does
 * the assembly through small static helpers that create and position labels and images.
 * GetFontResource looks up the font family in the page's resources first and then in the
 * application's.
 */
using TalriTra.Controls;
using TalriTra.Models;
using TalriTra.Renderers;
using Syncfusion.XForms.ComboBox;
using Syncfusion.DataSource.Extensions;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POScan
{
    public partial class POScanPage : ContentPage
    {
        public POScanPage()
		{
			InitializeComponent();
        }

        private ExtendedViewCell CreateScanItemCell()
        {
            // If the key is in neither resource dictionary this is null, and the labels keep the
            // platform's default font.
            string semiBoldFont = GetFontResource("Montserrat-SemiBold");
            // One colour is shared by the SKU code and SKU name labels so both heading lines
            // match.
            Color itemColor = Color.FromHex("#354F3C");

            var cell = new ExtendedViewCell();
            cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Color.LightGray);

            var frame = new CustomShadowFrame
            {
                Margin = new Thickness(0, 5, 0, 5),
                Padding = new Thickness(2),
                CornerRadius = 4,
                HasShadow = true,
                HeightRequest = 105
            };
            // A dynamic resource lets the frame follow later changes to the "Gray-White" resource;
            // the border uses the same key so it blends into the background.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The first three columns split the remaining width equally, and the fixed 40-unit
            // fourth column holds the view and delete images.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            // Every label is created at its grid row and column before it is added, because
            // Grid.SetRow and Grid.SetColumn are attached properties read when the grid lays out
            // its children.
            Label skuCodeLabel = CreateLabel(0, 0, semiBoldFont, 15);
            skuCodeLabel.SetBinding(Label.TextProperty, "skucode");
            skuCodeLabel.FontAttributes = FontAttributes.Bold;
            skuCodeLabel.TextColor = itemColor;
            grid.Children.Add(skuCodeLabel);

            Label skuNameLabel = CreateLabel(0, 1, semiBoldFont, 15);
            skuNameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            Grid.SetColumnSpan(skuNameLabel, 2);
            skuNameLabel.SetBinding(Label.TextProperty, "skuLongName");
            skuNameLabel.FontAttributes = FontAttributes.Bold;
            skuNameLabel.TextColor = itemColor;
            grid.Children.Add(skuNameLabel);

            Image viewButton = CreateActionImage("vieweye.png", ViewBtn_Clicked);
            Grid.SetRow(viewButton, 0);
            Grid.SetColumn(viewButton, 3);
            viewButton.HeightRequest = 50;
            viewButton.WidthRequest = 50;
            viewButton.HorizontalOptions = LayoutOptions.Center;
            viewButton.VerticalOptions = LayoutOptions.Start;
            grid.Children.Add(viewButton);

            // Headers sit in row 1 and their bound values in row 2 of the same column, for example
            // "PO Qty" at (1,0) above printQty at (2,0). The binding paths are resolved against
            // each list item's properties and must match their exact casing.
            grid.Children.Add(CreateHeaderLabel("PO Qty", 1, 0, semiBoldFont));
            grid.Children.Add(CreateValueLabel("printQty", 2, 0, semiBoldFont));
            grid.Children.Add(CreateHeaderLabel("Rec Qty", 1, 1, semiBoldFont));
            grid.Children.Add(CreateValueLabel("RecQty", 2, 1, semiBoldFont));
            grid.Children.Add(CreateHeaderLabel("Cost Price ", 1, 2, semiBoldFont));
            grid.Children.Add(CreateValueLabel("CostPrice", 2, 2, semiBoldFont));

            Label eanCodeLabel = CreateLabel(0, 0, semiBoldFont, 13);
            // The EAN label shares row 0 with the SKU code; the 25-unit top margin pushes its text
            // below the SKU labels, and the Auto row grows to fit it.
            eanCodeLabel.Margin = new Thickness(0, 25, 0, 0);
            Grid.SetColumnSpan(eanCodeLabel, 3);
            eanCodeLabel.SetBinding(Label.TextProperty, "EanCode");
            eanCodeLabel.VerticalOptions = LayoutOptions.Center;
            eanCodeLabel.HorizontalOptions = LayoutOptions.Start;
            grid.Children.Add(eanCodeLabel);

            Image deleteButton = CreateActionImage("Delete.png", DeleteBtn_Clicked);
            Grid.SetRow(deleteButton, 1);
            Grid.SetColumn(deleteButton, 3);
            // Spanning rows 1 to 3 with centre alignment places the delete image halfway down the
            // lower part of the cell.
            Grid.SetRowSpan(deleteButton, 3);
            deleteButton.HorizontalOptions = LayoutOptions.Center;
            deleteButton.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(deleteButton);

            frame.Content = grid;
            cell.View = frame;
            return cell;
        }

        private string GetFontResource(string key)
        {
            object value;
            // The application dictionary is checked only when the page's own resources lack the
            // key and an application exists.
            if (!Resources.TryGetValue(key, out value) && Application.Current != null)
                Application.Current.Resources.TryGetValue(key, out value);

            // A resource declared per platform is converted implicitly to the string for the
            // running platform.
            if (value is OnPlatform<string> platformValue)
                return platformValue;
            // Any other type gives null, as does a missing key.
            return value as string;
        }

        private static Label CreateLabel(int row, int column, string fontFamily, double fontSize)
        {
            var label = new Label
            {
                FontFamily = fontFamily,
                FontSize = fontSize
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        private static Label CreateHeaderLabel(string text, int row, int column, string fontFamily)
        {
            Label label = CreateLabel(row, column, fontFamily, 15);
            label.Text = text;
            label.VerticalOptions = LayoutOptions.Center;
            label.FontAttributes = FontAttributes.Bold;
            label.TextColor = Color.Black;
            label.HorizontalOptions = LayoutOptions.Center;
            return label;
        }

        private static Label CreateValueLabel(string path, int row, int column, string fontFamily)
        {
            Label label = CreateLabel(row, column, fontFamily, 15);
            label.SetBinding(Label.TextProperty, path);
            label.VerticalOptions = LayoutOptions.Center;
            label.HorizontalOptions = LayoutOptions.Center;
            return label;
        }

        private static Image CreateActionImage(string fileName, EventHandler tapped)
        {
            var image = new Image { Source = GetPlatformImage(fileName) };
            // One tap is enough to raise the given handler.
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += tapped;
            image.GestureRecognizers.Add(tap);
            return image;
        }

        private static ImageSource GetPlatformImage(string fileName)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    return ImageSource.FromFile(fileName);
                // Only this platform name gets the "Assets/" prefix, so "Delete.png" becomes
                // "Assets/Delete.png".
                case "WinPhone":
                    return ImageSource.FromFile("Assets/" + fileName);
                default:
                    // On any other platform the image has no source and shows nothing, but its tap
                    // recognizer is still attached.
                    return null;
            }
        }
    }
}
