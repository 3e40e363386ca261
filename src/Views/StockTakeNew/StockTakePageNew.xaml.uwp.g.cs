namespace TalriTra.Views.StockTakeNew {
    
    
    /// <summary>
    /// StockTakePageNew
    /// </summary>
    public partial class StockTakePageNew : global::Xamarin.Forms.ContentPage {
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(StockTakePageNew));
            ItemCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "ItemCount");
            Scantxt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalriTra.Renderers.CustomEntry>(this, "Scantxt");
            Key = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "Key");
            scanImage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "scanImage");
            busyindicatorLogin = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator>(this, "busyindicatorLogin");
            list = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "list");
            chkCHecked = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Buttons.SfCheckBox>(this, "chkCHecked");
        }
    }
}
