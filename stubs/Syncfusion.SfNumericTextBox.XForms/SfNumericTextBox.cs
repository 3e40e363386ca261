// Stand-in for Syncfusion.SfNumericTextBox.XForms.SfNumericTextBox: a box that holds a number (Value), and
// raises Completed when the user is done typing.
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    public class SfNumericTextBox : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericTextBox), 0d, BindingMode.TwoWay);

        public static readonly BindableProperty WatermarkProperty =
            BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfNumericTextBox), null);

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Watermark
        {
            get => (string)GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        public event EventHandler Completed;

        /// <summary>For the platform: the user pressed the Done key.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }
}
