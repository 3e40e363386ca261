/*
 * Builds a scan page for one LPO header, showing the lines already scanned for it and a bottom
 * scanning bar. The constructor loads the XAML, sets the title, runs Initialize and then builds
 * each list row in code. Initialize binds the busy indicator to a new ActivityViewModel, fills the
 * list from the local database by the header's shipment line id, stores the header's document
 * number in local preferences, and binds the header to the list and the PO element. Pressing the
 * hardware back button opens a confirmation popup and keeps the page in place.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalriTra.ViewModels.LPOModule;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using TalriTra.Models;
using TalriTra.DAL.ApiServices;
using TalriTra.Shared;
using TalriTra.Helpers;
using Xamarin.Essentials;
using TalriTra.ViewModels.GRNModule;
using TalriTra.ViewModels.Barcode;
using TalriTra.Resources;
using TalriTra.Views.SaleOrders;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Services;
using TalriTra.ViewModels.Delivery;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using TalriTra.Popups.LpoModule;
using TalriTra.Controls;
using TalriTra.Renderers;

namespace TalriTra.Views.LPOModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LPOScanPage : ContentPage
    {
        /// <summary>
        /// Replaced by a new instance on every Initialize call and bound to activitySfBusy, so the
        /// busy indicator follows whichever instance was created last.
        /// </summary>
        ActivityViewModel ActivityViewModel { get; set; }
       
        /// <summary>
        /// InitializeComponent has to run first because scanView, DataTemplateGrid, LPOlistPresent,
        /// PO and activitySfBusy are only set once the XAML is loaded. A null lpoHeader throws when
        /// the title is read. The inner catch logs it, and the bottom view model and the row
        /// template are then never assigned.
        /// </summary>
        public LPOScanPage(LPOHeader lpoHeader)
        {
            // The inner catch handles every Exception, so this outer catch only sees an exception
            // thrown while the inner catch is logging.
            try
            {
                try
                {
                    InitializeComponent();
                    this.Title = lpoHeader.DocNumWithRef;
                    Initialize(lpoHeader);
                    scanView.BindingContext = new ScanningPageBottomViewModel();
                    // Xamarin.Forms calls LoadTemplate each time it needs a new cell, so every row
                    // gets its own frame, labels and tap recognizer. The row item becomes the
                    // cell's BindingContext, and the string bindings below resolve against it.
                    DataTemplateGrid.LoadTemplate = () =>
                    {
                        ExtendedViewCell viewCell = new ExtendedViewCell
                        {
                            SelectedBackgroundColor = Color.LightGray
                        };
                        #region Outer Frame
                        CustomShadowFrame outerFrame = new CustomShadowFrame();
                        outerFrame.Margin = new Thickness(0, 5, 0, 5);
                        outerFrame.Padding = new Thickness(2);
                        outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
                        outerFrame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");
                        outerFrame.CornerRadius = 4f;
                        outerFrame.HasShadow = true;
                        // The fixed height of 95 has to fit a two-line description plus the EAN,
                        // caption and value rows. Taller content is clipped rather than growing
                        // the cell.
                        outerFrame.HeightRequest = 95;
                        #endregion
                        #region Grid 
                        //Below defined Grid is used to design inside the frame.
                        Grid pStack = new Grid();
                        // Four Auto rows size to their content. Nothing is placed in row 3, so it
                        // collapses to zero height.
                        pStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                        pStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                        pStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                        pStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

                        // Three equal star columns share the text area. The fourth column is a
                        // fixed 40 units and holds the delete icon.
                        pStack.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                        pStack.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                        pStack.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                        pStack.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40") });

                        Label ItemCode = new Label
                        {
                            FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 15,
                            TextColor = Color.FromRgb(53, 79, 60),
                        };
                        Grid.SetRow(ItemCode, 0);
                        Grid.SetColumn(ItemCode, 0);
                        // Binding paths are plain strings. If a name does not match a property on
                        // the row item, the label stays empty without any error.
                        ItemCode.SetBinding(Label.TextProperty, "SkuCode");
                        pStack.Children.Add(ItemCode);

                        Label ItemDesc = new Label
                        {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 15,
                            TextColor = Color.FromRgb(53, 79, 60),
                            LineBreakMode = LineBreakMode.WordWrap,
                            MaxLines = 2

                        };
                        Grid.SetRow(ItemDesc, 0);
                        Grid.SetColumn(ItemDesc, 1);
                        // The description runs across columns 1 to 3 of row 0, which includes the
                        // icon column. MaxLines = 2 with word wrap keeps long names to two lines.
                        Grid.SetColumnSpan(ItemDesc, 3);
                        ItemDesc.SetBinding(Label.TextProperty, "SkuLongName");
                        pStack.Children.Add(ItemDesc);

                        Label lblQuantity = new Label
                        {
                            Text = "Quantity",
                            FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 15,
                            TextColor = Color.Black,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center
                        };
                        Grid.SetRow(lblQuantity, 1);
                        Grid.SetColumn(lblQuantity, 1);
                        pStack.Children.Add(lblQuantity);

                        Label lblQuantityValue = new Label
                        {
                            FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                            FontSize = 15,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center
                        };
                        Grid.SetRow(lblQuantityValue, 2);
                        Grid.SetColumn(lblQuantityValue, 1);
                        // The value sits in row 2 directly under its caption in row 1 of column 1.
                        // Cost price follows the same layout in column 2.
                        lblQuantityValue.SetBinding(Label.TextProperty, "QTY");
                        pStack.Children.Add(lblQuantityValue);

                        Label lblPrice = new Label
                        {
                            Text = "Cost Price ",
                            FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 15,
                            TextColor = Color.Black,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center
                        };
                        Grid.SetRow(lblPrice, 1);
                        Grid.SetColumn(lblPrice, 2);
                        pStack.Children.Add(lblPrice);

                        Label lblPriceValue = new Label
                        {
                            FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                            FontSize = 15,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center
                        };
                        Grid.SetRow(lblPriceValue, 2);
                        Grid.SetColumn(lblPriceValue, 2);
                        lblPriceValue.SetBinding(Label.TextProperty, "CostPrice");
                        pStack.Children.Add(lblPriceValue);

                        Label lblCode = new Label
                        {
                            Margin = new Thickness(0, 0, 0, 0),
                            FontSize = 13,
                            FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as String,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Start,
                        };
                        Grid.SetRow(lblCode, 1);
                        Grid.SetColumn(lblCode, 0);
                        // The EAN is start-aligned across columns 0 to 2 of row 1. That is the
                        // same row as the centred Quantity and Cost Price captions.
                        Grid.SetColumnSpan(lblCode, 3);
                        lblCode.SetBinding(Label.TextProperty, "EanCode");
                        pStack.Children.Add(lblCode);

                        //Image Delete
                        var deleteimage = new Image()
                        {
                            StyleId = "DeleteBtn",
                            Source = new OnPlatform<ImageSource>
                            {
                                iOS = "Delete.png",
                                Android = "Delete.png",
                                WinPhone = "Assets/Delete.png"
                            },
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center
                        };
                        Grid.SetRow(deleteimage, 0);
                        Grid.SetColumn(deleteimage, 3);
                        // The icon spans rows 0 to 2 of the 40-unit column, so it is centred
                        // vertically against the row's text.
                        Grid.SetRowSpan(deleteimage, 3);
                        TapGestureRecognizer tapGestureRecognizerDelete = new TapGestureRecognizer();
                        // Every row's icon is wired to the same DeleteBtn_Clicked handler. Tapped
                        // passes the tapped Image as sender, and its BindingContext is that row's
                        // item.
                        tapGestureRecognizerDelete.Tapped += DeleteBtn_Clicked;
                        tapGestureRecognizerDelete.NumberOfTapsRequired = 1;
                        deleteimage.GestureRecognizers.Add(tapGestureRecognizerDelete);
                        pStack.Children.Add(deleteimage);
                        #endregion
                        // Add Grid to Main Frame.
                        outerFrame.Content = pStack;
                        viewCell.View = outerFrame;
                        return viewCell;
                    };
                }
                catch (Exception ex)
                {
                    Logger.LogInToFile("LPOScanPage-CTOR", ex.StackTrace, ex.Message);
                }
            }
            catch (Exception ex)
            {
                Logger.LogInToFile("LPOScanPage", ex.StackTrace, ex.Message);
            }
        }

        /// <summary>
        /// lpoHeader defaults to null. With a header, the list shows that header's scanned lines.
        /// Without one, the list gets an empty list instead of a null ItemsSource.
        /// </summary>
        private void Initialize(LPOHeader lpoHeader = null)
        {
            try
            {
                try
                {
                    // A new instance is created on every call, so the busy indicator is rebound
                    // each time Initialize runs.
                    ActivityViewModel = new ActivityViewModel();
                    activitySfBusy.BindingContext = ActivityViewModel;
                    if (lpoHeader != null)
                    {
                        // Scanned lines are looked up by ShipmentLineId, not by the document
                        // number that is stored just below.
                        LPOlistPresent.ItemsSource = DatabaseHelper.GetScannedSkusByLPO(lpoHeader.ShipmentLineId);
                        // The plain DocNum is saved here, while the page title uses DocNumWithRef.
                        Preference.SetValueLocal("LPOHeaderSelected", lpoHeader.DocNum);
                        // The list's BindingContext is the header, but each generated cell is
                        // given its own row item as context, so the row bindings are not affected.
                        LPOlistPresent.BindingContext = lpoHeader;
                        PO.BindingContext = lpoHeader;
                        // Runs after the bindings are set, so the list and PO already carry the
                        // current header when it starts.
                        GetPromoIngredientSku();
                    }
                    else
                        LPOlistPresent.ItemsSource = new List<LPOScannedLine>();
                }
                catch (Exception ex)
                {
                    Logger.LogInToFile("LPOScanPage Initialize()-", ex.StackTrace, ex.Message);
                }
            }
            catch (Exception ex)
            {
                Logger.LogInToFile("LPOScanPage Initialize()-", ex.StackTrace, ex.Message);
            }

        }

        /// <summary>
        /// Opens a DeletePopup with Constants.Back_Scan instead of navigating back straight away.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // StartNew with an async lambda returns a Task<Task>, and Unwrap exposes the inner
                // task. Nothing awaits it, so the method returns immediately and a failure inside
                // PushAsync is not caught by this try block.
                Task.Factory.StartNew(async () => await PopupNavigation.Instance.PushAsync(new DeletePopup(Helpers.Constants.Back_Scan))).Unwrap();
            }
            catch (Exception ex)
            {
                Logger.LogInToFile("LPOScanPage Initialize()-", ex.StackTrace, ex.Message);
            }
            // Returning true tells Xamarin.Forms the back press was handled, so the page is not
            // popped here whether or not the popup opens.
            return true;
        }
    }
}
