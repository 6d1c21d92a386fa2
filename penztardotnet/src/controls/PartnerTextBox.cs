/*
 * Keeps a partner id beside the box's text: picking from the provider's popup list sets both,
 * typing resets the id to 0, and leaving the box with no id looks the trimmed text up by exact
 * name in tukor. The LastPartner setter sets the id and passes that partner's name to Beir. Enter
 * can instead save an unknown name as a new partner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using penztardotnet;

namespace TextBox
{
    /// <summary>
    /// Partner box: offers the provider's partner popup list, LastPartner is the id taken. Typing
    /// drops it; on leaving, a name of tukor is taken, other text is cleared. With
    /// NewPartnerEnable, Enter on an unknown name saves it as a new partner.
    /// </summary>
    public class PartnerTextBox : KeresoTextBox
    {
        /// <summary>
        /// dbclient and tukor must be set before use, since Nev, OnLostFocus and OnKeyDown
        /// dereference them.
        /// </summary>
        public penztardataprovider dbclient;
        public List<PartnerDisplay> tukor;
        public bool NewPartnerEnable;
        /// <summary>
        /// 0 means no partner is taken.
        /// </summary>
        private int lastpartner;

        public int LastPartner
        {
            get => lastpartner;
            set
            {
                lastpartner = value;
                Beir(Nev(value));
            }
        }

        private string Nev(int id)
        {
            if (id == 0) return "";
            // tukor is checked first; only an id missing from it costs a database read, whose name
            // joins nev1 and nev2, e.g. "Kiss" and null give "Kiss".
            PartnerDisplay p = tukor.Find(x => x.partnerid == id);
            if (p != null) return p.nev;
            partner pa = new partner();
            dbclient.Egypartnerkiolvas(null, id, ref pa);
            return (pa.nev1 + " " + pa.nev2).Trim();
        }

        protected override IEnumerable<(string szoveg, object elem)> Kinalat(string minta) =>
            dbclient.PartnerPopupAdatok(minta, 50).Select(p => (p.nev, (object)p));

        protected override void Kivalaszt(object elem)
        {
            // Sets the field, not LastPartner, so the name goes straight into Text.
            lastpartner = ((PartnerDisplay)elem).partnerid;
            Text = ((PartnerDisplay)elem).nev;
        }

        protected override void Gepel()
        {
            lastpartner = 0;
            base.Gepel();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // With no match, LastPartner becomes 0, whose name is "".
            if (lastpartner == 0) LastPartner = tukor.Find(x => x.nev == Text.Trim())?.partnerid ?? 0;
            base.OnLostFocus(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            string nev = Text.Trim();
            // The conditions short-circuit, so the question is only asked for a non-empty name
            // that is not in tukor.
            if (e.Key == Key.Enter && NewPartnerEnable && lastpartner == 0 && nev != "" && !tukor.Any(x => x.nev == nev)
                && MessageBox.Show("Új partner felvétele: " + nev + "?", "Partner", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                PartnerModiAdat adat = dbclient.GetPartnerModiAdat(0);
                adat.p.nev1 = nev;
                adat.p.megjelenik = 1;
                int id = dbclient.PartnerMuv(null, adat, (short)MuvFajta.New);
                // A non-positive id leaves the box unchanged.
                if (id > 0)
                {
                    // Adding it to tukor and keeping the id stops a later Enter from asking again.
                    tukor.Add(new PartnerDisplay { nev = nev, partnerid = id });
                    lastpartner = id;
                }
            }
            base.OnKeyDown(e);
        }
    }
}
