// The parts of the MNB exchange-rate service reference that Reference.cs and
// MNBService.cs lack: the contract, two response wrappers, five body types.
namespace Penztar.www.mnb.hu.webservices {

    /// <summary>
    /// WCF service contract of the exchange-rate SOAP service. Each operation takes one request
    /// message object and returns one response message object, so a channel or client built on this
    /// interface can call it.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.mnb.hu/webservices/")]
    public interface MNBArfolyamServiceSoap {

        [System.ServiceModel.OperationContractAttribute()]
        GetCurrenciesResponse GetCurrencies(GetCurrenciesRequest request);

        [System.ServiceModel.OperationContractAttribute()]
        GetCurrencyUnitsResponse GetCurrencyUnits(GetCurrencyUnitsRequest request);

        [System.ServiceModel.OperationContractAttribute()]
        GetCurrentExchangeRatesResponse GetCurrentExchangeRates(GetCurrentExchangeRatesRequest request);

        [System.ServiceModel.OperationContractAttribute()]
        GetDateIntervalResponse GetDateInterval(GetDateIntervalRequest request);

        [System.ServiceModel.OperationContractAttribute()]
        GetExchangeRatesResponse GetExchangeRates(GetExchangeRatesRequest request);

        [System.ServiceModel.OperationContractAttribute()]
        GetInfoResponse GetInfo(GetInfoRequest request);
    }

    /// <summary>
    /// With IsWrapped false, no extra wrapper element is written, so the single body member below
    /// is itself the GetDateIntervalResponse element of the SOAP body.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetDateIntervalResponse {

        /// <summary>
        /// The field has a 1 suffix because C# forbids a member named like its enclosing class;
        /// Name restores the element name used on the wire.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDateIntervalResponse", Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public GetDateIntervalResponseBody GetDateIntervalResponse1;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetExchangeRatesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetExchangeRatesResponse", Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public GetExchangeRatesResponseBody GetExchangeRatesResponse1;
    }

    /// <summary>
    /// It has no data members, so the request serializes as an empty element in the service
    /// namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mnb.hu/webservices/")]
    public class GetCurrenciesRequestBody {
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mnb.hu/webservices/")]
    public class GetCurrenciesResponseBody {

        /// <summary>
        /// EmitDefaultValue false leaves a null result out of the XML instead of writing a nil
        /// element. The whole answer arrives as this one string, and callers parse it themselves.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string GetCurrenciesResult;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mnb.hu/webservices/")]
    public class GetExchangeRatesResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string GetExchangeRatesResult;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mnb.hu/webservices/")]
    public class GetInfoRequestBody {
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.mnb.hu/webservices/")]
    public class GetInfoResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string GetInfoResult;
    }
}
