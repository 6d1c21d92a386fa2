/*
 * Calls a remote SOAP service over plain HTTP: IBelreVan declares four synchronous operations, and
 * BelreVanClient implements each one by passing the request to the WCF channel that ClientBase
 * opens to the configured address.
 */
using System.Configuration;
using System.ServiceModel;
using System.Xml;

namespace dotnetcommon.BelreVan
{
    [ServiceContract]
    public interface IBelreVan
    {
        [OperationContract]
        NewsInfoResponse DownloadNews(NewsRequest request);

        [OperationContract]
        ReadedResponse ReadedNews(NewsRequest request);

        [OperationContract]
        RemoteFileInfo DownloadFile(DownloadRequest request);

        [OperationContract]
        FrissitInfoResponse FrissitInfo(DownloadRequest request);
    }

    public class BelreVanClient : ClientBase<IBelreVan>, IBelreVan
    {
        // Service address: the "BelreVanCim" appSettings key of the program's App.config.
        public static string Cim = ConfigurationManager.AppSettings["BelreVanCim"];

        /// <summary>
        /// Raises the default 64 KB message limit and the XML reader quotas to their maxima, so
        /// large replies such as a DownloadFile result are accepted. Cim is read when the client is
        /// built, so changing it affects later clients only.
        /// </summary>
        public BelreVanClient() : base(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max }, new EndpointAddress(Cim))
        {
        }

        public NewsInfoResponse DownloadNews(NewsRequest request) => Channel.DownloadNews(request);

        public ReadedResponse ReadedNews(NewsRequest request) => Channel.ReadedNews(request);

        public RemoteFileInfo DownloadFile(DownloadRequest request) => Channel.DownloadFile(request);

        public FrissitInfoResponse FrissitInfo(DownloadRequest request) => Channel.FrissitInfo(request);
    }
}
