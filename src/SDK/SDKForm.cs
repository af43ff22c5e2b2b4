/*
 * Runs a minimized Windows Forms host that links client programs on a TCP port, attached card
 * readers and attendance devices with a remote data center service. On load it prepares local
 * tables and reads the license file. It then starts the attendance device callbacks, the TCP
 * listener and background threads that poll the local store every minute, upload read-card,
 * lock-card, attendance and door events, and flag rows as sent once the service accepts them.
 * Incoming commands are split into pipe-separated fields and dispatched by AnalysisOrder under
 * lockReader. The reader-scan thread holds the same lock while it rebuilds the reader handle list
 * lst. An hourly timer refreshes the blacklist dictionary used to flag and block cards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Timers;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Configuration;
using System.Data;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Drawing;
using Securitys;

namespace SDK
{
    /// <summary>
    /// The form shows a status label and a message box. Its instance fields carry the state used by
    /// the UI thread, the listener thread, the reader-scan thread and the upload threads.
    /// </summary>
    public class SDKForm : Form
    {
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components = null;

        Common common = new Common();
        IPAddress IpAddress_Server = null;
        /// <summary>
        /// listener_server and thread_port_listening together mark the service as running.
        /// StartService creates both only when either is null, and StopService sets both back to
        /// null.
        /// </summary>
        TcpListener listener_server = null;
        Thread thread_port_listening = null;//监听现成
        Thread thread_CheckReadPosDevice = null;//监听现成        
        Thread thread_UploadReadCardInfo = null;//上送读卡数据
        Thread thread_UploadLockCardInfo = null;//上送锁卡数据
        Thread thread_UploadWorkCardInfo = null;//上送考勤数据
        Thread thread_UploadDoorCardEventInfo = null;//上送门禁数据
        Thread thread_UploadSDKLogInfo = null;//上送SDK日志
        Encoding encod = System.Text.Encoding.UTF8;
        JSONHelper jsHelper = new JSONHelper();
        SDK.DataCenter.DataInterCenterSoapClient DataCenterClient = new SDK.DataCenter.DataInterCenterSoapClient();
        /// <summary>
        /// Access flags taken from the license by CheckLicense. A value of 1 keeps that group of
        /// card fields in 5001 replies and local read records; 0 blanks the group.
        /// </summary>
        int Access_StuInfo = 0;
        int Access_XX = 0;
        int Access_JHR = 0;
        /// <summary>
        /// Raw pipe-separated license text returned by the license validator; keys holds the same
        /// text split on '|'.
        /// </summary>
        string keyContent = "";//获取证书授权信息
        private string key_Path;
        /// <summary>
        /// Index 3 holds the three access-flag characters, index 4 the code used as BookCode and
        /// passed to nearly every log call, index 9 the private key and index 10 the public key.
        /// The license text must therefore have at least 11 fields.
        /// </summary>
        string[] keys;
        /// <summary>
        /// Slot 3 receives the PSAM data read in single-reader 5001 mode; no other slot is written
        /// in this class.
        /// </summary>
        string[] intPtrs = new string[5];
        /// <summary>
        /// Open multi-reader handles. InitMGTDLLM adds them, RefreshMGTDLLM prunes them, 5001 mode
        /// 2 iterates them and FormClosed releases them. The scan thread and the command path touch
        /// the list only while holding lockReader.
        /// </summary>
        List<IntPtr> lst = new List<IntPtr>();
        /// <summary>
        /// Serializes reader access between the scan thread (InitMGTDLLM) and command handling in
        /// ListenPort, so a command never walks lst while handles are being opened or removed.
        /// </summary>
        object lockReader = new object();

        Queue<String> queueLst = new Queue<String>();
        ReadCardCommon rCommond = new ReadCardCommon();
        string IPstr = "";
        string Macstr = "";
        /// <summary>
        /// Set from keys[9] and keys[4]. BookCode is compared with the code a client sends in
        /// commands 1001, 1002 and 5001, and is passed to the service when downloading and
        /// uploading.
        /// </summary>
        private string PrivateKey;
        private string BookCode;
        DESCryptHelper descrypt_helper = new DESCryptHelper();
        /// <summary>
        /// In-memory blacklist. Each key and its value are the same card number, held as decimal
        /// text because ValidPhyCardNo is called with the decimal form of the card ID.
        /// </summary>
        public Dictionary<String, String> blackcard = new Dictionary<string, string>();
        public SDKForm()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Startup order matters here. Host info and the license must be loaded before any log call
        /// that uses IPstr, Macstr or keys[4]. The blacklist must be downloaded into the local
        /// table before blackcardInit copies that table into memory.
        /// </summary>
        private void SDKForm_Load(object sender, EventArgs e)
        {
            // Fills IPstr and Macstr first, because every InserSDKLog call below and in the
            // threads records them.
            GetHostInfo();
            //1、判断程序文件夹目录是否存在bj.txt文件
            string fName = System.Windows.Forms.Application.StartupPath + "\\bj.txt";
            // Table creation runs only while the hidden marker bj.txt is absent. The marker is
            // written only after CreateTb returns something other than -1.
            if (!File.Exists(fName))
            {
                // A first result of -1 gets one immediate second attempt. If that also returns -1,
                // no marker is written and the next start tries again.
                int ret = rCommond.CreateTb();
                if (ret != -1)
                {
                    // The marker is created only if it still does not exist, then hidden so it
                    // does not show in a normal directory listing.
                    if (!File.Exists(fName))
                    {
                        FileStream fs = new FileStream(fName, FileMode.Create, FileAccess.Write);
                        fs.Close();
                        File.SetAttributes(fName, FileAttributes.Hidden);
                    }
                }
                else
                {
                    int ret2 = rCommond.CreateTb();
                    if (ret2 != -1)
                    {
                        if (!File.Exists(fName))
                        {
                            FileStream fs = new FileStream(fName, FileMode.Create, FileAccess.Write);
                            fs.Close();
                            File.SetAttributes(fName, FileAttributes.Hidden);
                        }
                    }
                }
            }



            //1、判断程序文件夹目录是否存在bj.txt文件
            string fName6 = System.Windows.Forms.Application.StartupPath + "\\bj6.txt";
            // Same gate as above with its own marker bj6.txt and CreateTbVersion6, so this second
            // set of tables is created even where bj.txt already exists.
            if (!File.Exists(fName6))
            {
                int ret = rCommond.CreateTbVersion6();
                if (ret != -1)
                {
                    if (!File.Exists(fName6))
                    {
                        FileStream fs = new FileStream(fName6, FileMode.Create, FileAccess.Write);
                        fs.Close();
                        File.SetAttributes(fName6, FileAttributes.Hidden);
                    }
                }
                else
                {
                    int ret2 = rCommond.CreateTbVersion6();
                    if (ret2 != -1)
                    {
                        if (!File.Exists(fName6))
                        {
                            FileStream fs = new FileStream(fName6, FileMode.Create, FileAccess.Write);
                            fs.Close();
                            File.SetAttributes(fName6, FileAttributes.Hidden);
                        }
                    }
                }
            }

            // Runs before any upload thread starts, so the threads only ever see rows that survive
            // the cleanup.
            rCommond.DeleteOldData();
            // Must precede everything below: StartService, the blacklist download and
            // AnalysisOrder all read BookCode, PrivateKey, keys or the access flags set here.
            CheckLicense();//证书处理方法
            // Registers the attendance device callbacks before the listener can receive 2002
            // commands that drive those devices.
            IniEvent();
            StartService();
            //初始化应急黑名单
            btnDownLoadBlackList_OP();
            blackcardInit();
            // Starts the reader-scan thread, which fills lst every 10 seconds; until its first
            // pass finishes, 5001 mode 2 replies with -8.
            StartCheck();
            StartUploadReadCardInfo();
            StartUploadWorkCardInfo();
            StartUploadDoorCardEventInfo();
            StartUploadLockCardInfo();
            StartUploadSDKLogInfo();
            // Besides the one-shot upload thread started just above, this uploads pending log rows
            // once more on the UI thread, which blocks the form until the service calls return.
            UpdateSDKLogInfo();

            // Uses keys[4], so this line relies on CheckLicense having parsed a license.
            rCommond.InserSDKLog("SDK程序启动", "正常启动", IPstr, Macstr, keys[4].ToString());
            // timer1 fires hourly (Interval 3600000 ms) and repeats the blacklist check and
            // reload.
            timer1.Start();

            //本地化后增加的自动化部署的及其开启后的参数设置
            this.WindowState = FormWindowState.Minimized;
            this.ShowInTaskbar = true;
            this.notifyIcon1.Visible = true;
           
        }
         
        //获取本机IP和MAC地址
        private void GetHostInfo()
        {
            // Every address of the host is appended with a trailing bar; for example, two
            // addresses give "addr1|addr2|".
            string hostname = Dns.GetHostName();
            IPAddress[] addressList = Dns.GetHostByName(hostname).AddressList;
            for (int i = 0; i < addressList.Length; i++)
            {
                IPstr += addressList[i].ToString() + "|";
            }

            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Every IP-enabled adapter overwrites Macstr, so the last one enumerated wins;
                    // the WMI value is colon-separated.
                    if (mo["IPEnabled"].ToString() == "True") Macstr = mo["MacAddress"].ToString();
                }
            }
            catch (Exception)//没有WMI时取第一个启用的非回环网卡
            {
                // If WMI queries throw, the first interface that is up and not loopback supplies
                // the address instead.
                NetworkInterface ni = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                // Each address byte becomes two upper-case hex digits joined by colons; for
                // example, bytes 0x0A and 0x1B give "0A:1B".
                if (ni != null) Macstr = string.Join(":", ni.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            }
        }
        /// <summary>
        /// 解析证书信息
        /// </summary>
        private void CheckLicense()
        {
            try
            {
                // The presence of Key.txt beside the executable gates the call; whatever text
                // Validate returns is what gets parsed below.
                Licenses.Licenses licenses = new Licenses.Licenses();
                key_Path = System.Windows.Forms.Application.StartupPath.ToString() + "\\Key.txt";
                if (File.Exists(key_Path))
                {
                    keyContent = licenses.Validate();
                    keys = keyContent.Split('|');
                    // The first three characters of keys[3] are the flags for student info, school
                    // and guardian fields; for example, "101" keeps student and guardian fields
                    // and blanks school fields.
                    string XJ = keys[3].Substring(0, 1);
                    string XX = keys[3].Substring(1, 1);
                    string JHR = keys[3].Substring(2, 1);
                    PrivateKey = keys[9];
                    BookCode = keys[4];
                    // Static copies on Common make the code and keys available to classes that do
                    // not hold this form.
                    Common.LicenceCode = keys[4];//中心库编码
                    Common.LicencePrivetyKey = keys[9];//加密私钥

                    if (XJ == "1")
                    {
                        Access_StuInfo = 1;
                        Common.StuInfo_Info = "1";
                    }
                    else
                    {
                        Access_StuInfo = 0;
                        Common.StuInfo_Info = "0";
                    }

                    if (XX == "1")
                    {
                        Access_XX = 1;
                        Common.StuInfo_XX = "1";
                    }
                    else
                    {
                        Access_XX = 0;
                        Common.StuInfo_XX = "0";
                    }

                    if (JHR == "1")
                    {
                        Access_JHR = 1;
                        Common.StuInfo_JHR = "1";
                    }
                    else
                    {
                        Access_JHR = 0;
                        Common.StuInfo_JHR = "0";
                    }
                    // The file version is stored with each local read record and uploaded with it.
                    Common.SDKVersion = common.GetFileVersionInfo();
                    // Used by UploadWorkCardInfo to encrypt attendance rows before upload.
                    Common.LicencePublicKey = keys[10];

                }
                else
                {
                    // Without the file nothing is parsed, so the access flags stay 0 and BookCode,
                    // the keys and keys[] stay unset.
                    MessageBox.Show("未检索到证书文件！");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any parse failure, such as a license text with fewer than 11 fields, is only
                // written to the log, leaving the fields set so far in place.
                common.WriteLog("解析证书出错：" + ex.Message);
            }
        }
        /// <summary>
        /// 启动检查程序，读卡器环境检测
        /// </summary>
        private void StartCheck()
        {
            // Starts the endless reader scan loop; the thread is marked as background so it does
            // not keep the process alive on exit.
            thread_CheckReadPosDevice = new Thread(new ThreadStart(InitMGTDLLM));
            thread_CheckReadPosDevice.Start();
            thread_CheckReadPosDevice.IsBackground = true;
        }

        /// <summary>
        /// 上传读卡数据线程
        /// </summary>
        private void StartUploadReadCardInfo()
        {
            thread_UploadReadCardInfo = new Thread(new ThreadStart(UploadReadCardInfo));
            thread_UploadReadCardInfo.Start();
            thread_UploadReadCardInfo.IsBackground = true;

        }

        /// <summary>
        /// 上传读卡数据到数据中心库
        /// </summary>
        private void UploadReadCardInfo()
        {
            // Polls every 60 seconds. Rows whose upload is not confirmed stay unflagged and are
            // retried on the next pass.
            while (true)
            {
                try
                {
                    // Each pending row is uploaded on its own, so one rejected row does not hold
                    // back the others.
                    DataSet readcardList = rCommond.GetAllReadCardList();
                    if (readcardList != null && readcardList.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in readcardList.Tables[0].Rows)
                        {

                            // The local primary key is kept separately because the status update
                            // after a successful upload needs it.
                            int id = int.Parse(dr["ID"].ToString());
                            ReadCardInfo readcard = new ReadCardInfo();

                            readcard.ID = dr["XJH"].ToString();
                            readcard.STUDorTEARCHER_ID = dr["XJZH"].ToString();
                            readcard.STUD_NAME = dr["XM"].ToString();
                            readcard.SCH_NAME = dr["XXMC"].ToString();
                            readcard.PhyCardNo = dr["PhyCardNo"].ToString();
                            readcard.ISSUE_DATETIME = dr["CardTime"].ToString();
                            readcard.IDTYPE = dr["ZJLX"].ToString();
                            readcard.BIRTHDATE = dr["CSRQ"].ToString();
                            readcard.SCH_ID = dr["XJDM"].ToString();
                            readcard.GENDER = dr["XBM"].ToString();
                            readcard.ETH = dr["MZ"].ToString();
                            readcard.NATION = dr["GJDQ"].ToString();
                            readcard.STAGE = dr["XD"].ToString();
                            readcard.G_NAME = dr["JHRXM"].ToString();
                            readcard.G_TYPE = dr["JHRLX"].ToString();
                            readcard.G_TEL = dr["JHRDH"].ToString();

                            // IsBlackCard is 1 or 0, as written by the 5001 mode 2 path.
                            readcard.IsBlackCard =dr["IsBlackCard"].ToString();
                            readcard.PlaceCode = dr["PlaceCode"].ToString();
                            readcard.PlaceName = dr["PlaceName"].ToString();                            
                            readcard.CARD_ID = dr["CARD_ID"].ToString();
                            readcard.ISSUE_SN = dr["ISSUE_SN"].ToString();
                            readcard.ReadPosSN = dr["ReadPosSN"].ToString();
                            readcard.PSAMCardNo = dr["PSAMCardNo"].ToString();
                            readcard.LicenseCode = dr["LicenseCode"].ToString();
                            readcard.SDKVersion = dr["SDKVersion"].ToString();

                            // Arguments are positional and must follow the service's parameter
                            // order; blank strings fill two positions that this store does not
                            // track.
                            string upReadCard = DataCenterClient.UploadReadCardEventList_new(readcard.ID,
                             readcard.STUDorTEARCHER_ID,
                             readcard.STUD_NAME,
                             readcard.SCH_NAME,
                             readcard.PhyCardNo,
                             "",
                             readcard.ISSUE_DATETIME,
                             readcard.IDTYPE,
                             readcard.BIRTHDATE,
                             readcard.SCH_ID,
                             readcard.GENDER,
                             readcard.ETH,
                             readcard.NATION,
                             readcard.STAGE,
                             "",
                             readcard.G_NAME,
                             readcard.G_TYPE,
                             readcard.G_TEL,
                             readcard.IsBlackCard,
                             readcard.PlaceName,
                             readcard.PlaceCode,
                            readcard.CARD_ID,
                            readcard.ISSUE_SN,
                             readcard.LicenseCode,
                             readcard.ReadPosSN,
                             readcard.PSAMCardNo,
                             dr["CreateTime"].ToString(),
                             readcard.SDKVersion);
                            // Success is detected by the success text appearing anywhere in the
                            // reply, not by a code.
                            if (upReadCard.Contains("上传成功"))
                            {
                                int ret = rCommond.UpdateReadCard(id);
                                common.WriteLog("上传多读写器读卡数据入库，返回值是:" + upReadCard + "，修改状态返回值:" + ret);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception abandons the rest of this pass; rows already flagged stay
                    // flagged and the rest are retried after the sleep.
                    rCommond.InserSDKLog("从本地库上传读卡数据到中心库", "异常信息:" + ex.Message, IPstr, Macstr, keys[4]);
                }
                
                Thread.Sleep(60 * 1000);
            }
        }

        /// <summary>
        /// 上传锁卡数据线程
        /// </summary>
        private void StartUploadLockCardInfo()
        {
            // The loop calls UploadLockCardInfo every 60 seconds and ignores the returned count,
            // which is only used by command 4001.
            thread_UploadLockCardInfo = new Thread(new ThreadStart(() => { while (true) { UploadLockCardInfo(); Thread.Sleep(60 * 1000); } }));
            thread_UploadLockCardInfo.Start();
            thread_UploadLockCardInfo.IsBackground = true;
        }

        /// <summary>
        /// 上传锁卡数据到数据中心库，返回上传成功条数(上传线程与4001指令不同时上传)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private int UploadLockCardInfo()
        {
            // The Synchronized attribute locks on this form instance for the whole call, so the
            // background loop and a 4001 command upload one at a time and each count covers only
            // its own call.
            int count = 0;
            try
            {
                DataSet lockcardList = rCommond.GetAllLockCardList();
                if (lockcardList != null && lockcardList.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in lockcardList.Tables[0].Rows)
                    {

                        // The local ID is also sent as the first argument, so the service receives
                        // the local row identity.
                        int id = int.Parse(dr["ID"].ToString());
                        ReadCardInfo readcard = new ReadCardInfo();

                        readcard.ID = dr["XJH"].ToString();
                        readcard.STUDorTEARCHER_ID = dr["XJZH"].ToString();
                        readcard.STUD_NAME = dr["XM"].ToString();
                        readcard.SCH_NAME = dr["XXMC"].ToString();
                        readcard.PhyCardNo = dr["PhyCardNo"].ToString();
                        readcard.ISSUE_DATETIME = dr["CardTime"].ToString();
                        readcard.IDTYPE = dr["ZJLX"].ToString();
                        readcard.BIRTHDATE = dr["CSRQ"].ToString();
                        readcard.SCH_ID = dr["XJDM"].ToString();
                        readcard.GENDER = dr["XBM"].ToString();
                        readcard.ETH = dr["MZ"].ToString();
                        readcard.NATION = dr["GJDQ"].ToString();
                        readcard.STAGE = dr["XD"].ToString();
                        readcard.G_NAME = dr["JHRXM"].ToString();
                        readcard.G_TYPE = dr["JHRLX"].ToString();
                        readcard.G_TEL = dr["JHRDH"].ToString();
                        readcard.IsBlackCard = dr["IsBlackCard"].ToString();
                        readcard.PlaceCode = dr["PlaceCode"].ToString();
                        readcard.PlaceName = dr["PlaceName"].ToString();
                        readcard.CARD_ID = dr["CARD_ID"].ToString();
                        readcard.ISSUE_SN = dr["ISSUE_SN"].ToString();
                        readcard.ReadPosSN = dr["ReadPosSN"].ToString();
                        readcard.PSAMCardNo = dr["PSAMCardNo"].ToString();
                        readcard.LicenseCode = dr["LicenseCode"].ToString();

                        // The service returns an integer; only a value above 0 counts as accepted
                        // and flags the row through UpdateLockCard.
                        int upReadCard = DataCenterClient.LockCardListUpload(id.ToString(), readcard.ID,
                         readcard.STUDorTEARCHER_ID,
                         readcard.STUD_NAME,
                         readcard.SCH_NAME,
                         readcard.PhyCardNo,
                         "",
                         readcard.ISSUE_DATETIME,
                         dr["CreateTime"].ToString(),
                         readcard.IDTYPE,
                         readcard.BIRTHDATE,
                         readcard.SCH_ID,
                         readcard.GENDER,
                         readcard.ETH,
                         readcard.NATION,
                         readcard.STAGE,
                         "",
                         readcard.G_NAME,
                         readcard.G_TYPE,
                         readcard.G_TEL,
                        "",
                        "0");

                        if (upReadCard > 0)
                        {
                            count++;
                            int ret = rCommond.UpdateLockCard(id);
                            common.WriteLog("上传多读写器锁卡数据入库成功，返回值是:" + upReadCard + "，修改状态返回值:" + ret);
                        }
                        else
                        {
                            common.WriteLog("上传多读写器锁卡数据入库失败，返回值是:" + upReadCard);
                        }

                    }
                    // A summary log row is written only when at least one row went up, so empty
                    // passes add no log rows.
                    if (count > 0)
                    {
                        rCommond.InserSDKLog("从本地库上传锁卡数据到中心库", "成功条数:" + count, IPstr, Macstr, keys[4]);
                    }
                }
            }
            catch (Exception ex)
            {
                rCommond.InserSDKLog("从本地库上传锁卡数据到中心库", "异常信息:" + ex.Message, IPstr, Macstr, keys[4]);
            }
            // If an exception stops the loop, rows uploaded before it are still counted and
            // returned.
            return count;
        }

        /// <summary>
        /// 上传SDK日志线程
        /// </summary>
        private void StartUploadSDKLogInfo()
        {
            // Unlike the other upload threads, UpdateSDKLogInfo has no loop, so this thread makes
            // one pass and ends.
            thread_UploadSDKLogInfo = new Thread(new ThreadStart(UpdateSDKLogInfo));
            thread_UploadSDKLogInfo.Start();
            thread_UploadSDKLogInfo.IsBackground = true;
        }

        /// <summary>
        /// 上传SDK日志到中心库
        /// </summary>
        public void UpdateSDKLogInfo()
        {
            // Sends pending log rows one by one; a row is flagged by its ID only when InsertLog
            // returns above 0.
            try {
            DataSet SDKLogList = rCommond.GetAllSDKLogList();
            if (SDKLogList != null && SDKLogList.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in SDKLogList.Tables[0].Rows)
                {
                    int uplog = DataCenterClient.InsertLog(dr["OperName"].ToString(),
                        dr["ErrorInfo"].ToString(), dr["IPAddress"].ToString(), dr["MacAddress"].ToString(), dr["LicenseCode"].ToString(), dr["CreateTime"].ToString());
                    if (uplog > 0)
                    {
                        rCommond.UpdateSDKLog(dr["ID"].ToString());
                    }
                }
            }
            }
            catch(Exception)
            {
                // A failure adds a new local log row, which itself waits for a later upload pass.
                rCommond.InserSDKLog("SDK日志上传失败", "日志上传失败", IPstr, Macstr, keys[4].ToString());
            }
        }

        /// <summary>
        /// 启动门禁刷卡数据上传线程
        /// </summary>
        private void StartUploadDoorCardEventInfo()
        {
            // Starts the door-event upload loop as a background thread.
            thread_UploadDoorCardEventInfo = new Thread(new ThreadStart(UploadDoorCardEventInfo));
            thread_UploadDoorCardEventInfo.Start();
            thread_UploadDoorCardEventInfo.IsBackground = true;
        }

        /// <summary>
        /// 门禁刷卡数据上传
        /// </summary>
        private void UploadDoorCardEventInfo()
        {
            while (true)
            {
                try
                {
                    // A fresh helper on every pass keeps the batch JSON from growing with rows
                    // sent in earlier passes.
                    JSONHelper jsHelper_2 = new JSONHelper();
                    // Fetches the pending door events selected by argument 1; after a successful
                    // upload each row is set to 2.
                    DataSet doorcardevent = rCommond.GetAllDoorCardEventList(1);
                    if (doorcardevent != null && doorcardevent.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr_2 in doorcardevent.Tables[0].Rows)
                        {
                            int DoorCardEventID = int.Parse(dr_2["DoorCardEventID"].ToString());
                            jsHelper_2.AddItem("XJH", dr_2["XJH"].ToString());
                            jsHelper_2.AddItem("XJZH", dr_2["XJZH"].ToString());
                            jsHelper_2.AddItem("XM", dr_2["XM"].ToString());
                            jsHelper_2.AddItem("PhyCardNo", dr_2["PhyCardNo"].ToString());
                            jsHelper_2.AddItem("EventType", dr_2["EventType"].ToString());
                            jsHelper_2.AddItem("EventTime", dr_2["EventTime"].ToString());
                            jsHelper_2.AddItem("XXMC", dr_2["XXMC"].ToString());
                            jsHelper_2.AddItem("XJDM", dr_2["XJDM"].ToString());
                            jsHelper_2.AddItem("XD", dr_2["XD"].ToString());
                            jsHelper_2.AddItem("PosID", dr_2["PosID"].ToString());
                            jsHelper_2.AddItem("SIMID", dr_2["SIMID"].ToString());
                            jsHelper_2.AddItem("DevID", dr_2["DevID"].ToString());
                            jsHelper_2.ItemOk();

                        }
                        // The whole batch goes in one call. A reply that parses to a number above
                        // 0 flags every row of the batch; any other reply leaves all rows for the
                        // next pass, and a non-numeric reply throws in int.Parse and is logged
                        // below.
                        string upmsg = DataCenterClient.DoorEventUpload(BookCode, jsHelper_2.ToString());
                        if (upmsg != "" && upmsg != null)
                        {
                            if (int.Parse(upmsg) > 0)
                            {
                                foreach (DataRow dr_2 in doorcardevent.Tables[0].Rows)
                                {
                                    int DoorCardEventID = int.Parse(dr_2["DoorCardEventID"].ToString());
                                    rCommond.UpdateDoorCardEvent(DoorCardEventID, 2);

                                }

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    rCommond.InserSDKLog("从本地库上传门禁刷卡数据到中心库", "异常信息:" + ex.Message, IPstr, Macstr, keys[4]);
                }
               
                Thread.Sleep(60 * 1000);
            }
        }

        /// <summary>
        /// 启动考勤数据上传线程
        /// </summary>
        private void StartUploadWorkCardInfo()
        {
            thread_UploadWorkCardInfo = new Thread(new ThreadStart(UploadWorkCardInfo));
            thread_UploadWorkCardInfo.Start();
            thread_UploadWorkCardInfo.IsBackground = true;
        }

        /// <summary>
        /// 考勤数据上传线程
        /// </summary>
        private void UploadWorkCardInfo()
        {
          
            // Polls every 60 seconds and uploads attendance rows one at a time, each as its own
            // JSON object.
            while (true)
            {
                try
                {
                    DataSet workcardevent = rCommond.GetAllWorkCardList();
                    if (workcardevent != null && workcardevent.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr_3 in workcardevent.Tables[0].Rows)
                        {
                            // A new helper per row, so each upload carries exactly one record.
                            JSONHelper jsHelper_3 = new JSONHelper();
                            jsHelper_3.AddItem("PosID", dr_3["PosID"].ToString());
                            jsHelper_3.AddItem("SIMID", dr_3["SIMID"].ToString());
                            jsHelper_3.AddItem("SubID", dr_3["SubID"].ToString());
                            jsHelper_3.AddItem("EventType", dr_3["EventType"].ToString());
                            jsHelper_3.AddItem("PhyCardNo", dr_3["PhyCardNo"].ToString());
                            jsHelper_3.AddItem("EventTime", dr_3["EventTime"].ToString());
                            jsHelper_3.AddItem("WorkType", dr_3["WorkType"].ToString());
                            jsHelper_3.AddItem("ReadCardMode", dr_3["ReadCardMode"].ToString());
                            jsHelper_3.AddItem("CTYPE", dr_3["CTYPE"].ToString());
                            jsHelper_3.AddItem("CVER", dr_3["CVER"].ToString());
                            jsHelper_3.AddItem("CITYID", dr_3["CITYID"].ToString());
                            jsHelper_3.AddItem("CISSSN", dr_3["CISSSN"].ToString());
                            jsHelper_3.AddItem("CUID", dr_3["CUID"].ToString());
                            jsHelper_3.AddItem("CAPPID", dr_3["CAPPID"].ToString());
                            jsHelper_3.AddItem("CFEAT", dr_3["CFEAT"].ToString());
                            jsHelper_3.AddItem("CDATE", dr_3["CDATE"].ToString());
                            jsHelper_3.AddItem("CTIME", dr_3["CTIME"].ToString());
                            // Every 'F' in these three fields becomes a space; for example,
                            // "1234FF" is sent as "1234  ".
                            jsHelper_3.AddItem("XJH", dr_3["XJH"].ToString().Replace('F', ' '));
                            jsHelper_3.AddItem("XM", dr_3["XM"].ToString());
                            jsHelper_3.AddItem("XJZH", dr_3["XJZH"].ToString().Replace('F', ' '));
                            jsHelper_3.AddItem("XJDM", dr_3["XJDM"].ToString());
                            jsHelper_3.AddItem("XXMC", dr_3["XXMC"].ToString());
                            jsHelper_3.AddItem("XD", dr_3["XD"].ToString());
                            jsHelper_3.AddItem("ZJLX", dr_3["ZJLX"].ToString());
                            jsHelper_3.AddItem("CSRQ", dr_3["CSRQ"].ToString());
                            jsHelper_3.AddItem("XBM", dr_3["XBM"].ToString());
                            jsHelper_3.AddItem("MZ", dr_3["MZ"].ToString());
                            jsHelper_3.AddItem("GJDQ", dr_3["GJDQ"].ToString());
                            jsHelper_3.AddItem("XX", dr_3["XX"].ToString());
                            jsHelper_3.AddItem("JHRXM", dr_3["JHRXM"].ToString());
                            jsHelper_3.AddItem("JHRLX", dr_3["JHRLX"].ToString());
                            jsHelper_3.AddItem("JHRDH", dr_3["JHRDH"].ToString().Replace('F', ' '));
                            jsHelper_3.AddItem("LicenseCode", dr_3["LicenseCode"].ToString());
                            jsHelper_3.AddItem("SDKVersion", dr_3["SDKVersion"].ToString());
                            jsHelper_3.ItemOk();
                        
                            // Read before the upload so the status update can name this row.
                            int WorkCardEventID = int.Parse(dr_3["WorkCardEventID"].ToString());

                            /***调用中心方法，上传法数据过程中中心库解秘****/
                            string[] strby = descrypt_helper.RSA_DES_Data(Common.LicencePublicKey, jsHelper_3.ToString());
                            // The row JSON is encrypted with Common.LicencePublicKey by
                            // RSA_DES_Data and sent as a string array.
                            String wssresult = DataCenterClient.WorkSiteEventUpload("YOUR_LICENSE_CODE", strby);

                            // Only a reply of exactly "1" marks the row uploaded; anything else is
                            // logged and the row is retried next pass.
                            if (wssresult == "1")
                            {
                                int ret = rCommond.UpdateWorkCard(WorkCardEventID);
                                common.WriteLog("上传考勤数据入库，返回值是:" + wssresult + "，修改状态返回值:" + ret);
                            }
                            else
                            {
                                common.WriteLog("上传考勤数据入库失败，返回值是:" + wssresult);
                            }

                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    rCommond.InserSDKLog("从本地库上传考勤数据到中心库", "异常信息:" + ex.Message, IPstr, Macstr, keys[4]);
                }
                
                Thread.Sleep(60 * 1000);
            }
        }

        /// <summary>
        /// 应急更新黑名单表
        /// </summary>
        public void DownLoad_Update_BLackList()
        {
            //执行定时任务     
            try
            {
                //获取中心库数据
                string[] str = DataCenterClient.GetAllBlackCardNoList(BookCode);
                //对中心库返回的数据进行解密处理
                string userInfo = descrypt_helper.RSA_DES_Decrypt(PrivateKey, BookCode, str);
                // The decrypted text is a comma-separated list of card numbers; for example, "A,B"
                // becomes two entries handed to UpdateBlickList.
                string[] blist = userInfo.Split(',');
                //保存到本地
                int tt = rCommond.UpdateBlickList(blist);
                // A result of 0 counts as failure; that log row is written with null IP, MAC and
                // code.
                if (tt == 0)
                {
                    rCommond.InserSDKLog("下载黑名单卡号", "入本地库失败", null, null, null);
                }
                else
                {
                    rCommond.InserSDKLog("下载黑名单卡号", "更新成功", IPstr, Macstr, BookCode);
                }


            }
            catch (Exception ex)
            {
                // Any service, decryption or storage exception is recorded and the local table
                // keeps its previous content.
                rCommond.InserSDKLog("下载黑名单卡号", "更新失败：" + ex.Message, IPstr, Macstr, BookCode);
            }
        }

        /// <summary>
        /// 应急黑名单下载-调用应急黑名单方法
        /// </summary>
        private void btnDownLoadBlackList_OP()
        {
            try
            {
                // Downloads when no last-update time is stored, or when the stored time falls on
                // an earlier calendar day than now.
                DateTime nowtime = DateTime.Now;
                DataSet dss = rCommond.GetLastUpdateTime();
                // The first cell of the first row holds the last update time; an empty value
                // counts as never updated.
                if (dss != null && dss.Tables[0].Rows[0][0].ToString() != "" && dss.Tables[0].Rows[0][0] != null)
                {
                    DateTime lastime = Convert.ToDateTime(dss.Tables[0].Rows[0][0].ToString());
                    // For example, a last update on day 28 of the previous month in the same year
                    // fails the first test but passes the second, so the list is downloaded.
                    if ((lastime.Day < nowtime.Day && lastime.Month == nowtime.Month && lastime.Year == nowtime.Year)
                        || (lastime.Month < nowtime.Month && lastime.Year == nowtime.Year)
                        || (lastime.Year < nowtime.Year))
                    {
                        DownLoad_Update_BLackList();
                    }
                }
                else
                {
                    DownLoad_Update_BLackList();
                }

            }
            catch (Exception)
            {
                // Also catches a failed date conversion of the stored time; the failure is only
                // logged.
                rCommond.InserSDKLog("SDK黑名单物理卡号更新失败", "失败", IPstr, Macstr, keys[4].ToString());
            }
        }

        /// <summary>
        /// Looks up pno in the in-memory blacklist and shows whether it is present.
        /// </summary>
        private void Sel_BlackList_PhyCardNo(object sender, EventArgs e)
        {
            string pno = "";
            bool ispno = ValidPhyCardNo(pno);
            if (ispno == true)
            {
                MessageBox.Show("存在");
            }
            else
            {
                MessageBox.Show("不存在");
            }

        }

        public void blackcardInit()
        {

            // The dictionary is cleared only when the table returns rows, so an empty or failed
            // query keeps the previous set in memory.
            DataSet ds = rCommond.GetAllBlackCardList();
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                blackcard.Clear();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Duplicate card numbers in the table are skipped, so Add never sees an
                    // existing key.
                    if (blackcard.ContainsKey(dr["BlackCardNO"].ToString()))
                    {

                    }
                    else
                    {
                        blackcard.Add(dr["BlackCardNO"].ToString(), dr["BlackCardNO"].ToString());
                    }

                }
            }
        }
        /// <summary>
        /// The match is exact and case-sensitive, so callers must pass the same decimal text the
        /// table holds.
        /// </summary>
        private bool ValidPhyCardNo(string pno)
        {
            if (blackcard.ContainsKey(pno))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 启动启动监听服务
        /// </summary>
        public void StartService()
        {
            // The label is set before the config is read, so it shows running even if the port
            // setting is bad.
            lblState.Text = "服务运行中";//窗体名称

            // int.Parse throws if PORT_Server is missing or not a number, and IPAddress.Parse
            // throws on a bad IpAddress_Server.
            int port = int.Parse(ConfigurationManager.AppSettings["PORT_Server"]);
            string ip = ConfigurationManager.AppSettings["IpAddress_Server"];
            // A second call while both the listener and its thread exist only prints a notice.
            if (thread_port_listening == null || listener_server == null)
            {
                this.showInfo_richbox1("start service:" + ip + ":" + port + "  " + DateTime.Now.ToLocalTime());
                IpAddress_Server = IPAddress.Parse(ip);
                // The listener is only constructed here; ListenPort calls Start on its own thread,
                // so waiting for connections never blocks the UI thread.
                listener_server = new TcpListener(IpAddress_Server, port);
                thread_port_listening = new Thread(new ThreadStart(ListenPort));//监听端⼜口
                this.showInfo_richbox1("new listening thread started  " + DateTime.Now.ToLocalTime());
                thread_port_listening.Start();
                thread_port_listening.IsBackground = true;
                common.WriteLog("TCP开始监听：" + ip + "|" + port);
            }
            else
            {
                this.showInfo_richbox1("service already started! please do not start any more!!!" + DateTime.Now.ToLocalTime());
            }
        }
        /// <summary>
        /// 停止监听服务
        /// </summary>
        public void StopService()
        {
            // Stops accepting, aborts the listening thread and clears both references so
            // StartService can build them again.
            if (listener_server != null)
            {
                listener_server.Stop();
                listener_server = null;
                thread_port_listening.Abort();
                thread_port_listening = null;
                lblState.Text = "服务已被停止";//窗体名称
                common.WriteLog("TCP停止监听");
                this.richTextBox1.AppendText("***service already stoped！！！" + '\n');
            }
        }
        /// <summary>
        /// 监听端⼜口消息
        /// </summary>
        private void ListenPort()
        {
            int result;
            while (true)
            {
                try
                {

                    //必须建立监听线程，否则阻塞UI线程，等待连接时程序假死                 
                    listener_server.Start();//开始监听                  
                    // Each outer pass starts listening, accepts one client and serves it until it
                    // closes or a receive or send fails. The next client is accepted only after
                    // this socket is closed, so clients are served one at a time.
                    string strReciveMsg = "";
                    Socket socket = listener_server.AcceptSocket();//接受套接字请求
                    while (true)
                    {
                        try
                        {
                            // A fresh 8192-byte buffer per receive; only the result bytes actually
                            // received are decoded.
                            byte[] recBytes = new byte[8192];

                            result = socket.Receive(recBytes);
                            // Receive returns 0 when the peer closes the connection, which ends
                            // the session.
                            if (result == 0)
                                break;//条件为假，退出循环

                            byte[] rspnBytes = recBytes.Take(result).ToArray();
                            // Bytes are read as GB2312 text, and replies are encoded the same way.
                            string strs = System.Text.Encoding.GetEncoding("GB2312").GetString(rspnBytes);
                            //4、判断接受的数据是否含“&”字符，是则截取数据
                            string abs = strs.Replace("|ff|", "&");
                            // Each "|ff|" terminator becomes '&' before splitting; for example,
                            // "1001|a|b|c|ff|" becomes "1001|a|b|c&", which splits into
                            // "1001|a|b|c" and an empty tail.
                            string[] arrayRecive = abs.Split('&');

                            common.WriteLog("接收到的数据:" + strs);
                            showInfo_richbox1("接收到数据" + DateTime.Now.ToLongTimeString());
                            // The last piece is skipped because it is the text after the final
                            // terminator; only commands completed within this receive are
                            // processed.
                            for (int jj = 0; jj < arrayRecive.Length-1; jj++)
                            {
                                string[] array = arrayRecive[jj].Split('|');

                                if (array.Length > 0)
                                {
                                    //5、将故障解析后的域存储在内存数据集中，解析成功后加锁处理，通过故障处理方法完成具体处理
                                    
                                    bool lockTaken = false;
                                    
                                    try
                                    {
                                        // Holding lockReader keeps the scan thread from changing
                                        // lst while a command, such as 5001 mode 2, uses the
                                        // reader handles.
                                        Monitor.Enter(lockReader, ref lockTaken);
                                        strReciveMsg = AnalysisOrder(array);
                                    }
                                    finally
                                    {
                                        if (lockTaken) Monitor.Exit(lockReader);
                                    }
                                    //判断解密是否为空
                                    if (strReciveMsg == "" || strReciveMsg == null)
                                    {
                                        // An empty or null result becomes an error reply that
                                        // echoes the first two fields; for example,
                                        // "5001|2|...|ff|" yields "5001|2|" plus the failure text
                                        // with code 400 and the terminator.
                                        socket.Send(System.Text.Encoding.GetEncoding("GB2312").GetBytes(array[0] + "|" + array[1] + "|执行失败,错误码:400|ff|"));
                                        common.WriteLog("返回处理结果数据:" + array[0] + "|" + array[1] + "|执行失败,错误码:400|ff|");
                                    }
                                    else
                                    {

                                        socket.Send(System.Text.Encoding.GetEncoding("GB2312").GetBytes(strReciveMsg));
                                        // Only 5001 mode 2 results are written to the log in full;
                                        // other replies are logged with a generic line.
                                        if (array[0] == "5001" && array[1] == "2")
                                        {
                                            common.WriteLog("成功返回处理结果数据:" + strReciveMsg);
                                        }
                                        else
                                        {
                                            common.WriteLog("成功返回处理结果数据");
                                        }
                                        
                                        
                                        showInfo_richbox1("成功返回处理结果数据" + DateTime.Now.ToLongTimeString());
                                    }
                                }
                                else
                                {
                                    socket.Send(System.Text.Encoding.GetEncoding("GB2312").GetBytes(array[0] + "|" + array[1] + "|执行失败,错误码:400|ff|"));
                                    common.WriteLog("返回处理结果数据:+"+array[0] + "|" + array[1] + "|执行失败,错误码:400|ff|");                                
                                }
                            }

                        }
                        catch
                        {
                            // Any receive or send failure stops the listener and ends this
                            // session; the next outer pass starts the listener again.
                            listener_server.Stop();
                            break;
                        }

                    }
                    socket.Close();

                    // A short pause between sessions before the next accept.
                    Thread.Sleep(100);
                }
                catch (ThreadAbortException ex)
                {
                    // The abort raised by StopService lands here and is logged locally and as an
                    // SDK log row.
                    common.WriteLog("TCP异常信息:" + ex.Message);
                    rCommond.InserSDKLog("TCP监听", "TCP异常信息:" + ex.Message, IPstr, Macstr, keys[4]);
                }
                finally
                {
                }
            }
        }
        /// <summary>
        /// 接收到指令后处理
        /// </summary>
        /// <param name="arrayRecive"></param>
        /// <returns></returns>
        private string AnalysisOrder(string[] arrayRecive)
        {
            try
            {
                string strReciveMsg = "";
                // Dispatches on the command code in field 0. An unknown code leaves the reply
                // empty, and ListenPort then sends the 400 error.
                switch (arrayRecive[0])
                {
                    case "1001":
                        // For 1001 the fields are code|p1|p2|licenseCode. The service receives
                        // field 3 first and then fields 1 and 2, and the decrypted reply gets the
                        // "|ff|" terminator.
                        if (arrayRecive[3] == BookCode)
                        {
                            string[] dt = DataCenterClient.GetBlackList(arrayRecive[3], arrayRecive[1], arrayRecive[2]);
                            //对数据进行解密
                            string userInfo = descrypt_helper.RSA_DES_Decrypt(PrivateKey, BookCode, dt);
                            strReciveMsg = userInfo + "|ff|";
                            common.WriteLog("(下载黑名单)参数是:" + arrayRecive[1] + "|" + arrayRecive[2] + "返回值是：" + strReciveMsg);
                        }
                        else
                        {
                            // A license code that differs from BookCode gets the -9 reply without
                            // calling the service.
                            strReciveMsg = "1001|证书编号不正确:-9|ff|";
                        }
                        break;
                    case "1002":
                        if (arrayRecive[3] == BookCode)
                        {
                            string[] dt2 = DataCenterClient.GetWhiteList(arrayRecive[3], arrayRecive[1], arrayRecive[2]);
                            //对数据进行解密
                            string userInfo = descrypt_helper.RSA_DES_Decrypt(PrivateKey, BookCode, dt2);
                            strReciveMsg = userInfo + "|ff|";
                            common.WriteLog("(下载白名单)参数是:" + arrayRecive[1] + "|" + arrayRecive[2] + "返回值是：" + strReciveMsg);
                        }
                        else
                        {
                            strReciveMsg = "1002|证书编号不正确:-9|ff|";
                        }
                        break;
                    case "2001":
                        // Fields 1 onward of commands 2001, 2003 and 3001 are not checked; field 1
                        // is forwarded as is and the service reply follows the code and a bar.
                        strReciveMsg = "2001|" + DataCenterClient.DoorEventUpload("YOUR_SERVICE_KEY", arrayRecive[1]);
                        common.WriteLog("(上传门禁数据)参数是:" + arrayRecive[1] + "返回值是：" + strReciveMsg);
                        break;
                    case "2002":
                        try
                        {
                            // Field 2 is the device serial and field 3 the channel number; a
                            // non-numeric channel throws into the catch below.
                            string strWorkSN = arrayRecive[2];
                            int intWorkChan = Int32.Parse(arrayRecive[3]);
                            // Any sub-command other than "2" downloads a list to the device, with
                            // field 1 parsed as the SubID.
                            if (arrayRecive[1] != "2")//下载名单
                            {
                                string strDate = "";
                                string strCmdType = "804";
                                int intSubID = Int32.Parse(arrayRecive[1]);
                                int intAccessMode = Int32.Parse(arrayRecive[4]);
                                int rst = 0;
                                // The device list arrives comma-separated and is sent
                                // bar-separated; for example, "a,b,c" becomes "a|b|c".
                                string strlist = arrayRecive[5].Replace(',', '|');
                                DateTime dt = System.DateTime.Now.ToLocalTime();

                                // Builds a 14-digit local timestamp in yyyyMMddHHmmss order, with
                                // each part padded to two digits; for example, month 3 becomes
                                // "03".
                                strDate = "" + dt.Year + dt.Month.ToString().PadLeft(2, '0') + dt.Day.ToString().PadLeft(2, '0') + dt.Hour.ToString().PadLeft(2, '0') + dt.Minute.ToString().PadLeft(2, '0') + dt.Second.ToString().PadLeft(2, '0');
                                rst = WorkCardCommand.ConCR_DownLoadList_str(strWorkSN, intWorkChan, null, strDate, strCmdType, intSubID, intAccessMode, strlist);
                                common.WriteLog("(考勤下载名单)参数是:" + strWorkSN + "|" + intWorkChan + "|" + strDate + "|" + strCmdType + "|" + intSubID + "|" + intAccessMode + "|" + strlist + "返回值是：2002|" + arrayRecive[1] + "|" + rst + "|ff|");
                                strReciveMsg = "2002|" + arrayRecive[1] + "|" + rst + "|ff|";
                            }
                            else
                            {
                                int rst = 0;
                                string Info = arrayRecive[5];
                                // Keeping the callback delegate in a static field keeps it
                                // reachable while native code holds the function pointer.
                                if (WorkCardCommand.callbackPlayRecord == null)
                                {
                                    WorkCardCommand.callbackPlayRecord = new WorkCardCommand.PlayRecordCB(WorkCardCommand.FunPlayRecordCB);
                                }
                                //读取补采集
                                switch (arrayRecive[4])
                                {
                                    case "e_Days":
                                        rst = WorkCardCommand.ConCR_GetConsRecord(strWorkSN, intWorkChan, null, WorkCardCommand.e_ConsRecordType.e_Days, Info, WorkCardCommand.callbackPlayRecord);
                                        break;
                                    case "e_Date":

                                        rst = WorkCardCommand.ConCR_GetConsRecord(strWorkSN, intWorkChan, null, WorkCardCommand.e_ConsRecordType.e_Date, Info, WorkCardCommand.callbackPlayRecord);
                                        break;
                                    case "e_TimeSpan":
                                        rst = WorkCardCommand.ConCR_GetConsRecord(strWorkSN, intWorkChan, null, WorkCardCommand.e_ConsRecordType.e_TimeSpan, Info, WorkCardCommand.callbackPlayRecord);
                                        break;
                                    // An unrecognized collection type calls nothing and replies
                                    // with rst still 0.
                                    default:
                                        break;
                                }
                                common.WriteLog("(考勤补采集)参数是:" + strWorkSN + "|" + intWorkChan + "|" + arrayRecive[4] + "|" + Info + "返回值是：2002|" + arrayRecive[1] + "|" + rst + "|ff|");

                                strReciveMsg = "2002|" + arrayRecive[1] + "|" + rst + "|ff|";
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception here is only logged. The reply stays empty, so
                            // ListenPort answers with the 400 error.
                            common.WriteLog("考勤数据处理获取到异常:" + ex.Message);
                        }
                        break;
                    case "2003":
                        strReciveMsg = "2003|" + DataCenterClient.ConaumeEventUpload("YOUR_SERVICE_KEY", arrayRecive[1]);
                        common.WriteLog("(上传消费数据)参数是:" + arrayRecive[1] + "返回值是：" + strReciveMsg);
                        break;
                    case "3001":
                        strReciveMsg = "3001|" + DataCenterClient.ElecRegistration("YOUR_SERVICE_KEY", arrayRecive[1]);
                        common.WriteLog("(电子学生注册)参数是:" + arrayRecive[1] + "返回值是：" + strReciveMsg);
                        break;
                    case "4001":
                        // Replies with the number of lock rows this call uploaded; because of the
                        // Synchronized lock it waits for a running background upload to finish
                        // first.
                        strReciveMsg = "4001|" + UploadLockCardInfo();
                        common.WriteLog("(上传锁卡名单)参数是:" + arrayRecive[1] + "返回值是：" + strReciveMsg);
                        break;
                    case "5001":
                        // For 5001, field 1 is the reader mode, field 2 the license code, field 3
                        // the numeric mode value and field 4 the duration text.
                        if (arrayRecive[2] == BookCode)
                        {
                            if (arrayRecive[1] == "1")
                            {
                                // The Open result is ignored; the check result decides whether a
                                // close and reopen is tried.
                                MGTReadCardCommand.MGT_SSCRD_Open();
                                int checkCode = MGTReadCardCommand.MGT_SSCRD_Check_Reader();
                                if (checkCode != 0)
                                {
                                    int closeCode = MGTReadCardCommand.MGT_SSCRD_Close();
                                    int openCode = MGTReadCardCommand.MGT_SSCRD_Open();
                                    if (openCode != 0)
                                    {
                                        common.WriteLog("下发单读写器检查读写器命令,返回值：" + checkCode + ";然后调用Close命令，返回值：" + closeCode + "再调用Open命令，返回值:" + openCode);
                                        return "5001|1|读写器打开失败,返回值:" + openCode + "|ff|";
                                    }
                                }
                                string sam = "";
                                // PSAM data item 0 is stored in intPtrs[3] only when the call
                                // returns 0; a failure does not stop the read.
                                int he1 = MGTReadCardCommand.MGT_SSCRD_Psam_GetData(0, ref sam);
                                if (he1 == 0)
                                {
                                    intPtrs[3] = sam;
                                }
                                // Convert.ToUInt32 throws for non-numeric text, which fails the
                                // whole command through the outer catch.
                                uint modes = Convert.ToUInt32(arrayRecive[3]);//选择的模式值
                                string seconds = arrayRecive[4];//输入的时长(秒)
                                int rets = MGTReadCardCommand.MGT_SSCRD_Read_Card();
                                // Only return codes 5 and 2 lead to PSAM initialization and one
                                // more read; any other non-zero code goes straight to the failure
                                // below.
                                if (rets == 5 || rets == 2)
                                {
                                    int re1 = MGTReadCardCommand.MGT_SSCRD_Psam_Init(modes, seconds);
                                    if (re1 != 0)
                                    {
                                        common.WriteLog("下发单读写器SAM卡初始化失败:" + re1.ToString());
                                        return "5001|1|Psam卡初始化失败,返回值:" + re1 + "|ff|";
                                    }

                                    rets = MGTReadCardCommand.MGT_SSCRD_Read_Card();
                                }
                                if (rets != 0)
                                {
                                    int clo = MGTReadCardCommand.MGT_SSCRD_Close();
                                    common.WriteLog("下发单读写器读卡命令:读卡失败,返回值：" + rets + ",然后关闭读写器,返回值：" + clo);
                                    return "5001|1|读卡失败,返回值:" + rets + "|ff|";
                                }
                                // Data items 0 to 16 feed the reply. Item 17 is read but not
                                // included in it.
                                string CARD_ID = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(0));//电子社保卡号
                                string STUDorTEARCHER_ID = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(1));//身份证号
                                string STUD_NAME = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(2));//姓名
                                string ID = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(3));//学籍号
                                string IDTYPE = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(4));//证件类型
                                string SCH_ID = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(5));//学生代码
                                string SCH_NAME = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(6));//学校名称
                                string BIRTHDATE = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(7));//出生日期
                                string GENDER = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(8));//学生性别
                                string ETH = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(9));//学生民族
                                string NATION = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(10));//国籍地区
                                string STAGE = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(11));//学段
                                string G_NAME = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(12));//监护人姓名
                                string G_TYPE = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(13));//监护人关系
                                string G_TEL = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(14));//监护人电话
                                string ISSUE_SN = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(15));//电子社保卡发卡机构标识
                                string ISSUE_DATETIME = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(16));//电子社保卡发卡时间
                                string l = Marshal.PtrToStringUni(MGTReadCardCommand.MGT_SSCRD_GetData(17));//签名值新增字段
                                // License flags blank whole field groups; the card number, the ID
                                // in field 1 and the stage are never blanked here.
                                if (Access_StuInfo == 0)
                                {
                                    STUD_NAME = "";
                                    ID = "";
                                    IDTYPE = "";
                                    SCH_ID = "";
                                    BIRTHDATE = "";
                                    GENDER = "";
                                    ETH = "";
                                    NATION = "";
                                }
                                if (Access_XX == 0)
                                {
                                    SCH_ID = "";
                                    SCH_NAME = "";
                                    GENDER = "";
                                }
                                if (Access_JHR == 0)
                                {
                                    G_NAME = "";
                                    G_TYPE = "";
                                    G_TEL = "";
                                }

                                // The reply order is fixed, and clients read fields by position.
                                // Blanked fields keep their place as empty text between bars.
                                string cardInfo = CARD_ID + "|" + STUDorTEARCHER_ID + "|" + STUD_NAME + "|" + ID + "|" + IDTYPE + "|" + SCH_ID + "|" + SCH_NAME + "|" + BIRTHDATE + "|"
                                    + GENDER + "|" + ETH + "|" + NATION + "|" + STAGE + "|" + G_NAME + "|" + G_TYPE + "|" + G_TEL + "|" + ISSUE_SN + "|" + ISSUE_DATETIME;

                                // The reader is closed after every successful read, so each
                                // single-reader command opens it again; no local record is written
                                // in this mode.
                                int ret = MGTReadCardCommand.MGT_SSCRD_Close();
                                strReciveMsg = "5001|1|" + cardInfo + "|ff|";

                                common.WriteLog("(下发单读写器模式读卡命令)参数是:" + arrayRecive[0] + "返回值是：" + strReciveMsg);
                            }
                            else if (arrayRecive[1] == "2")
                            {
                                // With no scanned readers the reply is the -8 error, echoing the
                                // mode field.
                                if (lst.Count > 0)
                                {
                                    // Every reader appends its own "5001|2|...|ff|" segment to
                                    // strReciveMsg, so one reply can carry several results, in the
                                    // order of lst.
                                    for (int i = 0; i < lst.Count; i++)
                                    {
                                        ReadCardInfo readCardInfo = new ReadCardInfo();
                                        IntPtr Reader = lst[i];
                                        // A zero handle is skipped without adding a segment.
                                        if (lst[i] != IntPtr.Zero)
                                        {
                                            bool ispno = false;
                                            int isPno = 0;
                                            // The reader serial is reported in the expiry error
                                            // and stored with the read record.
                                            long ReaderSN = MGTReadCardCommandM.MGT_SSCRD_GetReaderSN(Reader);
                                            //获取PSAMCardNo
                                            string PSAMCardNo = "";
                                            string sam = "";
                                            StringBuilder strbSAMID = new StringBuilder();
                                            // Data item 1 is compared as an integer against
                                            // today's yyyyMMdd value; if today's number is larger,
                                            // the PSAM card counts as expired and this reader is
                                            // skipped with an error segment.
                                            int retnTime = MGTReadCardCommandM.MGT_SSCRD_Psam_GetData(Reader, 1, strbSAMID);
                                            if (retnTime == 0)
                                            {

                                                PSAMCardNo = strbSAMID.ToString();
                                                //如果读取的有效期小于当前系统，则返回过期错误
                                                string year = System.DateTime.Now.Year.ToString();
                                                string month = System.DateTime.Now.Month.ToString().PadLeft(2, '0');
                                                string day = System.DateTime.Now.Day.ToString().PadLeft(2, '0');
                                                string dtime = year + month + day;
                                                // Int32.Parse throws on non-numeric data, which ends
                                                // the whole command with a null result.
                                                if (Int32.Parse(dtime) > Int32.Parse(PSAMCardNo))
                                                {
                                                    strReciveMsg = strReciveMsg + "5001|2|PSAM卡超过有效期,读卡器序列号是:" + ReaderSN + "|ff|";
                                                    continue;
                                                }
                                            }
                                            StringBuilder strbonlySAMID = new StringBuilder();

                                            // Data item 4 becomes the PSAM number stored in the
                                            // local record; a non-zero return leaves it empty.
                                            int ckcode = MGTReadCardCommandM.MGT_SSCRD_Psam_GetData(Reader, 4, strbonlySAMID);
                                            if (ckcode == 0)
                                            {

                                                sam = strbonlySAMID.ToString();
                                            }
                                            // A failed check triggers a close and reopen; only a
                                            // failed reopen skips the reader.
                                            int checkCode = MGTReadCardCommandM.MGT_SSCRD_Check_Reader(Reader);
                                            if (checkCode != 0)
                                            {
                                                int closeCode = MGTReadCardCommandM.MGT_SSCRD_Close(Reader);
                                                int openCode = MGTReadCardCommandM.MGT_SSCRD_Open(Reader);

                                                if (openCode != 0)
                                                {
                                                    common.WriteLog("下发多读写器检查读写器命令,返回值是" + checkCode + "表示未发现读写器，接着调用关闭读写器命令，返回值：" + closeCode + "然后再次调用打开读写器方法，返回值：" + openCode);
                                                    strReciveMsg = strReciveMsg + "5001|2|读写器打开失败,返回值:" + openCode + "|ff|";
                                                    continue;
                                                }
                                            }


                                            uint modes = Convert.ToUInt32(arrayRecive[3]);//选择的模式值
                                            string seconds = arrayRecive[4];//输入的时长(秒)
                                            int rets = MGTReadCardCommandM.MGT_SSCRD_Read_Card(Reader);

                                            // Unlike the single-reader path, any non-zero read
                                            // code here leads to PSAM initialization and one
                                            // retry.
                                            if (rets != 0)
                                            {

                                                int re1 = MGTReadCardCommandM.MGT_SSCRD_Psam_Init(Reader, modes, seconds);
                                                if (re1 != 0)
                                                {
                                                    common.WriteLog("多读写器中SAM卡初始化失败:" + re1.ToString());
                                                    strReciveMsg = strReciveMsg + "5001|2|Psam卡初始化失败(读卡器故障),返回值:" + re1 + "|ff|";
                                                    // After a failed initialization the handle is closed
                                                    // but stays in lst.
                                                    int xx = MGTReadCardCommandM.MGT_SSCRD_Close(Reader);
                                                    if (xx != 0)
                                                    {
                                                        common.WriteLog("下发多读写器关闭读写器命令执行失败:返回值：" + xx);
                                                    }
                                                    continue;
                                                }
                                                rets = MGTReadCardCommandM.MGT_SSCRD_Read_Card(Reader);
                                            }

                                            if (rets == 0)
                                            {
                                                string CARD_ID = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 0));//电子社保卡号
                                                string STUDorTEARCHER_ID = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 1));//身份证号
                                                string STUD_NAME = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 2));//姓名
                                                string ID = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 3));//学籍号
                                                string IDTYPE = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 4));//证件类型
                                                string SCH_ID = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 5));//学生代码
                                                string SCH_NAME = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 6));//学校名称
                                                string BIRTHDATE = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 7));//出生日期
                                                string GENDER = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 8));//学生性别
                                                string ETH = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 9));//学生民族
                                                string NATION = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 10));//国籍地区
                                                string STAGE = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 11));//学段
                                                string G_NAME = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 12));//监护人姓名
                                                string G_TYPE = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 13));//监护人关系
                                                string G_TEL = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 14));//监护人电话
                                                string ISSUE_SN = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 15));//电子社保卡发卡机构标识
                                                string ISSUE_DATETIME = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 16));//电子社保卡发卡时间
                                                string l = Marshal.PtrToStringUni(MGTReadCardCommandM.MGT_SSCRD_GetData(Reader, 17));//签名值 新增字段
                                                if (Access_StuInfo == 0)
                                                {
                                                    STUD_NAME = "";
                                                    ID = "";
                                                    IDTYPE = "";
                                                    SCH_ID = "";
                                                    BIRTHDATE = "";
                                                    GENDER = "";
                                                    ETH = "";
                                                    NATION = "";
                                                }
                                                if (Access_XX == 0)
                                                {
                                                    SCH_ID = "";
                                                    SCH_NAME = "";
                                                    GENDER = "";
                                                }
                                                if (Access_JHR == 0)
                                                {
                                                    G_NAME = "";
                                                    G_TYPE = "";
                                                    G_TEL = "";
                                                }
                                                //获取物理卡号
                                                string phyno = "";
                                                // A return of 0 means no card was found, which
                                                // leaves phyno empty and the card not blacklisted.
                                                uint uiCardID = MGTReadCardCommandM.MGT_SSCRD_Search_Card(Reader);
                                                if (uiCardID != 0)
                                                {
                                                    // The blacklist is checked with the decimal form,
                                                    // while the hex form is reported; for example, ID
                                                    // 255 is looked up as "255" and sent as "FF".
                                                    ispno = ValidPhyCardNo(uiCardID.ToString());
                                                    if (ispno == true)
                                                    {
                                                        isPno = 1;
                                                    }
                                                    else
                                                        isPno = 0;
                                                    phyno = uiCardID.ToString("X");
                                                    if (phyno == "" || phyno == "0")
                                                    {
                                                        common.WriteLog("物理卡号读取失败");
                                                    }

                                                }
                                                else
                                                {
                                                    common.WriteLog("调用多读写器搜寻卡片读卡失败");
                                                }

                                                //解析出电子社保卡有效截止日期
                                                string ISSUE_DATETIME_NEW = ISSUE_DATETIME.Substring(0, 4) + "-" + ISSUE_DATETIME.Substring(4, 2) + "-" + ISSUE_DATETIME.Substring(6, 2) + " " + ISSUE_DATETIME.Substring(8, 2) + ":" + ISSUE_DATETIME.Substring(10, 2) + ":" + ISSUE_DATETIME.Substring(12, 2);

                                                // ISSUE_DATETIME_NEW reshapes the first 14
                                                // characters, yyyyMMddHHmmss, into "yyyy-MM-dd
                                                // HH:mm:ss". A shorter value throws and the whole
                                                // reply, including segments for earlier readers, is
                                                // replaced by the 400 error. The record below takes
                                                // the values after license masking.
                                                readCardInfo.CARD_ID = CARD_ID;
                                                readCardInfo.STUDorTEARCHER_ID = STUDorTEARCHER_ID;
                                                readCardInfo.STUD_NAME = STUD_NAME;
                                                readCardInfo.ID = ID;
                                                readCardInfo.IDTYPE = IDTYPE;
                                                readCardInfo.SCH_ID = SCH_ID;
                                                readCardInfo.SCH_NAME = SCH_NAME;
                                                readCardInfo.BIRTHDATE = BIRTHDATE;
                                                readCardInfo.GENDER = GENDER;
                                                readCardInfo.ETH = ETH;
                                                readCardInfo.NATION = NATION;
                                                readCardInfo.STAGE = STAGE;
                                                readCardInfo.G_NAME = G_NAME;
                                                readCardInfo.G_TYPE = G_TYPE;
                                                readCardInfo.G_TEL = G_TEL;
                                                readCardInfo.ISSUE_SN = ISSUE_SN;
                                                readCardInfo.ISSUE_DATETIME = ISSUE_DATETIME_NEW;
                                                readCardInfo.PhyCardNo = phyno;
                                                readCardInfo.IsBlackCard = isPno.ToString();
                                                readCardInfo.PlaceName = arrayRecive[5];
                                                readCardInfo.PlaceCode = arrayRecive[6];
                                                readCardInfo.LicenseCode = arrayRecive[2];
                                                readCardInfo.ReadPosSN = ReaderSN.ToString();
                                                readCardInfo.PSAMCardNo = sam;
                                                readCardInfo.SDKVersion = Common.SDKVersion;
                                                // For a blacklisted card the local strings are
                                                // blanked after the record was filled. The stored
                                                // lock record keeps the card data while the reply
                                                // does not. ISSUE_DATETIME_NEW was built earlier, so
                                                // the issue time still appears in the reply.
                                                if (isPno == 1)
                                                {
                                                    STUD_NAME = ""; STUDorTEARCHER_ID = ""; ID = ""; IDTYPE = "";
                                                    SCH_ID = ""; SCH_NAME = ""; BIRTHDATE = ""; GENDER = "";
                                                    ETH = "";NATION = "";STAGE = "";G_NAME = "";
                                                    G_TYPE = ""; G_TEL = ""; ISSUE_SN = "";ISSUE_DATETIME = "";
                                                    //调用SDK中的锁卡方法进行锁卡
                                                    MGTReadCardCommandM.MGT_SSCRD_Card_Block(Reader);
                                                    // The lock record goes into the local table that the
                                                    // lock upload thread and command 4001 send to the
                                                    // service.
                                                    int ret = rCommond.InsertLockCardInfo(readCardInfo);
                                                    if (ret == 1)
                                                    {
                                                        common.WriteLog("上传多读写器处锁卡数据入本库成功，返回值是:" + ret);
                                                    }
                                                }
                                                // Without a physical card number only an error
                                                // segment is added, and no read record is stored.
                                                if (phyno == "" || phyno == "0")
                                                {
                                                    strReciveMsg = strReciveMsg + "5001|2|" + "搜寻卡片失败,返回值:0" + "|ff|";
                                                }
                                                else
                                                {
                                                    string cardInfo_new = CARD_ID + "|" + STUDorTEARCHER_ID + "|" + STUD_NAME + "|" + 
                                                    ID + "|" + IDTYPE + "|" + SCH_ID + "|" + SCH_NAME + "|" + BIRTHDATE + "|" + GENDER + "|" +
                                                    ETH + "|" + NATION + "|" + STAGE + "|" + G_NAME + "|" + G_TYPE + "|" + G_TEL + "|" + ISSUE_SN + "|" +
                                                    ISSUE_DATETIME_NEW;
                                                    // The reply segment ends with the hex card number
                                                    // and the blacklist flag, 1 or 0.
                                                    strReciveMsg = strReciveMsg + "5001|2|" + cardInfo_new + "|" + phyno + "|" + isPno + "|ff|";

                                                    // Read records are stored for blacklisted cards too,
                                                    // so a blocked card yields both a lock record and a
                                                    // read record.
                                                    int ret = rCommond.InsertReadCardInfo(readCardInfo);
                                                    if (ret == 1)
                                                    {
                                                        common.WriteLog("上传多读写器读卡数据入本库成功，返回值是:" + ret);
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                strReciveMsg = strReciveMsg + "5001|2|读卡失败,返回值:" + rets + "|ff|";
                                            }
                                        }
                                    }
                                }
                                else
                                {

                                    strReciveMsg = "5001|" + arrayRecive[1] + "|未检索到读写器:-8" + "|ff|";
                                }
                            }
                        }
                        else
                        {
                            strReciveMsg = "5001|" + arrayRecive[1] + "|证书编号不正确:-9" + "|ff|";
                        }
                        break;
                    default:
                        break;
                }
                // The reply may be empty, for example for an unknown code; ListenPort turns an
                // empty reply into the 400 error.
                return strReciveMsg;
            }
            catch (Exception ex)
            {
                // Any exception makes the result null, which ListenPort also answers with the 400
                // error.
                common.WriteLog("数据处理获取到异常:" + ex.Message);
                rCommond.InserSDKLog(arrayRecive[0], arrayRecive[1] + "收到指令数据，执行失败:" + ex.Message, IPstr, Macstr, keys[4]);
                return null;
            }
        }

        private void IniEvent()
        {
            try
            {
                // The port on which the attendance devices are reached is read from the app
                // config.
                int port = Convert.ToInt32(ConfigurationManager.AppSettings["Port_SDKWorkSite"]);//开放端口号

                // The delegates are kept in static fields so they stay reachable for as long as
                // native code may call them.
                WorkCardCommand.callbackStatus = new WorkCardCommand.StatusCB(WorkCardCommand.FunStatusCB);
                WorkCardCommand.callbackActive = new WorkCardCommand.AliveCB(WorkCardCommand.FunAliveCB);
                WorkCardCommand.callbackCheckTime = new WorkCardCommand.ChecktimeCB(WorkCardCommand.FunChecktimeCB);
                WorkCardCommand.callbackPlayRecord = new WorkCardCommand.PlayRecordCB(WorkCardCommand.FunPlayRecordCB);
                WorkCardCommand.callbackActivePINCB = new WorkCardCommand.ActivePINCB(WorkCardCommand.FunActivePINCB);
                WorkCardCommand.callbackOIReqcb = new WorkCardCommand.OIReqCB(WorkCardCommand.FunOIReqCB);
                // Initializes the device library with the configured port and the callbacks; a
                // failure is only logged, and later 2002 commands then depend on the library's own
                // return codes.
                WorkCardCommand.ConCR_Initial(port, WorkCardCommand.callbackStatus, WorkCardCommand.callbackActive, WorkCardCommand.callbackCheckTime, WorkCardCommand.callbackPlayRecord, WorkCardCommand.callbackActivePINCB, null);
                common.WriteLog("考勤初始化成功");
            }
            catch (System.Exception ex)
            {
                common.WriteLog("考勤初始化时系统出现异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 初始化读卡器
        /// </summary>
        private void InitMGTDLL()
        {
            //调用单读写器初始化方法
            try
            {
                // Initializes the single-reader library; a non-zero result is only logged.
                var result = MGTReadCardCommand.MGT_SSCRD_Init();
                if (result == 0)
                {
                    Console.WriteLine("单读卡器MGTDLL初始化");
                    common.WriteLog("单读卡器MGTDLL初始化");
                }
                else
                {
                    Console.WriteLine("MGTDLL初始化失败");
                    common.WriteLog("MGTDLL初始化失败");
                }
            }
            catch (System.Exception ex)
            {
                // An exception, such as a missing native library, is shown in a message box.
                MessageBox.Show("初始化MGTDLL失败,系统出现异常：" + ex.Message);
            }
        }
        /// <summary>
        /// 反初始化读卡器
        /// </summary>
        private void DeInitMGTDLL()
        {
            //调用单读写器反初始化方法
            try
            {
                // Closes the single reader and then deinitializes the library; exceptions are
                // ignored.
                int xx = MGTReadCardCommand.MGT_SSCRD_Close();
                MGTReadCardCommand.MGT_SSCRD_Deinit();
                common.WriteLog("下发单读写器关闭读写器命令:返回值：" + xx + "并反初始化");
            }
            catch (System.Exception)
            {

            }
        }
        /// <summary>
        /// 初始化多读写器
        /// </summary>
        private void InitMGTDLLM()
        {
            //调用多读写器初始化方法
            while (true)
            {
                // Loops every 10 seconds. The lock is held across the refresh and the probing, so
                // a command never sees lst half updated.
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(lockReader, ref lockTaken);
                    RefreshMGTDLLM();
                    int code = 0;
                    // Keeps creating and opening new handles until one fails. For example, with
                    // two readers attached, two opens return 0 and both handles are added, and the
                    // third returns another code, is deinitialized and ends the loop.
                    while (code == 0 || code == 2)//未检测到读卡器
                    {
                        IntPtr Reader = MGTReadCardCommandM.MGT_SSCRD_Init();
                        common.WriteLog("初始化:" + Reader.ToString());
                        code = MGTReadCardCommandM.MGT_SSCRD_Open(Reader);
                        // Code 2, a missing SAM card, still keeps the handle, so that reader is
                        // offered to commands and fails there on its own.
                        if (code == 2)
                        {
                            common.WriteLog(Reader.ToString()+"缺少SAM卡!返回code:" + code.ToString());
                            lst.Add(Reader);
                        }
                        else if (code != 0)
                        {
                            MGTReadCardCommandM.MGT_SSCRD_Deinit(Reader);
                        }
                        else
                        {
                            common.WriteLog("MGT_SSCRD_Open发现新读卡器:" + Reader.ToString());
                            lst.Add(Reader);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    common.WriteLog("初始化MGTDLLM失败,系统出现异常：" + ex.Message);
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(lockReader);
                }
                // The pause lets newly attached readers be found on the next pass.
                Thread.Sleep(10000);
            }
        }
        /// <summary>
        /// 刷新读卡器
        /// </summary>
        private void RefreshMGTDLLM()
        {
            try
            {

                if (lst.Count > 0)
                {
                    // Walking backward lets RemoveAt drop an entry without shifting the ones still
                    // to be checked.
                    for (int i = lst.Count - 1; i >= 0; i--)
                    {
                        IntPtr Reader = lst[i];
                        int re = MGTReadCardCommandM.MGT_SSCRD_Check_Reader(Reader);
                        // A handle that fails the check is closed, deinitialized and dropped, so a
                        // later pass can open the device again as a new handle.
                        if (re != 0)
                        {
                            MGTReadCardCommandM.MGT_SSCRD_Close(Reader);
                            MGTReadCardCommandM.MGT_SSCRD_Deinit(Reader);
                            lst.RemoveAt(i);
                            common.WriteLog("去掉无效读卡器:" + Reader.ToString());
                        }
                        else
                        {
                            common.WriteLog("检测到正常读卡器:" + Reader.ToString());
                        }
                    }
                }
                common.WriteLog("读写器数量:" + lst.Count.ToString());
            }
            catch (System.Exception ex)
            {
                common.WriteLog("刷新读写器失败，获取到异常:" + ex.Message);
            }
        }
        /// <summary>
        /// Releases every reader handle before writing the exit log row, then ends the message loop
        /// with Application.Exit.
        /// </summary>
        private void SDKForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            #region 关闭读卡器个数
            if (lst.Count > 0)
            {
                foreach (IntPtr ip in lst)
                {
                    MGTReadCardCommandM.MGT_SSCRD_Close(ip);
                    MGTReadCardCommandM.MGT_SSCRD_Deinit(ip);
                }
            }
            lst.Clear();
            #endregion
            // keys[4] is needed here too, so the exit log row also relies on a parsed license.
            rCommond.InserSDKLog("SDK程序退出", "正常退出", IPstr, Macstr, keys[4].ToString());
            Application.Exit();
        }

        private void SDKForm_SizeChanged(object sender, EventArgs e)
        {
            // Minimizing shows the tray icon, which is the way back to the window.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.ShowInTaskbar = true;
                this.notifyIcon1.Visible = true;
            }
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the tray icon restores a minimized window and hides the icon until
            // the next minimize.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Show();
                this.WindowState = FormWindowState.Normal;
                this.notifyIcon1.Visible = false;
                this.ShowInTaskbar = true;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
           // The hourly tick repeats the once-per-day download check and then rebuilds the
           // dictionary from the local table.
           btnDownLoadBlackList_OP();
           blackcardInit();
        }

        private delegate void showInfoDelegate(String s); //声明委托面
        /// <summary>
        /// Called from the listener thread as well as the UI thread, so the append is sent to the
        /// UI thread when required.
        /// </summary>
        private void showInfo_richbox1(String info)
        {
            if (richTextBox1.InvokeRequired)
            {
                showInfoDelegate s = new showInfoDelegate(delegate (String msg)//初始化委托  //定义委托 
                {
                    richTextBox1.AppendText(info + '\n');
                });
                // Invoke waits until the UI thread has appended the text, so a busy UI thread also
                // delays the listener.
                Invoke(s, new object[] { info }); //使用控件的Invoke方法执行委托
            }
            else
            {
                richTextBox1.AppendText(info + '\n');
            }
        }

        /// <summary>
        /// 字符串转unicode 
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string StringToUnicode(string s)
        {
            // Each character becomes "//u" followed by its UTF-16 code as four hex digits, high
            // byte first; for example, 'A' gives bytes 41 00 and the output "//u0041".
            char[] charbuffers = s.ToCharArray();
            byte[] buffer;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < charbuffers.Length; i++)
            {
                buffer = System.Text.Encoding.Unicode.GetBytes(charbuffers[i].ToString());
                sb.Append(String.Format("//u{0:X2}{1:X2}", buffer[1], buffer[0]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Unicode转字符串 
        /// </summary>
        /// <param name="srcText">要转换的Unicode编码值</param>
        /// <returns></returns>
        public static string UnicodeToString(string srcText)
        {
            string dst = "";
            string src = srcText;
            int len = srcText.Length / 6;
            for (int i = 0; i <= len - 1; i++)
            {
                string str = "";
                str = src.Substring(0, 6).Substring(2);
                src = src.Substring(6);
                byte[] bytes = new byte[2];
                bytes[1] = byte.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                bytes[0] = byte.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                dst += Encoding.Unicode.GetString(bytes);
            }
            return dst;
        }
        private void btnDownloadWhiteList_Click(object sender, EventArgs e)
        {

        }

        private void btnDownLoadBlackList_Click(object sender, EventArgs e)
        {

        }
        public void Loadtxt()
        {

        }

        /// <summary>
        /// Disposes the designer container, which owns notifyIcon1 and timer1, before the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. timer1 is set to one hour, the tray icon's double-click and the
        /// form's Load, FormClosed and SizeChanged handlers are wired, and the title gets the
        /// executing assembly version.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SDKForm));
            this.label3 = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(35, 59);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 12);
            this.label3.TabIndex = 11;
            this.label3.Text = "状态:";
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.ForeColor = System.Drawing.Color.Red;
            this.lblState.Location = new System.Drawing.Point(84, 59);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(65, 12);
            this.lblState.TabIndex = 10;
            this.lblState.Text = "服务运行中";
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.richTextBox1.EnableAutoDragDrop = true;
            this.richTextBox1.HideSelection = false;
            this.richTextBox1.Location = new System.Drawing.Point(84, 109);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
            this.richTextBox1.Size = new System.Drawing.Size(426, 222);
            this.richTextBox1.TabIndex = 9;
            this.richTextBox1.Text = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(38, 110);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "消息:";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "SDK通讯程序 双击还原";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            // 
            // timer1
            // 
            this.timer1.Interval = 3600000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // SDKForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 393);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.label4);
            this.MaximizeBox = false;
            this.Name = "SDKForm";
            this.Text = "SDK" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SDKForm_FormClosed);
            this.Load += new System.EventHandler(this.SDKForm_Load);
            this.SizeChanged += new System.EventHandler(this.SDKForm_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
