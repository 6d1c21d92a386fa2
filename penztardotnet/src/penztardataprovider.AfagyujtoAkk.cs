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
			DbSet<apeh_agy> source = wkdc.apeh_agy;
			return source.OrderBy(x => x.gyujto_kod).ToList();
		}

		private bool EgyAfagyujtoadatkiolvas(kontir_elsoEntities _wkdcx, string agy, ref apeh_agy adat)
		{
			kontir_elsoEntities kontir_elsoEntities = _wkdcx ?? wkdc;
			try
			{
				adat.gyujto_kod = "";
				if (!string.IsNullOrEmpty(agy))
				{
					DbSet<apeh_agy> source = kontir_elsoEntities.apeh_agy;
					foreach (apeh_agy item in from x in source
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
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(filename);
			string text = xmlDocument.InnerXml;
			text = strproc.LowerCaseTags(text);
			text = text.Replace(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55352), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55370));
			text = text.Replace(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55388), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55396));
			text = text.Replace(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55402), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55410));
			text = text.Replace(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55416), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(52962));
			XElement xElement = XElement.Parse(text);
			if (xElement != null)
			{
				using kontir_elsoEntities kontir_elsoEntities = new kontir_elsoEntities(ConnString);
				DbContextTransaction dbContextTransaction = null;
				try
				{
					kontir_elsoEntities.Database.Connection.Open();
					dbContextTransaction = kontir_elsoEntities.Database.BeginTransaction();
					IEnumerable<XElement> source = from f in xElement.Elements(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55446))
	                    select f;
					string text2 = string.Empty;
					string query = string.Empty;
					foreach (XElement item in source)
					{
						text2 = item.Attribute(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55522)).Value.ToLower();
						if (!(text2 == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87674)))
						{
							continue;
						}
						kontir_elsoEntities.Database.ExecuteSqlCommand(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87694));
						query = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55574) + text2 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55172);
						IEnumerable<XElement> source2 = from f in item.Elements(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55460))
		                    select f;
						foreach (XElement item2 in source2)
						{
							string text3 = string.Empty;
							string text4 = string.Empty;
							string text5 = string.Empty;
							IEnumerable<XElement> source3 = from g in item2.Elements(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55476))
			                    select g;
							foreach (XElement item3 in source3)
							{
								string text6 = item3.Attribute(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55658)).Value;
								string text7 = item3.Value;
								text7 = StringExtensions.MindStringCsere(text7, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55664), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55670));
								text7 = StringExtensions.MindStringCsere(text7, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55670), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55678));
								if (text6 == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87728) || text6 == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87752))
								{
									text3 = text3 + text6 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(7686);
									text4 += ((!string.IsNullOrEmpty(text7)) ? (fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55664) + text7 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55756)) : fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55742));
								}
							}
							text3 = text3.Substring(0, text3.Length - 1);
							text4 = text4.Substring(0, text4.Length - 1);
							text5 = query + text3 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(55764) + text4 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(10200);
							kontir_elsoEntities.Database.ExecuteSqlCommand(text5);
						}
					}
					kontir_elsoEntities.SaveChanges();
					dbContextTransaction.Commit();
					return true;
				}
				catch (Exception ex)
				{
					dbContextTransaction?.Rollback();
					err = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87776) + ex.Message + ((ex.InnerException != null) ? (Environment.NewLine + ex.InnerException.Message) : string.Empty);
					return false;
				}
				finally
				{
					dbContextTransaction?.Dispose();
					if (kontir_elsoEntities.Database.Connection.State == ConnectionState.Open)
					{
						kontir_elsoEntities.Database.Connection.Close();
					}
				}
			}
			return true;
		}

		public List<akkpb> GetAllAkk(short iid, short tipus)
		{
			kontir_elsoEntities kontir_elsoEntities = new kontir_elsoEntities(ConnString);
			DbSet<akkpb> source = kontir_elsoEntities.akkpb;
			IQueryable<akkpb> source2 = from x in source
	            where x.idoszak_azonosito == iid && x.tipus == tipus
	            orderby x.akkpbid
	            select x;
			return source2.ToList();
		}

		public akkpb EgyAkkadatKiolvas(kontir_elsoEntities _wkdc, int iid, short tipus, string akkpbid)
		{
			kontir_elsoEntities kontir_elsoEntities = _wkdc ?? wkdc;
			DbSet<akkpb> source = kontir_elsoEntities.akkpb;
			return source.FirstOrDefault(x => x.idoszak_azonosito == iid && x.tipus == tipus && x.akkpbid == akkpbid);
		}

		public bool AkkpbMuv(akkpb adat, short newormodi)
		{
			try
			{
				adat.akkpbmegj = (string.IsNullOrEmpty(adat.akkpbmegj) ? null : adat.akkpbmegj);
				adat.akkpbmegnevezes = (string.IsNullOrEmpty(adat.akkpbmegnevezes) ? null : adat.akkpbmegnevezes);
				adat.akkfksz = (string.IsNullOrEmpty(adat.akkfksz) ? null : adat.akkfksz);
				adat.akkpbafa = (string.IsNullOrEmpty(adat.akkpbafa) ? null : adat.akkpbafa);
				adat.akkpbell = (string.IsNullOrEmpty(adat.akkpbell) ? null : adat.akkpbell);
				adat.gyujto_kod = (string.IsNullOrEmpty(adat.gyujto_kod) ? null : adat.gyujto_kod);
				if (newormodi == 0)
				{
					wkdc.akkpb.Add(adat);
				}
				if (newormodi == 1)
				{
					DbSet<akkpb> source = wkdc.akkpb;
					foreach (akkpb item in from x in source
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
				if (newormodi == 2)
				{
					DbSet<akkpb> source2 = wkdc.akkpb;
					IQueryable<akkpb> source3 = from x in source2
		                where x.idoszak_azonosito == adat.idoszak_azonosito && x.tipus == adat.tipus && x.akkpbid == adat.akkpbid
		                select x;
					foreach (akkpb item2 in source3)
					{
						wkdc.akkpb.Remove(item2);
					}
				}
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
			string text = string.Empty;
			text += fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87810);
			return text + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(87938);
		}
	}
}
