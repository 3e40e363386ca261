/*
 * Builds the row template for a list of stock-take items, where each item's SKU code, EAN code and
 * long name are shown in a shadowed card. Each card also has a quantity entry flanked by minus and
 * plus buttons, and a delete image. The template's factory creates a fresh set of controls for
 * every cell it is asked to build. It wires them to the page's own handlers for decrement,
 * increment, text edits and delete. The four interactive controls are also registered by name in a
 * name scope that belongs to that one cell.
 */
using TalriTra.Helpers;
using TalriTra.ViewModels;
using TalriTra.Views.Login;
using TalriTra.Views.StockTake;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalriTra.Controls;
using TalriTra.Renderers;
namespace TalriTra.Views.StockTakeNew
{
    public partial class StockTakePageNew : ContentPage
    {
         /// <summary>
         /// The returned DataTemplate holds only a factory lambda. Xamarin.Forms calls it whenever
         /// it needs a new cell, so every row gets its own controls, bindings and event
         /// subscriptions rather than sharing one set.
         /// </summary>
         DataTemplate LoadDataTemplate()
        {  
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                var frame = new CustomShadowFrame();
                var viewCell = new ExtendedViewCell();
                    
                var QTYtxt = new Interfaces.MyEntry {  StyleId="QTYtxt" };
                var increase = new Button {StyleId="Increase"};
                  var Decrease = new Button { StyleId="Decrease" };
                var deleteBtn = new Image { StyleId = "DeleteBtn" };

                // The same four names repeat in every row, so each cell gets its own NameScope
                // attached to its ExtendedViewCell. A single shared scope would see duplicate
                // registrations, and a name lookup would not be tied to one row.
                Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(viewCell, nameScope);
                nameScope.RegisterName("Decrease", Decrease);
                nameScope.RegisterName("QTYtxt", QTYtxt);
                nameScope.RegisterName("Increase", increase);
                nameScope.RegisterName("DeleteBtn", deleteBtn);

                var lblSKUCode = new Label
                {
                    FontFamily = (string)Application.Current.Resources["Montserrat-SemiBold"],
                   
                    FontSize = new OnIdiom<double> { Phone = 12, Tablet = 18, Desktop = 18 },
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center

                };
                // Binding paths resolve against whatever item the list assigns to the cell. The
                // SKU code and EAN code stack in column 0 (rows 0 and 1), and the long name spans
                // both rows of column 1.
                lblSKUCode.SetBinding(Label.TextProperty, "SkuCode");
                Grid.SetColumn(lblSKUCode, 0);
                Grid.SetRow(lblSKUCode, 0);
                var lblEanCode = new Label
                {
                    FontFamily = (string)Application.Current.Resources["Montserrat-SemiBold"],
                    FontSize = new OnIdiom<double> { Phone = 12, Tablet = 18, Desktop = 18 },
                    

                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center

                };
                lblEanCode.SetBinding(Label.TextProperty, "EanCode");
                Grid.SetColumn(lblEanCode, 0);
                Grid.SetRow(lblEanCode, 1);
                var lblSKUName = new Label
                {
                    FontFamily = (string)Application.Current.Resources["Montserrat-SemiBold"],
                    FontSize = new OnIdiom<double> { Phone = 12, Tablet = 18, Desktop = 18 },
                   
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center

                };
                lblSKUName.SetBinding(Label.TextProperty, "SkuLongName");
                Grid.SetColumn(lblSKUName, 1);
                Grid.SetRow(lblSKUName, 0);
                Grid.SetRowSpan(lblSKUName, 2);
                
                
                // Sets the highlight colour used when the row is selected.
                viewCell.SelectedBackgroundColor = Color.LightGray;
            
              
                 frame.CornerRadius = 4;
                frame.HasShadow = true;
                frame.HeightRequest = 80;
               
                // A dynamic resource rather than a fixed colour, so the card background and border
                // follow the "Gray-White" resource if it is replaced at runtime.
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
                frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");
                frame.Margin = new Thickness(0,5,0,5);
                  frame.Padding = 2;
                // Row 1 is a fixed 20 high. With the frame's 80 height and 2 padding, content gets
                // 76, so row 0 takes 56. In columns, the fixed 40 goes to the delete image and the
                // rest splits three ways: a 340-wide card leaves 336 - 40 = 296, about 98.7 per
                // star column.
                var grid1 = new Grid
                {
                    RowDefinitions =
                      {
                        new RowDefinition { Height =GridLength.Star},
                        new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("20")}
                      },
                    ColumnDefinitions =
                    {
                       
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40") }
                    }
                };
               
                grid1.Children.Add(lblSKUCode);
                grid1.Children.Add(lblEanCode);
                grid1.Children.Add(lblSKUName);
                
                // Decrease goes into column 0 of grid3, the nested quantity grid, not of grid1.
                // grid3 has no row definitions, so row 0 is its only row.
                Decrease.Text = "-";
                Decrease.WidthRequest = 40;
                Decrease.HeightRequest = 40;
                Decrease.BorderRadius = 30; 
                Decrease.HorizontalOptions =LayoutOptions.Center;
                Decrease.VerticalOptions= LayoutOptions.Center;
                Decrease.Clicked += btnDecrease_Click;
                Grid.SetRow(Decrease, 0);
                Grid.SetColumn(Decrease, 0);
              
                Grid.SetRow(QTYtxt, 0);
                Grid.SetColumn(QTYtxt, 1);
                // The two-way binding writes typed text back to the item's Qty, so the entry and
                // the increment and decrement handlers all act on the same bound value. The
                // numeric keyboard and MaxLength of 8 shape what can be typed.
                QTYtxt.SetBinding(Entry.TextProperty, new Binding("Qty") { Mode= BindingMode.TwoWay });
                QTYtxt.TextChanged += QTYtxt_TextChanged;
                QTYtxt.Keyboard = Keyboard.Numeric;
                QTYtxt.MaxLength = 8;
                QTYtxt.FontSize = 10;
                QTYtxt.WidthRequest = 70;
                QTYtxt.FontAttributes=FontAttributes.Bold;
                QTYtxt.HorizontalOptions = LayoutOptions.Center;
                QTYtxt.VerticalOptions = LayoutOptions.Center;
                
             



                // Three equal columns hold minus, entry and plus. The whole grid sits in column 2
                // of grid1 and spans both rows, so the controls centre across the full card
                // height.
                var grid3 = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                      
                       

                    }
                };
                Grid.SetColumn(grid3, 2);
                Grid.SetRow(grid3, 0);
                Grid.SetRowSpan(grid3, 2);
                increase.Text = "+";
                increase.WidthRequest = 40;
                increase.HeightRequest = 40;
                increase.BorderRadius = 30; 
                Grid.SetRow(increase, 0);
                Grid.SetColumn(increase, 2);
                increase.HorizontalOptions = LayoutOptions.Center;
                increase.VerticalOptions = LayoutOptions.Center;
                increase.Clicked += btnIncrease_Click;
                // Adding order does not set position here. Each child's row and column come from
                // the attached Grid properties set above.
                grid3.Children.Add(Decrease);
               
                grid3.Children.Add(QTYtxt);
               grid3.Children.Add(increase);
                grid1.Children.Add(grid3);





                // The delete image spans both rows of the fixed 40-wide column 3.
                Grid.SetRow(deleteBtn, 0);
                Grid.SetColumn(deleteBtn, 3);
                Grid.SetRowSpan(deleteBtn, 2);
                deleteBtn.HorizontalOptions = LayoutOptions.Center;
                deleteBtn.VerticalOptions = LayoutOptions.Center;
                // OnPlatform picks the image source by platform. iOS and Android load "Delete.png"
                // by name, while WinPhone uses the "Assets/" path.
                deleteBtn.Source = new OnPlatform<ImageSource> { iOS = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("Delete.png"), Android = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("Delete.png"), WinPhone = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("Assets/Delete.png") };
                // An Image has no Clicked event, so a single-tap gesture recognizer routes taps to
                // DeleteBtn_Clicked.
                var tapGestureRecognizer = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1
                };
                tapGestureRecognizer.Tapped += DeleteBtn_Clicked;
                deleteBtn.GestureRecognizers.Add(tapGestureRecognizer);
                grid1.Children.Add(deleteBtn);



              
            
               
                // The frame wraps grid1 and becomes the cell's view. The returned ExtendedViewCell
                // is the template root that the list displays for each item.
                frame.Content = grid1;
                viewCell.View = frame;
                return viewCell;
            });

        }
    }
}
