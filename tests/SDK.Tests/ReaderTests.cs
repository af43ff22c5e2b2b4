using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace SDK.Tests
{
    /// <summary>
    /// TCP command 5001 through the card-reader drivers' stand-in.
    /// </summary>
    [Collection("program")]
    public class ReaderTests
    {
        /// <summary>
        /// The issue time 20200901083000 comes back unchanged with form 1 and as 2020-09-01
        /// 08:30:00 with form 2.
        /// </summary>
        static readonly string[] Card = { "C0001", "110101200801011234", "张三", "G110101200801011234", "1", "S001", "第一中学", "20080101", "1", "01", "CHN", "2", "李四", "1", "13800000000", "ISS01", "20200901083000", "SIG" };
        readonly ProgramFixture program;

        public ReaderTests(ProgramFixture program)
        {
            this.program = program;
            // Waits up to 30 seconds for the form's reader list to hold exactly one reader before
            // any case runs.
            ProgramFixture.WaitFor(() => ((List<System.IntPtr>)program.Get("lst")).Count == 1, 30, "the reader");
        }

        void PutCard(uint physicalNumber)
        {
            // The physical number is written in decimal and answered in hex: 0x12345678 is written
            // as 305419896 and comes back as 12345678.
            File.WriteAllLines(program.CardFile, Card.Concat(new[] { physicalNumber.ToString(), "PSAM0001", "20991231", "880001" }));
        }

        [Fact]
        public void OneReaderWithholdsWhatTheLicenceDoesNotAllow()
        {
            PutCard(0x12345678);
            program.SetAccess(0, 1, 0);
            try
            {
                Assert.Equal("5001|1|C0001|110101200801011234|||||第一中学|||||2||||ISS01|20200901083000|ff|", program.Send("5001|1|LIC0001|1|10|ff|"));
            }
            finally
            {
                program.SetAccess(1, 1, 1);
            }
        }

        [Fact]
        public void SeveralReadersAnswerAndStoreTheRead()
        {
            PutCard(0x12345678);
            // With the second flag at 0, the S001 and 第一中学 fields come back empty.
            program.SetAccess(1, 0, 1);
            try
            {
                Assert.Equal("5001|2|C0001|110101200801011234|张三|G110101200801011234|1|||20080101||01|CHN|2|李四|1|13800000000|ISS01|2020-09-01 08:30:00|12345678|0|ff|",
                    program.Send("5001|2|LIC0001|1|10|校门|P01|ff|"));
            }
            finally
            {
                program.SetAccess(1, 1, 1);
            }
            // Last, because earlier cases may have stored reads of the same card.
            DataRow read = ProgramFixture.Query("select * from ReadCardInfos where PhyCardNo=@Card", new SQLiteParameter("@Card", "12345678")).Rows.Cast<DataRow>().Last();
            Assert.Equal("校门", read["PlaceName"]);
            Assert.Equal("PSAM0001", read["PSAMCardNo"]);
            Assert.Equal("880001", read["ReadPosSN"]);
            Assert.Equal("0", read["IsBlackCard"].ToString());
        }

        [Fact]
        public void BlackCardIsBlockedAndLocked()
        {
            // Card 100003 answers as 186A3 with black flag 1 and is locked under the card's name,
            // and a second read then fails with 3.
            PutCard(100003);
            Assert.Equal("5001|2|C0001" + new string('|', 16) + "2020-09-01 08:30:00|186A3|1|ff|", program.Send("5001|2|LIC0001|1|10|校门|P01|ff|"));
            DataRow locked = ProgramFixture.Query("select * from LockCardList where PhyCardNo=@Card", new SQLiteParameter("@Card", "186A3")).Rows.Cast<DataRow>().Single();
            Assert.Equal("张三", locked["XM"]);
            Assert.Equal("5001|2|读卡失败,返回值:3|ff|", program.Send("5001|2|LIC0001|1|10|校门|P01|ff|"));
        }

        [Fact]
        public void AReaderFoundWithoutItsSamCardIsKeptAndReadsOnceTheCardIsIn()
        {
            List<System.IntPtr> readers = (List<System.IntPtr>)program.Get("lst");
            // The PSAM and date fields are left empty, so the reader is found again without a SAM
            // card.
            File.WriteAllLines(program.CardFile, Card.Concat(new[] { "305419896", "", "", "880001" }));
            // The close is done under the form's own lockReader, so it cannot interleave with the
            // form's use of the reader.
            lock (program.Get("lockReader"))
                MGTReadCardCommandM.MGT_SSCRD_Close(readers[0]);//读写器掉线后重新接上，缺少SAM卡
            ProgramFixture.WaitFor(() => { lock (program.Get("lockReader")) return readers.Count == 1 && MGTReadCardCommandM.MGT_SSCRD_Check_Reader(readers[0]) == 0; }, 30, "the reader found again");
            PutCard(0x12345678);
            // The re-found reader was kept in the list and reads once the card file carries
            // PSAM0001 again.
            Assert.StartsWith("5001|2|C0001|110101200801011234|张三|", program.Send("5001|2|LIC0001|1|10|校门|P01|ff|"));
        }

        [Fact]
        public void WrongLicenceOrNoCardIsRefused()
        {
            PutCard(0x12345678);
            // A wrong licence code is refused with -9; with no card file, both forms answer return
            // value 1.
            Assert.Equal("5001|2|证书编号不正确:-9|ff|", program.Send("5001|2|WRONG|1|10|校门|P01|ff|"));
            File.Delete(program.CardFile);
            Assert.Equal("5001|1|读卡失败,返回值:1|ff|", program.Send("5001|1|LIC0001|1|10|ff|"));
            Assert.Equal("5001|2|读卡失败,返回值:1|ff|", program.Send("5001|2|LIC0001|1|10|校门|P01|ff|"));
        }
    }
}
