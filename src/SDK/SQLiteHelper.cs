/*
 * Wraps access to a password-keyed SQLite file in the program's startup folder, plus one Excel
 * read through OLE DB. Getconn builds an unopened connection; each other SQLite method takes one,
 * attaches a text command with optional parameters, runs it and closes the connection before
 * returning, except that a successful executeReader hands the connection to its reader and the
 * transaction overload leaves an already open connection open. Non-queries return an affected-row
 * count, scalars a string and queries a filled DataSet. Driver exceptions are caught and thrown
 * again to the caller; only Getconn logs an error and returns null instead.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Data.OleDb;


namespace SDK
{
    /// <summary>
    /// Each call opens its own connection from Getconn and closes it in finally, so no connection
    /// is held between calls; executeReader's closes with its reader, and the transaction overload
    /// runs on the caller's.
    /// </summary>
    public class SQLiteHelper
    {
        /// <summary>
        /// Used only by Getconn, to log a failure to build the connection.
        /// </summary>
        Common common = new Common();
        /// <summary>
        /// 连接可写数据库
        /// </summary>
        /// <returns></returns>
        public SQLiteConnection Getconn()
        {
            // Nothing here opens the file, so the catch below covers building the connection
            // string, not reaching the database; callers open the returned connection themselves.
            try
            {
                // The file location follows the executable's startup folder, not the process
                // working directory.
                string path = Application.StartupPath + "\\SDKDB.db";
                SQLiteConnection con = new SQLiteConnection();
                //配置连接参数(windows平台明文方式)
                var builder = new SQLiteConnectionStringBuilder();
                //本地明文需要制定本地数据库存放位置
                builder.DataSource = path;
                // With a password set, the driver treats the file as encrypted with that key, so a
                // file made with another key, or none, cannot be read through this connection.
                builder.Password = "YOUR_DB_PASSWORD";//解密密钥（加密码）
                   
                con.ConnectionString = builder.ToString();
                return con;
            }
            catch (Exception ex)
            {
                // The error is logged here and not thrown again, so the caller gets null instead
                // of an exception.
                common.WriteLog("链接本地数据库出错，异常信息:" + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// 执行查询语句(增删改)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public int executeNonQuery(string query)
        {
            // Holds the affected-row count from the driver; for example, an UPDATE that matches
            // three rows returns 3.
            int result = 0;
            SQLiteConnection connection = null;
            try
            {
                connection = Getconn();
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.CommandType = CommandType.Text;//SQLite没有存储过程，所有语句都按文本执行
                cmd.CommandText = query;
                cmd.Connection = connection;
                // The command is fully built before the connection opens; opening is the step that
                // touches the file.
                connection.Open();
                result = cmd.ExecuteNonQuery();
                // Closed already on success, so the check in finally only acts when
                // ExecuteNonQuery throws.
                connection.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return result;
        }
        /// <summary>
        /// 执行增删改操作Sql
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public int executeNonQuerySql(string query)
        {
            // Same flow as executeNonQuery(string), except that the connection is closed only in
            // finally.
            int result = 0;
            SQLiteConnection connection = null;
            try
            {
                connection = Getconn();
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                connection.Open();
                result = cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                
                if (connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return result;
        }
        /// <summary>
        /// 执行带参数的查询语句(一般用来执行插入语句)
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public int executeNonQuery(string query, params SQLiteParameter[] parameters)
        {
            // A call with only a query string binds to the overload without parameters, because C#
            // prefers a method that applies without expanding params; this one binds named values,
            // e.g. one SQLiteParameter for @id with "DELETE FROM t WHERE id=@id".
            int result = 0;
            SQLiteConnection connection = null;
            try
            {
                    connection = Getconn();
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                // With no parameters passed, the params array is empty and nothing is added, so
                // the query must then hold no placeholders.
                cmd.Parameters.AddRange(parameters);
                connection.Open();
                result = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
               
                if (connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return result;
        }
        /// <summary>
        /// 执行增删改操作(适用于事务)
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public int executeNonQuery(string query, SQLiteConnection con, SQLiteTransaction TransactionObj, params SQLiteParameter[] parameters)
        {
            // The caller owns both the connection and the transaction: commit or rollback happens
            // outside, and the count returned here covers this statement only.
            int result = 0;
            SQLiteConnection connection = null;
            bool opened = false;
            try
            {
                connection = con;
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddRange(parameters);
                // The caller's connection carries its transaction: it is opened here only if it
                // arrives closed, and only then closed in finally, so further statements of the
                // same transaction can follow on it.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                    opened = true;
                }
                // Assigning the transaction makes the statement part of it; the transaction has to
                // belong to the same connection the command runs on.
                cmd.Transaction = TransactionObj;
                result = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
              
                if (opened && connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return result;
        }
        /// <summary>
        /// 执行查询语句
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataSet executeDataSet(string query)
        {
            // No Open call is needed, because Fill opens a closed connection itself and closes it
            // again when done; the check in finally covers a connection that is still open.
            DataSet ds;
            SQLiteConnection connection = null;
            try
            {

                connection = Getconn();
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                SQLiteDataAdapter sda = new SQLiteDataAdapter();
                sda.SelectCommand = cmd;
                ds = new DataSet();
                // Each result set of the query becomes one table; a single SELECT lands in
                // ds.Tables[0], under the default name "Table".
                sda.Fill(ds);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
               
                if (connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return ds;
        }
        /// <summary>
        /// 执行查询语句
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataSet executeDataSetSql(string query, params SQLiteParameter[] parameters)
        {
            // Same body as the executeDataSet(string, params) overload below: parameters are
            // bound, then a fresh DataSet is filled.
            DataSet ds;
            SQLiteConnection connection = null;
            try
            {
                connection = Getconn();
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddRange(parameters);
                SQLiteDataAdapter sda = new SQLiteDataAdapter();
                sda.SelectCommand = cmd;
                ds = new DataSet();
                sda.Fill(ds);
                cmd.Parameters.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
               
                if (connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return ds;
        }
        /// <summary>
        /// 执行查询语句
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataSet executeDataSet(string query, params SQLiteParameter[] parameters)
        {
            // Returns a new DataSet on each call, so callers can keep or change it without
            // affecting later queries.
            DataSet ds;
            SQLiteConnection connection = null;
            try
            {
                connection = Getconn();
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddRange(parameters);
                SQLiteDataAdapter sda = new SQLiteDataAdapter();
                sda.SelectCommand = cmd;
                ds = new DataSet();
                sda.Fill(ds);
                cmd.Parameters.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
               
                if (connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return ds;
        }
        /// <summary>
        /// 执行查询语句
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public SQLiteDataReader executeReader(string query, params SQLiteParameter[] parameters)
        {
            // Unlike the other helpers, a successful call returns with the connection still open;
            // the caller must close or dispose the reader, for instance in a using block, to
            // release it.
            SQLiteConnection connection = null;
            SQLiteDataReader ds = null;
            try
            {
                connection = Getconn(); 
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddRange(parameters);
                connection.Open();
                // The connection stays open for the returned reader; closing the reader closes it.
                ds = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
               
                // ds stays null only when a step before or inside ExecuteReader threw; no reader
                // then owns the connection, so it is closed here.
                if (ds == null && connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return ds;
        }
        /// <summary>
        /// Form without parameters, with the same ownership rule: the returned reader keeps the
        /// connection open until the reader itself is closed.
        /// </summary>
        public SQLiteDataReader executeReader(string query)
        {
            SQLiteConnection connection = null;
            SQLiteDataReader ds = null;
            try
            {
             
                connection = Getconn();
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                connection.Open();
                ds = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
               
                if (ds == null && connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return ds;
        }
        /// <summary>
        /// 执行查询，返回查询结果集中第一行第一列.所有余下的列和行均被忽略
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public string executeScalar(string cmdText)
        {
            // Results come back as text: "SELECT COUNT(*) FROM t" on a table of 5 rows returns
            // "5", so callers parse numeric values themselves.
            SQLiteConnection connection = null;
            string cmdname;
            try
            {
               
                connection = Getconn();
                // CommandType is left at its default, which is already Text, matching what the
                // other helpers set explicitly.
                SQLiteCommand cmd = new SQLiteCommand(cmdText, connection);
                connection.Open();
                // No row (null) and a NULL first column (DBNull) both give an empty string.
                cmdname = Convert.ToString(cmd.ExecuteScalar());
                cmd.Parameters.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return cmdname;
        }
        /// <summary>
        /// 执行查询，返回查询结果集中第一行第一列.所有余下的列和行均被忽略
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public string executeScalar(string query, params SQLiteParameter[] parameters)
        {
            // Form with parameters, following the same empty-string rule: "SELECT name FROM t
            // WHERE id=@id" with no matching row returns "".
            SQLiteConnection connection = null;
            string cmdname;
            try
            {
              
                connection = Getconn();
                SQLiteCommand cmd = new SQLiteCommand(query, connection);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddRange(parameters);
                connection.Open();
                cmdname = Convert.ToString(cmd.ExecuteScalar());
                cmd.Parameters.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
               
                if (connection.State == ConnectionState.Open)
                    connection.Close();
            }
            return cmdname;
        }

        /// <summary>
        /// 把Excel文件转换为数据集DataSet
        /// </summary>
        /// <param name="strExcelFileName">Excel文件名，含全路径</param>
        /// <param name="strExcel">查询语句</param>
        /// <returns></returns>
        public DataSet ExcelToDataSet(string strExcelFileName, string strExcel)
        {
            // Jet 4.0 with "Excel 8.0" reads the older .xls workbook format; strExcel runs against
            // the workbook, where each worksheet is addressed as a table.
            string strCon = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
            + strExcelFileName + ";Extended Properties=" + "Excel 8.0;";
            OleDbConnection myConn = new OleDbConnection(strCon);
            DataSet ds = new DataSet();
            try
            {
                myConn.Open();
                // The connection is already open here, so Fill leaves it open and the finally
                // block closes it.
                OleDbDataAdapter myCommand = new OleDbDataAdapter(strExcel, myConn);
                myCommand.Fill(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (myConn.State == ConnectionState.Open)
                {
                    myConn.Close();
                }
            }
            return ds;
        }
    }
}
