/*
 * Builds and drives a cart list. Each row is a cell built in code, bound to a TOModel, with minus
 * and plus buttons, a numeric quantity entry and a delete icon. The buttons and the entry save the
 * new quantity through TODL.UpdateCartItemQuantity and then reset listView.ItemsSource from
 * TODL.GetCartItems. The entry and delete paths also rewrite the total-quantity and cost labels
 * and entries in the list's DataSource.DisplayItems. The page and its TOViewModel share that
 * DataSource, and a row's position in DisplayItems is used as its index into the view model's
 * _groupedItems.
 */
using TalriTra.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalriTra.Models;
using TalriTra.DL;
using TalriTra.ViewModels.To;
using Syncfusion.DataSource;
using TalriTra.Helpers;
using TalriTra.Controls;
using TalriTra.Renderers;

namespace TalriTra.Views.TO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOPage : ContentPage
    {
        #region Initialization
        public TOPage()
        {
            try
            {
                InitializeComponent();

                // The template is set before the view model is built, so every row the view model
                // adds gets the cart cell from LoadItemTemplate.
                listView.ItemTemplate = new DataTemplate(LoadItemTemplate);
                listView.IsBusy = true;
                // The view model gets the list's own DataSource, so its _groupedItems and the
                // page's DisplayItems lookups refer to the same data. IsBusy is on only while the
                // view model is being constructed.
                this.BindingContext = new TOViewModel(Navigation, this.listView.DataSource);
                listView.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any failure here, including one from InitializeComponent, is logged and the page
                // is still created, possibly with no binding context.
                App.ExceptionLogged(ex);
            }
        }

        #endregion

        #region Item template
        /// <summary>
        /// Builds the cart item cell with the quantity buttons and the delete icon
        /// </summary>
        /// <returns></returns>
        private object LoadItemTemplate()
        {
            var cell = new ExtendedViewCell();
            // Each cell gets its own name scope so that every row can register the same four names
            // without clashing. The handlers later use FindByName to find a row's controls.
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
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

            // Layout is four columns and two rows. Three star columns hold the codes, the name and
            // the quantity controls, and a fixed 40-unit column holds the delete icon. The second
            // row is 20 units high.
            var itemGrid = new Grid();
            itemGrid.RowDefinitions.Add(new RowDefinition());
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = 20 });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });

            // Arguments are column then row, so the SKU code sits at column 0 row 0 and the EAN
            // code below it at column 0 row 1. The long name fills column 1 across both rows.
            itemGrid.Children.Add(CreateItemLabel("SkuCode", 0, 0));
            itemGrid.Children.Add(CreateItemLabel("EanCode", 0, 1));
            var nameLabel = CreateItemLabel("SkuLongName", 1, 0);
            Grid.SetRowSpan(nameLabel, 2);
            itemGrid.Children.Add(nameLabel);

            // The quantity controls have their own three-column grid in column 2. The handlers use
            // this grid as the Parent of a button when they look up the entry.
            var quantityGrid = new Grid();
            Grid.SetColumn(quantityGrid, 2);
            Grid.SetRow(quantityGrid, 0);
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
            decreaseButton.Clicked += btnDecrease_Click;
            quantityGrid.Children.Add(decreaseButton);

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
            // The binding is two-way, so typing in the entry writes back to the row's Qty, and Qty
            // changes that raise property notifications refresh the text.
            quantityEntry.SetBinding(Entry.TextProperty, "Qty", BindingMode.TwoWay);
            // This fires for programmatic changes too: when a button handler assigns new text,
            // QTYtxt_TextChanged runs as well.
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
            // The delete icon is an Image, so a single-tap gesture stands in for a click.
            // DeleteBtn_Clicked therefore receives the Image as sender.
            var deleteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            deleteTap.Tapped += DeleteBtn_Clicked;
            deleteImage.GestureRecognizers.Add(deleteTap);
            itemGrid.Children.Add(deleteImage);

            // The names are registered on the cell's scope. FindByName("QTYtxt") called on the
            // quantity grid resolves through that scope.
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
            // Font size depends on the device: 12 on phones and 18 on tablets and desktops.
            var label = new Label
            {
                FontFamily = GetSemiBoldFont(),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                FontSize = new OnIdiom<double> { Phone = 12, Tablet = 18, Desktop = 18 }
            };
            // The path is resolved against the row's TOModel, for example "SkuCode" or "EanCode".
            label.SetBinding(Label.TextProperty, bindingPath);
            Grid.SetColumn(label, column);
            Grid.SetRow(label, row);
            return label;
        }

        /// <summary>
        /// Page resources are checked before application resources. If neither has the key, or the
        /// value is not a string, the result is null and the label keeps its default font.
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

        /// <summary>
        /// when decrease button click
        /// load list based on quentity
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnDecrease_Click(object sender, EventArgs e)
        {
            try
            {
                // The row's TOModel comes from the button's BindingContext, which is inherited
                // from the cell.
                var btndec = (sender as Button);
                var decrease = (btndec.BindingContext as TOModel).Qty;
                // Quantity does not go below 1 through this button: 3 becomes 2, and 1 stays 1.
                if (decrease == 1)
                    (btndec.BindingContext as TOModel).Qty = 1;
                else
                    (btndec.BindingContext as TOModel).Qty--;
                // The entry sits in the same quantity grid as the button, and the lookup goes
                // through the cell's name scope.
                var txtQTY = ((sender as Button).Parent as Grid).FindByName("QTYtxt") as MyEntry;
                txtQTY.Text = (btndec.BindingContext as TOModel).Qty.ToString();
                if (string.IsNullOrEmpty(txtQTY.Text)) { txtQTY.Text = "1"; };
                var strSID = (btndec.BindingContext as TOModel).SID;
                // The text just written is parsed back to get the stored value, so for Qty 2 the
                // cart item with this SID is saved as 2. The list is rebuilt only after the save
                // completes.
                await TODL.UpdateCartItemQuantity(strSID, Convert.ToInt32(txtQTY.Text));
                listView.ItemsSource = TODL.GetCartItems();
            }
            catch (Exception ex)
            {
                App.ExceptionLogged(ex);
            }
        }

        /// <summary>
        /// when increase button click
        /// load list based on quentity
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnIncrease_Click(object sender, EventArgs e)
        {
            try
            {
                var btnIncrease = (sender as Button);
                var index = (btnIncrease.BindingContext as TOModel).Qty;
                // Both branches add one, so 0 becomes 1 and 4 becomes 5.
                if (index == 0)
                    (btnIncrease.BindingContext as TOModel).Qty = index + 1;
                else
                    (btnIncrease.BindingContext as TOModel).Qty++;
                // The increase path mirrors the decrease path: update the entry, save by SID, then
                // reload the list from TODL.
                var txtQTY = ((sender as Button).Parent as Grid).FindByName("QTYtxt") as MyEntry;
                txtQTY.Text = (btnIncrease.BindingContext as TOModel).Qty.ToString();
                if (string.IsNullOrEmpty(txtQTY.Text)) { txtQTY.Text = "1"; };
                var strSID = (btnIncrease.BindingContext as TOModel).SID;
                await TODL.UpdateCartItemQuantity(strSID, Convert.ToInt32(txtQTY.Text));
                listView.ItemsSource = TODL.GetCartItems();
            }
            catch (Exception ex)
            {
                App.ExceptionLogged(ex);
            }
        }

        /// <summary>
        /// when quentity text change
        /// update the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void QTYtxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Only a MyEntry whose BindingContext is a TOModel is handled. Events that fire
                // while a cell is recycled and has no context simply return.
                MyEntry entry = ((MyEntry)sender as MyEntry);
                if (entry == null) return;
                else
                {                    
                    if (entry.BindingContext == null) return;
                    else
                    {
                        if(entry.BindingContext is TOModel)
                        {
                            var strSID = (entry.BindingContext as TOModel).SID;

                            var qty = entry.Text;
                            if (string.IsNullOrEmpty(entry.Text)) qty = "0"; else qty = entry.Text;
                            // Empty or "0" text shows an alert built from App.lstCaption entries
                            // and stops, so no quantity is saved and the totals stay as they were.
                            if (qty == null || qty == "0") { await this.DisplayAlert(App.lstCaption[301], App.lstCaption[421], App.lstCaption[241]); return; };
                            // This sets the model's Qty and refreshes the labels. Non-numeric text
                            // such as "1a" makes Convert.ToInt32 throw inside it, which is logged,
                            // and null comes back, so nothing is saved.
                            var item = text_changed_functionality(strSID, entry.Text, (entry.BindingContext as TOModel));
                            if (item == null) return;
                            //update FilterList
                            ObservableCollection<IGroupResult> FilterList = new ObservableCollection<IGroupResult>();
                            // Going up four Parents from the entry passes the quantity grid, the
                            // item grid and the frame to reach the row's ViewCell.
                            var CategoryName = (sender as MyEntry).Parent.Parent.Parent.Parent as ViewCell;
                            // The row is found by the item itself in DisplayItems; if it is
                            // not there IndexOf returns -1 and the indexer below throws into the
                            // catch.
                            int index = listView.DataSource.DisplayItems.IndexOf(item);
                            // The view model's grouped item at the same index replaces the display
                            // entry, so the two collections must stay in the same order.
                            var UpdateItem = (listView.BindingContext as TOViewModel)._groupedItems[index];
                            FilterList.Add(UpdateItem);
                            listView.DataSource.DisplayItems.ReplaceRange(index, 1, FilterList);
                            // This call is awaited, so the list reload on the next line runs
                            // after the new quantity is stored.
                            await TODL.UpdateCartItemQuantity((item as TOModel).SID, Convert.ToInt32((item as TOModel).Qty));
                            listView.ItemsSource = TODL.GetCartItems();
                            if (entry != null)
                            {
                                // Assigning the same text again does not raise TextChanged,
                                // because the text is unchanged.
                                entry.Text = qty;
                                // MaxLength never drops below its current value, so after an
                                // edit the field still accepts as many digits as before.
                                entry.MaxLength = Math.Max(entry.MaxLength, Convert.ToString(entry.Text).Trim().Length);
                            }
                        }                        
                    }                    
                }               
            }
            catch (Exception ex)
            {
                App.ExceptionLogged(ex);
            }
        }

        /// <summary>
        /// Function to update the Quentity
        /// </summary>
        /// <param name="strSID"></param>
        /// <param name="quantity"></param>
        /// <param name="modelitem"></param>
        /// <returns></returns>
        private TOModel text_changed_functionality(string strSID, string quantity, TOModel modelitem)
        {
            try
            {
                // sum adds the quantities of all displayed cart items, so the total label shows
                // the cart total.
                Double sum = 0;
                // Returning null tells QTYtxt_TextChanged to stop without saving.
                if (modelitem == null) return null;
                if (string.IsNullOrEmpty(quantity)) quantity = "0";
                modelitem.Qty = Convert.ToInt32(quantity);
                // A quantity of 0 returns early and leaves both total labels untouched.
                if ((modelitem as TOModel).Qty == 0)
                    return modelitem;
                var qty = Convert.ToDouble(quantity);               
                // With displayed quantities of 2 and 3, for example, the label becomes "5". Only
                // TOModel entries are counted, and any group headers are skipped.
                sum = listView.DataSource.DisplayItems.OfType<TOModel>().Sum(d => Convert.ToDouble(d.Qty));
                itemTotalQtyLbl.Text = "" + sum;
                // The cost label is parsed as currency and reformatted as currency with
                // the current culture, so its amount is unchanged; for example, "$12.5" becomes
                // "$12.50" in an en-US culture.
                double cost = double.Parse(itemTotalCost.Text, NumberStyles.Currency, CultureInfo.CurrentCulture);
                // If the cost label is not valid currency text, Parse throws and null is returned.
                // By then the model's Qty has already been changed.
                itemTotalCost.Text = cost.ToString("C");     
                return modelitem;
            }
            catch (Exception ex)
            {
                // Both failure paths return null, so the caller does not save the new quantity.
                App.ExceptionLogged(ex);
                return null;
            }
        }

        public void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            // A tap on an icon whose row has no TOModel does nothing.
            if ((((sender as Image).BindingContext) as TOModel) != null)
            {
                string pageName = this.GetType().Name;
                // Language labels are loaded only once and then cached in App.lstLabels. The
                // lookup that follows picks the entry with key "021".
                if (App.lstLabels == null)
                    App.lstLabels = App._loginDao.getLanguageCaption("124");
                string caption = (from r in App.lstLabels where r.key == "021" select r.Value1).FirstOrDefault();

                var strSID = ((((sender as Image).BindingContext) as TOModel).SID);
                var deletedQty = ((((sender as Image).BindingContext) as TOModel).Qty);
                // The item is removed by SID and the list is rebuilt before the totals are
                // recomputed, so ItemsSource no longer holds the deleted row.
                TODL.RemoveItem(strSID);
                listView.ItemsSource = TODL.GetCartItems();

                // The quantity label is read as the cart total and reduced by the deleted line's
                // quantity; non-numeric text counts as 0.
                int IndicatorCountSummary;
                int.TryParse($"{itemTotalQtyLbl.Text}", out IndicatorCountSummary);
                // For example, a label of "7" with a deleted quantity of 2 gives 5.
                IndicatorCountSummary = IndicatorCountSummary - Convert.ToInt32(deletedQty);
                itemTotalQtyLbl.Text = Convert.ToString(IndicatorCountSummary);
                // The reduced total is what is passed to TODL.GetItem, and its results drive the
                // loop below.
                var dyVal = TODL.GetItem(IndicatorCountSummary);
                Double sum = 0;

                ObservableCollection<IGroupResult> tempList = new ObservableCollection<IGroupResult>();
                // For each item returned, the matching grouped item gets its ItemsCount and
                // TotalAmount set from the item's Qty.
                foreach (TOModel item in dyVal)
                {
                    // Each item's row is located by matching Sku in the current display items; an
                    // Sku not found gives -1 and the indexer throws.
                    int itemIndex = listView.DataSource.DisplayItems.IndexOf(listView.DataSource.DisplayItems.OfType<TOModel>().FirstOrDefault(d => Equals(d.Sku, item.Sku)));
                    ((TOViewModel)this.listView.BindingContext)._groupedItems[itemIndex].ItemsCount = item.Qty;
                    ((TOViewModel)this.listView.BindingContext)._groupedItems[itemIndex].TotalAmount = Convert.ToInt32(item.Qty);

                    //Add the update item in the temp list
                    tempList.Add(((TOViewModel)this.listView.BindingContext)._groupedItems[itemIndex]);
                }
                sum = 0;
                // DisplayItems is emptied after the grouped items are updated, so any rows shown
                // afterwards come from the ItemsSource set above.
                listView.DataSource.DisplayItems.Clear();

                // The label is written again with the reduced total, so it shows the same count as
                // before the loop.
                itemTotalQtyLbl.Text = Convert.ToString(IndicatorCountSummary);
            }
        }
    }
}
