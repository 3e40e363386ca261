/*
 * Computes a purchase-order line's price, discount, tax and total on the model, then shows them on
 * the page bound to that model. The user leaves only through the on-screen back button.
 */
using TalriTra.ViewModels.POScan;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POScan
{
	[Xamarin.Forms.Internals.Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class POSKUDetailsPage : ContentPage
	{
		public INotifyPropertyChanged Model { get; set; }
		public POSKUDetailsPage(PODetailModel model)
		{
			// Each result is rounded to two decimals by formatting with "0.00" and parsing back,
			// so later steps use the rounded figures.
			model.TotalACP = Convert.ToDecimal((model.RecQty * model.ACP).ToString("0.00"));
			model.FreeValue = Convert.ToDecimal((model.FreeQTY * model.ACP).ToString("0.00"));
			if (model.DiscPerc > 0)
			{
				model.DiscValue = Convert.ToDecimal((model.TotalACP * (model.DiscPerc / 100)).ToString("0.00"));
			}
			// This runs after the percentage branch, so a positive per-piece amount replaces a
			// percentage discount. If neither is positive, DiscValue keeps its earlier value.
			if (model.DiscAmountPerPi > 0)
			{
				model.DiscValue = Convert.ToDecimal(model.DiscAmountPerPi.ToString("0.00"));
			}
			model.NetValue = Convert.ToDecimal((model.TotalACP - model.DiscValue).ToString("0.00"));
			// With TotalACP 200, DiscPerc 10 and Tax 5: DiscValue 20.00, NetValue 180.00, TaxValue
			// 9.00, GrandTotal 189.00.
			model.TaxValue = Convert.ToDecimal((model.NetValue * (model.Tax / 100)).ToString("0.00"));
			model.GrandTotal = Convert.ToDecimal((model.NetValue + model.TaxValue).ToString("0.00"));
			this.Model = model;
			InitializeComponent();
			BindingContext = Model;
		}
		protected async override void OnAppearing()
		{
			var bindingContext = this.BindingContext;
		}
		protected override bool OnBackButtonPressed()
		{
			try
			{
				// Returning true stops the hardware back button from closing the page.
				return true;
			}
			catch (Exception)
			{

				return false;
			}
		}

		private async void BackButton_Clicked(object sender, EventArgs e)
		{
			await Application.Current.MainPage.Navigation.PopModalAsync(true);
		}

	}
}
