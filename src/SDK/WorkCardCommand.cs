/*
 * Binds a native card-reader library and supplies the managed callbacks it calls for gate
 * requests, attendance record uploads, PIN activation, status, heartbeat and clock sync. The
 * delegates are handed to ConCR_Initial, and the library then calls back with device data.
 * FunPlayRecordCB is the main path. It splits a '|'-separated batch of comma-separated records.
 * When a card was read, it copies the card files from unmanaged structs. It stores each record
 * once through ReadCardCommon, masks student details according to the Common flags, and forwards
 * each record as a GB2312 UDP datagram. Static fields hold process-wide state: callback delegates,
 * a UDP client, a socket and the hex digit table.
 */
using System;
using System.Data;
using System.Configuration;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Xml.Serialization;
using System.Data.SQLite;
using SDK.DataCenter;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Net.Sockets;
using Securitys;

namespace SDK
{
    /// <summary>
    /// Holds only static members and nested types, so nothing here needs an instance; all callbacks
    /// share the Common settings read at call time.
    /// </summary>
    public class WorkCardCommand
    {
        /// <summary>
        /// The native library reports a device status code through this signature. sDes is
        /// marshalled as an ANSI string (LPStr), and the device ID arrives in a StringBuilder
        /// buffer.
        /// </summary>
        public delegate void StatusCB(StringBuilder sDeviceID, int nCode, [MarshalAs(UnmanagedType.LPStr)]string sDes);
        /// <summary>
        /// Heartbeat signature. The ref byte passes the address of the first byte of a native
        /// buffer whose length is nLen, so the value of pData alone is only that first byte.
        /// </summary>
        public delegate void AliveCB(StringBuilder sTime, ref byte pData, int nLen);
        /// <summary>
        /// All six ref ints are outputs. The handler writes the current date and time into them,
        /// and the library reads them back after the call.
        /// </summary>
        public delegate void ChecktimeCB(ref int nYear, ref int nMonth, ref int nDay, ref int nHour, ref int nMin, ref int nSec);
        /// <summary>
        /// Each IntPtr/int pair is a native buffer and its length. pPlayRec is the record text.
        /// FunPlayRecordCB reads pIssueFile, pF05File and pF06File with Marshal.PtrToStructure as
        /// sIssueInfo, sF05 and sF06.
        /// </summary>
        public delegate void PlayRecordCB(string sDeviceID, int iEventCnt, string pPlayRec, int nPlayRec, IntPtr pIssueFile, int nIssueFile, IntPtr pF05File, int nF05File,
           IntPtr pF06File, int nF06File, string pF07File, int nF07File, IntPtr psPlayInfo, int nLast);

        /// <summary>
        /// Shorter upload signature without the card file buffers. FunPlayRecordCB_Old matches it
        /// and parses a five-field record layout.
        /// </summary>
        public delegate void PlayRecordCB_Old(string sDeviceID, int iEventCnt, string pPlayRec, IntPtr psPlayInfo, int nLast);
        /// <summary>
        /// sActivePINID is a native buffer that the handler fills with the PIN bytes, and
        /// nActivePINLevel is an output the handler sets from the web service result.
        /// </summary>
        public delegate void ActivePINCB(string sDeviceID, string sPointID, IntPtr sActivePINID, ref int nActivePINLevel);
        /// <summary>
        /// The three ref ints are the reply returned to the device for a gate request; FunOIReqCB
        /// fills them.
        /// </summary>
        public delegate void OIReqCB(string sDeviceID, string pOIReq, int nLast, string sStudentCode, ref int nCardType, ref int nPiccStatus, ref int nPiccRecordSave);//用于接收闸机请求消息
        /// <summary>
        /// A delegate passed to native code must stay reachable for as long as the library may call
        /// it. Static fields like these can keep such references alive for the life of the process.
        /// </summary>
        public static OIReqCB callbackOIReqcb;
        public static PlayRecordCB callbackPlayRecord;
        public static ActivePINCB callbackActivePINCB;
        public static StatusCB callbackStatus;
        public static AliveCB callbackActive;
        public static ChecktimeCB callbackCheckTime;
        /// <summary>
        /// Query mode passed to ConCR_GetConsRecord as an int-sized value. Numbering starts at 1,
        /// so e_Date is 2 and e_TimeSpan is 3.
        /// </summary>
        public enum e_ConsRecordType
        {
            e_Days = 1,
            e_Date,
            e_TimeSpan
        }

        /// <summary>
        /// One list entry. Pack = 1 removes any padding between the fields, so the three ints
        /// follow CardID without alignment gaps.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct sList{
	        public byte[] CardID;
            public int CardType;
	        public int nCardIDType;
	        public int nLevel;
        }

        /// <summary>
        /// Fixed-size gate request layout. With Pack = 1 and only byte arrays, the fields sit back
        /// to back: 16+2+12+12+14+60 = 116 bytes.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct sOIReqInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] sPiccCardId;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] sCardIdType;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] sTerminalId;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] sSubTerminalId;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public byte[] sTerminalDate;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            public byte[] sStudentCode;
        }

        /// <summary>
        /// Playback record layout with Pack = 1: 8+20+12 bytes, a 4-byte int, three 20-byte arrays
        /// and two more ints, 112 bytes with no alignment padding.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct sPlayInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] strNo;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] strPosID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] strSufPOSID;

            public int nPlayType;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] strCardID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] strPayTime;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] StudentID;

            public int nWorkType;

            public int nReadCardMode;
        }


        /// <summary>
        /// Read from pIssueFile by PtrToStructure. Every field is a byte array, so no padding
        /// arises even without Pack, giving 1+1+4+4+4+4+2+8+6 = 34 bytes. FunPlayRecordCB turns the
        /// one-byte fields into hex with BitConverter, the 4- and 2-byte fields into hex via
        /// ToHexString, and the last two into ASCII text.
        /// </summary>
        public struct sIssueInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] strCtype;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] strCVersion;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] strCityID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] strISSSN;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] strUID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] strAPPID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] strFEAT;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] strIDATE;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] strTIME;
        }

        /// <summary>
        /// Card base file read from pF05File: 186 bytes with no padding. sHName, sHID and sCH_Name
        /// are trimmed of their 0xFF fill in FunPlayRecordCB. The other text fields are decoded
        /// whole with Encoding.Default.
        /// </summary>
        public struct sF05
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] sFileType;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] sFileVer;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] sHSTUID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] sHName;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] sHID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] sHID_Type;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] sSCH_ID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] sCH_Name;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] sH_BirthDate;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] sHGender;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] sHEth;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] sNation;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] sStage;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] sBlood;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] sRfu;

        }

        /// <summary>
        /// Guardian file read from pF06File, 71 bytes. sG_Name is trimmed of its 0xFF fill. sGType
        /// and sGTel are cleared when they decode to the fill texts tested in FunPlayRecordCB.
        /// </summary>
        public struct sF06
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] sFile_Type;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] sFile_version;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
            public byte[] sG_Name;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] sGType;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] sGTel;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] sRfu;

        }


        /// <summary>
        /// 初始化(当地址为第二个双网口的地址，初始化时输入本机IP，以便设备收不到数据时重新上报或连接主线。)
        /// </summary>
        /// <returns>初始化成功，返回true;否则false</returns>
        [DllImport("ConCardReader.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConCR_Initial(int nUDPPort, StatusCB statuscb, AliveCB alivecb, ChecktimeCB checktimecb, PlayRecordCB UploadPlaycb,
             ActivePINCB ActivePINcb, OIReqCB OIReqcb);

        /// <summary>
        /// 获取dll版本号
        /// </summary>
        /// <returns>string型返回dll版本号，字符串"|"符号作为分隔符</returns>
        [DllImport("ConCardReader.dll")]
        public static extern string ConCR_GetVersion();

        /// <summary>
        /// 下载名单
        /// </summary>
        /// <param name="sIP">ip地址</param>
        /// <param name="nPort">端口</param>
        /// <param name="sDeviceID">设备ID</param>
        /// <param name="sDate">时间</param>
        /// <param name="CompanyCode">公司编码</param>
        /// <param name="nType">卡类型 0全部 1厂内 2厂外 3厂内+厂外</param>
        /// <param name="nList">0全部 1黑名单</param>
        /// <param name="psList">名单指针</param>
        /// <returns>0成功；返回其它值失败;返回占用超时：30</returns>
        [DllImport("ConCardReader.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConCR_DownLoadList(
              string sIP,
              int nPort,
              string sDeviceID,
              string sDate,
              string CompanyCode,
              int nType,
              int nList,
              IntPtr psList
          );

        /// <summary>
        /// 下载名单(单条记录)
        /// </summary>
        /// <param name="sIP">ip地址</param>
        /// <param name="nPort">端口</param>
        /// <param name="sDeviceID">设备ID</param>
        /// <param name="sDate">时间</param>
        /// <param name="CompanyCode">公司编码</param>
        /// <param name="nType">卡类型 0全部 1厂内 2厂外 3厂内+厂外</param>
        /// <param name="nList">0全部 1黑名单</param>
        /// <param name="psList">名单指针</param>
        /// <returns>0成功；返回其它值失败;返回占用超时：30</returns>
        [DllImport("ConCardReader.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConCR_DownLoadList_str(
            string sIP,
            int nPort,
            string sDeviceID,
            string sDate,
            string CompanyCode,
            int nType,
            int nList,
            string psList
        );

        /// <summary>
        /// 消费查询
        /// </summary>
        /// <param name="eCRtype">类型</param>
        /// <param name="sDes">描述</param>
        /// <param name="playrecordcb">返回结果的回调函数</param>
        [DllImport("ConCardReader.dll",CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConCR_GetConsRecord(
            string sIP,
            int nPort,
            string sDeviceID,
            e_ConsRecordType eCRtype,
            string sDes,
            PlayRecordCB playrecordcb
        );

        /// <summary>
        /// 反初始化
        /// </summary>
        [DllImport("ConCardReader.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ConCR_DeInitial();


        /// <summary>
        /// Shared process-wide through the static udpclient property. FunPlayRecordCB sends through
        /// its own per-record UdpClient instead of this one.
        /// </summary>
        static UdpClient _udpclient;
        /// <summary>
        /// Socket kept process-wide behind the static server property.
        /// </summary>
        static Socket _server;

        /// <summary>
        /// Plain pass-through accessor with no locking. A caller on another thread sees whatever
        /// value was assigned last.
        /// </summary>
        public static UdpClient udpclient
        {
            get
            {
                return _udpclient;
            }
            set
            {
                _udpclient = value;
            }
        }

        /// <summary>
        /// Same pass-through pattern as udpclient, with no synchronisation around _server.
        /// </summary>
        public static Socket server
        {
            get
            {
                return _server;
            }
            set
            {
                _server = value;
            }
        }


        /// <summary>
        /// 出入请求应答
        /// </summary>
        /// <param name="sDeviceID">设备号</param>
        /// <param name="pOIReq">请求内容</param>
        /// <param name="nLast">请求上次数据</param>
        /// <param name="sStudentCode">学籍卡上的号码</param>
        /// <param name="nCardType">0是PICC卡，1是学籍卡，格式为sStudentCode</param>
        /// <param name="nPiccStatus">0,成功；1,无授权；2,余额不足；3，其他状态</param>
        /// <param name="nPiccRecordSave">0,不保存；1，保存</param>
        public static void FunOIReqCB(string sDeviceID, string pOIReq, int nLast, string sStudentCode, ref int nCardType, ref int nPiccStatus, ref int nPiccRecordSave)
        {
            // Logs the incoming values before the outputs are overwritten. Comparing this line
            // with the second log line shows the device's values next to the reply.
            Console.WriteLine("出入请求回调函数，收到的数据1：" + "sDeviceID:" + sDeviceID + "|" + "pOIReq:" + pOIReq + "|" + "nLast:" + nLast + "|" + "sStudentCode:" + sStudentCode + "|" + "nCardType:" + nCardType + "|" + "nPiccStatus:" + nPiccStatus + "|" + "nPiccRecordSave:" + nPiccRecordSave);
            // The reply is fixed. Every request is answered as a student card, with status success
            // and the record saved, whatever sDeviceID, pOIReq or sStudentCode contain.
            nCardType = 1; // 1是学籍卡，格式为sStudentCode
            nPiccStatus = 0; // 0,成功；1,无授权；2,余额不足；3，其他状态
            nPiccRecordSave = 1; // 0,不保存；1，保存
            Console.WriteLine("出入请求回调函数，收到的数据2：" + "sDeviceID:" + sDeviceID + "|" + "pOIReq:" + pOIReq + "|" + "nLast:" + nLast + "|" + "sStudentCode:" + sStudentCode + "|" + "nCardType:" + nCardType + "|" + "nPiccStatus:" + nPiccStatus + "|" + "nPiccRecordSave:" + nPiccRecordSave);
        }

        /// <summary>
        /// 记录上传回调函数(老接口：无sIssueFile证件号码。| 无sF05File基础信息。| 无sF06File监护人信息。| 无sF07File学籍信息。)
        /// </summary>
        public static void FunPlayRecordCB_Old(string sDeviceID, int iEventCnt, string pPlayRec, IntPtr psPlayInfo, int nLast)
        {
            // Common is created on each call and is used here only for WriteLog.
            Common c = new Common();
            try
            {
                // Collects one JSON item per record. ItemOk is called after the eleven keys of
                // each record, so every record produces one item with the same key set.
                JSONHelper jsonhelper2 = new JSONHelper();//eventlst的json对象

                c.WriteLog("考勤交易记录处理函数,交易数：" + iEventCnt.ToString());
                // An empty batch adds nothing. A null pPlayRec passes this test and then throws at
                // EndsWith, and the catch below logs that exception.
                if (pPlayRec != "")
                {
                    // Without removing the trailing separator, Split would yield an empty last
                    // element, and its data[3] lookup would throw. Example: "a,b,c,d,e|" becomes
                    // "a,b,c,d,e" and splits into one record.
                    if (pPlayRec.EndsWith("|"))
                    {
                        pPlayRec = pPlayRec.Substring(0, pPlayRec.Length - 1);//去掉最一个的"|"
                    }
                    string[] Events = pPlayRec.Split('|');
                    for (int i = 0; i < Events.Length; i++)
                    {
                        // Old layout by index: 0 PosID, 1 SIMID, 2 EventType, 3 PhyCardNo, 4 time
                        // as yyyyMMddHHmmss. A record with fewer than five fields throws. The try
                        // wraps the whole loop, so that exception also stops the remaining records
                        // of the batch.
                        string[] data = Events[i].Split(',');
                        jsonhelper2.AddItem("XJH", "");
                        jsonhelper2.AddItem("XJZH", "");
                        jsonhelper2.AddItem("XM", "");
                        jsonhelper2.AddItem("PhyCardNo", data[3]);
                        jsonhelper2.AddItem("EventType", data[2]);
                        string evettime = data[4];
                        // Reformats 14 digits into a date-time text, for example 20110503152908 →
                        // 2011-05-03 15:29:08. A value shorter than 14 characters throws
                        // ArgumentOutOfRangeException.
                        string resulttime = evettime.Substring(0, 4) + "-" + evettime.Substring(4, 2) + "-" + evettime.Substring(6, 2) + " " + evettime.Substring(8, 2) + ":" + evettime.Substring(10, 2) + ":" + evettime.Substring(12, 2);
                        jsonhelper2.AddItem("EventTime", resulttime);
                        jsonhelper2.AddItem("XXMC", "");
                        jsonhelper2.AddItem("XJDM", "");
                        jsonhelper2.AddItem("XD", "");
                        jsonhelper2.AddItem("PosID", data[0]);
                        jsonhelper2.AddItem("SIMID", data[1]);
                        jsonhelper2.ItemOk();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in parsing or building the items ends up here; only its message is
                // logged.
                c.WriteLog("考勤交易记录函数获取到异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 考勤交易记录回调函数(新接口：增加sIssueFile证件号码。   ： 增加sF05File基础信息。 ：增加sF06File监护人信息。   ：增加sF07File学籍信息。)
        /// </summary>
        public static void FunPlayRecordCB(string sDeviceID, int iEventCnt, string pPlayRec, int nPlayRec, IntPtr pIssueFile, int nIssueFile, IntPtr pF05File, int nF05File,
            IntPtr pF06File, int nF06File, string pF07File, int nF07File, IntPtr psPlayInfo, int nLast)
        {
            // ReadCardCommon provides both the duplicate check and the insert used for each record
            // below.
            Common c = new Common();
            ReadCardCommon read = new ReadCardCommon();
            try
            {
                c.WriteLog("考勤交易记录处理函数,交易数：" + iEventCnt.ToString());
                Console.WriteLine("now时间：" + DateTime.Now.ToLocalTime()+ "|eventLst:" + pPlayRec);
                // An empty batch skips the loop. A null batch throws at EndsWith and reaches the
                // outer catch.
                if (pPlayRec != "")
                {
                    if (pPlayRec.EndsWith("|"))
                    {
                        pPlayRec = pPlayRec.Substring(0, pPlayRec.Length - 1);//去掉最一个的"|"
                    }
                    // Records are separated by '|' and fields within a record by ','. A field
                    // value containing either character would shift every later index.
                    string[] Events = pPlayRec.Split('|');
                    for (int i = 0; i < Events.Length; i++)
                    {
                        // Per-record try: a malformed record is logged and skipped, and the loop
                        // continues with the rest of the batch.
                        try
                        {
                            DC_WorkCardEvent detail = new DC_WorkCardEvent();//交易记录表的实体      

                            // New layout by index: 0 PosID, 1 SIMID, 2 SubID, 3 EventType, 4
                            // PhyCardNo, 5 time as yyyyMMddHHmmss, 6 XJH, 7 WorkType, 8
                            // ReadCardMode, 9 CVER, 10 CITYID, 11 CISSSN, 12 CTYPE. A record needs
                            // at least 13 fields, or an index throws.
                            string[] data = Events[i].Split(',');
                            // Every parsed record starts with State 0 before the duplicate check
                            // and the insert.
                            detail.State = 0;
                            detail.PosID = data[0];
                            detail.SIMID = data[1];
                            detail.SubID = data[2];
                            // int.Parse throws FormatException on non-numeric text. The per-record
                            // catch handles it, so only this record is lost.
                            detail.EventType = int.Parse(data[3]);
                            detail.PhyCardNo = data[4];
                            string evettime = data[5];
                            // Builds a yyyy-MM-dd HH:mm:ss text from the 14 digits, e.g.
                            // 20110503152908 → 2011-05-03 15:29:08. Convert.ToDateTime then parses
                            // it with the current culture.
                            string resulttime = evettime.Substring(0, 4) + "-" + evettime.Substring(4, 2) + "-" + evettime.Substring(6, 2) + " " + evettime.Substring(8, 2) + ":" + evettime.Substring(10, 2) + ":" + evettime.Substring(12, 2);
                            detail.EventTime = Convert.ToDateTime(resulttime);
                            string XJH = data[6];
                            // Parsing and re-formatting normalises the text, so "01" is stored as
                            // "1", and a non-numeric value rejects the record.
                            int WorkType = Convert.ToInt32(data[7]);
                            detail.WorkType = WorkType.ToString();
                            int ReadCardMode = int.Parse(data[8]);
                            detail.ReadCardMode = ReadCardMode.ToString();
                            // Mode 0 has no card files, so the native pointers are dereferenced
                            // only for non-zero modes. Modes other than 1 and 2 still read the
                            // three structs, but copy none of the results into detail.
                            if (ReadCardMode != 0) //物理证件
                            {
                                // Each PtrToStructure call copies the native bytes into new
                                // managed arrays of the SizeConst lengths. After these three lines
                                // the work continues on the copies.
                                sIssueInfo issueInfo = (sIssueInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(pIssueFile, typeof(sIssueInfo));
                                sF05 F05 = (sF05)System.Runtime.InteropServices.Marshal.PtrToStructure(pF05File, typeof(sF05));
                                sF06 F06 = (sF06)System.Runtime.InteropServices.Marshal.PtrToStructure(pF06File, typeof(sF06));
                                // BitConverter.ToString of a one-byte array gives two uppercase
                                // hex digits, e.g. {0x0A} → "0A"; longer arrays are joined with
                                // hyphens.
                                string CTYPE = BitConverter.ToString(issueInfo.strCtype);
                                string CVER = BitConverter.ToString(issueInfo.strCVersion);
                                // Decoded with Encoding.Default, whose code page depends on the
                                // runtime and the system, so the same bytes can give different
                                // text on different machines.
                                string CITYID = System.Text.Encoding.Default.GetString(issueInfo.strCityID);//卡发行城市代码 城市代码表
                                // ToHexString gives eight hex characters in array order, e.g.
                                // {0x12,0x34,0x56,0x78} → "12345678".
                                string CISSSN = ToHexString(issueInfo.strISSSN, 4);//发行商代码 高字节在前
                                string CUID = ToHexString(issueInfo.strUID, 4);//发行商卡序号
                                string CAPPID = ToHexString(issueInfo.strAPPID, 4);//应用类型
                                string CFEAT = ToHexString(issueInfo.strFEAT, 2);//卡特征码
                                // ASCII decoding turns any byte above 0x7F into '?', so only plain
                                // ASCII digits and letters survive unchanged.
                                string CDATE = System.Text.Encoding.ASCII.GetString(issueInfo.strIDATE);//发行日期
                                string CTIME = System.Text.Encoding.ASCII.GetString(issueInfo.strTIME);//流水号
                                string sFileType = BitConverter.ToString(F05.sFileType);//文件类型
                                string sFileVer = BitConverter.ToString(F05.sFileVer);//文件版本号                                                           
                                // Record field 6 takes priority. Only an empty value falls back to
                                // the card's 20-byte sHSTUID, decoded whole, including any fill
                                // bytes.
                                if (XJH == "")
                                {
                                    XJH = System.Text.Encoding.Default.GetString(F05.sHSTUID);
                                }
                                byte[] bytename = F05.sHName;
                                int namelen = bytename.Length;
                                // Finds where the 0xFF fill starts. The cut falls at the first
                                // 0xFF that is followed by another 0xFF or is the final byte, and
                                // only when the last byte is 0xFF. Example: 40 bytes of 6 text
                                // bytes followed by 34 × 0xFF give namelen = 6. If byte 39 is not
                                // 0xFF, all 40 bytes are kept. A lone 0xFF followed by a different
                                // byte stays in the text.
                                for (int k = 0; k < bytename.Length; k++)
                                {
                                    if ((bytename[k] == 0xFF) && (k + 1 == bytename.Length || bytename[k + 1] == 0xFF) && (bytename[bytename.Length - 1] == 0xFF))//当前字节是0xFF，下一个字节也是0xFF(或当前字节就是最后一个)，并且最后一个字节为0xFF
                                    {
                                        namelen = k;
                                        break;
                                    }
                                }
                                // Copies the first namelen bytes. Because namelen can be 0, an
                                // all-0xFF field decodes to an empty string.
                                byte[] bytenamenew = new byte[namelen];
                                for (int m = 0; m < namelen; m++)
                                {
                                    bytenamenew[m] = bytename[m];
                                }

                                byte[] idno = F05.sHID;
                                int idnolen = idno.Length;
                                // Same trimming rule applied to the 32-byte sHID.
                                for (int k = 0; k < idno.Length; k++)
                                {
                                    if ((idno[k] == 0xFF) && (k + 1 == idno.Length || idno[k + 1] == 0xFF) && (idno[idno.Length - 1] == 0xFF))//当前字节是0xFF，下一个字节也是0xFF(或当前字节就是最后一个)，并且最后一个字节为0xFF
                                    {
                                        idnolen = k;
                                        break;
                                    }
                                }
                                byte[] idnonew = new byte[idnolen];
                                for (int m = 0; m < idnolen; m++)
                                {
                                    idnonew[m] = idno[m];
                                }

                                byte[] schname = F05.sCH_Name;
                                int schnamelen = schname.Length;
                                // Same trimming rule applied to the 40-byte sCH_Name.
                                for (int k = 0; k < schname.Length; k++)
                                {
                                    if ((schname[k] == 0xFF) && (k + 1 == schname.Length || schname[k + 1] == 0xFF) && (schname[schname.Length - 1] == 0xFF))//当前字节是0xFF，下一个字节也是0xFF(或当前字节就是最后一个)，并且最后一个字节为0xFF
                                    {
                                        schnamelen = k;
                                        break;
                                    }
                                }
                                byte[] schnamenew = new byte[schnamelen];
                                for (int m = 0; m < schnamelen; m++)
                                {
                                    schnamenew[m] = schname[m];
                                }

                                // Only the trimmed copies of the name, ID and school name are
                                // decoded. The remaining F05 fields are decoded at full length.
                                string sHNameResult = System.Text.Encoding.Default.GetString(bytenamenew);
                                string sHIDResult = System.Text.Encoding.Default.GetString(idnonew);//证件号码
                                string sHID_TYPEResult = System.Text.Encoding.Default.GetString(F05.sHID_Type);//证件类型                                                           
                                string sSCH_IDResult = System.Text.Encoding.Default.GetString(F05.sSCH_ID);//学校编码
                                string sCH_NameResult = System.Text.Encoding.Default.GetString(schnamenew);//学校名称
                                string sH_BirthDateResult = System.Text.Encoding.Default.GetString(F05.sH_BirthDate);//出生日期，YYYYMMDD ASCII                  
                                string sHGenderResult = System.Text.Encoding.Default.GetString(F05.sHGender);//性别
                                string sHEthResult = System.Text.Encoding.Default.GetString(F05.sHEth);//民族码
                                string sNationResult = System.Text.Encoding.Default.GetString(F05.sNation);//国籍
                                string sStageResult = System.Text.Encoding.Default.GetString(F05.sStage);//学段码
                                string sBloodResult = System.Text.Encoding.Default.GetString(F05.sBlood);//血型
                                // The blood field decoded as the two characters "FF" means no
                                // value and is stored as empty.
                                if (sBloodResult == "FF")
                                {
                                    sBloodResult = "";
                                }
                                string sRfuResult = BitConverter.ToString(F05.sRfu);//保留字节

                                byte[] bytegname = F06.sG_Name;
                                int gnamelen = bytegname.Length;
                                // Same trimming rule on the 26-byte guardian name; here the loop
                                // variable is m rather than k.
                                for (int m = 0; m < bytegname.Length; m++)
                                {
                                    if ((bytegname[m] == 0xFF) && (m + 1 == bytegname.Length || bytegname[m + 1] == 0xFF) && (bytegname[bytegname.Length - 1] == 0xFF))//当前字节是0xFF，下一个字节也是0xFF(或当前字节就是最后一个)，并且最后一个字节为0xFF
                                    {
                                        gnamelen = m;
                                        break;
                                    }
                                }
                                byte[] bytegnamenew = new byte[gnamelen];
                                for (int m = 0; m < gnamelen; m++)
                                {
                                    bytegnamenew[m] = bytegname[m];
                                }

                                string sFile_typeResult = BitConverter.ToString(F06.sFile_Type);//文件类型，1个字节
                                string sFile_versionResult = BitConverter.ToString(F06.sFile_version);//文件版本                  
                                string sG_NameResult = System.Text.Encoding.Default.GetString(bytegnamenew);//监护人姓名
                                string sGTypeResult = System.Text.Encoding.Default.GetString(F06.sGType);//与卡主关系
                                // Either of these two-character texts in the relation field is
                                // treated as no relation and stored empty.
                                if (sGTypeResult == "FF" || sGTypeResult == "20")
                                {
                                    sGTypeResult = "";
                                }
                                string sGTelResult = System.Text.Encoding.Default.GetString(F06.sGTel);//监护人电话
                                // The 20-character phone field is cleared only when it decodes to
                                // exactly one of these two fill texts. A partly filled value is
                                // kept as is.
                                if (sGTelResult == "FFFFFFFFFFFFFFFFFFFF" || sGTelResult == "20202020202020202020")
                                {
                                    sGTelResult = "";
                                }
                                string sRfu2Result = BitConverter.ToString(F06.sRfu);//保留字节

                                // Modes 1 and 2 copy the identical set of card-derived values into
                                // detail, including the XJH chosen above.
                                if (ReadCardMode == 1)
                                {
                                    detail.CTYPE = CTYPE;
                                    detail.CVER = CVER;
                                    detail.CITYID = CITYID;
                                    detail.CISSSN = CISSSN;
                                    detail.CUID = CUID;
                                    detail.CAPPID = CAPPID;
                                    detail.CFEAT = CFEAT;
                                    detail.CDATE = CDATE;
                                    detail.CTIME = CTIME;
                                    detail.XJH = XJH;
                                    detail.XM = sHNameResult;
                                    detail.XJZH = sHIDResult;
                                    detail.XJDM = sSCH_IDResult;
                                    detail.XXMC = sCH_NameResult;
                                    detail.XD = sStageResult;
                                    detail.ZJLX = sHID_TYPEResult;
                                    detail.CSRQ = sH_BirthDateResult;
                                    detail.XBM = sHGenderResult;
                                    detail.MZ = sHEthResult;
                                    detail.GJDQ = sNationResult;
                                    detail.XX = sBloodResult;
                                    detail.JHRXM = sG_NameResult;
                                    detail.JHRLX = sGTypeResult;
                                    detail.JHRDH = sGTelResult;
                                }
                                else if (ReadCardMode == 2)//手机模拟
                                {
                                    detail.CTYPE = CTYPE;
                                    detail.CVER = CVER;
                                    detail.CITYID = CITYID;
                                    detail.CISSSN = CISSSN;
                                    detail.CUID = CUID;
                                    detail.CAPPID = CAPPID;
                                    detail.CFEAT = CFEAT;
                                    detail.CDATE = CDATE;
                                    detail.CTIME = CTIME;

                                    detail.XJH = XJH;
                                    detail.XM = sHNameResult;
                                    detail.XJZH = sHIDResult;
                                    detail.XJDM = sSCH_IDResult;
                                    detail.XXMC = sCH_NameResult;
                                    detail.XD = sStageResult;
                                    detail.ZJLX = sHID_TYPEResult;
                                    detail.CSRQ = sH_BirthDateResult;
                                    detail.XBM = sHGenderResult;
                                    detail.MZ = sHEthResult;
                                    detail.GJDQ = sNationResult;
                                    detail.XX = sBloodResult;
                                    detail.JHRXM = sG_NameResult;
                                    detail.JHRLX = sGTypeResult;
                                    detail.JHRDH = sGTelResult;
                                }

                            }
                            else
                            {
                                // Mode 0 sets every card-derived field to an empty string. XJH
                                // still comes from record field 6.
                                detail.CTYPE = "";
                                detail.CVER = "";
                                detail.CITYID = "";
                                detail.CISSSN = "";
                                detail.CUID = "";
                                detail.CAPPID = "";
                                detail.CFEAT = "";
                                detail.CDATE = "";
                                detail.CTIME = "";

                                detail.XJH = XJH;
                                detail.XM = "";
                                detail.XJZH = "";
                                detail.XJDM = "";
                                detail.XXMC = "";
                                detail.XD = "";
                                detail.ZJLX = "";
                                detail.CSRQ = "";
                                detail.XBM = "";
                                detail.MZ = "";
                                detail.GJDQ = "";
                                detail.XX = "";
                                detail.JHRXM = "";
                                detail.JHRLX = "";
                                detail.JHRDH = "";
                            }

                            // These four assignments replace whatever the mode branch set. The
                            // stored and sent CVER, CITYID, CISSSN and CTYPE therefore come from
                            // record fields 9 to 12 for every record that reaches this line.
                            detail.CVER = data[9];
                            detail.CITYID = data[10];
                            detail.CISSSN = data[11];
                            detail.CTYPE = data[12];
                            detail.PlaceCode = "";
                            detail.PlaceName = "";
                            // Licence code and SDK version come from static Common values, so
                            // every record in the process carries the same pair.
                            detail.LicenseCode = Common.LicenceCode;
                            detail.Note = "";

                            detail.SDKVersion = Common.SDKVersion;

                            // Duplicate guard: a record that SelWorkCardByContent already finds
                            // (count > 0) is not inserted again. It is still masked and sent over
                            // UDP below, so a repeated upload reaches the receiver again.
                            int count = read.SelWorkCardByContent(detail);
                            if (count <= 0)
                            {
                                int insert = read.InsertDC_WorkCardEventInfo(detail);
                                // A failed insert is only logged, and the record is still
                                // forwarded over UDP.
                                if (insert <= 0)
                                {
                                    c.WriteLog("考勤交易记录入库失败，返回值：" + insert);
                                }
                            }

                            // Masking happens after the insert, so the database row keeps the full
                            // card details while the UDP copy gets blanks. Moving these blocks
                            // above the insert would store blanks as well.
                            if (Common.StuInfo_Info == "0") // 0不允许向UDP发送学生信息1允许向UDP发送
                            {
                                detail.XJH = XJH;
                                detail.XM = "";
                                detail.XJZH = "";
                                detail.ZJLX = "";
                                detail.CSRQ = "";
                                detail.XBM = "";
                                detail.MZ = "";
                                detail.GJDQ = "";
                                detail.XX = "";
                            }

                            // Clears the school code, school name and stage when the school flag
                            // is "0". The three flags work independently of each other.
                            if (Common.StuInfo_XX == "0") // 0不允许向UDP发送学生信息1允许向UDP发送
                            {
                                detail.XJDM = "";
                                detail.XXMC = "";
                                detail.XD = "";
                            }

                            // Clears the guardian name, relation and phone when the guardian flag
                            // is "0".
                            if (Common.StuInfo_JHR == "0") // 0不允许向UDP发送学生信息1允许向UDP发送
                            {
                                detail.JHRXM = "";
                                detail.JHRLX = "";
                                detail.JHRDH = "";
                            }


                            // Pipe-joined message of 26 detail fields in a fixed order, ending
                            // with the text ff and a final pipe. EventTime uses DateTime's default
                            // ToString, so its format follows the current culture. A null field
                            // adds an empty segment between pipes.
                            string udpData = detail.PosID + "|" + detail.SIMID + "|" + detail.SubID + "|" + detail.EventType + "|" + detail.PhyCardNo + "|" + detail.WorkType + "|" + detail.EventTime + "|" + detail.XJH + "|" + detail.XM + "|" + detail.XJZH + "|" + detail.ZJLX +
                                "|" + detail.XJDM + "|" + detail.XXMC + "|" + detail.CSRQ + "|" + detail.XBM + "|" + detail.MZ + "|" + detail.GJDQ + "|" + detail.XD + "|" + detail.XX + "|" + detail.JHRXM + "|" + detail.JHRLX + "|" + detail.JHRDH + "|" + detail.CTYPE + "|" + detail.CISSSN + "|" + detail.CDATE + "|" + detail.CTIME + "|ff|";

                            // Encodes the message as GB2312. Characters that code page cannot
                            // represent are replaced by the encoder's fallback.
                            byte[] buffer = System.Text.Encoding.GetEncoding("GB2312").GetBytes(udpData);
                            // Host and port are read from the UDPIP_Work and UDPPort_Work
                            // appSettings for every record. The using block closes the client
                            // after its single Send. A non-numeric port throws inside the
                            // per-record try.
                            using (UdpClient client = new UdpClient(ConfigurationManager.AppSettings["UDPIP_Work"], Convert.ToInt32(ConfigurationManager.AppSettings["UDPPort_Work"])))//每条记录一个，发完即关
                            {
                                client.Send(buffer, buffer.Length);
                            }
                            c.WriteLog("考勤数据已成功返回给第三方");
                        }
                        catch (System.Exception ex)//一条记录出错不影响同批其余记录
                        {
                            c.WriteLog("考勤交易记录函数获取到异常:" + ex.Message);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Reached for failures outside the per-record try, such as a null pPlayRec at
                // EndsWith. In that case no record of the batch is processed.
                c.WriteLog("考勤交易记录函数获取到异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Uppercase lookup table indexed by a 4-bit value from 0 to 15.
        /// </summary>
        private static char[] hexDigits = { '0', '1', '2', '3', '4', '5', '6',
              '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        #region toHexString
        /// <summary>
        /// Writes two characters per byte for the first length bytes, high nibble first. Example:
        /// {0x1A, 0xF0} with length 2 → "1AF0". A length larger than bytes.Length throws
        /// IndexOutOfRangeException, a smaller length ignores the extra bytes, and length 0 returns
        /// an empty string.
        /// </summary>
        public static String ToHexString(byte[] bytes, int length)
        {
            char[] buf = new char[length * 2];
            int index = 0;
            for (int i = 0; i < length; i++)
            {
                byte b = bytes[i];
                // (b >> 4) & 0x0f selects the high nibble; for 0x1A that is 1, giving '1'.
                buf[index++] = hexDigits[(b >> 4) & 0x0f];
                // b & 0x0f selects the low nibble; for 0x1A that is 10, giving 'A'.
                buf[index++] = hexDigits[b & 0x0f];
            }
            return new String(buf);
        }
        #endregion

        /// <summary>
        /// 激活PIN码(读卡)
        /// </summary>
        public static void FunActivePINCB(string sDeviceID, string sPointID, IntPtr sActivePINID, ref int nActivePINLevel)
        {
            // Any failure in the web call, the decryption or the parsing is logged by the catch,
            // and the two outputs are then left as they were or only partly set.
            Common c = new Common();
            try
            {
                // Asks the data centre web service for the PSAM record of sPointID under the
                // licence code. The answer comes back as a string array that is decrypted next.
                SDK.DataCenter.DataInterCenterSoapClient ws = new SDK.DataCenter.DataInterCenterSoapClient();
                DESCryptHelper des = new DESCryptHelper();
                string[] psamInfo = ws.GetPsamInfoByPsamID(Common.LicenceCode, sPointID);//传入设备ID,获得

                // Decrypted with the licence private key and the licence code. The resulting text
                // is split on '|': part 0 becomes the PIN and part 1 the level.
                string pjson = des.RSA_DES_Decrypt(Common.LicencePrivetyKey, Common.LicenceCode, psamInfo);//解密后返回的实体json对象                                
                string[] resultjson = pjson.Split('|');
                // Split returns at least one element for any non-null text, so this test always
                // passes. A result without a second part throws at resultjson[1], and the catch
                // logs it before anything is written to the outputs.
                if (resultjson.Length > 0)
                {
                    Console.WriteLine("激活pin码，sDeviceID=" + sDeviceID + ",sPointID=" + sPointID + ",sActivePINID=" + sActivePINID + ",nActivePINLevel=" + nActivePINLevel);
                    nActivePINLevel = int.Parse(resultjson[1]);
                    string pin = resultjson[0];

                    // The PIN is written without a terminating zero. Marshal.Copy copies exactly
                    // b.Length bytes to the native address and does not check the buffer's size.
                    byte[] b = System.Text.Encoding.Default.GetBytes(pin);
                    Marshal.Copy(b, 0, sActivePINID, b.Length);
                    c.WriteLog("成功调用接口获得Sam卡激活PinCode和激活级别");
                }

            }
            catch (System.Exception ex)
            {
                c.WriteLog("调用接口获得Sam卡PinCode和级别失败:" + ex.Message);
            }
        }

        /// <summary>
        /// 考勤状态回调函数
        /// </summary>
        /// <param name="sDeviceID">设备ID</param>
        /// <param name="nCode">状态码</param>
        /// <param name="sDes">描述</param>
        public static void FunStatusCB(StringBuilder sDeviceID, int nCode, string sDes)
        {
            // Only logs. nCode and sDes are not examined, and nothing is returned to the library.
            Common c = new Common();
            Console.WriteLine("状态处理函数");
            c.WriteLog("考勤状态");
        }

        /// <summary>
        /// 考勤心跳回调函数
        /// </summary>
        /// <param name="sTime">时间（如：20110503152908）</param>
        /// <param name="pData">设备返回心跳数据结果</param>
        /// <param name="nLen">长度</param>
        public static void FunAliveCB(StringBuilder sTime, ref byte pData, int nLen)
        {
            // Only logs. The heartbeat bytes behind pData and the time in sTime are not read.
            Common c = new Common();
            Console.WriteLine("考勤心跳");
            c.WriteLog("考勤心跳");
        }

        /// <summary>
        /// 考勤校时
        /// </summary>
        public static void FunChecktimeCB(ref int nYear, ref int nMonth, ref int nDay, ref int nHour, ref int nMin, ref int nSec)
        {
            Common c = new Common();
            // Supplies local wall-clock time, not UTC. ToLocalTime on DateTime.Now leaves the
            // value unchanged.
            DateTime dateTime = DateTime.Now.ToLocalTime();
            nYear = dateTime.Year;
            nMonth = dateTime.Month;
            nDay = dateTime.Day;
            nHour = dateTime.Hour;
            nMin = dateTime.Minute;
            nSec = dateTime.Second;
            Console.WriteLine("校时处理函数");
            c.WriteLog("考勤校时");
        }

        /// <summary>
        /// Property bag for one attendance record. FunPlayRecordCB fills it from the record text
        /// and card files, hands it to ReadCardCommon for the duplicate check and insert, and then
        /// masks and serialises it for UDP. String fields that no branch sets stay null.
        /// </summary>
        public class DC_WorkCardEvent
        {
            public DC_WorkCardEvent() { }
            /// <summary>
            /// Backing field of SDKVersion, declared here apart from the other backing fields.
            /// </summary>
            private String _sdkversion;
            #region WorkCardEventID
            /// <summary>
            /// FunPlayRecordCB does not assign this, so parsed records carry 0.
            /// </summary>
            private int _workcardeventid;
            public int WorkCardEventID
            {
                get { return _workcardeventid; }
                set { _workcardeventid = value; }
            }
            #endregion

            #region XJH
            /// <summary>
            /// Taken from record field 6, or from the card's sHSTUID when that field is empty and a
            /// card was read.
            /// </summary>
            private String _xjh;
            public String XJH
            {
                get { return _xjh; }
                set { _xjh = value; }
            }
            #endregion

            #region XJZH
            private String _xjzh;
            public String XJZH
            {
                get { return _xjzh; }
                set { _xjzh = value; }
            }
            #endregion

            #region XM
            private String _xm;
            public String XM
            {
                get { return _xm; }
                set { _xm = value; }
            }
            #endregion

            #region PhyCardNo
            private String _phycardno;
            public String PhyCardNo
            {
                get { return _phycardno; }
                set { _phycardno = value; }
            }
            #endregion

            #region EventType
            /// <summary>
            /// Parsed from record field 3.
            /// </summary>
            private int _eventtype;
            public int EventType
            {
                get { return _eventtype; }
                set { _eventtype = value; }
            }
            #endregion

            #region EventTime
            /// <summary>
            /// Parsed from the 14-digit time in record field 5.
            /// </summary>
            private DateTime _eventtime;
            public DateTime EventTime
            {
                get { return _eventtime; }
                set { _eventtime = value; }
            }
            #endregion

            #region InsertTime
            /// <summary>
            /// FunPlayRecordCB does not assign this, so parsed records hold DateTime.MinValue.
            /// </summary>
            private DateTime _inserttime;
            public DateTime InsertTime
            {
                get { return _inserttime; }
                set { _inserttime = value; }
            }
            #endregion

            #region XXMC
            private String _xxmc;
            public String XXMC
            {
                get { return _xxmc; }
                set { _xxmc = value; }
            }
            #endregion

            #region XJDM
            private String _xjdm;
            public String XJDM
            {
                get { return _xjdm; }
                set { _xjdm = value; }
            }
            #endregion

            #region XD
            private String _xd;
            public String XD
            {
                get { return _xd; }
                set { _xd = value; }
            }
            #endregion

            #region PosID
            private String _posid;
            public String PosID
            {
                get { return _posid; }
                set { _posid = value; }
            }
            #endregion

            #region SIMID
            private String _simid;
            public String SIMID
            {
                get { return _simid; }
                set { _simid = value; }
            }
            #endregion

            #region SubID
            /// <summary>
            /// Taken as text from record field 2.
            /// </summary>
            private String _subid;
            public String SubID
            {
                get { return _subid; }
                set { _subid = value; }
            }
            #endregion

            #region State
            /// <summary>
            /// Set to 0 for every parsed record.
            /// </summary>
            private int _state;
            public int State
            {
                get { return _state; }
                set { _state = value; }
            }
            #endregion

            #region Note
            private String _note;
            public String Note
            {
                get { return _note; }
                set { _note = value; }
            }
            #endregion
            #region ZJLX
            private String _zjlx;
            public String ZJLX
            {
                get { return _zjlx; }
                set { _zjlx = value; }
            }
            #endregion

            #region CSRQ
            private String _csrq;
            public String CSRQ
            {
                get { return _csrq; }
                set { _csrq = value; }
            }
            #endregion

            #region XBM
            private String _xbm;
            public String XBM
            {
                get { return _xbm; }
                set { _xbm = value; }
            }
            #endregion

            #region MZ
            private String _mz;
            public String MZ
            {
                get { return _mz; }
                set { _mz = value; }
            }
            #endregion

            #region GJDQ
            private String _gjdq;
            public String GJDQ
            {
                get { return _gjdq; }
                set { _gjdq = value; }
            }
            #endregion

            #region XX
            /// <summary>
            /// Blood type from the card, empty when it decodes to "FF" or when StuInfo_Info is "0"
            /// for the UDP copy.
            /// </summary>
            private String _xx;
            public String XX
            {
                get { return _xx; }
                set { _xx = value; }
            }
            #endregion

            #region JHRXM
            private String _jhrxm;
            public String JHRXM
            {
                get { return _jhrxm; }
                set { _jhrxm = value; }
            }
            #endregion

            #region JHRLX
            private String _jhrlx;
            public String JHRLX
            {
                get { return _jhrlx; }
                set { _jhrlx = value; }
            }
            #endregion

            #region JHRDH
            /// <summary>
            /// Empty when the card gives a fill text, and cleared in the UDP copy when StuInfo_JHR
            /// is "0".
            /// </summary>
            private String _jhrdh;
            public String JHRDH
            {
                get { return _jhrdh; }
                set { _jhrdh = value; }
            }
            #endregion

            #region CTYPE
            /// <summary>
            /// Set from the card first, then always replaced by record field 12 before storage.
            /// </summary>
            private String _ctype;
            public String CTYPE
            {
                get { return _ctype; }
                set { _ctype = value; }
            }
            #endregion

            #region CVER
            private String _cver;
            public String CVER
            {
                get { return _cver; }
                set { _cver = value; }
            }
            #endregion

            #region CITYID
            private String _cityid;
            public String CITYID
            {
                get { return _cityid; }
                set { _cityid = value; }
            }
            #endregion

            #region CISSSN
            private String _cisssn;
            public String CISSSN
            {
                get { return _cisssn; }
                set { _cisssn = value; }
            }
            #endregion

            #region CUID
            private String _cuid;
            public String CUID
            {
                get { return _cuid; }
                set { _cuid = value; }
            }
            #endregion

            #region CAPPID
            private String _cappid;
            public String CAPPID
            {
                get { return _cappid; }
                set { _cappid = value; }
            }
            #endregion

            #region CFEAT
            private String _cfeat;
            public String CFEAT
            {
                get { return _cfeat; }
                set { _cfeat = value; }
            }
            #endregion

            #region CDATE
            private String _cdate;
            public String CDATE
            {
                get { return _cdate; }
                set { _cdate = value; }
            }
            #endregion

            #region CTIME
            private String _ctime;
            public String CTIME
            {
                get { return _ctime; }
                set { _ctime = value; }
            }
            #endregion

            #region WorkType
            /// <summary>
            /// The text form of the integer parsed from record field 7.
            /// </summary>
            private String _worktype;
            public String WorkType
            {
                get { return _worktype; }
                set { _worktype = value; }
            }
            #endregion

            #region ReadCardMode
            /// <summary>
            /// The text form of record field 8; 0 means no card files were read.
            /// </summary>
            private String _readcardmode;
            public String ReadCardMode
            {
                get { return _readcardmode; }
                set { _readcardmode = value; }
            }
            #endregion

            #region PlaceName
            private String _placename;
            public String PlaceName
            {
                get { return _placename; }
                set { _placename = value; }
            }
            #endregion

            #region PlaceCode
            private String _placecode;
            public String PlaceCode
            {
                get { return _placecode; }
                set { _placecode = value; }
            }
            #endregion

            #region LicenseCode
            /// <summary>
            /// Copied from Common.LicenceCode for each record.
            /// </summary>
            private String _licensecode;
            public String LicenseCode
            {
                get { return _licensecode; }
                set { _licensecode = value; }
            }
            #endregion

            #region SDKVersion
            /// <summary>
            /// Copied from Common.SDKVersion for each record.
            /// </summary>
            public String SDKVersion
            {
                get { return _sdkversion; }
                set { _sdkversion = value; }
            }
            #endregion
        }
    }
}
