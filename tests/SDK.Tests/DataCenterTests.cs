/*
 * Sends pipe-separated commands ending in "ff|" through ProgramFixture.Send and checks the
 * replies, what the data center replacement recorded, and the State columns of the local tables.
 * Uploads that run in background passes are checked by polling the database instead of by a direct
 * call.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SDK.Tests
{
    /// <summary>
    /// What goes to and comes from the data center replacement.
    /// </summary>
    [Collection("program")]
    public class DataCenterTests
    {
        readonly ProgramFixture program;
        readonly ReadCardCommon store = new ReadCardCommon();

        public DataCenterTests(ProgramFixture program)
        {
            this.program = program;
        }

        static int State(string table, string card)
        {
            // Rows[0] throws when the card has no row, so callers pass only cards they have
            // inserted.
            return Convert.ToInt32(ProgramFixture.Query("select State from " + table + " where PhyCardNo=@Card", new SQLiteParameter("@Card", card)).Rows[0][0]);
        }

        [Fact]
        public void SchoolBlackAndWhiteListsComeDecrypted()
        {
            // For the same school, 1001 and 1002 return two different decrypted card lists. A
            // successful reply does not start with the command number.
            Assert.Equal("100001,100002|ff|", program.Send("1001|第一中学|S001|LIC0001|ff|"));
            Assert.Equal("200001,200002|ff|", program.Send("1002|第一中学|S001|LIC0001|ff|"));
            // A school with no entries gives an empty list, not an error.
            Assert.Equal("|ff|", program.Send("1002|无此学校|S999|LIC0001|ff|"));
            // A wrong licence code is refused, and unlike a successful reply, this reply starts
            // with the command number.
            Assert.Equal("1001|证书编号不正确:-9|ff|", program.Send("1001|第一中学|S001|WRONG|ff|"));
        }

        [Fact]
        public void DoorAndConsumeEventsArePassedOn()
        {
            string json = "[{\"PhyCardNo\":\"D2001A\"},{\"PhyCardNo\":\"D2001B\"}]";
            // The reply count is the number of {...} objects the data center counted: two here.
            // "[{}]" counts zero, because the pattern needs at least one character between the
            // braces.
            Assert.Equal("2001|2", program.Send("2001|" + json + "|ff|"));
            Assert.Equal("2003|2", program.Send("2003|" + json + "|ff|"));
            Assert.Equal("2003|0", program.Send("2003|[{}]|ff|"));
            // The JSON reaches the data center unchanged.
            Assert.Equal(json, program.Received("DoorEventUpload").Last()[1]);
        }

        [Fact]
        public void StudentsAreRegistered()
        {
            string students = "[{\"XM\":\"张三\",\"XJH\":\"G0001\"},{\"XM\":\"李四\",\"XJH\":\"G0002\"}]";
            Assert.Equal("3001|2", program.Send("3001|" + students + "|ff|"));
            Assert.Equal(students, program.Received("ElecRegistration").Last()[1]);
        }

        [Fact]
        public void LockCardsAreUploadedOnce()
        {
            // Emptying LockCardList makes the reply count exactly the two cards inserted next.
            new SQLiteHelper().executeNonQuery("delete from LockCardList");
            foreach (string card in new[] { "L4001A", "L4001B" })
                store.InsertLockCardInfo(new ReadCardInfo { PhyCardNo = card, ISSUE_DATETIME = "2020-09-01 08:30:00" });
            // 4001 replies with the number of cards sent and marks each one 1, so the same command
            // repeated at once finds none to send.
            Assert.Equal("4001|2", program.Send("4001|x|ff|"));
            // c[5] is PhyCardNo, the sixth value LockCardListUpload records, after Sno, XJH, XJZH,
            // XM and XXMC.
            Assert.Equal(new[] { "L4001A", "L4001B" }, program.Received("LockCardListUpload").Select(c => c[5]).Where(c => c.StartsWith("L4001")).ToArray());
            Assert.Equal(new[] { 1, 1 }, new[] { State("LockCardList", "L4001A"), State("LockCardList", "L4001B") });
            Assert.Equal("4001|0", program.Send("4001|x|ff|"));

            // A card locked later goes up with the next upload pass.
            store.InsertLockCardInfo(new ReadCardInfo { PhyCardNo = "L4001C", ISSUE_DATETIME = "2020-09-01 08:30:00" });
            ProgramFixture.WaitFor(() => State("LockCardList", "L4001C") == 1, 75, "the lock-card upload pass");
            Assert.Contains(program.Received("LockCardListUpload"), c => c[5] == "L4001C");
        }

        [Fact]
        public void ReadsAreUploadedAndMarkedSent()
        {
            store.InsertReadCardInfo(new ReadCardInfo { PhyCardNo = "UPREAD01", STUD_NAME = "王五", ISSUE_DATETIME = "2020-09-01 08:30:00", PlaceName = "校门" });
            ProgramFixture.WaitFor(() => State("ReadCardInfos", "UPREAD01") == 1, 75, "the read upload");
            // In the argument order of UploadReadCardEventList_new, r[4] is PhyCardNo, read[2] is
            // XM and read[19] is PlaceName. Single also requires that the read went up only once.
            string[] read = program.Received("UploadReadCardEventList_new").Single(r => r[4] == "UPREAD01");
            Assert.Equal(new[] { "王五", "校门" }, new[] { read[2], read[19] });
        }

        [Fact]
        public void EachAttendanceRecordIsUploadedAlone()
        {
            foreach (string card in new[] { "UPWORK01", "UPWORK02" })
                store.InsertDC_WorkCardEventInfo(new WorkCardCommand.DC_WorkCardEvent { PhyCardNo = card, EventTime = DateTime.Now, XM = "赵六", CTIME = "083000" });
            // Both records must be marked 1 before the recorded calls are inspected.
            ProgramFixture.WaitFor(() => State("DC_WorkCardEvent", "UPWORK01") == 1 && State("DC_WorkCardEvent", "UPWORK02") == 1, 75, "the attendance upload");
            string[] sent = program.Received("WorkSiteEventUpload").Select(c => c[1]).Where(json => json.Contains("UPWORK")).ToArray();
            Assert.Equal(2, sent.Length);
            // Each decrypted payload has exactly one PhyCardNo key, so the two records went up in
            // two separate calls.
            Assert.All(sent, json => Assert.Single(Regex.Matches(json, "\"PhyCardNo\"").Cast<Match>()));
            Assert.Contains("\"XM\":\"赵六\"", sent[0]);
        }

        [Fact]
        public void LogsAreUploadedAndMarkedSent()
        {
            store.InserSDKLog("测试日志A", "说明A", "127.0.0.1", "", ProgramFixture.Code);
            store.InserSDKLog("测试日志B", "说明B", "127.0.0.1", "", ProgramFixture.Code);
            // Starts the log upload by name through the fixture instead of waiting for a
            // background pass.
            program.Call("UpdateSDKLogInfo");
            Assert.Equal(new[] { "测试日志A", "测试日志B" }, program.Received("InsertLog").Select(l => l[0]).Where(l => l.StartsWith("测试日志")).ToArray());
            // No test log is left at state 0 after the call.
            Assert.Empty(ProgramFixture.Query("select * from SDKLogInfo where OperName like '测试日志%' and State=0").Rows);
        }
    }
}
