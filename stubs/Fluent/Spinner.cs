// Stands in for Fluent.Ribbon's Spinner, which the NuGet registry here does not serve.
using System.Windows;
using System.Windows.Controls;

namespace Fluent
{
    /// <summary>
    /// A number field: text that parses as a double sets Value, and a new Value is shown as text.
    /// </summary>
    public class Spinner : TextBox
    {
        /// <summary>
        /// The number the field holds, 0 until set or typed.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(Spinner),
                new PropertyMetadata(0.0, OnValueChanged));

        /// <summary>
        /// Gets or sets the number the field holds.
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Shows a new value, unless the text already reads as it, so typing "1." on the way to "1.5" is not undone.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Spinner spinner = (Spinner)d;
            double shown;
            if (!double.TryParse(spinner.Text, out shown) || shown != (double)e.NewValue)
            {
                spinner.Text = ((double)e.NewValue).ToString();
            }
        }

        /// <summary>
        /// Takes typed text into Value when it parses as a double.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double typed;
            if (double.TryParse(Text, out typed))
            {
                Value = typed;
            }
        }
    }
}
