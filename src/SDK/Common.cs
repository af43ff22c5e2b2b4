/*
 * Keeps licence fields and the SDK version as static strings that any code in the process can set
 * and read, and gives instance methods that append a timestamped line to a per-day log file and
 * read the running file's version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace SDK
{
    /// <summary>
    /// 公共信息：证书解析后的授权信息（CheckLicense写入，考勤回调读取）、日志和版本号
    /// </summary>
    public class Common
    {
        public static string LicenceCode;//中心库编码
        public static string LicencePrivetyKey;//加密私钥
        public static string LicencePublicKey;//加密公钥
        public static string StuInfo_Info;//1允许发送学生信息
        public static string StuInfo_XX;//1允许发送学校信息
        public static string StuInfo_JHR;//1允许发送监护人信息
        public static string SDKVersion;
        private static readonly object logLock = new object();

        /// <summary>
        /// 写日志：程序目录下每天一个日志文件，每次一行
        /// </summary>
        public void WriteLog(string msg)
        {
            string path = Path.Combine(Application.StartupPath, "Log" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            // logLock is static, so appends from different Common instances on different threads
            // of this process do not interleave.
            lock (logLock)
            {
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
            }
        }

        /// <summary>
        /// 获取程序文件版本号
        /// </summary>
        public string GetFileVersionInfo()
        {
            // Reads the file version resource of the file the executing assembly was loaded from,
            // not the assembly's version attribute.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }
    }
}
