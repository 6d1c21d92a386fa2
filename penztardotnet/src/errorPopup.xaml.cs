using System.Windows;

namespace penztardotnet
{
    /// <summary>
    /// Shows a long message (check results, export errors) under the given title; OK or Esc closes it.
    /// </summary>
    public partial class errorPopup : Window
    {
        public errorPopup(string message, string title)
        {
            InitializeComponent();
            Title = title;
            tbuzenet.Text = message;
        }
    }
}
