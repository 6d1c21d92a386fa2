using System.Windows;
using System.Windows.Input;

namespace TextBox
{
    /// <summary>
    /// Number box: Value is the Hungarian text read as a number, shown with the decimals Mask
    /// allows (any when no Mask). Only digits, spaces, signs and separators can be typed.
    /// </summary>
    public class NumericTextBox : System.Windows.Controls.TextBox
    {
        private string mask;

        public System.Windows.Controls.TextBox _textbox => this;

        public string Mask
        {
            get => mask;
            set
            {
                mask = value;
                Value = Value;
            }
        }

        public double Value
        {
            get => szamproc.Ertek(Text);
            set => Text = szamproc.Formaz(value, mask);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !szamproc.Szamjegyek(e.Text);
            base.OnPreviewTextInput(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            Value = Value;
            base.OnLostFocus(e);
        }
    }
}
