// Stand-in for the BelreVan news and update service (contract dotnetcommon.BelreVan.IBelreVan): offers one
// newsletter until a registration marks it read, and one file for download and update information.
using System.Xml.Linq;

namespace ServiceStubs
{
    public class BelreVanStub(int azon, string hirlevel, string fajl, string leiras) : SoapStub
    {
        static readonly XNamespace T = "http://tempuri.org/";
        readonly DateTime datum = DateTime.Now;
        readonly HashSet<string> olvasta = new();

        protected override XElement Soap(string muvelet, XElement k, List<XElement> fejek)
        {
            string regkod = (string)k.Element(T + "RegkodMd5");
            bool van = File.Exists(fajl);
            switch (muvelet)
            {
                case "DownloadNews":
                    bool uj = !olvasta.Contains(regkod);
                    fejek.AddRange([new XElement(T + "HirlevelDat", datum), new XElement(T + "Status", uj ? 0 : 1)]);
                    return new XElement(T + "NewsInfoResponse", new XElement(T + "HirlevelAzon", azon), new XElement(T + "HirlevelDb", azon), new XElement(T + "HirlevelSzoveg", uj ? hirlevel : ""));
                case "ReadedNews":
                    bool jo = (int)k.Element(T + "Tipus") == 1 && (int)k.Element(T + "HirlevelAzon") == azon;
                    if (jo) olvasta.Add(regkod);
                    fejek.Add(new XElement(T + "Status", jo ? 0 : 1));
                    return new XElement(T + "ReadedResponse");
                case "DownloadFile":
                    byte[] adat = van ? File.ReadAllBytes(fajl) : [];
                    fejek.AddRange([new XElement(T + "FileName", Path.GetFileName(fajl)), new XElement(T + "Length", adat.Length), new XElement(T + "Status", van ? 0 : 1)]);
                    return new XElement(T + "RemoteFileInfo", new XElement(T + "FileByteStream", Convert.ToBase64String(adat)));
                case "FrissitInfo":
                    fejek.AddRange([new XElement(T + "Length", van ? new FileInfo(fajl).Length : 0), new XElement(T + "Status", van ? 0 : 1), new XElement(T + "UtolsoFrissitDat", van ? File.GetLastWriteTime(fajl) : DateTime.MinValue)]);
                    return new XElement(T + "FrissitInfoResponse", new XElement(T + "FrissitesSzoveg", leiras));
            }
            throw new NotSupportedException(muvelet);
        }
    }
}
