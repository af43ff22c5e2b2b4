using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace SDK.Tests
{
    /// <summary>
    /// The start behind the licence and the local store (issue 2).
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
            Assert.Subset(tables.ToHashSet(), new[] { "BlackCardList", "SDKLogInfo", "LockCardList", "ReadCardInfos", "DoorCardEvent", "DC_WorkCardEvent" }.ToHashSet());
            string[] black = ProgramFixture.Query("select BlackCardNO from BlackCardList order by ID").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
            Assert.Equal(new[] { "100001", "100002", "100003" }, black);
            Assert.Contains("解析证书出错", File.ReadAllText(Path.Combine(program.Dir, "Log" + DateTime.Now.ToString("yyyyMMdd") + ".txt")));

            using (SQLiteConnection plain = new SQLiteConnection("Data Source=" + Path.Combine(program.Dir, "SDKDB.db")))
            {
                plain.Open();
                Assert.ThrowsAny<Exception>(() => new SQLiteCommand("select count(*) from sqlite_master", plain).ExecuteScalar());
            }
        }

        [Fact]
        public void NewDatabaseTakesAReadAndGivesItBack()
        {
            string db = Path.Combine(program.Dir, "SDKDB.db"), kept = db + ".kept";
            File.Move(db, kept);
            try
            {
                ReadCardCommon store = new ReadCardCommon();
                Assert.Equal(0, store.CreateTb());
                Assert.Equal(0, store.CreateTbVersion6());
                Assert.Equal(1, store.InsertReadCardInfo(new ReadCardInfo { STUD_NAME = "王五", PhyCardNo = "ABCDEF01", ISSUE_DATETIME = "2020-09-01 08:30:00", SDKVersion = "1.0.0.0" }));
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
        public void DeleteOldDataRemovesOnlySentRowsFromBeforeToday()
        {
            ReadCardCommon store = new ReadCardCommon();
            SQLiteHelper helper = new SQLiteHelper();
            var rows = new[] { ("OLD-SENT", 1, -2), ("OLD-UNSENT", 0, -2), ("NEW-SENT", 1, 0) };
            foreach (var (card, state, days) in rows)
            {
                store.InsertLockCardInfo(new ReadCardInfo { PhyCardNo = card, ISSUE_DATETIME = "2020-09-01 08:30:00" });
                helper.executeNonQuery("update LockCardList set State=@State, CreateTime=@Time where PhyCardNo=@Card",
                    new SQLiteParameter("@State", state), new SQLiteParameter("@Time", DateTime.Now.AddDays(days)), new SQLiteParameter("@Card", card));
            }
            store.DeleteOldData();
            string[] left = ProgramFixture.Query("select PhyCardNo from LockCardList where PhyCardNo like @Cards order by PhyCardNo", new SQLiteParameter("@Cards", "%SENT")).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
            Assert.Equal(new[] { "NEW-SENT", "OLD-UNSENT" }, left);
        }
    }
}
