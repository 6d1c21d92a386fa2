namespace Penztar.www.mnb.hu.webservices {
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetCurrenciesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetCurrenciesRequestBody GetCurrencies;
        
        public GetCurrenciesRequest() {
        }
        
        public GetCurrenciesRequest(Penztar.www.mnb.hu.webservices.GetCurrenciesRequestBody GetCurrencies) {
            this.GetCurrencies = GetCurrencies;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetCurrenciesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCurrenciesResponse", Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetCurrenciesResponseBody GetCurrenciesResponse1;
        
        public GetCurrenciesResponse() {
        }
        
        public GetCurrenciesResponse(Penztar.www.mnb.hu.webservices.GetCurrenciesResponseBody GetCurrenciesResponse1) {
            this.GetCurrenciesResponse1 = GetCurrenciesResponse1;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetCurrencyUnitsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetCurrencyUnitsRequestBody GetCurrencyUnits;
        
        public GetCurrencyUnitsRequest() {
        }
        
        public GetCurrencyUnitsRequest(Penztar.www.mnb.hu.webservices.GetCurrencyUnitsRequestBody GetCurrencyUnits) {
            this.GetCurrencyUnits = GetCurrencyUnits;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetCurrencyUnitsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCurrencyUnitsResponse", Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetCurrencyUnitsResponseBody GetCurrencyUnitsResponse1;
        
        public GetCurrencyUnitsResponse() {
        }
        
        public GetCurrencyUnitsResponse(Penztar.www.mnb.hu.webservices.GetCurrencyUnitsResponseBody GetCurrencyUnitsResponse1) {
            this.GetCurrencyUnitsResponse1 = GetCurrencyUnitsResponse1;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetCurrentExchangeRatesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesRequestBody GetCurrentExchangeRates;
        
        public GetCurrentExchangeRatesRequest() {
        }
        
        public GetCurrentExchangeRatesRequest(Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesRequestBody GetCurrentExchangeRates) {
            this.GetCurrentExchangeRates = GetCurrentExchangeRates;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetCurrentExchangeRatesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCurrentExchangeRatesResponse", Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesResponseBody GetCurrentExchangeRatesResponse1;
        
        public GetCurrentExchangeRatesResponse() {
        }
        
        public GetCurrentExchangeRatesResponse(Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesResponseBody GetCurrentExchangeRatesResponse1) {
            this.GetCurrentExchangeRatesResponse1 = GetCurrentExchangeRatesResponse1;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class GetDateIntervalRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetDateIntervalRequestBody GetDateInterval;
        
        public GetDateIntervalRequest() {
        }
        
        public GetDateIntervalRequest(Penztar.www.mnb.hu.webservices.GetDateIntervalRequestBody GetDateInterval) {
            this.GetDateInterval = GetDateInterval;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetExchangeRatesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetExchangeRatesRequestBody GetExchangeRates;
        
        public GetExchangeRatesRequest() {
        }
        
        public GetExchangeRatesRequest(Penztar.www.mnb.hu.webservices.GetExchangeRatesRequestBody GetExchangeRates) {
            this.GetExchangeRates = GetExchangeRates;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetInfoRequestBody GetInfo;
        
        public GetInfoRequest() {
        }
        
        public GetInfoRequest(Penztar.www.mnb.hu.webservices.GetInfoRequestBody GetInfo) {
            this.GetInfo = GetInfo;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetInfoResponse", Namespace="http://www.mnb.hu/webservices/", Order=0)]
        public Penztar.www.mnb.hu.webservices.GetInfoResponseBody GetInfoResponse1;
        
        public GetInfoResponse() {
        }
        
        public GetInfoResponse(Penztar.www.mnb.hu.webservices.GetInfoResponseBody GetInfoResponse1) {
            this.GetInfoResponse1 = GetInfoResponse1;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MNBArfolyamServiceSoapClient : System.ServiceModel.ClientBase<Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap>, Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap {
        
        // Service address: the "MnbCim" appSettings key of App.config (no endpoint configuration in .NET).
        public static string Cim = System.Configuration.ConfigurationManager.AppSettings["MnbCim"];
        
        public MNBArfolyamServiceSoapClient() : 
                base(new System.ServiceModel.BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max }, new System.ServiceModel.EndpointAddress(Cim)) {
        }
        
        public MNBArfolyamServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Penztar.www.mnb.hu.webservices.GetCurrenciesResponse Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap.GetCurrencies(Penztar.www.mnb.hu.webservices.GetCurrenciesRequest request) {
            return base.Channel.GetCurrencies(request);
        }
        
        public Penztar.www.mnb.hu.webservices.GetCurrenciesResponseBody GetCurrencies(Penztar.www.mnb.hu.webservices.GetCurrenciesRequestBody GetCurrencies1) {
            Penztar.www.mnb.hu.webservices.GetCurrenciesRequest inValue = new Penztar.www.mnb.hu.webservices.GetCurrenciesRequest();
            inValue.GetCurrencies = GetCurrencies1;
            Penztar.www.mnb.hu.webservices.GetCurrenciesResponse retVal = ((Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap)(this)).GetCurrencies(inValue);
            return retVal.GetCurrenciesResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Penztar.www.mnb.hu.webservices.GetCurrencyUnitsResponse Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap.GetCurrencyUnits(Penztar.www.mnb.hu.webservices.GetCurrencyUnitsRequest request) {
            return base.Channel.GetCurrencyUnits(request);
        }
        
        public Penztar.www.mnb.hu.webservices.GetCurrencyUnitsResponseBody GetCurrencyUnits(Penztar.www.mnb.hu.webservices.GetCurrencyUnitsRequestBody GetCurrencyUnits1) {
            Penztar.www.mnb.hu.webservices.GetCurrencyUnitsRequest inValue = new Penztar.www.mnb.hu.webservices.GetCurrencyUnitsRequest();
            inValue.GetCurrencyUnits = GetCurrencyUnits1;
            Penztar.www.mnb.hu.webservices.GetCurrencyUnitsResponse retVal = ((Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap)(this)).GetCurrencyUnits(inValue);
            return retVal.GetCurrencyUnitsResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesResponse Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap.GetCurrentExchangeRates(Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesRequest request) {
            return base.Channel.GetCurrentExchangeRates(request);
        }
        
        public Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesResponseBody GetCurrentExchangeRates(Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesRequestBody GetCurrentExchangeRates1) {
            Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesRequest inValue = new Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesRequest();
            inValue.GetCurrentExchangeRates = GetCurrentExchangeRates1;
            Penztar.www.mnb.hu.webservices.GetCurrentExchangeRatesResponse retVal = ((Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap)(this)).GetCurrentExchangeRates(inValue);
            return retVal.GetCurrentExchangeRatesResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Penztar.www.mnb.hu.webservices.GetDateIntervalResponse Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap.GetDateInterval(Penztar.www.mnb.hu.webservices.GetDateIntervalRequest request) {
            return base.Channel.GetDateInterval(request);
        }
        
        public Penztar.www.mnb.hu.webservices.GetDateIntervalResponseBody GetDateInterval(Penztar.www.mnb.hu.webservices.GetDateIntervalRequestBody GetDateInterval1) {
            Penztar.www.mnb.hu.webservices.GetDateIntervalRequest inValue = new Penztar.www.mnb.hu.webservices.GetDateIntervalRequest();
            inValue.GetDateInterval = GetDateInterval1;
            Penztar.www.mnb.hu.webservices.GetDateIntervalResponse retVal = ((Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap)(this)).GetDateInterval(inValue);
            return retVal.GetDateIntervalResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Penztar.www.mnb.hu.webservices.GetExchangeRatesResponse Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap.GetExchangeRates(Penztar.www.mnb.hu.webservices.GetExchangeRatesRequest request) {
            return base.Channel.GetExchangeRates(request);
        }
        
        public Penztar.www.mnb.hu.webservices.GetExchangeRatesResponseBody GetExchangeRates(Penztar.www.mnb.hu.webservices.GetExchangeRatesRequestBody GetExchangeRates1) {
            Penztar.www.mnb.hu.webservices.GetExchangeRatesRequest inValue = new Penztar.www.mnb.hu.webservices.GetExchangeRatesRequest();
            inValue.GetExchangeRates = GetExchangeRates1;
            Penztar.www.mnb.hu.webservices.GetExchangeRatesResponse retVal = ((Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap)(this)).GetExchangeRates(inValue);
            return retVal.GetExchangeRatesResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Penztar.www.mnb.hu.webservices.GetInfoResponse Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap.GetInfo(Penztar.www.mnb.hu.webservices.GetInfoRequest request) {
            return base.Channel.GetInfo(request);
        }
        
        public Penztar.www.mnb.hu.webservices.GetInfoResponseBody GetInfo(Penztar.www.mnb.hu.webservices.GetInfoRequestBody GetInfo1) {
            Penztar.www.mnb.hu.webservices.GetInfoRequest inValue = new Penztar.www.mnb.hu.webservices.GetInfoRequest();
            inValue.GetInfo = GetInfo1;
            Penztar.www.mnb.hu.webservices.GetInfoResponse retVal = ((Penztar.www.mnb.hu.webservices.MNBArfolyamServiceSoap)(this)).GetInfo(inValue);
            return retVal.GetInfoResponse1;
        }
    }
}
