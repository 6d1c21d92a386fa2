using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace penztardotnet.torzsek
{
    /// <summary>
    /// The edit dialog of the registers: a title and the labelled fields the register adds in
    /// code. Text fields are bound to a member of their record, which gets the text only on OK;
    /// OK is refused while a required field is empty.
    /// </summary>
    public partial class torzspopup : Window
    {
        private readonly List<System.Windows.Controls.TextBox> szovegek = new List<System.Windows.Controls.TextBox>();
        private readonly List<System.Windows.Controls.TextBox> kotelezok = new List<System.Windows.Controls.TextBox>();

        public torzspopup(string cim)
        {
            InitializeComponent();
            txtTitle.Text = cim;
            Owner = Application.Current.MainWindow;
            Loaded += (s, e) => (mezok.Children[1] as UIElement).Focus();
        }

        /// <summary>Adds elem under its label as the next row.</summary>
        public T Mezo<T>(string cimke, T elem) where T : FrameworkElement
        {
            mezok.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var tb = new TextBlock { Text = cimke, Margin = new Thickness(0, 2, 10, 2), VerticalAlignment = VerticalAlignment.Center };
            elem.Margin = new Thickness(0, 2, 0, 2);
            Grid.SetRow(tb, mezok.RowDefinitions.Count - 1);
            Grid.SetRow(elem, mezok.RowDefinitions.Count - 1);
            Grid.SetColumn(elem, 1);
            mezok.Children.Add(tb);
            mezok.Children.Add(elem);
            return elem;
        }

        /// <summary>Text field of the string member mezo of adat.</summary>
        public System.Windows.Controls.TextBox Szoveg(string cimke, object adat, string mezo, bool kotelezo = false)
        {
            var tb = Mezo(cimke, new System.Windows.Controls.TextBox());
            tb.SetBinding(System.Windows.Controls.TextBox.TextProperty, new Binding(mezo) { Source = adat, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
            szovegek.Add(tb);
            if (kotelezo) kotelezok.Add(tb);
            return tb;
        }

        public CheckBox Jelolo(string cimke, bool jelolt) => Mezo(cimke, new CheckBox { IsChecked = jelolt });

        /// <summary>True when closed with OK.</summary>
        public bool Megnyit() => ShowDialog() == true;

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            var ures = kotelezok.Find(t => string.IsNullOrWhiteSpace(t.Text));
            if (ures != null)
            {
                MessageBox.Show(this, "A mező kitöltése kötelező!", "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                ures.Focus();
                return;
            }
            foreach (var tb in szovegek) tb.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
            DialogResult = true;
        }
    }
}
