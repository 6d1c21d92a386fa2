/*
 * Bank-account dialog that focuses tb_rnev on load when that box is enabled, otherwise tb_banknev.
 * OK upper-cases the display name in place and requires both names to hold non-blank text. It then
 * either shows the collected errors and refocuses a field, or sets DialogResult true. Cancel sets
 * DialogResult false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using penztardotnet;

namespace penztardotnet
{
    public partial class BanktipPopup : Window
    {
        private string error = string.Empty;
        public int bankid = 0;
        public short hasznalt = 0;
        #region public and private methods --------------------------------------

        public BanktipPopup()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (tb_rnev.IsEnabled)
            {
                tb_rnev.Focus();
            }
            else
            {
                tb_banknev.Focus();
            }
        }

        /// <summary>
        /// Every missing field adds its message to one box, but focus goes to the first missing
        /// field in order. With both names empty, two lines are shown and tb_rnev gets focus.
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // The cast assumes the handler is wired only to buttons. For any sender other than
            // btOk, no field is checked, valid stays true and the dialog returns true.
            Button btn = (Button)sender;
            UIElement uiError = null;
            bool valid = true;
            error = string.Empty;
            if (btn == btOk)
            {
                //Megjelenítő név
                tb_rnev.Text = tb_rnev.Text.ToUpper();
                // The name is upper-cased in the box before the blank check, so the text stays
                // upper-case even when validation fails. A name of only spaces counts as missing
                // after Trim.
                if (tb_rnev.Text.Trim() == string.Empty)
                {
                    error = error + "Bankszámlaszám megjelenítő név hiányzik!" + Environment.NewLine;
                    if (valid) { uiError = tb_rnev; }
                    valid = false;
                }
                if (tb_banknev.Text.Trim() == string.Empty)
                {
                    error += "Bankszámlaszám megnevezése hiányzik!";
                    if (valid) { uiError = tb_banknev; }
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
