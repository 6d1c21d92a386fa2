/*
 * Currency-type dialog that focuses tb_devrovnev on load when it is enabled, else tb_devnev. OK
 * upper-cases the display name and requires both names to be non-blank after trimming. It then
 * either lists the errors in one box and focuses the first missing field, or sets DialogResult
 * true. Cancel sets DialogResult false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using penztardotnet;

namespace penztardotnet
{
    public partial class DevtipPopup : Window
    {
        public short hasznalt = 0;
        private string error = string.Empty;
        #region public and private methods --------------------------------------

        public DevtipPopup()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (tb_devrovnev.IsEnabled)
            {
                tb_devrovnev.Focus();
            }
            else
            {
                tb_devnev.Focus();
            }
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            UIElement uiError = null;
            bool valid = true;
            error = string.Empty;
            if (btn == btOk)
            {
                //Megjelenítő név
                tb_devrovnev.Text = tb_devrovnev.Text.ToUpper();
                // Errors collect in order. With both boxes blank, the message has two lines, the
                // first ending in a newline. uiError stays on tb_devrovnev because valid is
                // already false when tb_devnev is checked.
                if (tb_devrovnev.Text.Trim() == string.Empty)
                {
                    error = error + "Valutanem megjelenítő név hiányzik!" + Environment.NewLine;
                    if (valid) { uiError = tb_devrovnev; }
                    valid = false;
                }
                //Devizanem
                if (tb_devnev.Text.Trim() == string.Empty)
                {
                    error += "Valuta megnevezése hiányzik!";
                    if (valid) { uiError = tb_devnev; }
                    valid = false;
                }
            }
            //kiíratjuk a hibaüzenetet
            if (!valid) {
                MessageBox.Show(this, error, "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                uiError.Focus(); }
            //sikeres
            if (valid) { this.DialogResult = true; }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }
}
