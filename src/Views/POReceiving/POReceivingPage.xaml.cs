using TalriTra.ViewModels.POReceiving;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POReceiving
{
    /// <summary>
    /// The details of one received line: quantity, free quantity, discounts and, for batch items,
    /// the batch number and its date. DONE hands the line back to the scan page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POReceivingPage : ContentPage
    {
        public POReceivingPage(POReceivingViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
        }
    }
}
