/*
 * Declares a WCF service contract with three operations: a Hello call and, per its doc comments,
 * saving a door card event given as JSON to the local database and uploading saved events for a
 * license code.
 */
using System.Data.SQLite;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SDK
{
    /// <summary>
    /// 说明：院校通WCFService帮助类
    /// </summary>
    [ServiceContract]
    public interface IWCFService1
    {
        [OperationContract]
        string Hello();

        #region 班牌刷卡记录上传服务

        /// <summary>
        /// 班牌刷卡事件保存本地数据库
        /// </summary>
        /// <param name="DoorEventJson"></param>
        /// <returns></returns>
        [OperationContract]
        string DoorCardEventInsertLocalDB(string DoorEventJson);

        /// <summary>
        /// 班牌刷卡事件上传
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string DoorCardEventUpLoad(string LicenCode);
        #endregion
    } 
}
