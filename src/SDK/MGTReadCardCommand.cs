using System;
using System.Runtime.InteropServices;

namespace SDK
{
    /// <summary>
    /// 单读写器驱动接口
    /// </summary>
    public class MGTReadCardCommand
    {
        /// <summary>
        /// 初始化，返回0成功
        /// </summary>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Init();

        /// <summary>
        /// 反初始化
        /// </summary>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Deinit();

        /// <summary>
        /// 打开读写器，返回0成功
        /// </summary>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Open();

        /// <summary>
        /// 关闭读写器
        /// </summary>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Close();

        /// <summary>
        /// 检查读写器，返回0表示读写器在线
        /// </summary>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Check_Reader();

        /// <summary>
        /// 读取PSAM卡信息(1:有效期yyyyMMdd，其他:PSAM卡号)
        /// </summary>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Psam_GetData(int nType, ref string sData);

        /// <summary>
        /// PSAM卡初始化
        /// </summary>
        /// <param name="nMode">模式</param>
        /// <param name="sSeconds">时长(秒)</param>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Psam_Init(uint nMode, string sSeconds);

        /// <summary>
        /// 读卡，返回0成功；2或5表示PSAM卡需先初始化
        /// </summary>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int MGT_SSCRD_Read_Card();

        /// <summary>
        /// 取读卡结果的第nIndex项(0-17)，返回UTF-16字符串指针
        /// </summary>
        [DllImport("MGTReadCard.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr MGT_SSCRD_GetData(int nIndex);
    }
}
