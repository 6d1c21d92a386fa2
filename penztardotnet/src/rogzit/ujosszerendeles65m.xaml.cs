using System;
using System.Collections.Generic;
using System.Windows;

namespace penztardotnet.rogzit
{
    /// <summary>
    /// Links voucher bsz of partner partnerid to the partner's documents (kapcsf) and stores the
    /// original performance date: with tools on voucher bizonylatid, else on open posting kulcs.
    /// </summary>
    public partial class ujosszerendeles65m : Window
    {
        public int partnerid;
        public string bsz;
        public int bizonylatid;
        public int kulcs;
        public bool tools;
        private penztardataprovider dbclient = new penztardataprovider();

        public ujosszerendeles65m()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                Frissit();
                Dokumentumok();
            };
        }

        /// <summary>
        /// The partner's documents s35_1 offers; their query reads other databases, so where it
        /// fails the dialog offers none and shows the error's message.
        /// </summary>
        private void Dokumentumok()
        {
            try
            {
                s35_1.tukor = dbclient.GetAllBizonylatOsszerendeleshez65m(partnerid, bsz);
            }
            catch (Exception ex)
            {
                s35_1.tukor = new List<HivDisplay>();
                MessageBox.Show(this, ex.GetBaseException().Message);
            }
        }

        private void Frissit() => dgItems.ItemsSource = dbclient.GetAllBizonylatOsszerendeleshezOsszerendelt(partnerid, bsz);

        private kapcsf Kapcsolat(string szamla) => new kapcsf { partnerid = partnerid, s35 = bsz, s35_1 = szamla, mgj = tbmgj.Text };

        private void btUj_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(s35_1.Text)) return;
            kapcsf k = Kapcsolat(s35_1.Text);
            if (dbclient.OsszerendelesVan(k))
                MessageBox.Show(this, "A számla már össze van rendelve a bizonylattal!");
            else if (!dbclient.UjOsszerendeles(k))
                MessageBox.Show(this, "Adatbázis hiba! Nem sikerült az összerendelés rögzítése!");
            Frissit();
        }

        private void btTorol_Click(object sender, RoutedEventArgs e)
        {
            if (!(dgItems.SelectedItem is HivDisplay h)) return;
            if (!dbclient.OsszerendelesDel(Kapcsolat(h.bsz)))
                MessageBox.Show(this, "Adatbázis hiba! Nem sikerült az összerendelés törlése!");
            Frissit();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Setbizonylat_egyeb without tools looks the open posting up by the id it is given.
            bizonylat_egyeb egyeb = new bizonylat_egyeb { bizonylatid = tools ? bizonylatid : kulcs, eredeti_teljesites_datuma = eteljesites_datuma.SelectedDate };
            if (dbclient.Setbizonylat_egyeb(egyeb, tools))
                DialogResult = true;
            else
                MessageBox.Show(this, "Adatbázis hiba! Nem sikerült a teljesítés dátumának rögzítése!");
        }
    }
}
