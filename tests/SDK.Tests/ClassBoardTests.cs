/*
 * Calls the class-board service through a client channel and checks the DoorCardEvent table of the
 * shared database and what the data center replacement recorded. The class belongs to the
 * "program" collection, so it shares ProgramFixture with the other classes in that collection,
 * which xUnit runs one after another.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Xunit;

namespace SDK.Tests
{
    /// <summary>
    /// The class-board service as the program hosts it, through a plain WCF client.
    /// </summary>
    [Collection("program")]
    public class ClassBoardTests
    {
        readonly ProgramFixture program;
        readonly IWCFService1 board;

        public ClassBoardTests(ProgramFixture program)
        {
            this.program = program;
            ServicesSection services = (ServicesSection)ConfigurationManager.GetSection("system.serviceModel/services");
            // Only the address comes from the first configured service endpoint. The binding is a
            // default BasicHttpBinding created here.
            board = new ChannelFactory<IWCFService1>(new BasicHttpBinding(), new EndpointAddress(services.Services[0].Endpoints[0].Address)).CreateChannel();
        }

        /// <summary>
        /// Door events in the form that UploadDoorCardEventInfo builds.
        /// </summary>
        static string Events(params string[] cards)
        {
            JSONHelper json = new JSONHelper();
            // Every card gets the same field values except XJH and PhyCardNo, so the tests tell
            // rows apart by card number.
            foreach (string card in cards)
            {
                json.AddItem("XJH", "G" + card);
                json.AddItem("XJZH", "110101200801011234");
                json.AddItem("XM", "张三");
                json.AddItem("PhyCardNo", card);
                json.AddItem("EventType", "1");
                json.AddItem("EventTime", "2026-12-14 08:00:00");
                json.AddItem("XXMC", "第一中学");
                json.AddItem("XJDM", "S001");
                json.AddItem("XD", "2");
                json.AddItem("PosID", "P001");
                json.AddItem("SIMID", "SIM01");
                json.AddItem("DevID", "BOARD01");
                json.ItemOk();
            }
            return json.ToString();
        }

        static DataRow[] Rows(string prefix)
        {
            // The LIKE prefix limits the query to rows this test inserted: "STORE" matches STORE1
            // to STORE4 but not PASS1A. Ordering by card number makes rows[0] the lowest.
            return ProgramFixture.Query("select * from DoorCardEvent where PhyCardNo like @Prefix order by PhyCardNo", new SQLiteParameter("@Prefix", prefix + "%")).Rows.Cast<DataRow>().ToArray();
        }

        [Fact]
        public void HelloAnswers()
        {
            Assert.Equal("Hello", board.Hello());
        }

        [Fact]
        public void EventsAreStoredWaitingAndEmptyTextStoresNothing()
        {
            Assert.Equal("1", board.DoorCardEventInsertLocalDB(Events("STORE1", "STORE2")));
            Assert.Equal("1", board.DoorCardEventInsertLocalDB(Events("STORE3", "STORE4")));
            // Empty text gives "0", and the count of four rows checked below shows that it adds no
            // row.
            Assert.Equal("0", board.DoorCardEventInsertLocalDB(""));
            DataRow[] rows = Rows("STORE");
            Assert.Equal(4, rows.Length);
            // Convert.ToInt32 lets the check pass whatever integer type SQLite returns for State.
            Assert.All(rows, r => Assert.Equal(new object[] { "张三", "BOARD01", 0 }, new[] { r["XM"], r["DevID"], Convert.ToInt32(r["State"]) }));
            Assert.Equal(new DateTime(2026, 12, 14, 8, 0, 0), rows[0]["EventTime"]);
        }

        [Fact]
        public void UpLoadRefusesAnotherLicence()
        {
            Assert.Equal("证书编号不正确:-9", board.DoorCardEventUpLoad("WRONG"));
        }

        [Fact]
        public void EventsGoUpOnceThroughTheUploadPasses()
        {
            // Clearing the table makes the upload count exactly the four events inserted next.
            new SQLiteHelper().executeNonQuery("delete from DoorCardEvent");
            board.DoorCardEventInsertLocalDB(Events("PASS1A", "PASS1B"));
            board.DoorCardEventInsertLocalDB(Events("PASS1C", "PASS1D"));
            Assert.Equal("4", board.DoorCardEventUpLoad(ProgramFixture.Code));
            Assert.All(Rows("PASS1"), r => Assert.Equal(1, Convert.ToInt32(r["State"])));
            // State 2 is set later by the background upload pass, not by the service call, so the
            // test polls until it appears.
            ProgramFixture.WaitFor(() => Rows("PASS1").All(r => Convert.ToInt32(r["State"]) == 2), 75, "the first upload pass");
            // Takes the newest DoorEventUpload call that mentions PASS1, because other tests also
            // send such calls. c[1] is the second recorded value, the JSON after the licence code.
            string first = program.Received("DoorEventUpload").Select(c => c[1]).Last(json => json.Contains("PASS1"));
            // Four events from two separate inserts went up in a single pass.
            Assert.All(new[] { "PASS1A", "PASS1B", "PASS1C", "PASS1D" }, card => Assert.Contains(card, first));

            board.DoorCardEventInsertLocalDB(Events("PASS2A"));
            Assert.Equal("1", board.DoorCardEventUpLoad(ProgramFixture.Code));
            ProgramFixture.WaitFor(() => Convert.ToInt32(Rows("PASS2")[0]["State"]) == 2, 75, "the next upload pass");
            string second = program.Received("DoorEventUpload").Select(c => c[1]).Last(json => json.Contains("PASS2"));
            // Rows already at state 2 are not sent again in the next pass.
            Assert.DoesNotContain("PASS1", second);
        }
    }
}
