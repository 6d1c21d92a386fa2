/*
 * Fetches exchange rates for one currency over a date range from a web service over HTTP. It
 * returns the response XML as a string, or an empty string on any failure.
 */
using System;
using System.Net;
using System.Xml;

namespace dotnetcommon
{
    public static class MNB
    {
        public static String MnbRequest(DateTime d1, DateTime d2, string Curr)
        {
            try
            {
                String url = "http://www.mnb.hu/arfolyamok.asmx/GetExchangeRates?" +
                    $"startdate={d1.ToString("yyyy-MM-dd")}&enddate={d2.ToString("yyyy-MM-dd")}&" +
                    $"datumtol=&datumig=&" +
                    $"valuta={Curr}";
                HttpWebRequest MyRequest = WebRequest.Create(url) as HttpWebRequest;
                using HttpWebResponse MyResponse = MyRequest.GetResponse() as HttpWebResponse;
                XmlDocument MyDoc = new XmlDocument();
                // With a null XmlResolver, the loader resolves no external entities or DTDs while
                // parsing the response.
                MyDoc.XmlResolver = null;
                MyDoc.Load(MyResponse.GetResponseStream());
                return MyDoc.InnerXml;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
