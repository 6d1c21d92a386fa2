using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TextBox
{
    /// <summary>
    /// A text box with a look-up list in popup1. Typing offers the matches of Kinalat, Down offers
    /// them all; Up and Down mark one, Enter or a click takes it. Focus stays in the box.
    /// </summary>
    public class KeresoTextBox : System.Windows.Controls.TextBox
    {
        public Popup popup1;
        private readonly ListBox lista = new ListBox { Focusable = false, MaxHeight = 250 };
        private bool csendes;

        public System.Windows.Controls.TextBox _textbox => this;

        public KeresoTextBox()
        {
            popup1 = new Popup { Child = lista, PlacementTarget = this, StaysOpen = false };
            lista.PreviewMouseLeftButtonUp += (s, e) => Valaszt(ItemsControl.ContainerFromElement(lista, e.OriginalSource as DependencyObject) as ListBoxItem);
            LostKeyboardFocus += (s, e) => popup1.IsOpen = false;
        }

        protected virtual IEnumerable<(string szoveg, object elem)> Kinalat(string minta) => Enumerable.Empty<(string, object)>();

        protected virtual void Kivalaszt(object elem) { }

        /// <summary>
        /// The user changed the text; boxes whose pick the text names drop the pick here.
        /// </summary>
        protected virtual void Gepel() => Felkinal(Text);

        /// <summary>
        /// Sets the text from code, without offering or dropping the pick.
        /// </summary>
        protected void Beir(string s)
        {
            csendes = true;
            Text = s;
            csendes = false;
        }

        private void Felkinal(string minta)
        {
            lista.Items.Clear();
            foreach (var k in Kinalat(minta))
                lista.Items.Add(new ListBoxItem { Content = k.szoveg, Tag = k.elem, Focusable = false });
            lista.SelectedIndex = 0;
            popup1.IsOpen = lista.Items.Count > 0;
        }

        private void Valaszt(ListBoxItem li)
        {
            popup1.IsOpen = false;
            if (li == null) return;
            csendes = true;
            Kivalaszt(li.Tag);
            csendes = false;
            CaretIndex = Text.Length;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (IsKeyboardFocused && !csendes) Gepel();
            base.OnTextChanged(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Down && !popup1.IsOpen) Felkinal("");
            else if ((e.Key == Key.Down || e.Key == Key.Up) && popup1.IsOpen)
            {
                lista.SelectedIndex = Math.Max(0, Math.Min(lista.Items.Count - 1, lista.SelectedIndex + (e.Key == Key.Down ? 1 : -1)));
                lista.ScrollIntoView(lista.SelectedItem);
            }
            else if (e.Key == Key.Enter && popup1.IsOpen) Valaszt(lista.SelectedItem as ListBoxItem);
            else
            {
                base.OnPreviewKeyDown(e);
                return;
            }
            e.Handled = true;
        }
    }

    /// <summary>
    /// A look-up box over a code list: offers the codes by Illik, takes only listed ones (Elfogad).
    /// </summary>
    public abstract class KodTextBox<T> : KeresoTextBox
    {
        public List<T> tukor;

        protected abstract string Kod(T x);

        protected abstract string Nev(T x);

        protected override IEnumerable<(string szoveg, object elem)> Kinalat(string minta) =>
            tukor.Where(x => szamproc.Illik(Kod(x), Nev(x), minta)).Select(x => (Kod(x) + "  " + Nev(x), (object)x));

        protected override void Kivalaszt(object elem) => Text = Kod((T)elem);

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            Beir(szamproc.Elfogad(Text, tukor.Select(Kod)));
            base.OnLostFocus(e);
        }
    }

    public class EszkozTextBox : KeresoTextBox { }

    public class MunkaszamTextBox : KeresoTextBox { }
}
