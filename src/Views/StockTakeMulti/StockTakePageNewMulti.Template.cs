/*
 * Builds the item template for the multi-stock-take list in code rather than XAML. Each cell is a
 * shadowed frame around a grid: the SKU code sits above the EAN on the left, the long name is in
 * the middle, then a minus/entry/plus quantity control, and a delete image on the right. The
 * quantity entry is bound two-way to Qty, so typed values are written back to the bound item. The
 * buttons, entry and delete gesture are wired to handlers on this page and registered by name in a
 * name scope created for each cell. The font family is looked up in the page's resources first and
 * then in the application's.
 */
using Newtonsoft.Json;
using TalriTra.ViewModels.Indent;
using TalriTra.Helpers;
using Rg.Plugins.Popup.Pages;
using TalriTra.Controls;
using TalriTra.Interfaces;
using TalriTra.Models;
using TalriTra.Models.StockTake;
using TalriTra.Renderers;
using TalriTra.ViewModels;
using TalriTra.Views.Login;


using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using System.Net.NetworkInformation;
using TalriTra.Views.StockTakeMulti;

namespace TalriTra.Views.StockTakeMulti
{
    public partial class StockTakePageNewMulti : ContentPage
    {
        /// <summary>
        /// The factory lambda runs once for every cell the list creates, so each cell gets fresh
        /// controls and a fresh name scope.
        /// </summary>
        private DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>                                  //datatemplate of listview
           {
               ExtendedViewCell viewCell = new ExtendedViewCell();
               // Each cell has its own scope, so the names "Decrease", "QTYtxt", "Increase" and
               // "DeleteBtn" can repeat across cells without clashing.
               INameScope nameScope = new NameScope();
               NameScope.SetNameScope(viewCell, nameScope);
               viewCell.SelectedBackgroundColor = Color.LightGray;

               // This is null when the key exists in neither dictionary, and the labels then use
               // the default font.
               string fontFamily = GetStaticResource("Montserrat-SemiBold");
               // OnIdiom converts implicitly to the value for the current device, for example 12
               // on a phone and 18 on a tablet.
               double fontSize = new OnIdiom<double> { Phone = 12, Tablet = 18, Desktop = 18 };

               CustomShadowFrame frame = new CustomShadowFrame
               {
                   Margin = new Thickness(0, 5, 0, 5),
                   Padding = new Thickness(2),
                   CornerRadius = 4,
                   HasShadow = true,
                   HeightRequest = 60
               };
               frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
               frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

               // The grid has two rows: a star row for the SKU code and a fixed 20-unit row for
               // the EAN. It has three equal star columns plus a fixed 40-unit column for the
               // delete icon.
               Grid grid = new Grid
               {
                   RowDefinitions =
                   {
                       new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                       new RowDefinition { Height = new GridLength(20) }

                   },
                   ColumnDefinitions =
                   {
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength(40) }
                   }
               };

               Label skuCodeLabel = new Label { FontFamily = fontFamily, HorizontalOptions = LayoutOptions.Center, TextColor = Color.Black, FontSize = fontSize, VerticalOptions = LayoutOptions.Center };
               skuCodeLabel.SetBinding(Label.TextProperty, nameof(MultiStockTakeModule.SkuCode));
               // Add(view, left, top) places the label in column 0, row 0.
               grid.Children.Add(skuCodeLabel, 0, 0);

               Label eanLabel = new Label { FontFamily = fontFamily, TextColor = Color.Black, HorizontalOptions = LayoutOptions.Center, FontSize = fontSize, VerticalOptions = LayoutOptions.Center };
               eanLabel.SetBinding(Label.TextProperty, nameof(MultiStockTakeModule.EanCode));
               // Column 0, row 1, so the EAN sits in the 20-unit row under the SKU code.
               grid.Children.Add(eanLabel, 0, 1);

               Label longNameLabel = new Label { FontFamily = fontFamily, TextColor = Color.Black, HorizontalOptions = LayoutOptions.Center, FontSize = fontSize, VerticalOptions = LayoutOptions.Center };
               longNameLabel.SetBinding(Label.TextProperty, nameof(MultiStockTakeModule.SkuLongName));
               // Add(view, left, right, top, bottom) places the label in column 1 only and spans
               // both rows.
               grid.Children.Add(longNameLabel, 1, 2, 0, 2);

               Grid qtyGrid = new Grid
               {
                   ColumnDefinitions =
                   {
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                   }
               };

               Button decreasebtn = new Button { Text = "-", WidthRequest = 40, HeightRequest = 40, BorderRadius = 30, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
               // Every cell attaches the same page handler, so the handler receives the clicked
               // button as sender.
               decreasebtn.Clicked += btnDecrease_Click;
               RegisterTemplateName(nameScope, "Decrease", decreasebtn);
               qtyGrid.Children.Add(decreasebtn, 0, 0);

               MyEntry qtyEntry = new MyEntry
               {
                   HorizontalOptions = LayoutOptions.Center,
                   VerticalOptions = LayoutOptions.Center,
                   WidthRequest = 70,
                   FontAttributes = FontAttributes.Bold,
                   Keyboard = Keyboard.Numeric,
                   MaxLength = 8,
                   FontSize = 10
               };
               // Two-way binding pushes the typed text into the item's Qty; the Unfocused handler
               // runs once the user leaves the field.
               qtyEntry.SetBinding(Entry.TextProperty, nameof(MultiStockTakeModule.Qty), BindingMode.TwoWay);
               qtyEntry.Unfocused += Qtytxt_Unfocused;
               RegisterTemplateName(nameScope, "QTYtxt", qtyEntry);
               qtyGrid.Children.Add(qtyEntry, 1, 0);

               Button increasebtn = new Button { Text = "+", WidthRequest = 40, HeightRequest = 40, BorderRadius = 30, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
               increasebtn.Clicked += btnIncrease_Click;
               RegisterTemplateName(nameScope, "Increase", increasebtn);
               qtyGrid.Children.Add(increasebtn, 2, 0);

               // The quantity controls fill column 2 across both rows.
               grid.Children.Add(qtyGrid, 2, 3, 0, 2);

               Image deleteImage = new Image
               {
                   Source = new OnPlatform<ImageSource>()
                   {
                       iOS = ImageSource.FromFile("Delete.png"),
                       Android = ImageSource.FromFile("Delete.png"),
                       WinPhone = ImageSource.FromFile("Assets/Delete.png")
                   },
                   HorizontalOptions = LayoutOptions.Center
                   ,VerticalOptions = LayoutOptions.Center
               };
               var deletegesture = new TapGestureRecognizer();
               deletegesture.Tapped += DeleteBtn_Clicked;
               // A single tap is enough to trigger DeleteBtn_Clicked.
               deletegesture.NumberOfTapsRequired = 1;
               deleteImage.GestureRecognizers.Add(deletegesture);
               RegisterTemplateName(nameScope, "DeleteBtn", deleteImage);
               // The delete image takes the fixed 40-unit column 3 across both rows.
               grid.Children.Add(deleteImage, 3, 4, 0, 2);

               frame.Content = grid;
               viewCell.View = frame;
               return viewCell;

           });

        }

        /// <summary>
        /// Adds the element to the cell's name scope and sets its StyleId to the same name only
        /// when no StyleId was set, so an existing id is kept. RegisterName rejects a name that is
        /// already registered in the scope, which is why each cell needs its own scope.
        /// </summary>
        private static void RegisterTemplateName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private string GetStaticResource(string key)
        {
            object value = null;
            // The page's dictionary is tried first. Application resources are queried only when
            // the page has no resources or lacks the key, and only when an application exists.
            if ((Resources == null || !Resources.TryGetValue(key, out value)) && Application.Current != null)
            {
                Application.Current.Resources.TryGetValue(key, out value);
            }
            // An OnPlatform<string> resource converts implicitly to the string for the running
            // platform.
            if (value is OnPlatform<string> platformValue)
            {
                return platformValue;
            }
            // Any other non-string value, or a missing key, yields null.
            return value as string;
        }
    }
}
