// Stand-in for the outside SOAP services the program calls (BelreVan news and update service, MNB
// exchange-rate service): a minimal HTTP/1.1 server on 127.0.0.1 that also takes proxy-form requests.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace ServiceStubs
{
    public abstract class SoapStub : IDisposable
    {
        static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/";
        TcpListener figyelo;

        public string Cim => $"http://127.0.0.1:{((IPEndPoint)figyelo.LocalEndpoint).Port}/";

        // Answers one SOAP operation: the body element of the reply, its headers added to fejek.
        protected abstract XElement Soap(string muvelet, XElement keres, List<XElement> fejek);

        protected virtual string Get(Uri cim) => throw new NotSupportedException(cim.ToString());

        public void Start(int port = 0)
        {
            figyelo = new TcpListener(IPAddress.Loopback, port);
            figyelo.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient kliens;
                    try { kliens = await figyelo.AcceptTcpClientAsync(); } catch { return; }
                    using (kliens) try { Kiszolgal(kliens.GetStream()); } catch (Exception) { }
                }
            });
        }

        void Kiszolgal(NetworkStream s)
        {
            string Sor()
            {
                var sb = new StringBuilder();
                for (int b; (b = s.ReadByte()) >= 0 && b != '\n';) sb.Append((char)b);
                return sb.ToString().TrimEnd('\r');
            }
            string[] keres = Sor().Split(' ');
            var fejlec = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string sor; (sor = Sor()) != "";) fejlec[sor[..sor.IndexOf(':')]] = sor[(sor.IndexOf(':') + 1)..].Trim();
            // The body is read by Content-Length only; a chunked body is not read here, unlike in
            // a full HTTP/1.1 server.
            byte[] torzs = new byte[int.Parse(fejlec.GetValueOrDefault("Content-Length", "0"))];
            s.ReadExactly(torzs);
            // A failure is answered as a 500 with the bare message, not with the SOAP Fault
            // envelope that SOAP 1.1 services send.
            string kod = "200 OK", valasz;
            try
            {
                if (fejlec.TryGetValue("SOAPAction", out string action))
                {
                    var fejek = new List<XElement>();
                    var body = Soap(action.Trim('"').Split('/')[^1], XElement.Load(new MemoryStream(torzs)).Element(S + "Body").Elements().First(), fejek);
                    valasz = new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S), new XElement(S + "Header", fejek), new XElement(S + "Body", body)).ToString(SaveOptions.DisableFormatting);
                }
                else valasz = Get(new Uri(new Uri(Cim), keres[1]));
            }
            catch (Exception e)
            {
                (kod, valasz) = ("500 Internal Server Error", e.Message);
            }
            byte[] v = Encoding.UTF8.GetBytes(valasz);
            s.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {kod}\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {v.Length}\r\nConnection: close\r\n\r\n"));
            s.Write(v);
        }

        public void Dispose() => figyelo.Stop();
    }
}
