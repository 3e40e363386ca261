/*
 * Mirrors a shelf-label checkbox's state into the view model: the tapped row's SKU finds the
 * matching entry in ShelfLabelData, and that entry's Stickstatus takes the new checked value.
 */
using TalriTra.Models;
using TalriTra.Models.ShelfLabel;
using TalriTra.ViewModels.ShelfLabel;
using Syncfusion.XForms.Buttons;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TalriTra.Views.ShelfLabel
{
    public partial class ShelfLabelPage : ContentPage
    {
        public ShelfLabelPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Raised by each row's SfCheckBox; the row item comes from the checkbox's BindingContext
        /// and the list from the page's BindingContext.
        /// </summary>
        private async void stickcheck_StateChanged(System.Object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            try
            {
                ShelfLabelViewModel viewModel = this.BindingContext as ShelfLabelViewModel;
                var checkBox = (SfCheckBox)sender; 
                ShelfLabelModel tempList = (ShelfLabelModel)checkBox.BindingContext;

                // Matches on SkuCode, so if SKUs repeat, only the first matching row is updated,
                // whichever row was tapped.
                tempList = viewModel.ShelfLabelData.Where(a => a.SkuCode == tempList.SkuCode).FirstOrDefault();
                var index = viewModel.ShelfLabelData.IndexOf(tempList);

                // A null IsChecked, the indeterminate state, leaves Stickstatus unchanged.
                if (e.IsChecked != null)
                {
                    if (e.IsChecked.Value == true)
                    {
                        viewModel.ShelfLabelData[index].Stickstatus = e.IsChecked.Value;
                    }
                    else
                    {
                        viewModel.ShelfLabelData[index].Stickstatus = (bool)e.IsChecked;
                    }
                }
            }

            catch (Exception ex)
            {

            }
        }
    }
}
