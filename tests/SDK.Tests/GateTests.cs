/*
 * Plays an attendance gate over UDP against the program's gate port, and listens on the forward
 * port for the lines the program relays. It then checks DC_WorkCardEvent rows and the replies to
 * command 2002. A report is text: a header line, a line of "|"-separated comma records, and hex
 * lines of fixed-width card files built with Field and Hex. Both ports come from the test
 * configuration's app settings.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace SDK.Tests
{
    /// <summary>
    /// Attendance gates through the gate driver's stand-in.
    /// </summary>
    [Collection("program")]
    public class GateTests
    {
        static readonly int GatePort = int.Parse(ConfigurationManager.AppSettings["Port_SDKWorkSite"]);
        static readonly int ForwardPort = int.Parse(ConfigurationManager.AppSettings["UDPPort_Work"]);
        readonly ProgramFixture program;

        public GateTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Encodes the text with Encoding.Default and pads it to size with the given byte;
        /// Field("01", 4) gives 30 31 20 20. Text longer than size makes Array.Copy throw.
        /// </summary>
        static byte[] Field(string text, int size, byte pad = 0x20)
        {
            byte[] field = Enumerable.Repeat(pad, size).ToArray();
            byte[] bytes = Encoding.Default.GetBytes(text);
            Array.Copy(bytes, field, bytes.Length);
            return field;
        }

        static string Hex(params byte[][] parts)
        {
            // Writes two upper-case hex digits per byte, so { 5, 1 } gives "0501".
            return string.Concat(parts.SelectMany(p => p).Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Two records: one without card files (ReadCardMode 0), one with them (ReadCardMode 1).
        /// </summary>
        static string Report()
        {
            // Each block starts with two bytes followed by fixed-width fields. Name-like fields
            // are padded with 0xFF, the others with spaces.
            string issue = Hex(new byte[] { 1, 2 }, Field("3100", 4), new byte[] { 0, 0, 0, 1, 0, 0, 0, 2, 0, 0, 0, 3, 0, 1 }, Field("20200901", 8), Field("083000", 6));
            string f05 = Hex(new byte[] { 5, 1 }, Field("G1101012008010112345", 20), Field("张三", 40, 0xFF), Field("110101200801011234", 32, 0xFF), Field("01", 2),
                Field("3101010001", 10), Field("第一中学", 40, 0xFF), Field("20080101", 8), Field("01", 2), Field("01", 2), Field("0156", 4), Field("02", 2), Field("01", 2), Field("", 20, 0xFF));
            string f06 = Hex(new byte[] { 6, 1 }, Field("李四", 26, 0xFF), Field("01", 2), Field("13800000000000000000", 20), Field("", 21, 0xFF));
            // Record 11223344 has an empty XJH field and ReadCardMode 1, so its student number has
            // to come from the card files. Record AABBCCDD carries G0001 itself.
            return "REC GATE01\nP001,SIM01,1,1,AABBCCDD,20261214080000,G0001,1,0,01,3100,ISS1,01|P001,SIM01,1,1,11223344,20261214080100,,1,1,01,3100,ISS1,01\n"
                + issue + "\n" + f05 + "\n" + f06;
        }

        static string Ask(UdpClient gate, string request)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(request);
            gate.Send(bytes, bytes.Length, "127.0.0.1", GatePort);
            IPEndPoint from = null;
            return Encoding.ASCII.GetString(gate.Receive(ref from));
        }

        [Fact]
        public void RecordsAreStoredOnceAndForwardedWithTheWithheldFieldsEmpty()
        {
            // Withholding student and guardian info changes only what is forwarded, not what is
            // stored. The finally block sets both back to "1" for the other tests.
            Common.StuInfo_Info = "0";
            Common.StuInfo_JHR = "0";
            try
            {
                using (UdpClient forwarded = new UdpClient(new IPEndPoint(IPAddress.Loopback, ForwardPort)))
                using (UdpClient gate = new UdpClient())
                {
                    forwarded.Client.ReceiveTimeout = 10000;
                    byte[] report = Encoding.UTF8.GetBytes(Report());
                    IPEndPoint from = null;
                    // The report is sent twice. The table check afterwards finds one row per card,
                    // so a repeated report is not stored twice.
                    for (int time = 0; time < 2; time++)
                    {
                        gate.Send(report, report.Length, "127.0.0.1", GatePort);
                        // Two datagrams arrive, one per record. Their order is not relied on, so
                        // each line is picked by card number with Single.
                        string[] lines = { ProgramFixture.GB2312.GetString(forwarded.Receive(ref from)), ProgramFixture.GB2312.GetString(forwarded.Receive(ref from)) };
                        // Index 7 of the forwarded line is the student number, which for this card
                        // comes from the card file.
                        string[] card = lines.Single(l => l.Contains("11223344")).Split('|');
                        Assert.Equal("G1101012008010112345", card[7]);
                        Assert.Equal(new[] { "", "" }, new[] { card[8], card[9] });//姓名、证件号不允许发送
                        Assert.Equal("第一中学", card[12]);
                        Assert.Equal(new[] { "", "", "" }, new[] { card[19], card[20], card[21] });//监护人不允许发送
                        Assert.Equal("083000", card[25]);
                        Assert.Equal("G0001", lines.Single(l => l.Contains("AABBCCDD")).Split('|')[7]);
                    }
                }
            }
            finally
            {
                Common.StuInfo_Info = Common.StuInfo_JHR = "1";
            }
            // Ordering by PhyCardNo puts 11223344 first, because digits sort before letters. So
            // rows[0] is the card-file record and rows[1] the plain one.
            DataRow[] rows = ProgramFixture.Query("select * from DC_WorkCardEvent where PhyCardNo in (@First,@Second) order by PhyCardNo", new SQLiteParameter("@First", "AABBCCDD"), new SQLiteParameter("@Second", "11223344")).Rows.Cast<DataRow>().ToArray();
            Assert.Equal(2, rows.Length);
            // The stored row keeps the name and guardian fields that forwarding withheld. CDATE
            // and CTIME equal the 8- and 6-character fields of the issue block.
            Assert.Equal(new object[] { "张三", "第一中学", "李四", "13800000000000000000", "083000", "20200901", "01" },
                new[] { rows[0]["XM"], rows[0]["XXMC"], rows[0]["JHRXM"], rows[0]["JHRDH"], rows[0]["CTIME"], rows[0]["CDATE"], rows[0]["CTYPE"] });
            // The record without card files stores the student number from its record line, with
            // an empty name and time.
            Assert.Equal(new object[] { "G0001", "", "" }, new[] { rows[1]["XJH"], rows[1]["XM"], rows[1]["CTIME"] });
        }

        [Fact]
        public void ABadRecordDoesNotDropTheRestOfItsBatch()
        {
            using (UdpClient forwarded = new UdpClient(new IPEndPoint(IPAddress.Loopback, ForwardPort)))
            using (UdpClient gate = new UdpClient())
            {
                forwarded.Client.ReceiveTimeout = 10000;
                // The first record's time has 10 digits instead of 14. Only GOOD0001 must still be
                // forwarded and stored, and stored once.
                byte[] report = Encoding.ASCII.GetBytes("REC GATE02\nP002,SIM02,1,1,BAD00001,2026121408,G0002,1,0,01,3100,ISS1,01|P002,SIM02,1,1,GOOD0001,20261214081000,G0003,1,0,01,3100,ISS1,01\n");
                gate.Send(report, report.Length, "127.0.0.1", GatePort);
                IPEndPoint from = null;
                Assert.Contains("GOOD0001", ProgramFixture.GB2312.GetString(forwarded.Receive(ref from)));
            }
            Assert.Single(ProgramFixture.Query("select * from DC_WorkCardEvent where PhyCardNo=@Card", new SQLiteParameter("@Card", "GOOD0001")).Rows);
        }

        [Fact]
        public void Command2002SendsTheListOrAsksForTheRecordsAgain()
        {
            // The reply echoes the second field. A non-numeric fourth field gives the failure
            // reply with code 400.
            Assert.Equal("2002|1|0|ff|", program.Send("2002|1|GATE01|1|0|100001,100002|ff|"));
            Assert.Equal("2002|2|0|ff|", program.Send("2002|2|GATE01|1|e_Days|1|ff|"));
            Assert.Equal("2002|1|执行失败,错误码:400|ff|", program.Send("2002|1|GATE01|x|0|100001|ff|"));
        }

        [Fact]
        public void PinAndTimeRequestsAreAnswered()
        {
            using (UdpClient gate = new UdpClient())
            {
                gate.Client.ReceiveTimeout = 10000;
                // The reply has the PIN|level form that GetPsamInfoByPsamID encrypts for a PSAM
                // card.
                Assert.Equal("123456|2", Ask(gate, "PIN GATE01 PSAM0001"));
                // The range lets the reported time be up to 2 seconds ahead of the local clock or
                // 10 seconds behind it.
                DateTime time = DateTime.ParseExact(Ask(gate, "TIME"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                Assert.InRange((DateTime.Now - time).TotalSeconds, -2, 10);
            }
        }
    }
}
