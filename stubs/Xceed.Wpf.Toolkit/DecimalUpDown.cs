// Stand-in for Xceed.Wpf.Toolkit's DecimalUpDown (the toolkit is not served): a TextBox whose
// decimal Value (not below Minimum) is taken from the text when it loses focus.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DecimalUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value),
            typeof(decimal?), typeof(DecimalUpDown),
            new PropertyMetadata(null, (d, e) => ((DecimalUpDown)d).Text = ((decimal?)e.NewValue)?.ToString()));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum),
            typeof(decimal?), typeof(DecimalUpDown));

        public decimal? Value { get => (decimal?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public decimal? Minimum { get => (decimal?)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            decimal? v = decimal.TryParse(Text, out var d) ? d : null;
            if (v < Minimum) v = Minimum;
            // SetCurrentValue keeps a binding on Value.
            SetCurrentValue(ValueProperty, v);
            Text = v?.ToString();
            base.OnLostFocus(e);
        }
    }
}
