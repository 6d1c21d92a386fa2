using System.Windows;

namespace penztardotnet
{
    /// <summary>
    /// Egy házipénztár nyitó egyenlege az aktuális időszakra; a hívó tölti és olvassa nyitoertek-et.
    /// </summary>
    public partial class hpnyitopopup : Window
    {
        public hpnyitopopup()
        {
            InitializeComponent();
            Loaded += (s, e) => nyitoertek._textbox.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
