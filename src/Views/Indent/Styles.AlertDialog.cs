/*
 * Holds a compiled Xamarin.Forms resource dictionary plus settable font families and sizes for
 * alert dialog header, content and button text, with families defaulting to values from
 * Controls.AllControls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.Indent {
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary {

        /// <summary>
        /// The property initializers run before this body, so the defaults are already set when
        /// InitializeComponent loads the XAML.
        /// </summary>
        public Styles()
        {
            // The dictionary's entries are built in code (Styles.xaml.cs).
            InitializeComponent();
        }

        #region"Alert Dialog Box Custom Styles"
        //Custom style for the alert dialog box controls
        
        public string HeaderFont { get; set; }= Controls.AllControls.AlertHeaderFont;
        /// <summary>
        /// All three sizes default to 20, and each can be reassigned on its own.
        /// </summary>
        public double HeaderSize { get; set; } = 20;
        public string ContentFont { get; set; } = Controls.AllControls.AlertContentFont;
        public double ContentSize { get; set; } = 20;
        public string ButtonFont { get; set; } = Controls.AllControls.AlertButtonFont;
        public double ButtonSize { get; set; } = 20;
        #endregion
    }

}
