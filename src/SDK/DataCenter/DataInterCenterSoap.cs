namespace SDK.DataCenter {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DataCenter.DataInterCenterSoap")]
    public interface DataInterCenterSoap {
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAllBlackCardNoList", ReplyAction="*")]
        string[] GetAllBlackCardNoList(string BookCode);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetBlackList", ReplyAction="*")]
        string[] GetBlackList(string LicenseCode, string XXMC, string XXDM);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetWhiteList", ReplyAction="*")]
        string[] GetWhiteList(string LicenseCode, string XXMC, string XXDM);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetWhiteListByCardTime", ReplyAction="*")]
        string[] GetWhiteListByCardTime(string LicenseCode, string XXMC, string XXDM, string CardTimeStar, string CardTimeEnd);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DoorEventUpload", ReplyAction="*")]
        string DoorEventUpload(string LicenseCode, string DoorEventJson);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WorkSiteEventUpload", ReplyAction="*")]
        string WorkSiteEventUpload(string LicenseCode, string[] WorkSiteEvent);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ConaumeEventUpload", ReplyAction="*")]
        string ConaumeEventUpload(string LicenseCode, string ConsumeEventJson);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadReadCardEventList", ReplyAction="*")]
        string UploadReadCardEventList(string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string IsBlackCard, string PlaceName, string PlaceCode, string CARD_ID, string ISSUE_SN, string LicenseCode, string ReadDeviceSN, string PSAMCardNo, string EventTime);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadReadCardEventList_new", ReplyAction="*")]
        string UploadReadCardEventList_new(string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string IsBlackCard, string PlaceName, string PlaceCode, string CARD_ID, string ISSUE_SN, string LicenseCode, string ReadDeviceSN, string PSAMCardNo, string EventTime, string SDKVersion);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LockCardListUpload", ReplyAction="*")]
        int LockCardListUpload(string Sno, string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string InsertTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string MadePJ, string State);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ElecRegistration", ReplyAction="*")]
        string ElecRegistration(string LicenseCode, string StuInfoJson);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetVersion", ReplyAction="*")]
        string GetVersion();
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/InsertLog", ReplyAction="*")]
        int InsertLog(string OperName, string ErrorInfo, string IPAddress, string MarAddress, string LicenseCode, string LogTime);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
       [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetPsamInfoByPsamID", ReplyAction="*")]
        string[] GetPsamInfoByPsamID(string LicenseCode, string PsamID);
    }
} 
