/*
 * Builds the scan page's visual tree from its XAML markup, which is compiled ahead of time.
 */
using Xamarin.Forms;
using TalriTra.ViewModels; 
using TalriTra.Models; 
using TalriTra.POST.GlobalStorage;
using TalriTra.ViewModels.POScan;
using Xamarin.Forms.Xaml;
using System.Security;
using TalriTra.LocalDB;
using Syncfusion.ListView.XForms;
using TalriTra.Models.POScan;
using TalriTra.Rules.Bins;
using Syncfusion.SfComboBox.XForms;
using TalriTra.POST.Statics;
using TalriTra.Common;
using Xamarin.Essentials;

namespace TalriTra.Views.POScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POScanPage : ContentPage
    {
        POScanViewModel poScanviewmodel;
        public POScanPage()
        {
            // Loads the compiled XAML and creates its named controls; any code touching those
            // controls must run after this call.
            InitializeComponent();
        }
    }
}
