/*
 * Modal dialog for a name that closes with a true result only when the name box holds non-blank
 * text.
 */
using System.Windows;

namespace penztardotnet
{
    /// <summary>
    /// Egy felbontási típus (projekt, munkaszám, pénztár) neve, leírása és aktív jelzője.
    /// </summary>
    public partial class ProjektPopup : Window
    {
        public int felbonttipid = 0;

        public ProjektPopup()
        {
            InitializeComponent();
            // Focus is set on Loaded because the box cannot take keyboard focus before the window
            // is shown.
            Loaded += (s, e) => tb_nev.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Trim makes a name of only spaces count as missing.
            if (tb_nev.Text.Trim() == string.Empty)
            {
                MessageBox.Show(this, "A név hiányzik!", "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                tb_nev.Focus();
                return;
            }
            // Setting DialogResult closes the modal window, and ShowDialog returns true.
            DialogResult = true;
        }
    }
}
