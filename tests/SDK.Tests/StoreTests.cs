/*
 * Checks the local SQLite store and the start-up work against the running program. It covers the
 * tables, bj files and black list made at start, the licence failure in the day's log, the hourly
 * timer's new download, the encryption, a fresh database's round trip, SQLiteHelper's statement
 * forms and DeleteOldData's filter. Cases that move the database or add a table put it back in
 * finally so the shared program keeps working.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace SDK.Tests
{
    /// <summary>
    /// The start behind the licence and the local store.
    /// </summary>
    [Collection("program")]
    public class StoreTests
    {
        readonly ProgramFixture program;

        public StoreTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void StartMakesTheEncryptedStoreAndDownloadsTheBlackList()
        {
            Assert.True(File.Exists(Path.Combine(program.Dir, "bj.txt")));
            Assert.True(File.Exists(Path.Combine(program.Dir, "bj6.txt")));
            string[] tables = ProgramFixture.Query("select name from sqlite_master where type='table'").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
            // Subset: the six named tables must all exist, though others may too.
            Assert.Subset(tables.ToHashSet(), new[] { "BlackCardList", "SDKLogInfo", "LockCardList", "ReadCardInfos", "DoorCardEvent", "DC_WorkCardEvent" }.ToHashSet());
            string[] black = ProgramFixture.Query("select BlackCardNO from BlackCardList order by ID").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
            // Ordered by ID, the three rows match blacklist.txt's order.
            Assert.Equal(new[] { "100001", "100002", "100003" }, black);
            // The parse failure caused by the empty Key.txt ends up in the day's log file.
            Assert.Contains("解析证书出错", File.ReadAllText(Path.Combine(program.Dir, "Log" + DateTime.Now.ToString("yyyyMMdd") + ".txt")));

            // The hourly timer downloads a list last downloaded yesterday and looks cards up in it.
            File.AppendAllText(Path.Combine(program.DataFolder, "blacklist.txt"), "100004,第三中学,S003\n");
            // Backdating the download's log entry is what lets the timer download again.
            new SQLiteHelper().executeNonQuery("update SDKLogInfo set CreateTime=@Time where OperName='下载黑名单卡号'", new SQLiteParameter("@Time", DateTime.Now.AddDays(-1)));
            // Called directly on the test thread with a null sender, instead of waiting an hour.
            program.Call("timer1_Tick", null, EventArgs.Empty);
            Assert.True(program.Form.blackcard.ContainsKey("100004"));

            // A plain connection must fail on its first read of the encrypted file.
            using (SQLiteConnection plain = new SQLiteConnection("Data Source=" + Path.Combine(program.Dir, "SDKDB.db")))
            {
                plain.Open();
                Assert.ThrowsAny<Exception>(() => new SQLiteCommand("select count(*) from sqlite_master", plain).ExecuteScalar());
            }
        }

        [Fact]
        public void NewDatabaseTakesAReadAndGivesItBack()
        {
            // The live database is moved aside so the store is made from nothing at the same path;
            // finally swaps it back.
            string db = Path.Combine(program.Dir, "SDKDB.db"), kept = db + ".kept";
            File.Move(db, kept);
            try
            {
                ReadCardCommon store = new ReadCardCommon();
                // Both create steps answer 0 on success.
                Assert.Equal(0, store.CreateTb());
                Assert.Equal(0, store.CreateTbVersion6());
                // Again, with the columns there and DoorCardEvent gone: the CREATEs after the ALTERs still run.
                new SQLiteHelper().executeNonQuery("drop table DoorCardEvent");
                Assert.Equal(0, store.CreateTb());
                Assert.Equal(0, store.CreateTbVersion6());
                // Single: DoorCardEvent was made again, and only once.
                Assert.Single(ProgramFixture.Query("select name from sqlite_master where name='DoorCardEvent'").Rows);
                // One row is inserted; STUD_NAME comes back in column XM.
                Assert.Equal(1, store.InsertReadCardInfo(new ReadCardInfo { STUD_NAME = "王五", PhyCardNo = "ABCDEF01", ISSUE_DATETIME = "2020-09-01 08:30:00", SDKVersion = "1.0.0.0" }));
                // Single: the new database holds only this read.
                DataRow row = store.GetAllReadCardList().Tables[0].Rows.Cast<DataRow>().Single();
                Assert.Equal("王五", row["XM"]);
                Assert.Equal("ABCDEF01", row["PhyCardNo"]);
                Assert.Equal("1.0.0.0", row["SDKVersion"]);
            }
            finally
            {
                File.Delete(db);
                File.Move(kept, db);
            }
        }

        [Fact]
        public void HelperRunsAnyStatementWithParametersAndInATransaction()
        {
            SQLiteHelper helper = new SQLiteHelper();
            helper.executeNonQuery("CREATE TABLE IF NOT EXISTS HelperCheck (ID INT, Name TEXT)");
            try
            {
                // Both inserts run on this connection inside one transaction, which is committed
                // before the connection is disposed.
                using (SQLiteConnection con = helper.Getconn())
                {
                    con.Open();
                    SQLiteTransaction transaction = con.BeginTransaction();
                    foreach (var (id, name) in new[] { (1, "一"), (2, "二") })
                        Assert.Equal(1, helper.executeNonQuery("insert into HelperCheck values (@ID, @Name)", con, transaction, new SQLiteParameter("@ID", id), new SQLiteParameter("@Name", name)));
                    transaction.Commit();
                }
                // A statement that starts with a space still runs and reports one changed row.
                Assert.Equal(1, helper.executeNonQuery(" Update HelperCheck set Name=@Name where ID=2", new SQLiteParameter("@Name", "贰")));
                SQLiteParameter two = new SQLiteParameter("@ID", 2);
                Assert.Equal("贰", helper.executeDataSet("select Name from HelperCheck where ID=@ID", two).Tables[0].Rows[0][0]);
                using (SQLiteDataReader reader = helper.executeReader("select Name from HelperCheck order by ID"))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("一", reader.GetString(0));
                }
                // With no matching row, executeScalar gives an empty string.
                Assert.Equal("", helper.executeScalar("select Name from HelperCheck where ID=3"));
            }
            finally
            {
                // Dropped even when an assertion fails, so the test table does not stay in the
                // shared store.
                helper.executeNonQuery("DROP TABLE HelperCheck");
            }
        }

        [Fact]
        public void DeleteOldDataRemovesOnlySentRowsFromBeforeToday()
        {
            ReadCardCommon store = new ReadCardCommon();
            SQLiteHelper helper = new SQLiteHelper();
            // Each tuple is card, State, and days added to now for CreateTime.
            var rows = new[] { ("OLD-SENT", 1, -2), ("OLD-UNSENT", 0, -2), ("NEW-SENT", 1, 0) };
            foreach (var (card, state, days) in rows)
            {
                store.InsertLockCardInfo(new ReadCardInfo { PhyCardNo = card, ISSUE_DATETIME = "2020-09-01 08:30:00" });
                // State and CreateTime are set after the insert, by this update.
                helper.executeNonQuery("update LockCardList set State=@State, CreateTime=@Time where PhyCardNo=@Card",
                    new SQLiteParameter("@State", state), new SQLiteParameter("@Time", DateTime.Now.AddDays(days)), new SQLiteParameter("@Card", card));
            }
            store.DeleteOldData();
            // like '%SENT' picks the three cards, and ordering by PhyCardNo puts NEW-SENT before
            // OLD-UNSENT.
            string[] left = ProgramFixture.Query("select PhyCardNo from LockCardList where PhyCardNo like @Cards order by PhyCardNo", new SQLiteParameter("@Cards", "%SENT")).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
            // Only OLD-SENT, with State 1 and two days old, is gone: the unsent old row and
            // today's sent row stay.
            Assert.Equal(new[] { "NEW-SENT", "OLD-UNSENT" }, left);
        }
    }
}
