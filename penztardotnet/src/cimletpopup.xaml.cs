/*
 * Denomination dialog that, on load, points each date control's display date at its selected date,
 * or at today when none is selected, and then focuses cnev. OK performs no checks, so valid stays
 * true and DialogResult becomes true. Cancel sets DialogResult false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using penztardotnet;

namespace penztardotnet
{
    public partial class cimletpopup : Window
    {
        private string error = string.Empty;
        public string devrovnev = string.Empty;
        #region public and private methods --------------------------------------

        public cimletpopup()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The nullable SelectedDate is cast only after the null test, so a control with no
            // date falls back to DateTime.Today instead of throwing.
            ervkezd.datum.DisplayDate = ervkezd.SelectedDate != null ? (DateTime)ervkezd.SelectedDate : DateTime.Today;
            ervveg.datum.DisplayDate = ervveg.SelectedDate != null ? (DateTime)ervveg.SelectedDate : DateTime.Today;
            cnev.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            UIElement uiError = null;
            bool valid = true;
            error = string.Empty;
            if (btn == btOk)
            {
            }
            //kiíratjuk a hibaüzenetet
            if (!valid)
            {
                MessageBox.Show(this, error, "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                uiError.Focus();
            }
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
