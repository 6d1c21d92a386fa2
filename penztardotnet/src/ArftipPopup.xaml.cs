/*
 * Dialog that, once loaded, puts focus on the date picker when it is enabled, or else on the inner
 * text box of ntb_devertv, and shows the currency and bank names passed in through the public
 * fields. OK and Cancel only set DialogResult to true or false, which closes a window shown with
 * ShowDialog. No input is checked here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using penztardotnet;

namespace penztardotnet
{
    public partial class ArftipPopup : Window
    {
        private UIElement uifocused = null;
        private UIElement lastTextBox = null;
        private string error = string.Empty;
        /// <summary>
        /// Callers must set Devnev and Banknev before the window loads. OnLoaded copies them into
        /// the labels once, so later changes are not shown.
        /// </summary>
        public string Devnev = string.Empty;
        public string Devrovnev = string.Empty;
        public string Banknev = string.Empty;
        public int Bankid = 0;
        #region public and private methods --------------------------------------

        public ArftipPopup()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (dp_devdat.IsEnabled)
            {
                uifocused = dp_devdat;
                dp_devdat.Focus();
            }
            else
            {
                uifocused = ntb_devertv;
                ntb_devertv._textbox.Focus();
            }
            lastTextBox = ntb_deverte;

            dnev.Text = "Devizanem: " + Devnev;
            bnev.Text = "Bank: " + Banknev;
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;

        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }
}
