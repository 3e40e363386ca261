/*
 * Code-behind for a content page whose constructor only loads its XAML.
 */
using Xamarin.Forms;

namespace TalriTra
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
