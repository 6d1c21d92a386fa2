/*
 * Gathers one list request: the output choice and PDF settings, the period and date ranges, and
 * filters by hppenztarid, devrovnev and kruserid. It also holds from–to string ranges, flags that
 * switch parts of the list on or off, and decimal amounts handed along with the request.
 */
using System;
using System.Collections.Generic;

namespace penztardotnet
{
    public class Listaparams
    {
        /// <summary>
        /// When given to TPDFReport.LoadDefSetting, a value of 0 or below makes it return false.
        /// The value also goes into the default file name
        /// lista&lt;listakod&gt;_&lt;timestamp&gt;.pdf.
        /// </summary>
        public int listakod { get; set; }
        /// <summary>
        /// Compared with Printout.PDF (0) and Printout.CSV (1), which are short like this property.
        /// </summary>
        public short output { get; set; }
        /// <summary>
        /// Oldaltip.Fekvo is 1; TPDFReport likewise treats Oldaltipus 1 as A4 landscape, 297 by 210
        /// mm, and any other value as portrait.
        /// </summary>
        public int pdfoldaltip { get; set; }
        /// <summary>
        /// As TPDFReport's Fonttipus it is clamped to 0..2, which picks Arial, Times New Roman or
        /// Courier New; so 5 gives Courier New and -1 gives Arial.
        /// </summary>
        public int pdffont { get; set; }
        /// <summary>
        /// LoadDefSetting keeps the report's previous fname when this is null or empty, and a
        /// report with no name is saved under TPDFReport.ListaDir.
        /// </summary>
        public string pdffilename { get; set; }
        public short tipus { get; set; }
        public short idoszak_azonosito { get; set; }
        public string idoszak_nev { get; set; }
        public DateTime datumtol { get; set; }
        public DateTime datumig { get; set; }
        public DateTime datumviszony { get; set; }
        public DateTime datumszallitoanaltol { get; set; }
        public DateTime datumszallitoanalig { get; set; }
        public string tolstr { get; set; }
        public int hppenztarid { get; set; }
        public string penztar { get; set; }
        public string devrovnev { get; set; }
        public int kruserid { get; set; }
        public string krusernev { get; set; }
        public string fokonyviszamtol { get; set; }
        public string fokonyviszamig { get; set; }
        public string munkszamtol { get; set; }
        public string munkszamig { get; set; }
        public string koltseghelytol { get; set; }
        public string koltseghelyig { get; set; }
        public string koltsegviselotol { get; set; }
        public string koltsegviseloig { get; set; }
        public List<cimletdisplay> cimletek { get; set; }
        public bool reszletes { get; set; }
        public bool cimletkell { get; set; }
        public bool sorszamis { get; set; }
        public bool bevetel { get; set; }
        public bool egyenlegis { get; set; }
        public bool magyar { get; set; }
        public bool vevok { get; set; }
        public bool ertekesites { get; set; }
        public bool beszerzes { get; set; }
        public bool rendezetlen { get; set; }
        public bool csakazok { get; set; }
        public bool szallanal { get; set; }
        /// <summary>
        /// As the kepernyore argument of TPDFReport.Inicializal it clears kellsave, so pdfSave
        /// returns the bytes without writing a file.
        /// </summary>
        public bool kepernyore { get; set; }
        public bool mkell { get; set; }
        public bool khkell { get; set; }
        public bool kvkell { get; set; }
        public int teteltipus { get; set; }
        public int mtipus { get; set; }
        public int khtipus { get; set; }
        public int kvtipus { get; set; }
        public int devvevoszallitoe { get; set; }
        public int sorrend { get; set; }
        public int listpen_ossz { get; set; }
        public int rendnev { get; set; }
        public int intervallumosszegzes { get; set; }
        public string nyomtip_azon { get; set; }
        public csoportszempontadat csoportszempont { get; set; }
        public List<konyvelesinaplocheck> konyvelesinaplochecks { get; set; }
        public int logikaid { get; set; }
        public decimal nyitoegyenleg { get; set; }
        public decimal egy { get; set; }
        public decimal bossz { get; set; }
        public decimal kossz { get; set; }
        public decimal bevetkerekossz { get; set; }
        public decimal kiadkerekossz { get; set; }
    }

    public class csoportszempontadat
    {
        public string display { get; set; }
    }

    public class konyvelesinaplocheck
    {
        public bool ischeck { get; set; }
        public string nev { get; set; }
    }
}
