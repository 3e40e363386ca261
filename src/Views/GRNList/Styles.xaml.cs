/*
 * A XAML resource dictionary of styles, compiled ahead of time and loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.GRNList {
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Styles : ResourceDictionary {
		public Styles()  {
			// Loads the XAML-declared entries; without this call the dictionary stays empty.
			this.InitializeComponent();
		}
	}
}
