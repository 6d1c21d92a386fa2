/*
 * Builds an accounting export and writes it to one file, as either an XML document or a line-based
 * text record file, chosen by the xml flag at construction. The constructor calls Init, which
 * writes the header for the chosen format. In XML mode the caller opens a voucher with
 * xmlbizonylat and then calls xmladd for each journal row. In text mode the caller fills the
 * shared buffer a and calls Add for each record. Save writes the whole result at once, replacing
 * any existing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace penztardotnet
{
	public class TWin32Felad
	{
		/// <summary>
		/// Same text as the prefix literal that Add puts on every field line.
		/// </summary>
		public const string fi = "^field ";

		/// <summary>
		/// Company name written into the text header as Konyveles.Cegnev; the XML header takes its
		/// company from prgvar instead.
		/// </summary>
		public string cegnev;

		/// <summary>
		/// Lines of the text export, collected by Init and Add and joined by Save; XML mode does
		/// not use them.
		/// </summary>
		private List<string> tl;

		/// <summary>
		/// Target file path; Save deletes this file before writing.
		/// </summary>
		private string fname;

		/// <summary>
		/// Row buffer shared with the caller: the caller fills it, then Add or xmladd consumes it
		/// and clears it for the next row.
		/// </summary>
		public TWin32FeladAdat a;

		/// <summary>
		/// Selects the output format. Init and Save both branch on it, so it must be set before
		/// Init runs.
		/// </summary>
		public bool xml;

		private XmlDocument doc;

		/// <summary>
		/// Root element, created only in XML mode; it stays null in text mode, so xmlbizonylat can
		/// only run when xml is true.
		/// </summary>
		private XmlNode konyveles;

		/// <summary>
		/// Voucher element most recently opened by xmlbizonylat; a later voucher replaces this
		/// reference, but earlier ones stay in the document.
		/// </summary>
		private XmlNode bizonylat;

		/// <summary>
		/// Container for the current voucher's journal rows. xmladd appends to it, so xmlbizonylat
		/// must run before the first xmladd.
		/// </summary>
		private XmlNode kontirozasok;

		/// <summary>
		/// Fields are first set to defaults and then to the arguments. Init comes last because it
		/// branches on xml and reads cegnev.
		/// </summary>
		public TWin32Felad(string fn, string _cegnev, bool _xml = false)
		{
			cegnev = string.Empty;
			tl = new List<string>();
			fname = string.Empty;
			a = new TWin32FeladAdat();
			xml = false;
			doc = new XmlDocument();
			konyveles = null;
			fname = fn;
			cegnev = _cegnev;
			xml = _xml;
			Init();
		}

		/// <summary>
		/// Writes the header for the selected format, into doc or into tl.
		/// </summary>
		private void Init()
		{
			// The XML header holds the software name, version, today's date as "yyyy. MM. dd.",
			// the 24-hour time as "HH:mm", the registered company and the current user, all read
			// from prgvar.
			if (xml)
			{
				XmlNode deklaracio = doc.CreateXmlDeclaration("1.0", "utf-8", null);
				doc.AppendChild(deklaracio);
				konyveles = doc.CreateElement("konyveles");
				XmlNode szoftverAzonosito = doc.CreateElement("szoftverAzonosito");
				szoftverAzonosito.InnerText = prgvar.programnev;
				konyveles.AppendChild(szoftverAzonosito);
				XmlNode szoftverVerzio = doc.CreateElement("szoftverVerzio");
				szoftverVerzio.InnerText = prgvar.prgver;
				konyveles.AppendChild(szoftverVerzio);
				XmlNode datum = doc.CreateElement("datum");
				datum.InnerText = DateTime.Today.ToString("yyyy. MM. dd.");
				konyveles.AppendChild(datum);
				XmlNode ido = doc.CreateElement("ido");
				ido.InnerText = DateTime.Now.ToString("HH:mm");
				konyveles.AppendChild(ido);
				XmlNode regisztracio = doc.CreateElement("regisztracio");
				regisztracio.InnerText = prgvar.Regisztracio.Reg_ceg;
				konyveles.AppendChild(regisztracio);
				XmlNode felhasznalo = doc.CreateElement("felhasznalo");
				felhasznalo.InnerText = prgvar.Aktuseradat.krusernev;
				konyveles.AppendChild(felhasznalo);
				// The root is attached after its children are built. doc accepts only one root
				// element, and Init runs once, from the constructor.
				doc.AppendChild(konyveles);
			}
			else
			{
				// The text header is fixed comment lines starting with "#", then date, time and
				// company lines, then a blank separator line.
				tl.Add("# Konyveles adatok");
				tl.Add("# FUTÁR NT");
				tl.Add("# 1.2.16#1740");
				// Datum and Ido both carry the full DateTime.Now string in the current culture's
				// default format, not separate date and time parts.
				tl.Add("Konyveles.Datum=" + DateTime.Now.ToString());
				tl.Add("Konyveles.Ido=" + DateTime.Now.ToString());
				tl.Add("Konyveles.Cegnev=" + cegnev);
				tl.Add("");
			}
		}

		/// <summary>
		/// Appends a partner element under own, holding the name, tax numbers, bank account and a
		/// nested Cim address block. Values are copied as they are, and nev2 only when it is
		/// non-empty.
		/// </summary>
		public void partnerxml(partner p, XmlNode own)
		{
			XmlNode partnerelem = doc.CreateElement("partner");
			own.AppendChild(partnerelem);
			XmlNode nev1 = doc.CreateElement("nev1");
			nev1.InnerText = p.nev1;
			partnerelem.AppendChild(nev1);
			XmlNode nev2 = doc.CreateElement("nev2");
			nev2.InnerText = ((!string.IsNullOrEmpty(p.nev2)) ? p.nev2 : null);
			partnerelem.AppendChild(nev2);
			XmlNode adoszam = doc.CreateElement("adoszam");
			adoszam.InnerText = p.adoszam;
			partnerelem.AppendChild(adoszam);
			XmlNode euadoszam = doc.CreateElement("euadoszam");
			euadoszam.InnerText = p.euadoszam;
			partnerelem.AppendChild(euadoszam);
			XmlNode bankszam = doc.CreateElement("bankszam");
			bankszam.InnerText = p.bankszam;
			partnerelem.AppendChild(bankszam);
			XmlNode cim = doc.CreateElement("Cim");
			partnerelem.AppendChild(cim);
			XmlNode orszag = doc.CreateElement("orszag");
			orszag.InnerText = p.orszag;
			cim.AppendChild(orszag);
			XmlNode telepules = doc.CreateElement("telepules");
			telepules.InnerText = p.telepules;
			cim.AppendChild(telepules);
			XmlNode irsz = doc.CreateElement("irsz");
			irsz.InnerText = p.irsz;
			cim.AppendChild(irsz);
			XmlNode utca = doc.CreateElement("utca");
			utca.InnerText = p.utca;
			cim.AppendChild(utca);
			XmlNode kozterjell = doc.CreateElement("kozterjell");
			kozterjell.InnerText = p.kozterjell;
			cim.AppendChild(kozterjell);
			XmlNode hazszam = doc.CreateElement("hazszam");
			hazszam.InnerText = p.hazszam;
			cim.AppendChild(hazszam);
			XmlNode epulet = doc.CreateElement("epulet");
			epulet.InnerText = p.epulet;
			cim.AppendChild(epulet);
			XmlNode lepcsohaz = doc.CreateElement("lepcsohaz");
			lepcsohaz.InnerText = p.lepcsohaz;
			cim.AppendChild(lepcsohaz);
			XmlNode emelet = doc.CreateElement("emelet");
			emelet.InnerText = p.emelet;
			cim.AppendChild(emelet);
			XmlNode ajto = doc.CreateElement("ajto");
			ajto.InnerText = p.ajto;
			cim.AppendChild(ajto);
		}

		/// <summary>
		/// Opens a new voucher under the root and makes it current for xmladd. The identifier comes
		/// from s35, and the voucher and due dates from s05. The performance date comes from
		/// afadat, falling back to s05 when afadat has no value.
		/// </summary>
		public void xmlbizonylat(tbizadat bizadat, int datumtip)
		{
			bizonylat = doc.CreateElement("bizonylat");
			konyveles.AppendChild(bizonylat);
			XmlNode azonosito = doc.CreateElement("azonosito");
			azonosito.InnerText = bizadat.s35;
			bizonylat.AppendChild(azonosito);
			XmlNode parancs = doc.CreateElement("parancs");
			bizonylat.AppendChild(parancs);
			XmlNode bizdate = doc.CreateElement("bizdate");
			bizdate.InnerText = bizadat.s05.ToString("yyyy. MM. dd.");
			bizonylat.AppendChild(bizdate);
			XmlNode teljdate = doc.CreateElement("teljdate");
			teljdate.InnerText = Convert.ToDateTime((bizadat.afadat.HasValue ? bizadat.afadat : bizadat.s05)).ToString("yyyy. MM. dd.");
			bizonylat.AppendChild(teljdate);
			XmlNode fizhatdate = doc.CreateElement("fizhatdate");
			fizhatdate.InnerText = bizadat.s05.ToString("yyyy. MM. dd.");
			bizonylat.AppendChild(fizhatdate);
			// A partner block is written only when partnerid is non-zero; xmladd writes S50 in
			// exactly the opposite case.
			if (bizadat.partnerid != 0)
			{
				partnerxml(bizadat.partner, bizonylat);
			}
			// A null devrovnev also differs from "" and takes this branch. With a currency name,
			// both the currency total and the forint total are written; otherwise only the forint
			// total is. Amounts use "0.00" in the current culture, so 1234.5 becomes "1234.50" or
			// "1234,50".
			if (bizadat.devrovnev != "")
			{
				XmlNode irany = doc.CreateElement("irany");
				irany.InnerText = bizadat.devrovnev;
				bizonylat.AppendChild(irany);
				XmlNode fizetendo = doc.CreateElement("fizetendo");
				fizetendo.InnerText = $"{bizadat.brutto_osszesen:0.00}";
				bizonylat.AppendChild(fizetendo);
				XmlNode atfhuf = doc.CreateElement("atfhuf");
				atfhuf.InnerText = $"{bizadat.brutto_osszesen_ft:0.00}";
				bizonylat.AppendChild(atfhuf);
			}
			else
			{
				XmlNode atfhuf = doc.CreateElement("atfhuf");
				atfhuf.InnerText = $"{bizadat.brutto_osszesen_ft:0.00}";
				bizonylat.AppendChild(atfhuf);
			}
			// Each voucher gets a fresh kontirozasok container, and rows added afterwards go to
			// this voucher only.
			kontirozasok = doc.CreateElement("kontirozasok");
			bizonylat.AppendChild(kontirozasok);
		}

		/// <summary>
		/// Appends a bank and currency block: account and bank names, currency name and id, the
		/// rate, and the currency gross, net and VAT amounts.
		/// </summary>
		public void bankaddxml(tbizadat bizadat, XmlNode own)
		{
			XmlNode bankelem = doc.CreateElement("bank");
			own.AppendChild(bankelem);
			XmlNode rsz = doc.CreateElement("rsz");
			rsz.InnerText = bizadat.bank.rnev;
			bankelem.AppendChild(rsz);
			XmlNode bname = doc.CreateElement("bname");
			bname.InnerText = bizadat.bank.banknev;
			bankelem.AppendChild(bname);
			XmlNode devnev = doc.CreateElement("devnev");
			devnev.InnerText = bizadat.devrovnev;
			bankelem.AppendChild(devnev);
			XmlNode devId = doc.CreateElement("devId");
			devId.InnerText = bizadat.devarf;
			bankelem.AppendChild(devId);
			XmlNode arf = doc.CreateElement("arf");
			// The rate has no fixed format, so 385.5 stays "385.5" (with the culture's separator),
			// while the amounts below get two decimals.
			arf.InnerText = $"{bizadat.arfolyam}";
			bankelem.AppendChild(arf);
			XmlNode bruttoFt = doc.CreateElement("bruttoFt");
			bruttoFt.InnerText = $"{bizadat.devertek:0.00}";
			bankelem.AppendChild(bruttoFt);
			XmlNode nettoFt = doc.CreateElement("nettoFt");
			nettoFt.InnerText = $"{bizadat.devnetto:0.00}";
			bankelem.AppendChild(nettoFt);
			XmlNode afaFt = doc.CreateElement("afaFt");
			afaFt.InnerText = $"{bizadat.devafa:0.00}";
			bankelem.AppendChild(afaFt);
		}

		/// <summary>
		/// Appends one journal row to the current voucher. The tip element is always written. The
		/// detail fields appear only when a.tip is 1, and they are read from bizadat, not from a.
		/// </summary>
		public void xmladd(tbizadat bizadat)
		{
			XmlNode naplosor = doc.CreateElement("naplosor");
			kontirozasok.AppendChild(naplosor);
			XmlNode tip = doc.CreateElement("tip");
			tip.InnerText = a.tip.ToString();
			naplosor.AppendChild(tip);
			if (a.tip == 1)
			{
				XmlNode s27 = doc.CreateElement("S27");
				s27.InnerText = bizadat.s27;
				naplosor.AppendChild(s27);
				XmlNode s25 = doc.CreateElement("S25");
				s25.InnerText = bizadat.s25;
				naplosor.AppendChild(s25);
				XmlNode s20 = doc.CreateElement("S20");
				s20.InnerText = bizadat.s20;
				naplosor.AppendChild(s20);
				XmlNode s30 = doc.CreateElement("S30");
				s30.InnerText = bizadat.s30;
				naplosor.AppendChild(s30);
				XmlNode afadat = doc.CreateElement("Afadat");
				// When afadat is absent, the element is left empty rather than falling back to
				// another date.
				afadat.InnerText = ((!bizadat.afadat.HasValue) ? string.Empty : Convert.ToDateTime(bizadat.afadat).ToString("yyyy. MM. dd."));
				naplosor.AppendChild(afadat);
				XmlNode pbiz = doc.CreateElement("Pbiz");
				pbiz.InnerText = bizadat.pbiz;
				naplosor.AppendChild(pbiz);
				XmlNode s40 = doc.CreateElement("S40");
				s40.InnerText = bizadat.s40;
				naplosor.AppendChild(s40);
				XmlNode hivjell = doc.CreateElement("hivjell");
				hivjell.InnerText = bizadat.hivjell;
				naplosor.AppendChild(hivjell);
				// S50 appears only for vouchers without a partner, matching xmlbizonylat, which
				// then writes no partner block.
				if (bizadat.partnerid == 0)
				{
					XmlNode s50 = doc.CreateElement("S50");
					s50.InnerText = bizadat.s50.ToString();
					naplosor.AppendChild(s50);
				}
				XmlNode s45 = doc.CreateElement("S45");
				s45.InnerText = bizadat.s45;
				naplosor.AppendChild(s45);
				XmlNode s60 = doc.CreateElement("S60");
				s60.InnerText = $"{bizadat.s60:0.00}";
				naplosor.AppendChild(s60);
				// VAT rate, name, base and amount appear only when an afa type is set; afagyujt
				// below is written either way.
				if (bizadat.afatipid != 0)
				{
					XmlNode s55 = doc.CreateElement("S55");
					s55.InnerText = $"{bizadat.s55:0.00}";
					naplosor.AppendChild(s55);
					XmlNode afanev = doc.CreateElement("afanev");
					afanev.InnerText = bizadat.afanev;
					naplosor.AppendChild(afanev);
					XmlNode afamegj = doc.CreateElement("afamegj");
					afamegj.InnerText = $"{bizadat.s65:0.00}";
					naplosor.AppendChild(afamegj);
					XmlNode afaertek = doc.CreateElement("afaertek");
					afaertek.InnerText = $"{bizadat.s70:0.00}";
					naplosor.AppendChild(afaertek);
				}
				XmlNode afagyujt = doc.CreateElement("afagyujt");
				afagyujt.InnerText = bizadat.afagyujt;
				naplosor.AppendChild(afagyujt);
				// The bank block is added only when strproc.Penztarvagybank_e returns true for the
				// s27 account, the text "Pénzeszköz" and the period id.
				if (strproc.Penztarvagybank_e(bizadat.s27, "Pénzeszköz", bizadat.idoszak_azonosito, ""))
				{
					bankaddxml(bizadat, naplosor);
				}
				// One felbontas element is written per split. Each name and description pair
				// appears only when its name is non-empty, while the forint and currency values
				// are always written.
				foreach (felbontasdisplay felbontasok in bizadat.felbontasok)
				{
					XmlNode felbontas = doc.CreateElement("felbontas");
					naplosor.AppendChild(felbontas);
					if (!string.IsNullOrEmpty(felbontasok.mname))
					{
						XmlNode mname = doc.CreateElement("mname");
						mname.InnerText = felbontasok.mname;
						felbontas.AppendChild(mname);
						XmlNode mleiras = doc.CreateElement("mleiras");
						mleiras.InnerText = felbontasok.mleiras;
						felbontas.AppendChild(mleiras);
					}
					if (!string.IsNullOrEmpty(felbontasok.khname))
					{
						XmlNode khname = doc.CreateElement("khname");
						khname.InnerText = felbontasok.khname;
						felbontas.AppendChild(khname);
						XmlNode khleiras = doc.CreateElement("khleiras");
						khleiras.InnerText = felbontasok.khleiras;
						felbontas.AppendChild(khleiras);
					}
					if (!string.IsNullOrEmpty(felbontasok.kvname))
					{
						XmlNode kvname = doc.CreateElement("kvname");
						kvname.InnerText = felbontasok.kvname;
						felbontas.AppendChild(kvname);
						XmlNode kvleiras = doc.CreateElement("kvleiras");
						kvleiras.InnerText = felbontasok.kvleiras;
						felbontas.AppendChild(kvleiras);
					}
					XmlNode felertek = doc.CreateElement("felertek");
					felertek.InnerText = $"{felbontasok.f_ertek:0.00}";
					felbontas.AppendChild(felertek);
					XmlNode felertekvaluta = doc.CreateElement("felertekvaluta");
					felertekvaluta.InnerText = $"{felbontasok.f_ertekvaluta:0.00}";
					felbontas.AppendChild(felertekvaluta);
				}
			}
			// a is reset through its init after every call, whatever the row type, so the caller
			// refills it for each row.
			a.init();
		}

		/// <summary>
		/// Writes one text record from a when a.tip is positive: a blank line, "TETEL=" with the
		/// type, a line per filled field, then "^endrec" and a blank line. When a.tip is zero or
		/// less, nothing is written and a is left untouched.
		/// </summary>
		public void Add()
		{
			if (a.tip > 0)
			{
				tl.Add("");
				tl.Add("TETEL=" + a.tip);
				// tip is cleared right after use, so calling Add twice without refilling a writes
				// nothing the second time.
				a.tip = 0;
				if (!string.IsNullOrEmpty(a.Sorszam))
				{
					// Each field is written only if it is non-empty, non-zero or not
					// DateTime.MinValue, and is reset to that empty value right after writing. The
					// leading-space name goes through balra(10) before the value, and every field
					// below follows this pattern.
					tl.Add("^field " + " Sorszam".balra(10) + a.Sorszam);
					a.Sorszam = "";
				}
				if (a.S05 != 0)
				{
					tl.Add("^field " + " S05".balra(10) + a.S05.ToString());
					a.S05 = 0;
				}
				if (a.S10 != 0)
				{
					tl.Add("^field " + " S10".balra(10) + a.S10.ToString());
					a.S10 = 0;
				}
				if (!string.IsNullOrEmpty(a.S20))
				{
					tl.Add("^field " + " S20".balra(10) + a.S20);
					a.S20 = "";
				}
				if (!string.IsNullOrEmpty(a.S25))
				{
					tl.Add("^field " + " S25".balra(10) + a.S25);
					a.S25 = "";
				}
				if (!string.IsNullOrEmpty(a.S27))
				{
					tl.Add("^field " + " S27".balra(10) + a.S27);
					a.S27 = "";
				}
				if (!string.IsNullOrEmpty(a.S30))
				{
					tl.Add("^field " + " S30".balra(10) + a.S30);
					a.S30 = "";
				}
				if (a.Afadat != DateTime.MinValue)
				{
					tl.Add("^field " + " Afadat".balra(10) + a.Afadat.ToString("yyyy. MM. dd."));
					a.Afadat = DateTime.MinValue;
				}
				if (!string.IsNullOrEmpty(a.S35))
				{
					tl.Add("^field " + " S35".balra(10) + a.S35);
					a.S35 = "";
				}
				if (!string.IsNullOrEmpty(a.Pbiz))
				{
					tl.Add("^field " + " Pbiz".balra(10) + a.Pbiz);
					a.Pbiz = "";
				}
				if (!string.IsNullOrEmpty(a.S40))
				{
					tl.Add("^field " + " S40".balra(10) + a.S40);
					a.S40 = "";
				}
				if (!string.IsNullOrEmpty(a.S75))
				{
					tl.Add("^field " + " S75".balra(10) + a.S75);
					a.S75 = "";
				}
				if (!string.IsNullOrEmpty(a.S50))
				{
					tl.Add("^field " + " S50".balra(10) + a.S50);
					a.S50 = "";
				}
				if (!string.IsNullOrEmpty(a.S45))
				{
					tl.Add("^field " + " S45".balra(10) + a.S45);
					a.S45 = "";
				}
				// A zero amount counts as empty, so an amount of exactly 0.00 produces no S60
				// line; the same holds for the other numeric fields.
				if (a.S60 != 0.0)
				{
					tl.Add("^field " + " S60".balra(10) + $"{a.S60:0.00}");
					a.S60 = 0.0;
				}
				if (a.S55 != 0.0)
				{
					tl.Add("^field " + " S55".balra(10) + $"{a.S55:0.00}");
					a.S55 = 0.0;
				}
				if (a.S65 != 0.0)
				{
					tl.Add("^field " + " S65".balra(10) + $"{a.S65:0.00}");
					a.S65 = 0.0;
				}
				if (a.S70 != 0.0)
				{
					tl.Add("^field " + " S70".balra(10) + $"{a.S70:0.00}");
					a.S70 = 0.0;
				}
				if (a.S85 != DateTime.MinValue)
				{
					tl.Add("^field " + " S85".balra(10) + a.S85.ToString("yyyy. MM. dd."));
					a.S85 = DateTime.MinValue;
				}
				if (!string.IsNullOrEmpty(a.Devtip))
				{
					tl.Add("^field " + " Devtip".balra(10) + a.Devtip);
					a.Devtip = "";
				}
				if (!string.IsNullOrEmpty(a.Devbank))
				{
					tl.Add("^field " + " Devbank".balra(10) + a.Devbank);
					a.Devbank = "";
				}
				if (!string.IsNullOrEmpty(a.Devarf))
				{
					tl.Add("^field " + " Devarf".balra(10) + a.Devarf);
					a.Devarf = "";
				}
				if (a.Arfolyam != 0.0)
				{
					// Arfolyam uses default number formatting, unlike the two-decimal amounts
					// around it.
					tl.Add("^field " + " Arfolyam".balra(10) + $"{a.Arfolyam}");
					a.Arfolyam = 0.0;
				}
				if (a.Devertek != 0.0)
				{
					tl.Add("^field " + " Devertek".balra(10) + $"{a.Devertek:0.00}");
					a.Devertek = 0.0;
				}
				if (a.Devnetto != 0.0)
				{
					tl.Add("^field " + " Devnetto".balra(10) + $"{a.Devnetto:0.00}");
					a.Devnetto = 0.0;
				}
				if (a.Devafa != 0.0)
				{
					tl.Add("^field " + " Devafa".balra(10) + $"{a.Devafa:0.00}");
					a.Devafa = 0.0;
				}
				if (!string.IsNullOrEmpty(a.S90))
				{
					tl.Add("^field " + " S90".balra(10) + a.S90);
					a.S90 = "";
				}
				if (!string.IsNullOrEmpty(a.S95))
				{
					tl.Add("^field " + " S95".balra(10) + a.S95);
					a.S95 = "";
				}
				if (!string.IsNullOrEmpty(a.afakod))
				{
					tl.Add("^field " + " afakod".balra(10) + a.afakod);
					a.afakod = "";
				}
				// "^endrec" closes the record opened by the TETEL line.
				tl.Add("^endrec");
				tl.Add("");
			}
		}

		/// <summary>
		/// Deletes the target first. File.Delete does not fail when the file is missing, and the
		/// deletion lets the CreateNew open below succeed, since CreateNew throws when the file
		/// exists. In XML mode, doc is saved directly and the method returns.
		/// </summary>
		public void Save()
		{
			File.Delete(fname);
			if (xml)
			{
				doc.Save(fname);
				return;
			}
			FileStream stream = File.Open(fname, FileMode.CreateNew, FileAccess.Write);
			// The text is encoded with the Windows code page 1250.
			StreamWriter streamWriter = new StreamWriter(stream, Encoding.GetEncoding(1250));
			string text = string.Empty;
			// Every line gets Environment.NewLine, and WriteLine adds one more, so the file ends
			// with an extra empty line. Closing the writer also closes the file stream.
			foreach (string item in tl)
			{
				text = text + item + Environment.NewLine;
			}
			streamWriter.WriteLine(text);
			streamWriter.Close();
		}
	}
}
