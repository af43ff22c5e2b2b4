// Small working replacement for the SOAP data center, which can't be had here. It hosts the
// program's own contract SDK.DataCenter.DataInterCenterSoap where the program's client endpoint
// points, serves what its data folder gives and keeps what it receives:
//   blacklist.txt, whitelist.txt  one entry a line: card number,school name,school code
//   psam.txt                      one PSAM card a line: PSAM card number,PIN,level
//   licence_public.xml            the licence's RSA public key (what it sends is encrypted for it)
//   datacenter_private.xml        its own RSA private key (what it receives is decrypted with it)
//   received.log                  every call it receives, one line each: time, operation, values
// Usage: mono DataCenter.exe <data folder>
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Text.RegularExpressions;
using System.Threading;
using SDK.DataCenter;
using Securitys;

namespace DataCenter
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class DataCenterService : DataInterCenterSoap
    {
        readonly string folder;
        readonly string[][] whiteList, psamList;
        readonly string licencePublicKey, privateKey;
        readonly DESCryptHelper des = new DESCryptHelper();

        public DataCenterService(string folder)
        {
            this.folder = folder;
            whiteList = Entries("whitelist.txt");
            psamList = Entries("psam.txt");
            licencePublicKey = Text("licence_public.xml");
            privateKey = Text("datacenter_private.xml");
        }

        /// <summary>
        /// Hosts the service at the address of the client endpoint in this program's settings.
        /// </summary>
        public static ServiceHost Host(string folder)
        {
            ClientSection client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            ServiceHost host = new ServiceHost(new DataCenterService(folder));
            host.AddServiceEndpoint(typeof(DataInterCenterSoap), new BasicHttpBinding(), client.Endpoints[0].Address);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            using (ServiceHost host = Host(args[0]))
            {
                Console.WriteLine("data center listening at " + host.Description.Endpoints[0].Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        string[][] Entries(string name)
        {
            string path = Path.Combine(folder, name);
            return File.Exists(path) ? File.ReadAllLines(path).Where(l => l != "").Select(l => l.Split(',')).ToArray() : new string[0][];
        }

        /// <summary>
        /// Read at each call: the black list changes while the center runs.
        /// </summary>
        string[][] blackList
        {
            get { return Entries("blacklist.txt"); }
        }

        string Text(string name)
        {
            string path = Path.Combine(folder, name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        void Keep(string operation, params string[] values)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + operation + "\t" + string.Join("\t", values).Replace("\r", " ").Replace("\n", " ");
            File.AppendAllText(Path.Combine(folder, "received.log"), line + Environment.NewLine);
        }

        static string Count(string json)
        {
            return Regex.Matches(json ?? "", @"\{[^{}]+\}").Count.ToString();
        }

        string[] SchoolCards(string[][] list, string XXMC, string XXDM)
        {
            return des.RSA_DES_Data(licencePublicKey, string.Join(",", list.Where(e => e[1] == XXMC && e[2] == XXDM).Select(e => e[0])));
        }

        public string[] GetAllBlackCardNoList(string BookCode)
        {
            Keep("GetAllBlackCardNoList", BookCode);
            return des.RSA_DES_Data(licencePublicKey, string.Join(",", blackList.Select(e => e[0])));
        }

        public string[] GetBlackList(string LicenseCode, string XXMC, string XXDM)
        {
            Keep("GetBlackList", LicenseCode, XXMC, XXDM);
            return SchoolCards(blackList, XXMC, XXDM);
        }

        public string[] GetWhiteList(string LicenseCode, string XXMC, string XXDM)
        {
            Keep("GetWhiteList", LicenseCode, XXMC, XXDM);
            return SchoolCards(whiteList, XXMC, XXDM);
        }

        public string[] GetPsamInfoByPsamID(string LicenseCode, string PsamID)
        {
            Keep("GetPsamInfoByPsamID", LicenseCode, PsamID);
            string[] psam = psamList.FirstOrDefault(e => e[0] == PsamID);
            return psam == null ? null : des.RSA_DES_Data(licencePublicKey, psam[1] + "|" + psam[2]);
        }

        public string DoorEventUpload(string LicenseCode, string DoorEventJson)
        {
            Keep("DoorEventUpload", LicenseCode, DoorEventJson);
            return Count(DoorEventJson);
        }

        public string ConaumeEventUpload(string LicenseCode, string ConsumeEventJson)
        {
            Keep("ConaumeEventUpload", LicenseCode, ConsumeEventJson);
            return Count(ConsumeEventJson);
        }

        public string ElecRegistration(string LicenseCode, string StuInfoJson)
        {
            Keep("ElecRegistration", LicenseCode, StuInfoJson);
            return Count(StuInfoJson);
        }

        public string WorkSiteEventUpload(string LicenseCode, string[] WorkSiteEvent)
        {
            try
            {
                string json = des.RSA_DES_Decrypt(privateKey, LicenseCode, WorkSiteEvent);
                Keep("WorkSiteEventUpload", LicenseCode, json);
                return "1";
            }
            catch (Exception ex)
            {
                Keep("WorkSiteEventUpload", LicenseCode, "not decrypted: " + ex.Message);
                return "0";
            }
        }

        public string UploadReadCardEventList_new(string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string IsBlackCard, string PlaceName, string PlaceCode, string CARD_ID, string ISSUE_SN, string LicenseCode, string ReadDeviceSN, string PSAMCardNo, string EventTime, string SDKVersion)
        {
            Keep("UploadReadCardEventList_new", XJH, XJZH, XM, XXMC, PhyCardNo, CTKInfo, CardTime, ZJLX, CSRQ, XJDM, XBM, MZ, GJDQ, XD, XX, JHRXM, JHRLX, JHRDH, IsBlackCard, PlaceName, PlaceCode, CARD_ID, ISSUE_SN, LicenseCode, ReadDeviceSN, PSAMCardNo, EventTime, SDKVersion);
            return "上传成功";
        }

        public int LockCardListUpload(string Sno, string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string InsertTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string MadePJ, string State)
        {
            Keep("LockCardListUpload", Sno, XJH, XJZH, XM, XXMC, PhyCardNo, CTKInfo, CardTime, InsertTime, ZJLX, CSRQ, XJDM, XBM, MZ, GJDQ, XD, XX, JHRXM, JHRLX, JHRDH, MadePJ, State);
            return int.Parse(Sno);
        }

        public int InsertLog(string OperName, string ErrorInfo, string IPAddress, string MarAddress, string LicenseCode, string LogTime)
        {
            Keep("InsertLog", OperName, ErrorInfo, IPAddress, MarAddress, LicenseCode, LogTime);
            return 1;
        }

        public string[] GetWhiteListByCardTime(string LicenseCode, string XXMC, string XXDM, string CardTimeStar, string CardTimeEnd)
        {
            throw new NotSupportedException();
        }

        public string UploadReadCardEventList(string XJH, string XJZH, string XM, string XXMC, string PhyCardNo, string CTKInfo, string CardTime, string ZJLX, string CSRQ, string XJDM, string XBM, string MZ, string GJDQ, string XD, string XX, string JHRXM, string JHRLX, string JHRDH, string IsBlackCard, string PlaceName, string PlaceCode, string CARD_ID, string ISSUE_SN, string LicenseCode, string ReadDeviceSN, string PSAMCardNo, string EventTime)
        {
            throw new NotSupportedException();
        }

        public string GetVersion()
        {
            throw new NotSupportedException();
        }
    }
}
