using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using penztardotnet;

namespace TextBox
{
    /// <summary>
    /// Exchange rate box: LastArfolyam is the typed rate. Emptied, or on Down, it offers the
    /// buying, middle and selling rates of Devrovnev at bank Bank on Devdat, the one of
    /// ArfolyamTipus first (the codes of both cash windows: K/H middle, "/"/E selling).
    /// </summary>
    public class ArfolyamTextBox : KeresoTextBox
    {
        public penztardataprovider dbclient;
        public string Devrovnev;
        public int Bank;
        public string ArfolyamTipus;
        public DateTime Devdat;

        public double LastArfolyam
        {
            get => szamproc.Ertek(Text);
            set => Beir(szamproc.Formaz(value, null));
        }

        protected override IEnumerable<(string szoveg, object elem)> Kinalat(string minta)
        {
            if (minta != "") yield break;
            arfolyam arf = new arfolyam();
            dbclient.GetAktualisArfolyam(dbclient.wkdc, Bank, Devrovnev, Devdat, ref arf);
            List<(string, double)> l = new List<(string, double)> { ("Vételi", Convert.ToDouble(arf.devertv)), ("Közép", Convert.ToDouble(arf.devertk)), ("Eladási", Convert.ToDouble(arf.deverte)) };
            int i = ArfolyamTipus == "K" || ArfolyamTipus == "H" ? 1 : ArfolyamTipus == "/" || ArfolyamTipus == "E" ? 2 : 0;
            l.Insert(0, l[i]);
            l.RemoveAt(i + 1);
            foreach ((string nev, double ertek) in l)
                yield return (nev + ": " + szamproc.Formaz(ertek, null), ertek);
        }

        protected override void Kivalaszt(object elem) => LastArfolyam = (double)elem;

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !szamproc.Szamjegyek(e.Text);
            base.OnPreviewTextInput(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            LastArfolyam = LastArfolyam;
            base.OnLostFocus(e);
        }
    }
}
