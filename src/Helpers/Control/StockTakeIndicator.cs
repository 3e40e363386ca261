using Xamarin.Forms;

namespace TalriTra.Helpers.Control
{
    /// <summary>
    /// The stock take pages' indicator area; its look comes from the implicit style in
    /// Views/StockTake/Styles.xaml.
    /// </summary>
    public class StockTakeIndicator : ContentView
    {
    }
}
