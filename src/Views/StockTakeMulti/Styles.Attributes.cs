using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TalriTra.Converters;

namespace TalriTra.Views.StockTakeMulti
    {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
        {
        }
    }
