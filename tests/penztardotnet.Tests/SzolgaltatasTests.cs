/*
 * Runs the service clients against local stubs: the newsletter and file download service, and the
 * exchange rate service, both through the default web proxy and through the SOAP client. The stubs
 * serve the shared rate table, and the helpers turn both served and expected rates into sorted
 * tuples, so each check is one array comparison.
 */
using System.Net;
using System.Xml.Linq;
using dotnetcommon;
using dotnetcommon.BelreVan;
using Penztar.www.mnb.hu.webservices;
using ServiceStubs;
using Xunit;

namespace penztardotnet.Tests
{
    // One class: the tests change static settings (client addresses, the default proxy).
    public class SzolgaltatasTests
    {
        /// <summary>
        /// Four days from 4 March, three currencies a day, so 12 rates. Values move with the day
        /// index n, for example EUR on day 2 is 392.5. JPY is quoted per 100 units.
        /// </summary>
        static readonly Arfolyam[] Arfolyamok = Enumerable.Range(0, 4).SelectMany(n => new[]
        {
            new Arfolyam(new DateTime(2024, 3, 4).AddDays(n), "EUR", 1, 390.5m + n),
            new Arfolyam(new DateTime(2024, 3, 4).AddDays(n), "USD", 1, 360.25m - n),
            new Arfolyam(new DateTime(2024, 3, 4).AddDays(n), "JPY", 100, 240m + n),
        }).ToArray();

        /// <summary>
        /// Each Rate takes its date from its parent's date attribute. The comma decimal is turned
        /// into a dot before an invariant parse, and sorting removes any dependence on the
        /// service's order.
        /// </summary>
        static (string, string, decimal)[] Rates(string xml) => XDocument.Parse(xml).Descendants("Rate")
            .Select(r => ((string)r.Parent.Attribute("date"), (string)r.Attribute("curr"), decimal.Parse(r.Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture)))
            .OrderBy(r => r).ToArray();

        /// <summary>
        /// Keeps rates dated before 4 March plus napok days. For example, Vart(2, "USD") gives 4
        /// March at 360.25 and 5 March at 359.25.
        /// </summary>
        static (string, string, decimal)[] Vart(int napok, params string[] devizak) => Arfolyamok
            .Where(a => a.Nap < new DateTime(2024, 3, 4).AddDays(napok) && devizak.Contains(a.Deviza))
            .Select(a => (a.Nap.ToString("yyyy-MM-dd"), a.Deviza, a.Ertek)).OrderBy(r => r).ToArray();

        [Fact]
        public void BelreVan_newsletter_read_once_and_file_downloaded()
        {
            // 200000 bytes cycling through every byte value, so a truncated or reordered download
            // fails the byte comparison.
            string fajl = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            byte[] tartalom = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(fajl, tartalom);
            using var stub = new BelreVanStub(7, "<html><body>Hírlevél</body></html>", fajl, "Új verzió");
            stub.Start();
            // Cim is static, which is why these tests share one class.
            BelreVanClient.Cim = stub.Cim + "BelreVan";
            IBelreVan fvSrv = new BelreVanClient();

            // What infonews.ShowInfonews sends, then rtfPopup's read confirmation.
            var nwr = new NewsRequest { RegkodMd5 = strproc.Md5AddSecret("YOUR_SECRET_SALT" + "R-1"), PrgKod = 12, Datum = DateTime.Now, Tipus = 0, HirlevelAzon = 0 };
            // The first request gets status 0, the count 7 and the text. After Tipus 1 confirms
            // reading that newsletter id, the same request gets status 1.
            NewsInfoResponse newsinfo = fvSrv.DownloadNews(nwr);
            Assert.Equal((0, 7, "<html><body>Hírlevél</body></html>"), (newsinfo.Status, newsinfo.HirlevelDb, newsinfo.HirlevelSzoveg));
            nwr.Datum = DateTime.Now;
            nwr.HirlevelAzon = newsinfo.HirlevelAzon;
            nwr.Tipus = 1;
            Assert.Equal(0, fvSrv.ReadedNews(nwr).Status);
            nwr.Tipus = 0;
            Assert.Equal(1, fvSrv.DownloadNews(nwr).Status);

            // The provider's file download and update information (penztardataprovider.FelbontasFrissites.cs).
            var p = new penztardataprovider();
            // tpath goes in as the target directory and comes back as the written file's path,
            // which the next assertion reads.
            string cel = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar, tpath = cel, leiras = null;
            Assert.Equal(0, p.FileDownLoadService(2, 2024, ref tpath, null));
            Assert.Equal(tartalom, File.ReadAllBytes(tpath));
            // The update date is the served file's last write time, and the description comes back
            // through leiras.
            Assert.Equal(File.GetLastWriteTime(fajl), p.FrissitInfoService(2, 2024, ref leiras));
            Assert.Equal("Új verzió", leiras);
            File.Delete(fajl);
            // tpath is reset because the previous call replaced it with the file path. With the
            // served file deleted, the download returns 1.
            tpath = cel;
            Assert.Equal(1, p.FileDownLoadService(2, 2024, ref tpath, null));
        }

        [Fact]
        public void MnbRequest_returns_the_stored_rates_through_the_proxy_and_empty_when_the_service_fails()
        {
            // Not in a using block, because the stub is disposed halfway through to make the
            // service fail.
            var stub = new MnbStub(Arfolyamok);
            stub.Start();
            IWebProxy regi = WebRequest.DefaultWebProxy;
            // MnbRequest reaches the stub only through the default proxy. The old proxy is put
            // back in finally so that later tests are unaffected.
            WebRequest.DefaultWebProxy = new WebProxy(stub.Cim);
            try
            {
                string xml = MNB.MnbRequest(new DateTime(2024, 3, 4), new DateTime(2024, 3, 5), "USD");
                // The root element's text is itself rate XML, so it is parsed a second time. 4 to
                // 5 March inclusive is two days, hence Vart(2).
                Assert.Equal(Vart(2, "USD"), Rates(XDocument.Parse(xml).Root.Value));
                stub.Dispose();
                // With the stub gone, the call yields an empty string rather than an exception.
                Assert.Equal("", MNB.MnbRequest(new DateTime(2024, 3, 4), new DateTime(2024, 3, 5), "USD"));
            }
            finally
            {
                WebRequest.DefaultWebProxy = regi;
            }
        }

        [Fact]
        public void Mnb_soap_client_gives_two_currencies_over_three_days()
        {
            using var stub = new MnbStub(Arfolyamok);
            stub.Start();
            MNBArfolyamServiceSoapClient.Cim = stub.Cim + "arfolyamok.asmx";
            var cli = new MNBArfolyamServiceSoapClient();
            // The end date is inclusive, so 4 to 6 March gives three days per currency.
            var r = cli.GetExchangeRates(new GetExchangeRatesRequestBody { startDate = "2024-03-04", endDate = "2024-03-06", currencyNames = "EUR,JPY" });
            Assert.Equal(Vart(3, "EUR", "JPY"), Rates(r.GetExchangeRatesResult));
        }
    }
}
