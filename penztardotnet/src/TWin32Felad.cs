using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace penztardotnet
{
	public class TWin32Felad
	{
		public const string fi = "^field ";

		public string cegnev;

		private List<string> tl;

		private string fname;

		public TWin32FeladAdat a;

		public bool xml;

		private XmlDocument doc;

		private XmlNode konyveles;

		private XmlNode bizonylat;

		private XmlNode kontirozasok;

		/// <summary>
		/// The fields are reset first and then set from the arguments. Init reads xml and cegnev,
		/// so it must run last.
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
		/// XML mode builds the root header now, and vouchers are added to it later. Text mode
		/// starts the line list with comment lines and the date, time and company lines.
		/// </summary>
		private void Init()
		{
			if (xml)
			{
				XmlNode newChild = doc.CreateXmlDeclaration("1.0", "utf-8", null);
				doc.AppendChild(newChild);
				konyveles = doc.CreateElement("konyveles");
				XmlNode xmlNode = doc.CreateElement("szoftverAzonosito");
				xmlNode.InnerText = prgvar.programnev;
				konyveles.AppendChild(xmlNode);
				XmlNode xmlNode2 = doc.CreateElement("szoftverVerzio");
				xmlNode2.InnerText = prgvar.prgver;
				konyveles.AppendChild(xmlNode2);
				XmlNode xmlNode3 = doc.CreateElement("datum");
				// The date is written as "yyyy. MM. dd.", for example "2024. 03. 07.". The same
				// pattern is used for every date in the output.
				xmlNode3.InnerText = DateTime.Today.ToString("yyyy. MM. dd.");
				konyveles.AppendChild(xmlNode3);
				XmlNode xmlNode4 = doc.CreateElement("ido");
				xmlNode4.InnerText = DateTime.Now.ToString("HH:mm");
				konyveles.AppendChild(xmlNode4);
				XmlNode xmlNode5 = doc.CreateElement("regisztracio");
				xmlNode5.InnerText = prgvar.Regisztracio.Reg_ceg;
				konyveles.AppendChild(xmlNode5);
				XmlNode xmlNode6 = doc.CreateElement("felhasznalo");
				xmlNode6.InnerText = prgvar.Aktuseradat.krusernev;
				konyveles.AppendChild(xmlNode6);
				doc.AppendChild(konyveles);
			}
			else
			{
				tl.Add("# Konyveles adatok");
				tl.Add("# FUTÁR NT");
				tl.Add("# 1.2.16#1740");
				// Both Datum and Ido take the full DateTime.Now.ToString() in the current culture,
				// date and time together.
				tl.Add("Konyveles.Datum=" + DateTime.Now.ToString());
				tl.Add("Konyveles.Ido=" + DateTime.Now.ToString());
				tl.Add("Konyveles.Cegnev=" + cegnev);
				tl.Add("");
			}
		}

		/// <summary>
		/// Appends a partner element, with a nested Cim address, under own. Element names are
		/// case-sensitive, so Cim is kept as written.
		/// </summary>
		public void partnerxml(partner p, XmlNode own)
		{
			XmlNode xmlNode = doc.CreateElement("partner");
			own.AppendChild(xmlNode);
			XmlNode xmlNode2 = doc.CreateElement("nev1");
			xmlNode2.InnerText = p.nev1;
			xmlNode.AppendChild(xmlNode2);
			XmlNode xmlNode3 = doc.CreateElement("nev2");
			// An empty nev2 is set to null. Setting InnerText to null leaves an empty element, so
			// nev2 is always present.
			xmlNode3.InnerText = ((!string.IsNullOrEmpty(p.nev2)) ? p.nev2 : null);
			xmlNode.AppendChild(xmlNode3);
			XmlNode xmlNode4 = doc.CreateElement("adoszam");
			xmlNode4.InnerText = p.adoszam;
			xmlNode.AppendChild(xmlNode4);
			XmlNode xmlNode5 = doc.CreateElement("euadoszam");
			xmlNode5.InnerText = p.euadoszam;
			xmlNode.AppendChild(xmlNode5);
			XmlNode xmlNode6 = doc.CreateElement("bankszam");
			xmlNode6.InnerText = p.bankszam;
			xmlNode.AppendChild(xmlNode6);
			XmlNode xmlNode7 = doc.CreateElement("Cim");
			xmlNode.AppendChild(xmlNode7);
			XmlNode xmlNode8 = doc.CreateElement("orszag");
			xmlNode8.InnerText = p.orszag;
			xmlNode7.AppendChild(xmlNode8);
			XmlNode xmlNode9 = doc.CreateElement("telepules");
			xmlNode9.InnerText = p.telepules;
			xmlNode7.AppendChild(xmlNode9);
			XmlNode xmlNode10 = doc.CreateElement("irsz");
			xmlNode10.InnerText = p.irsz;
			xmlNode7.AppendChild(xmlNode10);
			XmlNode xmlNode11 = doc.CreateElement("utca");
			xmlNode11.InnerText = p.utca;
			xmlNode7.AppendChild(xmlNode11);
			XmlNode xmlNode12 = doc.CreateElement("kozterjell");
			xmlNode12.InnerText = p.kozterjell;
			xmlNode7.AppendChild(xmlNode12);
			XmlNode xmlNode13 = doc.CreateElement("hazszam");
			xmlNode13.InnerText = p.hazszam;
			xmlNode7.AppendChild(xmlNode13);
			XmlNode xmlNode14 = doc.CreateElement("epulet");
			xmlNode14.InnerText = p.epulet;
			xmlNode7.AppendChild(xmlNode14);
			XmlNode xmlNode15 = doc.CreateElement("lepcsohaz");
			xmlNode15.InnerText = p.lepcsohaz;
			xmlNode7.AppendChild(xmlNode15);
			XmlNode xmlNode16 = doc.CreateElement("emelet");
			xmlNode16.InnerText = p.emelet;
			xmlNode7.AppendChild(xmlNode16);
			XmlNode xmlNode17 = doc.CreateElement("ajto");
			xmlNode17.InnerText = p.ajto;
			xmlNode7.AppendChild(xmlNode17);
		}

		/// <summary>
		/// Starts a new bizonylat under konyveles and keeps it, and its kontirozasok, as the
		/// current target for xmladd. It requires XML mode, because konyveles is only created
		/// there. datumtip is not used.
		/// </summary>
		public void xmlbizonylat(tbizadat bizadat, int datumtip)
		{
			bizonylat = doc.CreateElement("bizonylat");
			konyveles.AppendChild(bizonylat);
			XmlNode xmlNode = doc.CreateElement("azonosito");
			xmlNode.InnerText = bizadat.s35;
			bizonylat.AppendChild(xmlNode);
			XmlNode newChild = doc.CreateElement("parancs");
			bizonylat.AppendChild(newChild);
			XmlNode xmlNode2 = doc.CreateElement("bizdate");
			xmlNode2.InnerText = bizadat.s05.ToString("yyyy. MM. dd.");
			bizonylat.AppendChild(xmlNode2);
			XmlNode xmlNode3 = doc.CreateElement("teljdate");
			// The fulfilment date falls back to the voucher date s05 when afadat has no value.
			xmlNode3.InnerText = Convert.ToDateTime((bizadat.afadat.HasValue ? bizadat.afadat : bizadat.s05)).ToString("yyyy. MM. dd.");
			bizonylat.AppendChild(xmlNode3);
			XmlNode xmlNode4 = doc.CreateElement("fizhatdate");
			xmlNode4.InnerText = bizadat.s05.ToString("yyyy. MM. dd.");
			bizonylat.AppendChild(xmlNode4);
			// A partner element is written only for a nonzero partnerid.
			if (bizadat.partnerid != 0)
			{
				partnerxml(bizadat.partner, bizonylat);
			}
			// A non-empty currency name marks a foreign-currency voucher. That voucher gets the
			// direction and payable amount along with the HUF total; otherwise only the HUF total
			// is written.
			if (bizadat.devrovnev != "")
			{
				XmlNode xmlNode5 = doc.CreateElement("irany");
				xmlNode5.InnerText = bizadat.devrovnev;
				bizonylat.AppendChild(xmlNode5);
				XmlNode xmlNode6 = doc.CreateElement("fizetendo");
				xmlNode6.InnerText = $"{bizadat.brutto_osszesen:0.00}";
				bizonylat.AppendChild(xmlNode6);
				XmlNode xmlNode7 = doc.CreateElement("atfhuf");
				xmlNode7.InnerText = $"{bizadat.brutto_osszesen_ft:0.00}";
				bizonylat.AppendChild(xmlNode7);
			}
			else
			{
				XmlNode xmlNode8 = doc.CreateElement("atfhuf");
				xmlNode8.InnerText = $"{bizadat.brutto_osszesen_ft:0.00}";
				bizonylat.AppendChild(xmlNode8);
			}
			kontirozasok = doc.CreateElement("kontirozasok");
			bizonylat.AppendChild(kontirozasok);
		}

		/// <summary>
		/// Appends the bank account name, currency and amounts under own. Amounts use "0.00" in the
		/// current culture, so the decimal separator depends on it.
		/// </summary>
		public void bankaddxml(tbizadat bizadat, XmlNode own)
		{
			XmlNode xmlNode = doc.CreateElement("bank");
			own.AppendChild(xmlNode);
			XmlNode xmlNode2 = doc.CreateElement("rsz");
			xmlNode2.InnerText = bizadat.bank.rnev;
			xmlNode.AppendChild(xmlNode2);
			XmlNode xmlNode3 = doc.CreateElement("bname");
			xmlNode3.InnerText = bizadat.bank.banknev;
			xmlNode.AppendChild(xmlNode3);
			XmlNode xmlNode4 = doc.CreateElement("devnev");
			xmlNode4.InnerText = bizadat.devrovnev;
			xmlNode.AppendChild(xmlNode4);
			XmlNode xmlNode5 = doc.CreateElement("devId");
			xmlNode5.InnerText = bizadat.devarf;
			xmlNode.AppendChild(xmlNode5);
			XmlNode xmlNode6 = doc.CreateElement("arf");
			xmlNode6.InnerText = $"{bizadat.arfolyam}";
			xmlNode.AppendChild(xmlNode6);
			XmlNode xmlNode7 = doc.CreateElement("bruttoFt");
			xmlNode7.InnerText = $"{bizadat.devertek:0.00}";
			xmlNode.AppendChild(xmlNode7);
			XmlNode xmlNode8 = doc.CreateElement("nettoFt");
			xmlNode8.InnerText = $"{bizadat.devnetto:0.00}";
			xmlNode.AppendChild(xmlNode8);
			XmlNode xmlNode9 = doc.CreateElement("afaFt");
			xmlNode9.InnerText = $"{bizadat.devafa:0.00}";
			xmlNode.AppendChild(xmlNode9);
		}

		/// <summary>
		/// Adds one naplosor under the kontirozasok of the current voucher. xmlbizonylat must have
		/// been called first, or kontirozasok is null. tip is written for every row, but the detail
		/// fields only when tip is 1. a is reset at the end in both cases.
		/// </summary>
		public void xmladd(tbizadat bizadat)
		{
			XmlNode xmlNode = doc.CreateElement("naplosor");
			kontirozasok.AppendChild(xmlNode);
			XmlNode xmlNode2 = doc.CreateElement("tip");
			xmlNode2.InnerText = a.tip.ToString();
			xmlNode.AppendChild(xmlNode2);
			if (a.tip == 1)
			{
				XmlNode xmlNode3 = doc.CreateElement("S27");
				xmlNode3.InnerText = bizadat.s27;
				xmlNode.AppendChild(xmlNode3);
				XmlNode xmlNode4 = doc.CreateElement("S25");
				xmlNode4.InnerText = bizadat.s25;
				xmlNode.AppendChild(xmlNode4);
				XmlNode xmlNode5 = doc.CreateElement("S20");
				xmlNode5.InnerText = bizadat.s20;
				xmlNode.AppendChild(xmlNode5);
				XmlNode xmlNode6 = doc.CreateElement("S30");
				xmlNode6.InnerText = bizadat.s30;
				xmlNode.AppendChild(xmlNode6);
				XmlNode xmlNode7 = doc.CreateElement("Afadat");
				xmlNode7.InnerText = ((!bizadat.afadat.HasValue) ? string.Empty : Convert.ToDateTime(bizadat.afadat).ToString("yyyy. MM. dd."));
				xmlNode.AppendChild(xmlNode7);
				XmlNode xmlNode8 = doc.CreateElement("Pbiz");
				xmlNode8.InnerText = bizadat.pbiz;
				xmlNode.AppendChild(xmlNode8);
				XmlNode xmlNode9 = doc.CreateElement("S40");
				xmlNode9.InnerText = bizadat.s40;
				xmlNode.AppendChild(xmlNode9);
				XmlNode xmlNode10 = doc.CreateElement("hivjell");
				xmlNode10.InnerText = bizadat.hivjell;
				xmlNode.AppendChild(xmlNode10);
				// S50 is written only when the voucher has no partner. With a partner, the data is
				// already in the partner element of the voucher.
				if (bizadat.partnerid == 0)
				{
					XmlNode xmlNode11 = doc.CreateElement("S50");
					xmlNode11.InnerText = bizadat.s50.ToString();
					xmlNode.AppendChild(xmlNode11);
				}
				XmlNode xmlNode12 = doc.CreateElement("S45");
				xmlNode12.InnerText = bizadat.s45;
				xmlNode.AppendChild(xmlNode12);
				XmlNode xmlNode13 = doc.CreateElement("S60");
				xmlNode13.InnerText = $"{bizadat.s60:0.00}";
				xmlNode.AppendChild(xmlNode13);
				// The VAT elements are written only when a VAT type is set (afatipid not 0).
				if (bizadat.afatipid != 0)
				{
					XmlNode xmlNode14 = doc.CreateElement("S55");
					xmlNode14.InnerText = $"{bizadat.s55:0.00}";
					xmlNode.AppendChild(xmlNode14);
					XmlNode xmlNode15 = doc.CreateElement("afanev");
					xmlNode15.InnerText = bizadat.afanev;
					xmlNode.AppendChild(xmlNode15);
					XmlNode xmlNode16 = doc.CreateElement("afamegj");
					xmlNode16.InnerText = $"{bizadat.s65:0.00}";
					xmlNode.AppendChild(xmlNode16);
					XmlNode xmlNode17 = doc.CreateElement("afaertek");
					xmlNode17.InnerText = $"{bizadat.s70:0.00}";
					xmlNode.AppendChild(xmlNode17);
				}
				XmlNode xmlNode18 = doc.CreateElement("afagyujt");
				xmlNode18.InnerText = bizadat.afagyujt;
				xmlNode.AppendChild(xmlNode18);
				// The bank and currency block is added only when account s27 is a cash or bank
				// account for the period.
				if (strproc.Penztarvagybank_e(bizadat.s27, "Pénzeszköz", bizadat.idoszak_azonosito, ""))
				{
					bankaddxml(bizadat, xmlNode);
				}
				// One felbontas is written per cost split. Each name and description pair is
				// written only when its name is not empty. The values are always written.
				foreach (felbontasdisplay felbontasok in bizadat.felbontasok)
				{
					XmlNode xmlNode19 = doc.CreateElement("felbontas");
					xmlNode.AppendChild(xmlNode19);
					if (!string.IsNullOrEmpty(felbontasok.mname))
					{
						XmlNode xmlNode20 = doc.CreateElement("mname");
						xmlNode20.InnerText = felbontasok.mname;
						xmlNode19.AppendChild(xmlNode20);
						XmlNode xmlNode21 = doc.CreateElement("mleiras");
						xmlNode21.InnerText = felbontasok.mleiras;
						xmlNode19.AppendChild(xmlNode21);
					}
					if (!string.IsNullOrEmpty(felbontasok.khname))
					{
						XmlNode xmlNode22 = doc.CreateElement("khname");
						xmlNode22.InnerText = felbontasok.khname;
						xmlNode19.AppendChild(xmlNode22);
						XmlNode xmlNode23 = doc.CreateElement("khleiras");
						xmlNode23.InnerText = felbontasok.khleiras;
						xmlNode19.AppendChild(xmlNode23);
					}
					if (!string.IsNullOrEmpty(felbontasok.kvname))
					{
						XmlNode xmlNode24 = doc.CreateElement("kvname");
						xmlNode24.InnerText = felbontasok.kvname;
						xmlNode19.AppendChild(xmlNode24);
						XmlNode xmlNode25 = doc.CreateElement("kvleiras");
						xmlNode25.InnerText = felbontasok.kvleiras;
						xmlNode19.AppendChild(xmlNode25);
					}
					XmlNode xmlNode26 = doc.CreateElement("felertek");
					xmlNode26.InnerText = $"{felbontasok.f_ertek:0.00}";
					xmlNode19.AppendChild(xmlNode26);
					XmlNode xmlNode27 = doc.CreateElement("felertekvaluta");
					xmlNode27.InnerText = $"{felbontasok.f_ertekvaluta:0.00}";
					xmlNode19.AppendChild(xmlNode27);
				}
			}
			a.init();
		}

		public void Add()
		{
			// A record is written only when tip is positive. With tip at 0 the call writes nothing
			// and leaves the other fields in a as they are.
			if (a.tip > 0)
			{
				tl.Add("");
				tl.Add("TETEL=" + a.tip);
				// Each field is cleared as soon as it is written, so the same a can be filled
				// again for the next posting. Fields holding 0, 0.0, an empty string or
				// DateTime.MinValue count as unset and are skipped.
				a.tip = 0;
				if (!string.IsNullOrEmpty(a.Sorszam))
				{
					// Each field line is the "^field " prefix, then the padded tag, then the
					// value. The tag includes its leading space.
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
					// The rate is written with default formatting rather than "0.00", so its
					// decimals are not cut to two.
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
				// "^endrec" closes the record, and the empty line after it separates records.
				tl.Add("^endrec");
				tl.Add("");
			}
		}

		/// <summary>
		/// Replaces any existing file at fname. File.Delete does not throw when the file is absent,
		/// and the delete has to come first because the text branch opens with FileMode.CreateNew,
		/// which fails if the file still exists.
		/// </summary>
		public void Save()
		{
			File.Delete(fname);
			if (xml)
			{
				doc.Save(fname);
				return;
			}
			// Text output is written in code page 1250, the Central European code page, so
			// accented field values survive for the importing program.
			FileStream stream = File.Open(fname, FileMode.CreateNew, FileAccess.Write);
			StreamWriter streamWriter = new StreamWriter(stream, Encoding.GetEncoding(1250));
			string text = string.Empty;
			foreach (string item in tl)
			{
				text = text + item + Environment.NewLine;
			}
			// WriteLine adds one more newline after the last line already ended by the loop, so
			// the file ends with an extra empty line.
			streamWriter.WriteLine(text);
			streamWriter.Close();
		}
	}
}
