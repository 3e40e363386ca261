using System;
using TalriTra.ViewModels.Stacking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.Stacking
{
    /// <summary>
    /// Puts a GRN's items away: a rack and then a SKU scanned count one piece of that SKU on
    /// that rack. BACK goes to the GRN list; POST records the stacked quantities.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StackingPage : ContentPage
    {
        static StackingPage shown;
        static string rackMapCode;

        /// <summary>
        /// The rack of the first open line, set when the GRN's lines load; it fills the rack field
        /// of the stacking page.
        /// </summary>
        public static string RackMapCode
        {
            get { return rackMapCode; }
            set
            {
                rackMapCode = value;
                if (shown?.BindingContext is StackingViewModel vm)
                    vm.RackMapText = value;
            }
        }

        public StackingPage(StackingViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
            shown = this;
        }

        void RackTxt_Completed(object sender, EventArgs e)
        {
            SkuTxt.Focus();
        }

        void SkuTxt_Completed(object sender, EventArgs e)
        {
            StackingViewModel vm = (StackingViewModel)BindingContext;
            string sku = (SkuTxt.Text ?? "").Replace(" ", string.Empty);
            if (sku.Length > 0)
                vm.AssignScannedItemToList((RackTxt.Text ?? "").Replace(" ", string.Empty), sku);
            SkuTxt.Text = "";
            SkuTxt.Focus();
        }
    }
}
