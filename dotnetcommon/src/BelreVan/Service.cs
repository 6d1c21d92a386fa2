using System;
using System.IO;
using System.ServiceModel;

namespace dotnetcommon.BelreVan
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "DownloadRequest", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class DownloadRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public System.Nullable<System.DateTime> DateD2;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public int Ev;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public int Licenszkod;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=3)]
        public int PrgKod;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=4)]
        public string RegkodMd5;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=5)]
        public short Tipus;
        
        public DownloadRequest()
        {
        }
        
        public DownloadRequest(System.Nullable<System.DateTime> DateD2, int Ev, int Licenszkod, int PrgKod, string RegkodMd5, short Tipus)
        {
            this.DateD2 = DateD2;
            this.Ev = Ev;
            this.Licenszkod = Licenszkod;
            this.PrgKod = PrgKod;
            this.RegkodMd5 = RegkodMd5;
            this.Tipus = Tipus;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "RemoteFileInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class RemoteFileInfo
    {
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public string FileName;
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public double Length;
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public int Status;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream FileByteStream;
        
        public RemoteFileInfo()
        {
        }
        
        public RemoteFileInfo(string FileName, double Length, int Status, System.IO.Stream FileByteStream)
        {
            this.FileName = FileName;
            this.Length = Length;
            this.Status = Status;
            this.FileByteStream = FileByteStream;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName="FrissitInfoResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class FrissitInfoResponse
    {
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public double Length;
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public int Status;
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public System.DateTime UtolsoFrissitDat;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string FrissitesSzoveg;
        
        public FrissitInfoResponse()
        {
        }
        
        public FrissitInfoResponse(double Length, int Status, System.DateTime UtolsoFrissitDat, string FrissitesSzoveg)
        {
            this.Length = Length;
            this.Status = Status;
            this.UtolsoFrissitDat = UtolsoFrissitDat;
            this.FrissitesSzoveg = FrissitesSzoveg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "SzolgBerlesInfoResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class SzolgBerlesInfoResponse
    {
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public System.DateTime LejaratiDatum;
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public int OsszDB;
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public int Status;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public int MaradekDB;
        
        public SzolgBerlesInfoResponse()
        {
        }
        
        public SzolgBerlesInfoResponse(System.DateTime LejaratiDatum, int OsszDB, int Status, int MaradekDB)
        {
            this.LejaratiDatum = LejaratiDatum;
            this.OsszDB = OsszDB;
            this.Status = Status;
            this.MaradekDB = MaradekDB;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "NewsRequest", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class NewsRequest
    {

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public System.DateTime Datum;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int HirlevelAzon;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public int PrgKod;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 3)]
        public string RegkodMd5;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 4)]
        public short Tipus;

        public NewsRequest()
        {
        }

        public NewsRequest(System.DateTime Datum, int HirlevelAzon, int PrgKod, string RegkodMd5, short Tipus)
        {
            this.Datum = Datum;
            this.HirlevelAzon = HirlevelAzon;
            this.PrgKod = PrgKod;
            this.RegkodMd5 = RegkodMd5;
            this.Tipus = Tipus;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "NewsInfoResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class NewsInfoResponse
    {

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public System.DateTime HirlevelDat;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public int Status;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public int HirlevelAzon;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public int HirlevelDb;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public string HirlevelSzoveg;

        public NewsInfoResponse()
        {
        }

        public NewsInfoResponse(System.DateTime HirlevelDat, int Status, int HirlevelAzon, int HirlevelDb, string HirlevelSzoveg)
        {
            this.HirlevelDat = HirlevelDat;
            this.Status = Status;
            this.HirlevelAzon = HirlevelAzon;
            this.HirlevelDb = HirlevelDb;
            this.HirlevelSzoveg = HirlevelSzoveg;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ReadedResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ReadedResponse
    {

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public int Status;

        public ReadedResponse()
        {

        }

        public ReadedResponse(int Status)
        {
            this.Status = Status;
        }
    }
}
