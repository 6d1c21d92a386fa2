/*
 * Reads and writes two tables through Entity Framework contexts: apeh_agy rows looked up by
 * gyujto_kod, and akkpb rows keyed by idoszak_azonosito, tipus and akkpbid. Methods that take a
 * context use it when one is passed and otherwise fall back on the shared wkdc context, while
 * GetAllAkk and the XML import open their own context from ConnString. The import reads an XML
 * file, normalises its text, and writes the rows of one selected table with raw SQL inside a
 * single transaction. Failures are reported as a false return, with the XML import also filling an
 * error text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace penztardotnet
{
	public partial class penztardataprovider
	{
		public List<apeh_agy> GetAllAfagyujto()
		{
			// Runs on the shared wkdc context and returns every row, sorted by gyujto_kod.
			return wkdc.apeh_agy.OrderBy(x => x.gyujto_kod).ToList();
		}

		/// <summary>
		/// Fills the caller's adat in place and returns false only when an exception is thrown, so
		/// a true result does not mean a row was found.
		/// </summary>
		private bool EgyAfagyujtoadatkiolvas(kontir_elsoEntities _wkdcx, string agy, ref apeh_agy adat)
		{
			kontir_elsoEntities wkdclocal = _wkdcx ?? wkdc;
			try
			{
				// Reset first so that an empty gyujto_kod afterwards tells the caller no row
				// matched; megnevezes is not reset and keeps its earlier value in that case.
				adat.gyujto_kod = "";
				if (!string.IsNullOrEmpty(agy))
				{
					// Each match overwrites adat, so if several rows share the code the last one
					// read wins.
					foreach (apeh_agy item in from x in wkdclocal.apeh_agy
		                where x.gyujto_kod == agy
		                select x)
					{
						adat.gyujto_kod = item.gyujto_kod;
						adat.megnevezes = item.megnevezes;
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool AixConvertAndImport(string filename, ref string err)
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, external entities and DTDs referenced by the file are not fetched.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(filename);
			string xmlszoveg = xmlDocument.InnerXml;
			// Tag names are lowered before parsing, so the lower-case element and attribute names
			// used below match whatever case the file used.
			xmlszoveg = strproc.LowerCaseTags(xmlszoveg);
			xmlszoveg = xmlszoveg.Replace(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55352), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55370));
			xmlszoveg = xmlszoveg.Replace(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55388), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55396));
			xmlszoveg = xmlszoveg.Replace(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55402), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55410));
			xmlszoveg = xmlszoveg.Replace(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55416), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(52962));
			XElement xElement = XElement.Parse(xmlszoveg);
			if (xElement != null)
			{
				using kontir_elsoEntities wkdcx = new kontir_elsoEntities(ConnString);
				// Stays null until BeginTransaction succeeds, which is why the catch and finally
				// blocks use null-conditional calls.
				DbContextTransaction dbContextTransaction = null;
				try
				{
					// Opening the connection by hand keeps it open across every ExecuteSqlCommand,
					// so all of them run in the one transaction.
					wkdcx.Database.Connection.Open();
					dbContextTransaction = wkdcx.Database.BeginTransaction();
					IEnumerable<XElement> tablak = from f in xElement.Elements(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55446))
	                    select f;
					string tablanev = string.Empty;
					string query = string.Empty;
					foreach (XElement tabla in tablak)
					{
						tablanev = tabla.Attribute(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55522)).Value.ToLower();
						// Only the table whose lowered name equals this one value is imported; all
						// other tables are skipped.
						if (!(tablanev == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87674)))
						{
							continue;
						}
						// This fixed command runs once before the table's rows, inside the same
						// transaction, so it is undone if any row fails.
						wkdcx.Database.ExecuteSqlCommand(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87694));
						query = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55574) + tablanev + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55172);
						IEnumerable<XElement> sorok = from f in tabla.Elements(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55460))
		                    select f;
						foreach (XElement sor in sorok)
						{
							string mezok = string.Empty;
							string ertekek = string.Empty;
							string parancs = string.Empty;
							IEnumerable<XElement> mezoelemek = from g in sor.Elements(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55476))
			                    select g;
							foreach (XElement mezo in mezoelemek)
							{
								string mezonev = mezo.Attribute(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55658)).Value;
								string ertek = mezo.Value;
								ertek = StringExtensions.MindStringCsere(ertek, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55664), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55670));
								// The second search string is the first replacement's output, so
								// text made by the first call is replaced again; swapping the two
								// calls changes the result.
								ertek = StringExtensions.MindStringCsere(ertek, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55670), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55678));
								// Only these two fields go into the command; other fields of the
								// row are ignored.
								if (mezonev == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87728) || mezonev == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87752))
								{
									mezok = mezok + mezonev + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(7686);
									// An empty value gets a fixed literal, while any other value
									// is wrapped in the same string used in the first replacement
									// above plus a suffix.
									ertekek += ((!string.IsNullOrEmpty(ertek)) ? (fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55664) + ertek + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55756)) : fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55742));
								}
							}
							// Drops the last character of each list; if neither field was present
							// the lists are empty, Substring throws, and the whole import is
							// rolled back.
							mezok = mezok.Substring(0, mezok.Length - 1);
							ertekek = ertekek.Substring(0, ertekek.Length - 1);
							parancs = query + mezok + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55764) + ertekek + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(10200);
							wkdcx.Database.ExecuteSqlCommand(parancs);
						}
					}
					wkdcx.SaveChanges();
					// Committed only after every row succeeded, so the import is all or nothing.
					dbContextTransaction.Commit();
					return true;
				}
				catch (Exception ex)
				{
					dbContextTransaction?.Rollback();
					// The error text joins a fixed prefix, the exception message and, on a new
					// line, the inner exception's message when there is one.
					err = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87776) + ex.Message + ((ex.InnerException != null) ? (Environment.NewLine + ex.InnerException.Message) : string.Empty);
					return false;
				}
				finally
				{
					dbContextTransaction?.Dispose();
					// Closes the connection opened by hand above, whether the import succeeded or
					// failed.
					if (wkdcx.Database.Connection.State == ConnectionState.Open)
					{
						wkdcx.Database.Connection.Close();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Uses a new context each call and returns rows of one idoszak_azonosito and tipus,
		/// ordered by akkpbid.
		/// </summary>
		public List<akkpb> GetAllAkk(short iid, short tipus)
		{
			kontir_elsoEntities wkdcx = new kontir_elsoEntities(ConnString);
			IQueryable<akkpb> lekerdezes = from x in wkdcx.akkpb
	            where x.idoszak_azonosito == iid && x.tipus == tipus
	            orderby x.akkpbid
	            select x;
			return lekerdezes.ToList();
		}

		public akkpb EgyAkkadatKiolvas(kontir_elsoEntities _wkdc, int iid, short tipus, string akkpbid)
		{
			kontir_elsoEntities wkdclocal = _wkdc ?? wkdc;
			// Returns null when no row has this key.
			return wkdclocal.akkpb.FirstOrDefault(x => x.idoszak_azonosito == iid && x.tipus == tipus && x.akkpbid == akkpbid);
		}

		/// <summary>
		/// newormodi chooses the action: New adds adat, Modi copies fields onto rows with the same
		/// key, Torol removes them, and any other value only saves pending changes on wkdc.
		/// </summary>
		public bool AkkpbMuv(akkpb adat, short newormodi)
		{
			try
			{
				// Empty strings become null, so these six fields are stored either with text or as
				// null; akkpbkjell is not normalised.
				adat.akkpbmegj = (string.IsNullOrEmpty(adat.akkpbmegj) ? null : adat.akkpbmegj);
				adat.akkpbmegnevezes = (string.IsNullOrEmpty(adat.akkpbmegnevezes) ? null : adat.akkpbmegnevezes);
				adat.akkfksz = (string.IsNullOrEmpty(adat.akkfksz) ? null : adat.akkfksz);
				adat.akkpbafa = (string.IsNullOrEmpty(adat.akkpbafa) ? null : adat.akkpbafa);
				adat.akkpbell = (string.IsNullOrEmpty(adat.akkpbell) ? null : adat.akkpbell);
				adat.gyujto_kod = (string.IsNullOrEmpty(adat.gyujto_kod) ? null : adat.gyujto_kod);
				if (newormodi == (short)MuvFajta.New)
				{
					wkdc.akkpb.Add(adat);
				}
				if (newormodi == (short)MuvFajta.Modi)
				{
					// Key fields are left unchanged; only the descriptive fields are copied.
					foreach (akkpb item in from x in wkdc.akkpb
		                where x.idoszak_azonosito == adat.idoszak_azonosito && x.tipus == adat.tipus && x.akkpbid == adat.akkpbid
		                select x)
					{
						item.akkfksz = adat.akkfksz;
						item.akkpbafa = adat.akkpbafa;
						item.akkpbell = adat.akkpbell;
						item.akkpbkjell = adat.akkpbkjell;
						item.akkpbmegj = adat.akkpbmegj;
						item.akkpbmegnevezes = adat.akkpbmegnevezes;
						item.gyujto_kod = adat.gyujto_kod;
					}
				}
				if (newormodi == (short)MuvFajta.Torol)
				{
					IQueryable<akkpb> torlendok = from x in wkdc.akkpb
		                where x.idoszak_azonosito == adat.idoszak_azonosito && x.tipus == adat.tipus && x.akkpbid == adat.akkpbid
		                select x;
					foreach (akkpb torlendo in torlendok)
					{
						wkdc.akkpb.Remove(torlendo);
					}
				}
				// One SaveChanges persists whichever action ran, and any exception from it or
				// earlier yields false.
				wkdc.SaveChanges();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public string AkkpbListasqlosszeallit(Listaparams par)
		{
			string sqlstr = string.Empty;
			sqlstr += fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87810);
			// The result is two fixed strings joined.
			return sqlstr + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87938);
		}
	}
}
