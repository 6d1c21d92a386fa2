/*
 * Holds a VAT type pick as two fields, the type id and its rate. The property setters redraw the
 * text through Kiir, which writes it with Beir, so the box does not treat that text as typing.
 * Typing drops both fields. Taking an offered type sets both fields and writes its name. Leaving
 * the box takes an exact name match if nothing was picked, then redraws the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using penztardotnet;

namespace TextBox
{
    /// <summary>
    /// VAT type box over tukor: shows the name of LastAfatipid (else the rate LastAfa); taking a
    /// type sets both. Typing drops them; on leaving, a listed name is taken, other text cleared.
    /// </summary>
    public class AfaTextBox : KeresoTextBox
    {
        public List<afatip> tukor;
        private double lastafa;
        private int lastafatipid;

        public double LastAfa
        {
            get => lastafa;
            set
            {
                lastafa = value;
                Kiir();
            }
        }

        public int LastAfatipid
        {
            get => lastafatipid;
            set
            {
                lastafatipid = value;
                Kiir();
            }
        }

        /// <summary>
        /// Shows the name of the listed type whose id is lastafatipid. If no type has that id, it
        /// shows the rate without a mask, or an empty text when the rate is 0.
        /// </summary>
        private void Kiir() => Beir(tukor.Find(x => x.afatipid == lastafatipid)?.afabiznev ?? (lastafa == 0 ? "" : szamproc.Formaz(lastafa, null)));

        protected override IEnumerable<(string szoveg, object elem)> Kinalat(string minta) =>
            tukor.Where(x => szamproc.Illik(x.afabiznev, x.afatetnev, minta)).Select(x => ($"{x.afabiznev}  {x.afatetnev}  {x.afa} %", (object)x));

        protected override void Kivalaszt(object elem)
        {
            afatip a = (afatip)elem;
            lastafa = Convert.ToDouble(a.afa);
            // Sets the fields directly rather than through the properties, so Kiir does not run
            // here.
            lastafatipid = a.afatipid;
            Text = a.afabiznev;
        }

        protected override void Gepel()
        {
            lastafa = 0;
            lastafatipid = 0;
            base.Gepel();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            afatip a = tukor.Find(x => x.afabiznev == Text.Trim());
            if (lastafatipid == 0 && a != null) Kivalaszt(a);
            // After Gepel has zeroed both fields, typed text that names no listed type is replaced
            // here, normally with an empty text.
            Kiir();
            base.OnLostFocus(e);
        }
    }
}
