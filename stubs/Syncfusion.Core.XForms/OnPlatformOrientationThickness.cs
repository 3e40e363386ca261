// Stand-in for Syncfusion.XForms.Core.OnPlatformOrientationThickness (package Syncfusion.Core.XForms):
// gives the thickness for the device's idiom and orientation.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Core
{
    public class OnPlatformOrientationThickness : IMarkupExtension<Thickness>
    {
        public Thickness PhonePortrait { get; set; }
        public Thickness PhoneLandscape { get; set; }
        public Thickness TabletPortrait { get; set; }
        public Thickness TabletLandscape { get; set; }
        public Thickness Desktop { get; set; }

        public Thickness ProvideValue(IServiceProvider serviceProvider)
        {
            bool landscape = Device.Info != null && Device.Info.CurrentOrientation.IsLandscape();
            switch (Device.Idiom)
            {
                case TargetIdiom.Desktop: return Desktop;
                case TargetIdiom.Tablet: return landscape ? TabletLandscape : TabletPortrait;
                default: return landscape ? PhoneLandscape : PhonePortrait;
            }
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
