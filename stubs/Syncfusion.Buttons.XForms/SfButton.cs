// Stand-in for Syncfusion.XForms.Buttons (package Syncfusion.Buttons.XForms): a button with a gradient
// background, and the check box built on it.
using System;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
        public static readonly BindableProperty BackgroundGradientProperty =
            BindableProperty.Create(nameof(BackgroundGradient), typeof(SfGradientBrush), typeof(SfButton), null);

        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);

        public static readonly BindableProperty VerticalTextAlignmentProperty =
            BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);

        public SfGradientBrush BackgroundGradient
        {
            get => (SfGradientBrush)GetValue(BackgroundGradientProperty);
            set => SetValue(BackgroundGradientProperty, value);
        }

        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }

        public TextAlignment VerticalTextAlignment
        {
            get => (TextAlignment)GetValue(VerticalTextAlignmentProperty);
            set => SetValue(VerticalTextAlignmentProperty, value);
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public bool? IsChecked { get; internal set; }
    }

    /// <summary>A button that keeps a checked state; a tap toggles it.</summary>
    public class ToggleButton : SfButton
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((ToggleButton)b).StateChanged?.Invoke(b, new StateChangedEventArgs { IsChecked = (bool?)n }));

        public ToggleButton()
        {
            Clicked += (s, e) => IsChecked = !(IsChecked ?? false);
        }

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;
    }

    /// <summary>
    /// This stub's check box adds nothing to the toggle button, unlike Syncfusion's SfCheckBox,
    /// which draws its own box and adds members such as CheckedColor, UncheckedColor and
    /// IsThreeState.
    /// </summary>
    public class SfCheckBox : ToggleButton
    {
    }
}
