// Stand-in for the MNB exchange-rate service (www.mnb.hu/arfolyamok.asmx): its six SOAP operations and the
// HTTP GET form of dotnetcommon.MNB.MnbRequest, answered from the rates it is given.
using System.Globalization;
using System.Web;
using System.Xml.Linq;

namespace ServiceStubs
{
    public record Arfolyam(DateTime Nap, string Deviza, int Egyseg, decimal Ertek);

    public class MnbStub(IEnumerable<Arfolyam> arfolyamok) : SoapStub
    {
        static readonly XNamespace M = "http://www.mnb.hu/webservices/";

        protected override XElement Soap(string muvelet, XElement k, List<XElement> fejek) =>
            new XElement(M + muvelet + "Response", new XElement(M + muvelet + "Result",
                Eredmeny(muvelet, (string)k.Element(M + "startDate"), (string)k.Element(M + "endDate"), (string)k.Element(M + "currencyNames")).ToString(SaveOptions.DisableFormatting)));

        protected override string Get(Uri cim)
        {
            var q = HttpUtility.ParseQueryString(cim.Query);
            return new XElement(M + "string", Eredmeny(cim.Segments[^1], q["startdate"], q["enddate"], q["valuta"]).ToString(SaveOptions.DisableFormatting)).ToString();
        }

        static XElement Napok(string nev, IEnumerable<Arfolyam> l) => new XElement(nev, l.GroupBy(a => a.Nap).OrderByDescending(g => g.Key).Select(g =>
            new XElement("Day", new XAttribute("date", Nap(g.Key)), g.Select(a =>
                new XElement("Rate", new XAttribute("unit", a.Egyseg), new XAttribute("curr", a.Deviza), a.Ertek.ToString(CultureInfo.InvariantCulture).Replace('.', ','))))));

        static string Nap(DateTime d) => d.ToString("yyyy-MM-dd");

        XElement Eredmeny(string muvelet, string tol, string ig, string devizak)
        {
            string[] d = (devizak ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            DateTime elso = arfolyamok.Min(a => a.Nap), utolso = arfolyamok.Max(a => a.Nap);
            var osszes = new XElement("Currencies", arfolyamok.Select(a => a.Deviza).Distinct().Select(c => new XElement("Curr", c)));
            // GetCurrentExchangeRates answers with the latest day among the given rates, and
            // GetCurrencies and GetInfo list only the currencies among them, whereas the MNB
            // service answers from all the rates it has published.
            return muvelet switch
            {
                "GetExchangeRates" => Napok("MNBExchangeRates", arfolyamok.Where(a => a.Nap >= DateTime.Parse(tol) && a.Nap <= DateTime.Parse(ig) && d.Contains(a.Deviza))),
                "GetCurrentExchangeRates" => Napok("MNBCurrentExchangeRates", arfolyamok.Where(a => a.Nap == utolso)),
                "GetCurrencies" => new XElement("MNBCurrencies", osszes),
                "GetCurrencyUnits" => new XElement("MNBCurrencyUnits", new XElement("Units", arfolyamok.Where(a => d.Contains(a.Deviza)).DistinctBy(a => a.Deviza)
                    .Select(a => new XElement("Unit", new XAttribute("curr", a.Deviza), a.Egyseg)))),
                "GetDateInterval" => new XElement("MNBStoredInterval", new XElement("DateInterval", new XAttribute("startdate", Nap(elso)), new XAttribute("enddate", Nap(utolso)))),
                "GetInfo" => new XElement("MNBExchangeRatesQueryValues", new XElement("FirstDate", Nap(elso)), new XElement("LastDate", Nap(utolso)), osszes),
                _ => throw new NotSupportedException(muvelet)
            };
        }
    }
}
