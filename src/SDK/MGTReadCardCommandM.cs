using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SDK
{
    /// <summary>
    /// 多读写器驱动接口，每个读写器用Init返回的句柄操作
    /// </summary>
    public class MGTReadCardCommandM
    {
        /// <summary>
        /// 初始化，返回读写器句柄
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr MGT_SSCRD_Init();

        /// <summary>
        /// 反初始化
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Deinit(IntPtr hReader);

        /// <summary>
        /// 打开读写器，返回0发现新读写器，2缺少SAM卡，其他未发现
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Open(IntPtr hReader);

        /// <summary>
        /// 关闭读写器
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Close(IntPtr hReader);

        /// <summary>
        /// 检查读写器，返回0表示读写器在线
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Check_Reader(IntPtr hReader);

        /// <summary>
        /// 读写器序列号
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern long MGT_SSCRD_GetReaderSN(IntPtr hReader);

        /// <summary>
        /// 读取PSAM卡信息(1:有效期yyyyMMdd，4:PSAM卡号)
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Psam_GetData(IntPtr hReader, int nType, StringBuilder sData);

        /// <summary>
        /// PSAM卡初始化
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Psam_Init(IntPtr hReader, uint nMode, string sSeconds);

        /// <summary>
        /// 读卡，返回0成功
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Read_Card(IntPtr hReader);

        /// <summary>
        /// 取读卡结果的第nIndex项(0-17)，返回UTF-16字符串指针
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr MGT_SSCRD_GetData(IntPtr hReader, int nIndex);

        /// <summary>
        /// 寻卡，返回物理卡号，0失败
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint MGT_SSCRD_Search_Card(IntPtr hReader);

        /// <summary>
        /// 锁卡
        /// </summary>
        [DllImport("MGTReadCardM.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Card_Block(IntPtr hReader);
    }
}
