using System.Windows.Controls;

namespace penztardotnet.usercontrols
{
    /// <summary>
    /// Date picker whose callers reach the picker itself as datum.
    /// </summary>
    public class MDatePicker : DatePicker
    {
        public DatePicker datum => this;
    }

    /// <summary>
    /// Text box that remembers its last non-empty text in elozoadat, so a number can be stepped
    /// on from it after the box was cleared.
    /// </summary>
    public class MyTextBox : System.Windows.Controls.TextBox
    {
        public string elozoadat;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Text)) elozoadat = Text;
            base.OnTextChanged(e);
        }
    }
}
