using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataCenter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SDK.Tests
{
    /// <summary>
    /// Classes marked [Collection("program")] share this one fixture, built before the first of
    /// them runs and disposed after the last.
    /// </summary>
    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }

    /// <summary>
    /// The program started as Main starts it, behind the licence: what a validated licence sets is
    /// set on SDKForm and Common before the form loads, and a Key.txt lies beside the program, so
    /// that the licence component's refusal is only logged. The data center replacement is hosted here.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public const string Code = "LIC0001";
        public static readonly Encoding GB2312 = Encoding.GetEncoding("GB2312");
        public readonly string Dir = Application.StartupPath;
        public readonly string DataFolder, CardFile;
        public SDKForm Form;
        readonly ServiceHost dataCenter, classBoard;

        public ProgramFixture()
        {
            // Removing these makes the start create the store and download the bj files again,
            // which StoreTests checks.
            foreach (string file in new[] { "SDKDB.db", "bj.txt", "bj6.txt" })
                File.Delete(Path.Combine(Dir, file));
            // An empty Key.txt makes the licence component fail and log 解析证书出错 rather than stop
            // the start.
            File.WriteAllText(Path.Combine(Dir, "Key.txt"), "");
            CardFile = Path.Combine(Dir, "card.txt");
            Environment.SetEnvironmentVariable("MGT_CARD_FILE", CardFile);

            // Each side keeps its own private key and gets the other's public one: the licence
            // private and center public keys go to Common, the other halves to the folder.
            RSACryptoServiceProvider licence = new RSACryptoServiceProvider(1024), center = new RSACryptoServiceProvider(1024);
            DataFolder = Path.Combine(Dir, "datacenter");
            if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
            Directory.CreateDirectory(DataFolder);
            // Each line is card number, school, school code; 100003 is 0x186A3, the black card
            // ReaderTests reads.
            File.WriteAllText(Path.Combine(DataFolder, "blacklist.txt"), "100001,第一中学,S001\n100002,第一中学,S001\n100003,第二中学,S002\n");
            File.WriteAllText(Path.Combine(DataFolder, "whitelist.txt"), "200001,第一中学,S001\n200002,第一中学,S001\n200003,第二中学,S002\n");
            File.WriteAllText(Path.Combine(DataFolder, "psam.txt"), "PSAM0001,123456,2\n");
            File.WriteAllText(Path.Combine(DataFolder, "licence_public.xml"), licence.ToXmlString(false));
            File.WriteAllText(Path.Combine(DataFolder, "datacenter_private.xml"), center.ToXmlString(true));
            // The replacement serves these files and logs each call it gets to received.log, which
            // Received reads.
            dataCenter = DataCenterService.Host(DataFolder);
            classBoard = new ServiceHost(typeof(WCFService1));
            classBoard.Open();

            // These are set before the form is created, as a validated licence sets them, so its
            // Load sees them.
            Common.LicenceCode = Code;
            Common.LicencePrivetyKey = licence.ToXmlString(true);
            Common.LicencePublicKey = center.ToXmlString(false);
            Common.StuInfo_Info = Common.StuInfo_XX = Common.StuInfo_JHR = "1";
            Common.SDKVersion = new Common().GetFileVersionInfo();

            ManualResetEvent loaded = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Form = new SDKForm();
                string[] keys = new string[11];
                keys[3] = "111";
                keys[4] = Code;
                keys[9] = Common.LicencePrivetyKey;
                keys[10] = Common.LicencePublicKey;
                Set("keys", keys);
                Set("BookCode", Code);
                Set("PrivateKey", Common.LicencePrivetyKey);
                SetAccess(1, 1, 1);
                Form.Load += (s, e) => loaded.Set();
                Application.Run(Form);
            });
            // Windows Forms needs an STA thread; the form is never closed, so a background thread
            // lets the test process end.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(loaded.WaitOne(60000), "the form did not load");
        }

        public void Dispose()
        {
            classBoard.Close();
            dataCenter.Close();
        }

        /// <summary>
        /// An unknown field name makes GetField return null, and this line then throws
        /// NullReferenceException.
        /// </summary>
        public object Get(string field)
        {
            return typeof(SDKForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Set(string field, object value)
        {
            typeof(SDKForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, value);
        }

        /// <summary>
        /// The method runs on the caller's thread, not on the form's UI thread.
        /// </summary>
        public object Call(string method, params object[] args)
        {
            return typeof(SDKForm).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
        }

        public void SetAccess(int stuInfo, int xx, int jhr)
        {
            Set("Access_StuInfo", stuInfo);
            Set("Access_XX", xx);
            Set("Access_JHR", jhr);
        }

        /// <summary>
        /// One command to the program's TCP port, as a client program sends it; the answer.
        /// </summary>
        public string Send(string command)
        {
            using (TcpClient client = new TcpClient(ConfigurationManager.AppSettings["IpAddress_Server"], int.Parse(ConfigurationManager.AppSettings["PORT_Server"])))
            {
                client.ReceiveTimeout = 30000;
                NetworkStream stream = client.GetStream();
                byte[] bytes = GB2312.GetBytes(command);
                stream.Write(bytes, 0, bytes.Length);
                byte[] buffer = new byte[65536];
                // One Read, at most 65536 bytes, is taken as the whole answer.
                int n = stream.Read(buffer, 0, buffer.Length);
                return GB2312.GetString(buffer, 0, n);
            }
        }

        /// <summary>
        /// The program's own helper can open the encrypted store, which a plain connection cannot.
        /// </summary>
        public static DataTable Query(string sql, params SQLiteParameter[] parameters)
        {
            return new SQLiteHelper().executeDataSetSql(sql, parameters).Tables[0];
        }

        /// <summary>
        /// The calls that the data center replacement received for one operation, each as its values.
        /// </summary>
        public List<string[]> Received(string operation)
        {
            string log = Path.Combine(DataFolder, "received.log");
            if (!File.Exists(log)) return new List<string[]>();
            // Log lines are tab-separated, with the operation in field 1 and values after it:
            // "x\tUpload\ta\tb" gives ["a","b"] for "Upload".
            return File.ReadAllLines(log).Select(l => l.Split('\t')).Where(l => l[1] == operation).Select(l => l.Skip(2).ToArray()).ToList();
        }

        public static void WaitFor(Func<bool> condition, int seconds, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // The condition is checked once more after the deadline, so only a condition still
            // false then fails the assertion.
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(200);
            Assert.True(condition(), "timed out waiting for " + what);
        }
    }
}
