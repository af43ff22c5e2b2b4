/*
 * Keeps a local SQLite store of card-read rows, lock-card rows, a card blacklist, door and
 * attendance events, and SDK log entries. CreateTb and then CreateTbVersion6 must run before the
 * insert methods, because the inserts name columns that only those two methods create or add. Each
 * insert gives its row a new ID by reading the table's current maximum ID and adding one. Rows are
 * written with State 0. The GetAll methods return the State 0 rows, the Update methods set a row's
 * State to 1 by its ID, and DeleteOldData removes State 1 rows older than the previous day. Most
 * methods catch every exception, write it to the text log, and return -1, 0 or null instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.Net;

namespace SDK
{
    /// <summary>
    /// Holds no state beyond its two helper objects. Nothing such as a counter is kept in memory:
    /// every ID it assigns is read back from the tables at the time of the insert.
    /// </summary>
    public class ReadCardCommon
    {
        /// <summary>
        /// Supplies the SQLiteConnection for the methods that drive their own command or
        /// transaction, and runs the single-statement queries and updates for all the other
        /// methods.
        /// </summary>
        SQLiteHelper _helper = new SQLiteHelper();
        /// <summary>
        /// Text logger used by the catch blocks. Logging here keeps the failure report separate
        /// from the SDKLogInfo table.
        /// </summary>
        Common common = new Common();
        #region 建表语句
        public ReadCardCommon()
        {

        }
        /// <summary>
        /// 创建数据表时间:2012-11-01
        /// </summary>
        public int CreateTb()
        {
            // The command is declared outside the try so that the finally block can reach its
            // connection. Connection stays null if Getconn throws, which is why the close in the
            // finally block uses ?.
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                // Every CREATE and ALTER below shares this one open connection and command, with
                // no transaction around them. If a statement fails partway, the tables made before
                // it stay in place. Because each CREATE uses IF NOT EXISTS, calling the method
                // again simply carries on.
                cmd.Connection = _helper.Getconn();
                cmd.Connection.Open();
                // No primary key is declared here. Distinct IDs therefore depend on InserBlackCard
                // taking max(ID)+1, or on UpdateBlickList numbering its rows from 1.
                string sql = "CREATE TABLE IF NOT EXISTS [BlackCardList] (" +
                    "[ID] INT NOT NULL, "+
                    "[BlackCardNO] VARCHAR(15) NOT NULL);";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                // State follows the same rule as the other tables. GetAllSDKLogList reads the 0
                // rows, UpdateSDKLog sets a row to 1, and DeleteOldData purges old rows with State
                // 1.
                sql = "CREATE TABLE IF NOT EXISTS [SDKLogInfo] (" +
                    "[ID] INT NOT NULL," +
                    "[OperName] NVARCHAR(50), " +
                    "[ErrorInfo] NVARCHAR(500), "+
                     "[IPAddress] NVARCHAR(50), "+
                     "[MacAddress] NVARCHAR(50), " +
                     "[LicenseCode] NVARCHAR(50), " +
                    "[CreateTime] DATETIME, "+
                    "[State] INT);";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                // LockCardList declares LicenseCode, ReadPosSN and PSAMCardNo in the CREATE
                // itself. ID is INTEGER PRIMARY KEY, so an insert that repeats an existing ID is
                // rejected.
                sql = "CREATE TABLE IF NOT EXISTS [LockCardList] (" +
                    "[ID] INTEGER PRIMARY KEY, " +
                    "[XJH] NVARCHAR(50), " +
                    "[XJZH] NVARCHAR(20), " +
                    "[XM] NVARCHAR(30), " +
                    "[XXMC] NVARCHAR(50), " +
                    "[PhyCardNo] VARCHAR(15)," +
                    "[CardTime] DATETIME," +
                    "[ZJLX] NCHAR(2)," +
                     "[CSRQ] NVARCHAR(30)," +
                     "[XJDM] NVARCHAR(50)," +
                     "[XBM] NCHAR(2)," +
                     "[MZ] NVARCHAR(50)," +
                     "[GJDQ] NVARCHAR(50)," +
                     "[XD] NVARCHAR(5)," +
                     "[XX] NVARCHAR(5)," +
                     "[JHRXM] NVARCHAR(50)," +
                     "[JHRLX] NVARCHAR(50)," +
                     "[JHRDH] NVARCHAR(50)," +
                     "[IsBlackCard] INT," +
                    "[PlaceName] NVARCHAR(100)," +
                    "[PlaceCode] NVARCHAR(50), " +
                    "[CARD_ID] NVARCHAR(50), " +
                    "[ISSUE_SN] NVARCHAR(50), " +
                    "[State] INT, " +
                    "[CreateTime] DATETIME, " +
                "[LicenseCode] NVARCHAR(100)," +
                "[ReadPosSN] NVARCHAR(50), " +
                "[PSAMCardNo] NVARCHAR(50));";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                // ReadCardInfos is created without LicenseCode, ReadPosSN and PSAMCardNo. The
                // ALTERs below add them, so a freshly made table and an existing one end up with
                // the same columns. CreateTbVersion6 later adds SDKVersion as well.
                sql = "CREATE TABLE IF NOT EXISTS [ReadCardInfos] (" +
                    "[ID] INTEGER PRIMARY KEY, " +
                    "[XJH] NVARCHAR(50), " +
                    "[XJZH] NVARCHAR(20), " +
                    "[XM] NVARCHAR(30), " +
                    "[XXMC] NVARCHAR(50), " +
                    "[PhyCardNo] VARCHAR(15)," +
                    "[CardTime] DATETIME," +
                    "[ZJLX] NCHAR(2)," +
                     "[CSRQ] NVARCHAR(30)," +
                     "[XJDM] NVARCHAR(50)," +
                     "[XBM] NCHAR(2)," +
                     "[MZ] NVARCHAR(50)," +
                     "[GJDQ] NVARCHAR(50)," +
                     "[XD] NVARCHAR(5)," +
                     "[XX] NVARCHAR(5)," +
                     "[JHRXM] NVARCHAR(50)," +
                     "[JHRLX] NVARCHAR(50)," +
                     "[JHRDH] NVARCHAR(50)," +
                     "[IsBlackCard] INT," +
                    "[PlaceName] NVARCHAR(100)," +
                    "[PlaceCode] NVARCHAR(50), " +
                    "[CARD_ID] NVARCHAR(50), " +
                    "[ISSUE_SN] NVARCHAR(50), " +
                    "[State] INT, " +
                    "[CreateTime] DATETIME);";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                // SQLite has no "ADD COLUMN IF NOT EXISTS": an ALTER for a column that
                // ReadCardInfos already has fails with "duplicate column name", which is passed
                // over so that the later ALTERs and the DoorCardEvent CREATE still run.
                sql = "alter table ReadCardInfos add " +
               "[LicenseCode] NVARCHAR(100);";
                cmd.CommandText = sql;
                try { cmd.ExecuteNonQuery(); } catch (SQLiteException e) when (e.Message.Contains("duplicate column")) { }

                sql = "alter table ReadCardInfos add " +
                   "[ReadPosSN] NVARCHAR(50);";
                cmd.CommandText = sql;
                try { cmd.ExecuteNonQuery(); } catch (SQLiteException e) when (e.Message.Contains("duplicate column")) { }

                sql = "alter table ReadCardInfos add " +
                   "[PSAMCardNo] NVARCHAR(50);";
                cmd.CommandText = sql;
                try { cmd.ExecuteNonQuery(); } catch (SQLiteException e) when (e.Message.Contains("duplicate column")) { }

                  // DoorCardEvent has no ID column and no primary key. Its key is DoorCardEventID,
                  // which SelMaxIDFromReadCard handles as a special case when it computes the next
                  // number.
                  sql = "CREATE TABLE IF NOT EXISTS [DoorCardEvent] (" +
                    "[DoorCardEventID] [int]," +
                    "[XJH] [varchar](20)," +
                    "[XJZH] [nvarchar](20)," +
                    "[XM] [nvarchar](30)," +
                    "[PhyCardNo] [varchar](15)," +
                    "[EventType] [int] ," +
                    "[EventTime] [datetime]," +
                    "[InsertTime] [datetime]," +
                    "[XXMC] [nvarchar](50)," +
                    "[XJDM] [nvarchar](50)," +
                    "[XD] [nvarchar](5)," +
                    "[PosID] [nvarchar](50)," +
                    "[SIMID] [nvarchar](50)," +
                    "[State] [int]," +
                    "[Note] [nvarchar](100)," +
                    "[IsBlackCard] [int]," +
                    "[PlaceName] [nvarchar](100)," +
                    "[PlaceCode] [nvarchar](50)," +
                    "[LicenseCode] [nvarchar](100)," +
                    "[ReadDeviceSN] [nvarchar](50)," +
                    "[PSAMCardNo] [nvarchar](50)," +
                    "[DevID] [nvarchar](50)," +
                    "[DevName] [nvarchar](50)," +
                    "[YLZD1] [nvarchar](50)," +
                    "[YLZD2] [nvarchar](50)," +
                    "[YLZD3] [nvarchar](100)," +
                    "[YLZD4] int);";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

            }
            catch (Exception)
            {
                // Any failure ends the run with -1. That includes a failed open, an ALTER error
                // other than a duplicate column, and a failed DoorCardEvent CREATE. Statements
                // that already ran stay applied.
                return -1;
            }
            finally
            {
                cmd.Connection?.Close();
            }
            // Returns 0 only when every statement either succeeded or failed with a tolerated
            // duplicate-column error.
            return 0;
        }
        /// <summary>
        /// 创建优化版的读卡表，添加SDKVersion项，其他分开
        /// </summary>
        public int CreateTbVersion6()
        {
            // Same pattern as CreateTb, and as there an SDKVersion column that already exists is
            // passed over.
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                cmd.Connection = _helper.Getconn();
                cmd.Connection.Open();
                // DC_WorkCardEvent carries SDKVersion in its CREATE. Only ReadCardInfos needs the
                // ALTER below to gain that column.
                string sql = "CREATE TABLE IF NOT EXISTS  [DC_WorkCardEvent] (" +
                        "[WorkCardEventID] int, " +
                        "[XJH] varchar(50) , " +
                        "[XJZH] nvarchar(20) , " +
                        "[XM] nvarchar(30), " +
                        "[PhyCardNo] nvarchar(20) , " +
                        "[EventType] int , " +
                        "[EventTime] datetime , " +
                        "[InsertTime] datetime , " +
                        "[XXMC] nvarchar(100) , " +
                        "[XJDM] nvarchar(50), " +
                        "[XD] nvarchar(0, 5), " +
                        "[PosID] nvarchar(50), " +
                        "[SIMID] nvarchar(50), " +
                        "[SubID] nvarchar(50), " +
                        "[State] int, " +
                        "[Note] nvarchar(50), " +
                        "[ZJLX] nvarchar(10), " +
                        "[CSRQ] nvarchar(50), " +
                        "[XBM] nvarchar(5), " +
                        "[MZ] nvarchar(20), " +
                        "[GJDQ] nvarchar(20), " +
                        "[XX] nvarchar(10), " +
                        "[JHRXM] nvarchar(30), " +
                        "[JHRLX] nvarchar(20), " +
                        "[JHRDH] nvarchar(20), " +
                        "[CTYPE] nvarchar(10), " +
                        "[CVER] nvarchar(50), " +
                        "[CITYID] nvarchar(50), " +
                        "[CISSSN] nvarchar(50), " +
                        "[CUID] nvarchar(50), " +
                        "[CAPPID] nvarchar(50), " +
                        "[CFEAT] nvarchar(50), " +
                        "[CDATE] nvarchar(20), " +
                        "[CTIME] nvarchar(20), " +
                        "[WorkType] nvarchar(5), " +
                        "[ReadCardMode] nvarchar(5), " +
                        "[PlaceName] NVARCHAR(100), " +
                        "[PlaceCode] NVARCHAR(50), " +
                        "[LicenseCode] NVARCHAR(100), " +
                        "[SDKVersion] NVARCHAR(20));";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                // This ALTER needs ReadCardInfos to exist already, so CreateTb has to run first.
                // Otherwise the error is "no such table", which the duplicate-column filter does
                // not match. The outer catch then returns -1, even though DC_WorkCardEvent has
                // already been created.
                sql = "alter table ReadCardInfos add " +
               "[SDKVersion] NVARCHAR(20);";
                cmd.CommandText = sql;
                try { cmd.ExecuteNonQuery(); } catch (SQLiteException e) when (e.Message.Contains("duplicate column")) { }

            }
            catch (Exception)
            {
                // As in CreateTb, the failure is not logged. The caller only sees -1.
                return -1;
            }
            finally
            {
                cmd.Connection?.Close();
            }
            // InsertReadCardInfo names SDKVersion among its columns, so this method has to have
            // succeeded before any read-card insert can work.
            return 0;
        }
        #endregion
        #region 考勤数据
        /// <summary>
        /// Adds one read-card row to ReadCardInfos with State 0 and returns the helper's result, or
        /// -1 on any exception. Needs the SDKVersion column, which CreateTbVersion6 adds.
        /// </summary>
        public int InsertReadCardInfo(ReadCardInfo model)
        {
            try
            {
                string strTableName = "ReadCardInfos";
                // The new ID is max(ID)+1. For example, with a current maximum of 41 the row gets
                // 42, and with an empty table the maximum reads as 0, so the row gets 1.
                // SelMaxIDFromReadCard also returns 0 when it fails. In that case the insert tries
                // ID 1, which the INTEGER PRIMARY KEY refuses if row 1 already exists.
                int iMaxId = SelMaxIDFromReadCard(strTableName);
                StringBuilder strSql = new StringBuilder();
                strSql.Append("INSERT INTO ReadCardInfos");
                strSql.Append("(XJH,XJZH,XM,XXMC,PhyCardNo,CardTime,ZJLX,CSRQ,XJDM,XBM,MZ,GJDQ,XD,XX,JHRXM,JHRLX,JHRDH,IsBlackCard,PlaceName,PlaceCode,CARD_ID,ISSUE_SN,State,CreateTime,ID,LicenseCode,ReadPosSN,PSAMCardNo,SDKVersion)");
                strSql.Append("VALUES");
                strSql.Append("(@XJH,@XJZH,@XM,@XXMC,@PhyCardNo,@CardTime,@ZJLX,@CSRQ,@XJDM,@XBM,@MZ,@GJDQ,@XD,@XX,@JHRXM,@JHRLX,@JHRDH,@IsBlackCard,@PlaceName,@PlaceCode,@CARD_ID,@ISSUE_SN,@State,@CreateTime,@ID,@LicenseCode,@ReadPosSN,@PSAMCardNo,@SDKVersion)");
                // The parameters bind by name, so their order in the SQL text does not matter.
                // What matters is that each index in this array lines up with the index used in
                // the assignments below. Inserting an entry here shifts every later assignment.
                SQLiteParameter[] parameters = {
					new SQLiteParameter("@XJH",DbType.String,50),
					new SQLiteParameter("@XJZH",DbType.String,20),
					new SQLiteParameter("@XM",DbType.String,30),
					new SQLiteParameter("@XXMC",DbType.String,50),
					new SQLiteParameter("@PhyCardNo",DbType.String,20),
					new SQLiteParameter("@CardTime",DbType.DateTime),
					new SQLiteParameter("@ZJLX",DbType.String,5),
                    new SQLiteParameter("@CSRQ",DbType.String, 50),
					new SQLiteParameter("@XJDM",DbType.String,50),
					new SQLiteParameter("@XBM",DbType.String,50),
					new SQLiteParameter("@MZ",DbType.String,50),
                    new SQLiteParameter("@GJDQ",DbType.String, 30),
                    new SQLiteParameter("@XD",DbType.String,50),
					new SQLiteParameter("@XX",DbType.String,5),
                    new SQLiteParameter("@JHRXM",DbType.String,50),
                    new SQLiteParameter("@JHRLX",DbType.String,50),
					new SQLiteParameter("@JHRDH",DbType.String,50),
					new SQLiteParameter("@IsBlackCard",DbType.Int32),
                    new SQLiteParameter("@PlaceName",DbType.String,100),
					new SQLiteParameter("@PlaceCode",DbType.String,50),
					new SQLiteParameter("@CARD_ID",DbType.String,50),
					new SQLiteParameter("@ISSUE_SN",DbType.String,50),
					new SQLiteParameter("@State",DbType.Int32),
					new SQLiteParameter("@CreateTime",DbType.DateTime),
					new SQLiteParameter("@ID",DbType.Int32),new SQLiteParameter("@LicenseCode",DbType.String),
                    new SQLiteParameter("@ReadPosSN",DbType.String),
                    new SQLiteParameter("@PSAMCardNo",DbType.String),new SQLiteParameter("@SDKVersion",DbType.String)};
                // The model's property names differ from the column names. For example, model.ID
                // fills the XJH column rather than ID, because the row's ID is computed and bound
                // at index 24.
                parameters[0].Value = model.ID;
                parameters[1].Value = model.STUDorTEARCHER_ID;
                parameters[2].Value = model.STUD_NAME;
                parameters[3].Value = model.SCH_NAME;
                parameters[4].Value = model.PhyCardNo;
                parameters[5].Value = model.ISSUE_DATETIME;
                parameters[6].Value = model.IDTYPE;
                parameters[7].Value = model.BIRTHDATE;
                parameters[8].Value = model.SCH_ID;
                parameters[9].Value = model.GENDER;
                parameters[10].Value = model.ETH;
                parameters[11].Value = model.NATION;
                parameters[12].Value = model.STAGE;
                // XX is always written as an empty string. No model value feeds it.
                parameters[13].Value = "";
                parameters[14].Value = model.G_NAME;
                parameters[15].Value = model.G_TYPE;
                parameters[16].Value = model.G_TEL;
                parameters[17].Value = model.IsBlackCard;
                parameters[18].Value = model.PlaceName;
                parameters[19].Value = model.PlaceCode;
                parameters[20].Value = model.CARD_ID;
                parameters[21].Value = model.ISSUE_SN;
                // New rows start at State 0. GetAllReadCardList returns them until UpdateReadCard
                // sets them to 1, and only after that can DeleteOldData remove them.
                parameters[22].Value = 0;
                // CreateTime is the local insert time. DeleteOldData compares this column with its
                // cutoff.
                parameters[23].Value = System.DateTime.Now.ToLocalTime();
                parameters[24].Value = iMaxId + 1;
                parameters[25].Value = model.LicenseCode;
                parameters[26].Value = model.ReadPosSN;
                parameters[27].Value = model.PSAMCardNo;
                parameters[28].Value = model.SDKVersion;
                return _helper.executeNonQuery(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                // The text log gets the exception message, and the caller gets -1.
                common.WriteLog("添加读卡数据入本地库,捕获到异常:" + ex.Message);
                return -1;
            }
        }

        ///    <summary>    
        ///     获取考勤数据    
        ///     </summary>    
        public DataSet GetAllReadCardList()
        {
            try
            {
                // Returns only rows still at State 0. Rows already marked 1 are left out.
                string strSql = "select * from ReadCardInfos where state=0";
                return _helper.executeDataSet(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("查询读卡数据从本地库,捕获到异常:" + ex.Message);
                // Null means the query failed, so callers must check for null before reading
                // Tables.
                return null;
            }
        }
        /// <summary>   
        /// 修改考勤数据   
        /// </summary>   
        public int UpdateReadCard(int ID)
        {
            try
            {
                // The int ID is joined straight into the SQL text. An ID with no matching row
                // changes nothing.
                string strSql = "update ReadCardInfos set State=1 where ID=" + ID;
                return _helper.executeNonQuery(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("修改本地库读卡数据状态失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        /// <summary>    
        /// 获取当前本地数据库最大ID    
        /// </summary>    
        /// <returns>最大ID</returns>   
        public int SelMaxIDFromReadCard(string strTableName)
        {
            try
            {
                string strSql = "";
                // The key column depends on the table. "DoorCardEvent" uses DoorCardEventID,
                // "DC_WorkCardEvent" uses WorkCardEventID, and any other name uses ID. For
                // example, "SDKLogInfo" gives SELECT max(ID) FROM SDKLogInfo. The table name is
                // joined into the SQL, so it must be one of the tables created above.
                if(strTableName== "DoorCardEvent")
                { strSql = "SELECT max(DoorCardEventID) FROM " + strTableName; }
                else if (strTableName == "DC_WorkCardEvent")
                { strSql = "SELECT max(WorkCardEventID) FROM " + strTableName; }
                else
                { strSql = "SELECT max(ID) FROM " + strTableName; }
                
                // executeScalar hands back a string. An empty string or "0" both map to 0, so the
                // next ID comes out as 1.
                string strMax = _helper.executeScalar(strSql);
                if (strMax == "" || strMax == "0") return 0;
                // For example, "41" becomes 41. Text that is not a number throws a
                // FormatException, and the catch turns that into 0.
                return Convert.ToInt32(strMax);
            }
            catch (Exception ex)
            {
                common.WriteLog("查询本地库读卡数据表最大的ID,捕获到异常:" + ex.Message);
                // On failure this returns 0 rather than -1. The callers then go ahead with ID 1
                // instead of stopping.
                return 0;
            }
        }
        #endregion

        #region 锁卡数据

        /// <summary>  
        /// 添加锁卡数据入本地库   
        /// </summary>   
        public int InsertLockCardInfo(ReadCardInfo model)
        {
            try
            {
                string strTableName = "LockCardList";
                // As with read cards, the ID is max(ID)+1, so an empty table gives 1. On a query
                // failure the maximum reads as 0, which can collide with an existing row 1 under
                // the primary key.
                int iMaxId = SelMaxIDFromLockCard(strTableName);
                StringBuilder strSql = new StringBuilder();
                strSql.Append("INSERT INTO LockCardList");
                strSql.Append("(XJH,XJZH,XM,XXMC,PhyCardNo,CardTime,ZJLX,CSRQ,XJDM,XBM,MZ,GJDQ,XD,XX,JHRXM,JHRLX,JHRDH,IsBlackCard,PlaceName,PlaceCode,CARD_ID,ISSUE_SN,State,CreateTime,ID,LicenseCode,ReadPosSN,PSAMCardNo)");
                strSql.Append("VALUES");
                strSql.Append("(@XJH,@XJZH,@XM,@XXMC,@PhyCardNo,@CardTime,@ZJLX,@CSRQ,@XJDM,@XBM,@MZ,@GJDQ,@XD,@XX,@JHRXM,@JHRLX,@JHRDH,@IsBlackCard,@PlaceName,@PlaceCode,@CARD_ID,@ISSUE_SN,@State,@CreateTime,@ID,@LicenseCode,@ReadPosSN,@PSAMCardNo)");
                SQLiteParameter[] parameters = {
					new SQLiteParameter("@XJH",DbType.String,50),
					new SQLiteParameter("@XJZH",DbType.String,20),
					new SQLiteParameter("@XM",DbType.String,30),
					new SQLiteParameter("@XXMC",DbType.String,50),
					new SQLiteParameter("@PhyCardNo",DbType.String,20),
					new SQLiteParameter("@CardTime",DbType.DateTime),
					new SQLiteParameter("@ZJLX",DbType.String,5),
                    new SQLiteParameter("@CSRQ",DbType.String, 50),
					new SQLiteParameter("@XJDM",DbType.String,50),
					new SQLiteParameter("@XBM",DbType.String,50),
					new SQLiteParameter("@MZ",DbType.String,50),
                    new SQLiteParameter("@GJDQ",DbType.String, 30),
                    new SQLiteParameter("@XD",DbType.String,50),
					new SQLiteParameter("@XX",DbType.String,5),
                    new SQLiteParameter("@JHRXM",DbType.String,50),
                    new SQLiteParameter("@JHRLX",DbType.String,50),
					new SQLiteParameter("@JHRDH",DbType.String,50),
					new SQLiteParameter("@IsBlackCard",DbType.Int32),
                    new SQLiteParameter("@PlaceName",DbType.String,100),
					new SQLiteParameter("@PlaceCode",DbType.String,50),
					new SQLiteParameter("@CARD_ID",DbType.String,50),
					new SQLiteParameter("@ISSUE_SN",DbType.String,50),
					new SQLiteParameter("@State",DbType.Int32),
					new SQLiteParameter("@CreateTime",DbType.DateTime),
					new SQLiteParameter("@ID",DbType.Int32),new SQLiteParameter("@LicenseCode",DbType.String),
                    new SQLiteParameter("@ReadPosSN",DbType.String),new SQLiteParameter("@PSAMCardNo",DbType.String)};
                parameters[0].Value = model.ID;
                parameters[1].Value = model.STUDorTEARCHER_ID;
                parameters[2].Value = model.STUD_NAME;
                parameters[3].Value = model.SCH_NAME;
                parameters[4].Value = model.PhyCardNo;
                parameters[5].Value = model.ISSUE_DATETIME;
                parameters[6].Value = model.IDTYPE;
                parameters[7].Value = model.BIRTHDATE;
                parameters[8].Value = model.SCH_ID;
                parameters[9].Value = model.GENDER;
                parameters[10].Value = model.ETH;
                parameters[11].Value = model.NATION;
                parameters[12].Value = model.STAGE;
                // XX is again fixed to an empty string.
                parameters[13].Value = "";
                parameters[14].Value = model.G_NAME;
                parameters[15].Value = model.G_TYPE;
                parameters[16].Value = model.G_TEL;
                parameters[17].Value = model.IsBlackCard;
                parameters[18].Value = model.PlaceName;
                parameters[19].Value = model.PlaceCode;
                parameters[20].Value = model.CARD_ID;
                parameters[21].Value = model.ISSUE_SN;
                // State 0 makes the row visible to GetAllLockCardList until UpdateLockCard sets it
                // to 1.
                parameters[22].Value = 0;
                parameters[23].Value = System.DateTime.Now.ToLocalTime();
                parameters[24].Value = iMaxId + 1;
                parameters[25].Value = model.LicenseCode;
                parameters[26].Value = model.ReadPosSN;
                parameters[27].Value = model.PSAMCardNo;
                return _helper.executeNonQuery(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                common.WriteLog("添加锁卡数据入本地库失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }

        /// <summary>     
        /// 获取锁卡数据     
        /// </summary>      
        public DataSet GetAllLockCardList()
        {
            try
            {
                string strSql = "select * from LockCardList where state=0";
                return _helper.executeDataSet(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("查询锁卡数据从本地库失败,捕获到异常:" + ex.Message);
                return null;
            }
        }
       
        /// <summary>   
        /// 修改锁卡数据   
        /// </summary>    
        public int UpdateLockCard(int ID)
        {
            try
            {
                // Marks a lock-card row as handled. Only rows with State 1 can later be purged by
                // DeleteOldData.
                string strSql = "update LockCardList set State=1 where ID=" + ID;
                return _helper.executeNonQuery(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("修改本地库锁卡数据状态失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        /// <summary>    
        /// 获取当前本地数据库最大ID    
        /// </summary>  
        public int SelMaxIDFromLockCard(string strTableName)
        {
            try
            {
                string strSql = "SELECT max(ID) FROM " + strTableName;
                string strMax = _helper.executeScalar(strSql);
                if (strMax == "" || strMax == "0") return 0;
                return Convert.ToInt32(strMax);
            }
            catch (Exception ex)
            {
                common.WriteLog("查询本地库锁卡表最大的ID,捕获到异常:" + ex.Message);
                return 0;
            }
        }
        #endregion

        #region 黑名单
        /// <summary> 
        /// 向本地库添加黑名单卡数据  
        /// </summary> 
        public int InserBlackCard(string CardNo)
        {
            try
            {
                // BlackCardList is not one of the special names, so this takes the max(ID) branch.
                // For example, with a maximum of 9 the new row gets 10.
                int iMaxId = SelMaxIDFromReadCard("BlackCardList");
                StringBuilder strSql = new StringBuilder();
                strSql.Append("INSERT INTO BlackCardList(ID,BlackCardNO)values(@ID,@CardNo)");
                SQLiteParameter[] parameters = {
					new SQLiteParameter("@ID",DbType.Int32),new SQLiteParameter("@CardNo",DbType.String,20)};
                parameters[0].Value = iMaxId + 1;
                parameters[1].Value = CardNo;
                return _helper.executeNonQuery(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                common.WriteLog("向本地库添加黑名单卡数据失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        /// <summary>     
        /// 更新本地库黑名单数据    
        /// </summary>   
        public int UpdateBlickList(string[] db)
        {
            // Flag starts at 1 and is cleared by either catch block, so any exception at all leads
            // to a return of 0.
            int Flag = 1;
            try
            {
                SQLiteConnection cnn = _helper.Getconn();
                cnn.Open();
                // The transaction makes the delete and every insert one unit. Readers never see a
                // half-replaced list, and a failed insert brings back the old rows.
                System.Data.Common.DbTransaction dbTrans = cnn.BeginTransaction();
                try
                {
                    // Every old row is removed first. The new list is rebuilt from the array
                    // alone.
                    string sql = "delete from BlackCardList";
                    System.Data.Common.DbCommand cmd = cnn.CreateCommand();
                    cmd.Connection = cnn;
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                    // IDs are numbered 1 to n in array order rather than by max+1. For example,
                    // ["A","B"] gives (1,"A") and (2,"B"). An empty array leaves the table empty
                    // and still returns 1. A null array throws at db.Length, and the rollback
                    // keeps the old list.
                    for (int i = 0; i < db.Length; i++)
                    {
                        int j = i + 1;
                        cmd.CommandText = "insert into BlackCardList (ID,BlackCardNO) values (@ID,@BlackCardNO)";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(new SQLiteParameter("@ID", j));
                        // BlackCardNO is declared NOT NULL, so a null entry is stored as an empty
                        // string instead of failing the whole batch.
                        cmd.Parameters.Add(new SQLiteParameter("@BlackCardNO", db[i] ?? ""));
                        cmd.ExecuteNonQuery();
                    }
                    dbTrans.Commit();
                }
                catch
                {
                    Flag = 0;
                    // The rollback runs in the catch, before the finally closes the connection, so
                    // it is still open at that point. The exception is then rethrown so that the
                    // outer catch can log it.
                    dbTrans.Rollback();
                    throw;
                }
                finally
                {
                    cnn.Close();
                }
            }
            catch (Exception ex)
            {
                Flag = 0;
                // The failure is recorded in SDKLogInfo, not in the text log. This method writes
                // only this failure entry. GetLastUpdateTime looks for entries whose ErrorInfo is
                // exactly '更新成功'.
                InserSDKLog("下载黑名单卡号", "更新失败：" + ex.Message, null, null, null);
            }
            return Flag;
        }
        /// <summary>     
        /// 获取黑名单卡数据     
        /// </summary>      
        public DataSet GetAllBlackCardList()
        {
            try
            {
                // Returns every blacklist row, because this table has no State column to filter
                // on.
                string strSql = "select * from BlackCardList";
                return _helper.executeDataSet(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("从本地库查询黑名单卡数据失败,捕获到异常:" + ex.Message);
                return null;
            }
        }
        /// <summary>     
        /// 获取最后更新时间   
        /// </summary>      
        public DataSet GetLastUpdateTime()
        {
            try
            {
                // max() always yields one row with one column. That value is NULL when no matching
                // log entry exists, so callers must handle DBNull as well as a null DataSet.
                string strSql = "select max(CreateTime) from SDKLogInfo where OperName = '下载黑名单卡号' and ErrorInfo = '更新成功' ";
                return _helper.executeDataSet(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("从本地库查询黑名单卡数据失败,捕获到异常:" + ex.Message);
                return null;
            }
        }

        /// <summary>     
        /// 删除黑名单卡数据   
        /// </summary>     
        public int DeleteAllBlackCard()
        {
            try
            {
                // Empties the blacklist outside any transaction and returns the helper's result,
                // or -1.
                string sql = "delete from BlackCardList";
                return _helper.executeNonQuery(sql);
            }
            catch (Exception ex)
            {
                common.WriteLog("从本地库删除所有黑名单数据失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        #endregion

        #region 优化后的读卡数据
        /// <summary>  
        /// 添加考勤数据入本地库   
        /// </summary> 
        public int InsertDC_WorkCardEventInfo(SDK.WorkCardCommand.DC_WorkCardEvent model)
        {
            try
            {
                string strTableName = "DC_WorkCardEvent";
                // "DC_WorkCardEvent" makes SelMaxIDFromReadCard read max(WorkCardEventID). For
                // example, a maximum of 7 gives this event 8.
                int iMaxId = SelMaxIDFromReadCard(strTableName);
                StringBuilder strSql = new StringBuilder();
                strSql.Append("INSERT INTO DC_WorkCardEvent");
                strSql.Append(" (XJH,XJZH,XM,XXMC,PhyCardNo,EventTime,ZJLX,CSRQ,XJDM,XBM,MZ,GJDQ,XD,XX,JHRXM,JHRLX,JHRDH,EventType,PlaceName,PlaceCode,InsertTime");
                strSql.Append(" ,PosID,SIMID,SubID,State,Note,CTYPE,CVER,CITYID,CISSSN,CUID,CAPPID,CFEAT,CDATE,CTIME,WorkType,ReadCardMode,LicenseCode,WorkCardEventID,SDKVersion)");
                strSql.Append("VALUES");
                strSql.Append(" (@XJH,@XJZH,@XM,@XXMC,@PhyCardNo,@EventTime,@ZJLX,@CSRQ,@XJDM,@XBM,@MZ,@GJDQ,@XD,@XX,@JHRXM,@JHRLX,@JHRDH,@EventType,@PlaceName,@PlaceCode,@InsertTime");
                strSql.Append(" ,@PosID,@SIMID,@SubID,@State,@Note,@CTYPE,@CVER,@CITYID,@CISSSN,@CUID,@CAPPID,@CFEAT,@CDATE,@CTIME,@WorkType,@ReadCardMode,@LicenseCode,@WorkCardEventID,@SDKVersion)");
                SQLiteParameter[] parameters = {
					new SQLiteParameter("@XJH",DbType.String,50),
					new SQLiteParameter("@XJZH",DbType.String,20),
					new SQLiteParameter("@XM",DbType.String,30),
					new SQLiteParameter("@XXMC",DbType.String,50),
					new SQLiteParameter("@PhyCardNo",DbType.String,20),
					new SQLiteParameter("@EventTime",DbType.DateTime),
					new SQLiteParameter("@ZJLX",DbType.String,5),
                    new SQLiteParameter("@CSRQ",DbType.String, 50),
					new SQLiteParameter("@XJDM",DbType.String,50),
					new SQLiteParameter("@XBM",DbType.String,50),
					new SQLiteParameter("@MZ",DbType.String,50),
                    new SQLiteParameter("@GJDQ",DbType.String, 30),
                    new SQLiteParameter("@XD",DbType.String,50),
					new SQLiteParameter("@XX",DbType.String,5),
                    new SQLiteParameter("@JHRXM",DbType.String,50),
                    new SQLiteParameter("@JHRLX",DbType.String,50),
					new SQLiteParameter("@JHRDH",DbType.String,50),
					new SQLiteParameter("@EventType",DbType.Int32),
                    new SQLiteParameter("@PlaceName",DbType.String,100),
					new SQLiteParameter("@PlaceCode",DbType.String,50),
					new SQLiteParameter("@InsertTime",DbType.DateTime),
					new SQLiteParameter("@PosID",DbType.String,50),
					new SQLiteParameter("@SIMID",DbType.String,50),
					new SQLiteParameter("@SubID",DbType.String,50),
					new SQLiteParameter("@State",DbType.Int32),
					new SQLiteParameter("@Note",DbType.String,50),
					new SQLiteParameter("@CTYPE",DbType.String,50),
					new SQLiteParameter("@CVER",DbType.String,50),
					new SQLiteParameter("@CITYID",DbType.String,50),
                    new SQLiteParameter("@CISSSN", DbType.String, 50), 
                    new SQLiteParameter("@CUID", DbType.String, 50),
                    new SQLiteParameter("@CAPPID", DbType.String, 50),
                    new SQLiteParameter("@CFEAT", DbType.String),
                    new SQLiteParameter("@CDATE", DbType.String),
                    new SQLiteParameter("@CTIME", DbType.String), 
                    new SQLiteParameter("@WorkType", DbType.String),
                    new SQLiteParameter("@ReadCardMode", DbType.String), 
                    new SQLiteParameter("@LicenseCode", DbType.String),
                    new SQLiteParameter("@WorkCardEventID", DbType.Int32),
                    new SQLiteParameter("@SDKVersion", DbType.String)};
                parameters[0].Value = model.XJH;
                parameters[1].Value = model.XJZH;
                parameters[2].Value = model.XM;
                parameters[3].Value = model.XXMC;
                parameters[4].Value = model.PhyCardNo;
                parameters[5].Value = model.EventTime;
                parameters[6].Value = model.ZJLX;
                parameters[7].Value = model.CSRQ;
                parameters[8].Value = model.XJDM;
                parameters[9].Value = model.XBM;
                parameters[10].Value = model.MZ;
                parameters[11].Value = model.GJDQ;
                parameters[12].Value = model.XD;
                parameters[13].Value = model.XX;
                parameters[14].Value = model.JHRXM;
                parameters[15].Value = model.JHRLX;
                parameters[16].Value = model.JHRDH;
                parameters[17].Value = model.EventType;
                parameters[18].Value = model.PlaceName;
                parameters[19].Value = model.PlaceCode;
                // InsertTime is stamped with the local time at insert. DeleteOldData uses
                // InsertTime, not EventTime, to age out rows in this table.
                parameters[20].Value = System.DateTime.Now.ToLocalTime();
                parameters[21].Value = model.PosID;
                parameters[22].Value = model.SIMID;
                parameters[23].Value = model.SubID;
                // Unlike the other inserts, State is taken from the model. It must be 0 for
                // GetAllWorkCardList to return the row.
                parameters[24].Value = model.State;
                parameters[25].Value = model.Note;
                parameters[26].Value = model.CTYPE;
                parameters[27].Value = model.CVER;
                parameters[28].Value = model.CITYID;
                parameters[29].Value = model.CISSSN;
                parameters[30].Value = model.CUID;
                parameters[31].Value = model.CAPPID;
                parameters[32].Value = model.CFEAT;
                parameters[33].Value = model.CDATE;
                parameters[34].Value = model.CTIME;
                parameters[35].Value = model.WorkType;
                parameters[36].Value = model.ReadCardMode;
                parameters[37].Value = model.LicenseCode;
                // The computed key goes into WorkCardEventID, which UpdateWorkCard later matches
                // on.
                parameters[38].Value = iMaxId + 1;
                parameters[39].Value = model.SDKVersion;
                return _helper.executeNonQuery(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                common.WriteLog("添加考勤数据入本地库,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        /// <summary>   
        /// 查询是否已有插入数据  
        /// </summary>
        public int SelWorkCardByContent(SDK.WorkCardCommand.DC_WorkCardEvent model)
        {
            try
            {
                string strSql = "select * from DC_WorkCardEvent where XJH=@XJH and XJZH=@XJZH and XM=@XM and PhyCardNo=@PhyCardNo and EventType=@EventType and EventTime=@EventTime and XXMC=@XXMC and PosID=@PosID and SIMID=@SIMID and SubID=@SubID";
                SQLiteParameter[] parameters = {
					new SQLiteParameter("@XJH",DbType.String,50),
					new SQLiteParameter("@XJZH",DbType.String,20),
					new SQLiteParameter("@XM",DbType.String,30),
					new SQLiteParameter("@XXMC",DbType.String,50),
					new SQLiteParameter("@PhyCardNo",DbType.String,20),
					new SQLiteParameter("@EventTime",DbType.DateTime),
					new SQLiteParameter("@EventType",DbType.Int32),
					new SQLiteParameter("@PosID",DbType.String,50),
					new SQLiteParameter("@SIMID",DbType.String,50),
					new SQLiteParameter("@SubID",DbType.String,50)};
                parameters[0].Value = model.XJH;
                parameters[1].Value = model.XJZH;
                parameters[2].Value = model.XM;
                parameters[3].Value = model.XXMC;
                parameters[4].Value = model.PhyCardNo;
                parameters[5].Value = model.EventTime;
                parameters[6].Value = model.EventType;
                parameters[7].Value = model.PosID;
                parameters[8].Value = model.SIMID;
                parameters[9].Value = model.SubID;
                DataSet ds = _helper.executeDataSetSql(strSql, parameters);
                // A null DataSet and an empty result both give 0. A positive count shows that an
                // identical event is already stored.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                { return ds.Tables[0].Rows.Count; }
                return 0;
            }
            catch (Exception ex)
            {
                common.WriteLog("查询是否已有此条考勤数据从本地库,捕获到异常:" + ex.Message);
                return -1;
            }    

        }
        /// <summary>     
        /// 获取考勤数据     
        /// </summary>      
        public DataSet GetAllWorkCardList()
        {
            try
            {
                // Returns attendance rows still at State 0.
                string strSql = "select * from DC_WorkCardEvent where state=0";
                return _helper.executeDataSet(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("查询考勤数据从本地库,捕获到异常:" + ex.Message);
                return null;
            }
        }
        /// <summary>     
        /// 修改考勤数据   
        /// </summary>    
        public int UpdateWorkCard(int ID)
        {
            try
            {
                // Matches on WorkCardEventID, the key assigned at insert, because this table has
                // no ID column.
                string strSql = "update DC_WorkCardEvent set State=1 where WorkCardEventID=" + ID;
                return _helper.executeNonQuery(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("修改本地库考勤数据状态失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        /// <summary>  
        /// 向本地库添加SDK日志记载数据  
        /// </summary> 
        public int InserSDKLog(string OperName, string ErrorInfo,string IPAddress,string MacAddress,string LicenseCode)
        {
            try
            {
                int iMaxId = SelMaxIDFromReadCard("SDKLogInfo");
                StringBuilder strSql = new StringBuilder();
                strSql.Append("INSERT INTO SDKLogInfo(ID,OperName,ErrorInfo,CreateTime,State,IPAddress,MacAddress,LicenseCode)values(@ID,@OperName,@ErrorInfo,@CreateTime,@State,@IPAddress,@MacAddress,@LicenseCode)");
                SQLiteParameter[] parameters = {
					new SQLiteParameter("@ID",DbType.Int32),
                    new SQLiteParameter("@OperName",DbType.String,50),
                    new SQLiteParameter("@ErrorInfo",DbType.String,500),
                    new SQLiteParameter("@CreateTime",DbType.DateTime),
                    new SQLiteParameter("@State",DbType.Int32),
                    new SQLiteParameter("@IPAddress",DbType.String,50), 
                    new SQLiteParameter("@MacAddress",DbType.String,50)
                ,new SQLiteParameter("@LicenseCode",DbType.String,50),};
                parameters[0].Value = iMaxId + 1;
                parameters[1].Value = OperName;
                parameters[2].Value = ErrorInfo;
                parameters[3].Value = System.DateTime.Now.ToLocalTime();
                // State 0 puts the entry in GetAllSDKLogList until UpdateSDKLog sets it to 1.
                parameters[4].Value = 0;
                parameters[5].Value = IPAddress;
                parameters[6].Value = MacAddress;
                parameters[7].Value = LicenseCode;
                return _helper.executeNonQuery(strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                common.WriteLog("向本地库添加SDK日志记载失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        public DataSet GetAllSDKLogList()
        {
            try
            {
                // Returns log entries still at State 0.
                string strSql = "select * from SDKLogInfo where State=0";
                return _helper.executeDataSet(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("从本地库查询SDK日志数据失败,捕获到异常:" + ex.Message);
                return null;
            }
        }
        /// <summary>     
        /// 修改SDKLog数据   
        /// </summary>    
        public int UpdateSDKLog(string SDKLogID)
        {
            try
            {
                // Unlike the other Update methods, the ID is passed as a parameter, and the string
                // value is compared with the INT ID column.
                string strSql = "update SDKLogInfo set State=1 where ID = @ID";
                SQLiteParameter[] parameters = { new SQLiteParameter("@ID", SDKLogID) };
                return _helper.executeNonQuery(strSql, parameters);
            }
            catch (Exception ex)
            {
                common.WriteLog("从本地库删除SDKLog数据失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        /// <summary>     
        /// 删除SDKLog数据   
        /// </summary>    
        public int DeleteSDKLog()
        {
            try
            {
                // Deletes the State 0 entries, the ones GetAllSDKLogList would return. Entries
                // already set to 1 are left for DeleteOldData.
                string strSql = "delete from SDKLogInfo where State=0";
                return _helper.executeNonQuery(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("从本地库删除SDKLog数据失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        /// <summary> 
        /// 每次启动 删除保留一天的数据
        /// </summary>
        public void DeleteOldData()
        {
            SQLiteConnection cnn = null;
            try
            {
                // The cutoff is year-month-day 23:59:59, with the day taken as today minus one and
                // the month padded to two digits. For example, on the 15th of month 3 the cutoff
                // ends in -03-14 23:59:59. SQLite compares it with the stored times, so rows from
                // today or yesterday survive.
                string strTime = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + "-" + (System.DateTime.Now.Day - 1).ToString().PadLeft(2, '0') + " 23:59:59";
                cnn = _helper.Getconn();
                cnn.Open();
                System.Data.Common.DbCommand cmd = cnn.CreateCommand();
                // Only rows with State 1 are deleted, so rows still at 0 are kept whatever their
                // age. Each delete runs on its own without a transaction. If one fails, the later
                // ones are skipped, while the earlier ones stay done.
                string strSql = "delete from ReadCardInfos where CreateTime<'" + strTime + "' and State=1";
                cmd.Connection = cnn;
                cmd.CommandText = strSql;
                cmd.ExecuteNonQuery();

                strSql = "delete from SDKLogInfo where CreateTime<'" + strTime + "' and State=1";
                cmd.Connection = cnn;
                cmd.CommandText = strSql;
                cmd.ExecuteNonQuery();

                strSql = "delete from LockCardList where CreateTime<'" + strTime + "' and State=1";
                cmd.Connection = cnn;
                cmd.CommandText = strSql;
                cmd.ExecuteNonQuery();

                // DC_WorkCardEvent is aged by InsertTime, because that is the timestamp its insert
                // method sets.
                strSql = "delete from DC_WorkCardEvent where InsertTime<'" + strTime + "' and State=1";
                cmd.Connection = cnn;
                cmd.CommandText = strSql;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                common.WriteLog("删除本地库已上传数据失败,捕获到异常:" + ex.Message);
            }
            finally
            {
                // cnn is still null if Getconn threw, hence the ?. on the close.
                cnn?.Close();
            }
        }
        #endregion


        #region 6元门禁数据
        /// <summary>  
        /// 添加门禁刷卡数据入本地DB   
        /// </summary>   
        public int DoorCardEventInsert(DataTable db)
        {
            int Flag = 1;
            try
            {
                SQLiteConnection cnn = _helper.Getconn();
                cnn.Open();
                System.Data.Common.DbTransaction dbTrans = cnn.BeginTransaction();
                try
                {
                    System.Data.Common.DbCommand cmd = cnn.CreateCommand();
                    cmd.Connection = cnn;
                    // Twenty-seven unnamed parameters are created once and reused for every row.
                    // Their count and order must match the 27 ? placeholders, because ? binds by
                    // position.
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    cmd.Parameters.Add(cmd.CreateParameter());
                    foreach (DataRow dr in db.Rows)
                    {
                        // The column list here fixes what each parameter index means. For example,
                        // index 0 is DoorCardEventID and index 6 is EventTime.
                        cmd.CommandText = @"insert into DoorCardEvent([DoorCardEventID],[XJH],[XJZH],[XM],[PhyCardNo],[EventType],[EventTime],[InsertTime],[XXMC],[XJDM],[XD],[PosID],[SIMID],[State],[Note],[IsBlackCard],[PlaceName],[PlaceCode],[LicenseCode],[ReadDeviceSN],[PSAMCardNo],[DevID],[DevName],[YLZD1],[YLZD2],[YLZD3],[YLZD4])values(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
                        // The next DoorCardEventID is read for each row, as
                        // max(DoorCardEventID)+1, rather than once for the whole batch.
                        int iMaxId = SelMaxIDFromReadCard("DoorCardEvent");
                        cmd.Parameters[0].Value = iMaxId + 1;
                        // The row must have columns named XJH, XJZH, XM, PhyCardNo, EventType,
                        // EventTime, XXMC, XJDM, XD, PosID, SIMID and DevID. A missing column
                        // throws, which rolls back the whole batch.
                        cmd.Parameters[1].Value = dr["XJH"].ToString();
                        cmd.Parameters[2].Value = dr["XJZH"].ToString();
                        cmd.Parameters[3].Value = dr["XM"].ToString();
                        cmd.Parameters[4].Value = dr["PhyCardNo"].ToString();
                        cmd.Parameters[5].Value = dr["EventType"].ToString();
                        // EventTime is parsed from its string form. A DBNull value becomes an
                        // empty string, which Convert.ToDateTime rejects with a FormatException,
                        // and that rolls the batch back.
                        cmd.Parameters[6].Value = Convert.ToDateTime(dr["EventTime"].ToString());
                        cmd.Parameters[7].Value = System.DateTime.Now.ToLocalTime();
                        cmd.Parameters[8].Value = dr["XXMC"].ToString();
                        cmd.Parameters[9].Value = dr["XJDM"].ToString();
                        cmd.Parameters[10].Value = dr["XD"].ToString();
                        cmd.Parameters[11].Value = dr["PosID"].ToString();
                        cmd.Parameters[12].Value = dr["SIMID"].ToString();
                        // From here on, most columns get fixed literals instead of row data. Only
                        // DevID at index 21 comes from the row.
                        cmd.Parameters[13].Value = 0;
                        cmd.Parameters[14].Value = "备注";
                        cmd.Parameters[15].Value = 0;
                        cmd.Parameters[16].Value = "测试地点";
                        cmd.Parameters[17].Value = "地点编号";
                        cmd.Parameters[18].Value = "2287";
                        cmd.Parameters[19].Value = "001";
                        cmd.Parameters[20].Value = "002";
                        cmd.Parameters[21].Value = dr["DevID"].ToString();
                        cmd.Parameters[22].Value = "设备名称";
                        cmd.Parameters[23].Value = "";
                        cmd.Parameters[24].Value = "";
                        cmd.Parameters[25].Value = "";
                        cmd.Parameters[26].Value = 0;
                        cmd.ExecuteNonQuery();
                    }
                    // Commit happens once, after every row has gone in. Any row's failure skips
                    // it, and the catch rolls back all rows.
                    dbTrans.Commit();
                }
                catch
                {
                    Flag = 0;
                    dbTrans.Rollback();
                    throw;
                }
                finally
                {
                    cnn.Close();
                }
            }
            catch (Exception ex)
            {
                Flag = 0;
                // The failure is written to SDKLogInfo under the same OperName and message prefix
                // that UpdateBlickList uses.
                InserSDKLog("下载黑名单卡号", "更新失败：" + ex.Message, null, null, null);
            }
            return Flag;

        }
        /// <summary>
        /// 按状态获取门禁刷卡数据
        /// </summary>
        public DataSet GetAllDoorCardEventList(int State)
        {
            try
            {
                // Any State value can be requested. The int is joined into the SQL, so for example
                // 0 returns the rows just inserted.
                string strSql = "select * from DoorCardEvent where state=" + State;
                return _helper.executeDataSet(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("查询门禁刷卡数据从本地库,捕获到异常:" + ex.Message);
                return null;
            }
        }
        /// <summary>   
        /// 更新写入数据库后的数据状态
        /// </summary>   
        public int UpdateDoorCardEvent(int ID, int State)
        {
            try
            {
                // Sets the given State on the row with the matching DoorCardEventID. Unlike the
                // other Update methods, the caller picks the new value.
                string strSql = "update DoorCardEvent set State=" + State + " where DoorCardEventID=" + ID;
                return _helper.executeNonQuery(strSql);
            }
            catch (Exception ex)
            {
                common.WriteLog("修改本地库门禁读卡数据状态失败,捕获到异常:" + ex.Message);
                return -1;
            }
        }
        #endregion

    }
}
