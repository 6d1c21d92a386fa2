using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using penztardotnet;

namespace TextBox
{
    /// <summary>
    /// Ledger account box over tukor; holds one account or a comma-separated list of them. Its
    /// text enables enabledcontrols (the VAT collector only when afagyujtokell).
    /// </summary>
    public class SzamlaszamTextBox : KodTextBox<szamlatukor>
    {
        public List<Control> enabledcontrols = new List<Control>();
        public bool afagyujtokell;

        protected override string Kod(szamlatukor x) => x.f01;

        protected override string Nev(szamlatukor x) => x.f02;

        protected override IEnumerable<(string szoveg, object elem)> Kinalat(string minta) =>
            base.Kinalat(minta.Substring(minta.LastIndexOf(',') + 1).Trim());

        protected override void Kivalaszt(object elem) => Text = Text.Substring(0, Text.LastIndexOf(',') + 1) + Kod((szamlatukor)elem);

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            foreach (Control c in enabledcontrols)
                c.IsEnabled = Text != "" && (afagyujtokell || !(c is AfagyujtoTextBox));
            base.OnTextChanged(e);
        }
    }

    public class AfagyujtoTextBox : KodTextBox<apeh_agy>
    {
        protected override string Kod(apeh_agy x) => x.gyujto_kod;

        protected override string Nev(apeh_agy x) => x.megnevezes;
    }
}
