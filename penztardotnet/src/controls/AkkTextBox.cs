using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using penztardotnet;

namespace TextBox
{
    /// <summary>
    /// Automatic posting (akkpb) box. Taking a rule fills the accounts, the VAT collector (when its
    /// box offers it) and the note, then moves on to focuscontrol. With NewAkkEnable, Enter on
    /// an unknown code saves the filled fields as a new rule (in the period and direction of the
    /// listed rules) and reloads the list through Getalltukor.
    /// </summary>
    public class AkkTextBox : KodTextBox<akkpb>
    {
        public Control focuscontrol;
        public SzamlaszamTextBox s25;
        public SzamlaszamTextBox s30;
        public AfagyujtoTextBox gyujtokod;
        public System.Windows.Controls.TextBox megjegyzes;
        public Action Getalltukor;
        public bool NewAkkEnable;
        public List<apeh_agy> afagyujtok;
        public short Tipus;

        protected override string Kod(akkpb x) => x.akkpbid;

        protected override string Nev(akkpb x) => x.akkpbmegnevezes;

        protected override void Kivalaszt(object elem)
        {
            akkpb a = (akkpb)elem;
            base.Kivalaszt(a);
            s25.Text = a.akkpbell ?? "";
            s30.Text = a.akkpbafa ?? "";
            if (gyujtokod != null) gyujtokod.Text = gyujtokod.tukor.Any(x => x.gyujto_kod == a.gyujto_kod) ? a.gyujto_kod : "";
            megjegyzes.Text = a.akkpbmegj ?? "";
            focuscontrol.Focus();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            string kod = Text.Trim();
            akkpb minta = tukor.FirstOrDefault();
            if (e.Key == Key.Enter && NewAkkEnable && kod != "" && minta != null && !tukor.Any(x => x.akkpbid == kod)
                && MessageBox.Show("Új kontírozási szabály felvétele: " + kod + "?", "Kontírozási szabály", MessageBoxButton.YesNo) == MessageBoxResult.Yes
                && new penztardataprovider().AkkpbMuv(new akkpb
                {
                    idoszak_azonosito = minta.idoszak_azonosito,
                    tipus = Tipus,
                    akkpbid = kod,
                    akkpbkjell = minta.akkpbkjell,
                    akkpbell = s25.Text,
                    akkpbafa = s30.Text,
                    gyujto_kod = gyujtokod?.Text,
                    akkpbmegj = megjegyzes.Text
                }, (short)MuvFajta.New))
                Getalltukor();
            base.OnKeyDown(e);
        }
    }
}
