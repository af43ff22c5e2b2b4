namespace SDK.DataCenter {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DataInterCenterSoapClient : System.ServiceModel.ClientBase<DataInterCenterSoap>, DataInterCenterSoap {
        
        public DataInterCenterSoapClient() {
        }
        
        public DataInterCenterSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DataInterCenterSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataInterCenterSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataInterCenterSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// 获取最新全局黑卡库
        /// </summary>
        /// <param name="BookCode">本地最大noid</param>
        public string[] GetAllBlackCardNoList(string BookCode) {
            return base.Channel.GetAllBlackCardNoList(BookCode);
        }
        
        /// <summary>
        /// 获取学校下的所有有效黑名单
        /// </summary>
        /// <param name="LicenseCode">客户端标识</param>
        /// <param name="XXMC">学校名称</param>
        /// <param name="XXDM">学校代码</param>
        public string[] GetBlackList(string LicenseCode, string XXMC, string XXDM) {
            return base.Channel.GetBlackList(LicenseCode, XXMC, XXDM);
        }
        
        /// <summary>
        /// 获取学校下的所有有效学生白卡
        /// </summary>
        /// <param name="LicenseCode">客户端唯一码</param>
        /// <param name="XXMC">学校名称</param>
        /// <param name="XXDM">学校代码</param>
        public string[] GetWhiteList(string LicenseCode, string XXMC, string XXDM) {
            return base.Channel.GetWhiteList(LicenseCode, XXMC, XXDM);
        }
        
        /// <summary>
        /// 获取该学校该缓存时间段内的白名单
        /// </summary>
        /// <param name="LicenseCode">客户端标识</param>
        /// <param name="XXMC">学校名字</param>
        /// <param name="XXDM">学校代码</param>
        /// <param name="CardTimeStar">缓存时间段起始时间</param>
        /// <param name="CardTimeEnd">缓存时间段结束时间</param>
        public string[] GetWhiteListByCardTime(string LicenseCode, string XXMC, string XXDM, string CardTimeStar, string CardTimeEnd) {
            return base.Channel.GetWhiteListByCardTime(LicenseCode, XXMC, XXDM, CardTimeStar, CardTimeEnd);
        }
        
        /// <summary>
        /// 门禁 读卡器 升降闸口 刷卡上传
        /// </summary>
        /// <param name="LicenseCode">客户端标识</param>
        /// <param name="DoorEventJson">门禁设备刷卡</param>
        public string DoorEventUpload(string LicenseCode, string DoorEventJson) {
            return base.Channel.DoorEventUpload(LicenseCode, DoorEventJson);
        }
        
        /// <summary>
        /// 上下学闸机上传
        /// </summary>
        /// <param name="LicenseCode">客户端标识</param>
        /// <param name="WorkSiteEvent">门禁设备刷卡
        /// 编号	参数名称	类型	长度	说明	是否必填
        /// [0]	DeviceSN	string	50	设备号	√(设备记录递增)
        /// [1]	CardNo	string	50	卡号	√
        /// [2]	PasswayNo	string	20	通道号	√
        /// [3]	Dir	string	2	方向,1出，2入	√
        /// [4]	State	string	2	状态	√
        /// [5]	EventTime	DateTime		刷卡时间	√
        /// [6]	InsBy	string	50	上传人	√
        /// [7]	CreatedTime	DateTime		上传时间	√
        /// [8]	StuName	string	100	学生姓名	√
        /// [9]	StudentID	string	30	学号	√
        /// [10]	CardID	string	30	ID卡号	√
        /// [11]	Name	string	100	设备名称	√
        /// </param>
        /// 返回值：XML
        ///  <![CDATA[
        /// “SB-"为设备名称，“CK-”为出口，“RK-”为入口
        /// <?xml version="1.0" encoding="utf-8"?>
        ///<Root>
        ///  <error error-code="0" id="" name="SB-测温机上学桥1">
        ///    <![气DATA[3N11950017]]>
        ///  </error>
        ///</Root>
        ///]]>
        public string WorkSiteEventUpload(string LicenseCode, string[] WorkSiteEvent) {
            return base.Channel.WorkSiteEventUpload(LicenseCode, WorkSiteEvent);
        }
        
        /// <summary>
        /// 食堂刷卡上传
        /// </summary>
        /// <param name="LicenseCode">客户端标识</param>
        /// <param name="ConsumeEventJson">消费记录</param>
        public string ConaumeEventUpload(string LicenseCode, string ConsumeEventJson) {
            return base.Channel.ConaumeEventUpload(LicenseCode, ConsumeEventJson);
        }
        
        /// <summary>
        /// 读卡事件上传记录
        /// </summary>
        /// <param name="XJH">学号</param>
        /// <param name="XJZH">卡号</param>
        /// <param name="XM">姓名</param>
        /// <param name="XXMC">学校Code</param>
        /// <param name="PhyCardNo">读卡器物理ID</param>
        /// <param name="CTKInfo">读卡器信息</param>
        /// <param name="CardTime">读卡时间</param>
        /// <param name="ZJLX">证件类型</param>
        /// <param name="CSRQ">出生日期</param>
        /// <param name="XJDM">学籍代码</param>
        /// <param name="XBM">性别代码</param>
        /// <param name="MZ">民族</param>
        /// <param name="GJDQ">国家地区</param>
        /// <param name="XD">学段</param>
        /// <param name="XX">学级</param>
        /// <param name="JHRXM">家长</param>
        /// <param name="JHRLX">家长联系类型</param>
        /// <param name="JHRDH">家长电话</param>
        /// <param name="IsBlackCard">是否黑名单0否1是</param>
        /// <param name="PlaceName">地点名字</param>
        /// <param name="PlaceCode">地点代码</param>
        /// <param name="CARD_ID">物理ID</param>
        /// <param name="ISSUE_SN">发卡ID</param>
        /// <param name="LicenseCode">客户端唯一标识</param>
        /// <param name="ReadDeviceSN">读卡器唯一标识</param>
        /// <param name="PSAMCardNo">PSAM唯一标识</param>
        public string UploadReadCardEventList(string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string IsBlackCard, string PlaceName, string PlaceCode, string CARD_ID, string ISSUE_SN, string LicenseCode, string ReadDeviceSN, string PSAMCardNo, string EventTime) {
            return base.Channel.UploadReadCardEventList(XJH, XJZH, XM, XXMC, PhyCardNo, CTKInfo, CardTime, ZJLX, CSRQ, XJDM, XBM, MZ, GJDQ, XD, XX, JHRXM, JHRLX, JHRDH, IsBlackCard, PlaceName, PlaceCode, CARD_ID, ISSUE_SN, LicenseCode, ReadDeviceSN, PSAMCardNo, EventTime);
        }
        
        /// <summary>
        /// 读卡事件上传记录(新)
        /// </summary>
        /// <param name="XJH">学号</param>
        /// <param name="XJZH">卡号</param>
        /// <param name="XM">姓名</param>
        /// <param name="XXMC">学校Code</param>
        /// <param name="PhyCardNo">读卡器物理ID</param>
        /// <param name="CTKInfo">读卡器信息</param>
        /// <param name="CardTime">读卡时间</param>
        /// <param name="ZJLX">证件类型</param>
        /// <param name="CSRQ">出生日期</param>
        /// <param name="XJDM">学籍代码</param>
        /// <param name="XBM">性别代码</param>
        /// <param name="MZ">民族</param>
        /// <param name="GJDQ">国家地区</param>
        /// <param name="XD">学段</param>
        /// <param name="XX">学级</param>
        /// <param name="JHRXM">家长</param>
        /// <param name="JHRLX">家长联系类型</param>
        /// <param name="JHRDH">家长电话</param>
        /// <param name="IsBlackCard">是否黑名单0否1是</param>
        /// <param name="PlaceName">地点名字</param>
        /// <param name="PlaceCode">地点代码</param>
        /// <param name="CARD_ID">物理ID</param>
        /// <param name="ISSUE_SN">发卡ID</param>
        /// <param name="LicenseCode">客户端唯一标识</param>
        /// <param name="ReadDeviceSN">读卡器唯一标识</param>
        /// <param name="PSAMCardNo">PSAM唯一标识</param>
        /// <param name="EventTime">创建时间</param>
        /// <param name="SDKVersion">SDK版本号</param>
        public string UploadReadCardEventList_new(string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string IsBlackCard, string PlaceName, string PlaceCode, string CARD_ID, string ISSUE_SN, string LicenseCode, string ReadDeviceSN, string PSAMCardNo, string EventTime, string SDKVersion) {
            return base.Channel.UploadReadCardEventList_new(XJH, XJZH, XM, XXMC, PhyCardNo, CTKInfo, CardTime, ZJLX, CSRQ, XJDM, XBM, MZ, GJDQ, XD, XX, JHRXM, JHRLX, JHRDH, IsBlackCard, PlaceName, PlaceCode, CARD_ID, ISSUE_SN, LicenseCode, ReadDeviceSN, PSAMCardNo, EventTime, SDKVersion);
        }
        
        /// <summary>
        /// 读卡超额上传锁卡名单
        /// </summary>
        /// <param name="Sno">锁卡ID</param>
        /// <param name="XJH">学号</param>
        /// <param name="XJZH">卡号</param>
        /// <param name="XM">姓名</param>
        /// <param name="XXMC">学校Code</param>
        /// <param name="PhyCardNo">读卡器物理ID</param>
        /// <param name="CTKInfo">读卡器信息</param>
        /// <param name="CardTime">读卡时间</param>
        /// <param name="InsertTime">锁卡操作时间</param>
        /// <param name="ZJLX">证件类型</param>
        /// <param name="CSRQ">出生日期</param>
        /// <param name="XJDM">学籍代码</param>
        /// <param name="XBM">性别</param>
        /// <param name="MZ">民族</param>
        /// <param name="GJDQ">国家地区</param>
        /// <param name="XD">学段</param>
        /// <param name="XX">学级</param>
        /// <param name="JHRXM">家长</param>
        /// <param name="JHRLX">家长联系类型</param>
        /// <param name="JHRDH">家长电话</param>
        /// <param name="MadePJ">是否白名单</param>
        /// <param name="State">状态</param>
        public int LockCardListUpload(string Sno, string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string InsertTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string MadePJ, string State) {
            return base.Channel.LockCardListUpload(Sno, XJH, XJZH, XM, XXMC, PhyCardNo, CTKInfo, CardTime, InsertTime, ZJLX, CSRQ, XJDM, XBM, MZ, GJDQ, XD, XX, JHRXM, JHRLX, JHRDH, MadePJ, State);
        }
        
        /// <summary>
        /// 学生电子注册
        /// </summary>
        /// <param name="LicenseCode">客户端标识</param>
        /// <param name="StuInfoJson">学生信息json字符串</param>
        public string ElecRegistration(string LicenseCode, string StuInfoJson) {
            return base.Channel.ElecRegistration(LicenseCode, StuInfoJson);
        }
        
        /// <summary>
        /// 获取最新SDK版本
        /// </summary>
        public string GetVersion() {
            return base.Channel.GetVersion();
        }
        
        /// <summary>
        /// 上传SDK执行日志
        /// </summary>
        /// <param name="OperName">功能模块名</param>
        /// <param name="ErrorInfo">异常信息</param>
        /// <param name="IPAddress">IP地址</param>
        /// <param name="MarAddress">Mar地址</param>
        /// <param name="LicenseCode">客户端标识</param>
        /// <param name="LogTime">日志时间</param>
        /// <returns>1:成功  -1:错误</returns>
        public int InsertLog(string OperName, string ErrorInfo, string IPAddress, string MarAddress, string LicenseCode, string LogTime) {
            return base.Channel.InsertLog(OperName, ErrorInfo, IPAddress, MarAddress, LicenseCode, LogTime);
        }
        
        /// <summary>
        /// 通过PSAM卡标识获取PSAM卡密钥信息（合作项目升级）
        /// 1.网关通过PSAM卡号批量拉取PSAM卡与网关设备组配信息
        /// 2.网关重新回到初始态，调试态下可以通过本地文件组配和临时授权组配两种方式组配
        /// </summary>
        /// <param name="LicenseCode">客户端标识</param>
        /// <param name="PsamID">Psam卡唯一标识</param>
        public string[] GetPsamInfoByPsamID(string LicenseCode, string PsamID) {
            return base.Channel.GetPsamInfoByPsamID(LicenseCode, PsamID);
        }
    }
}
