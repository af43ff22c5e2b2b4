/*
 * Implements the class-board contract. Incoming JSON is turned into a DataTable and stored through
 * ReadCardCommon. The upload call is gated by the licence code in Common and moves every stored
 * event of state 0 to state 1.
 */
using System.Data;

namespace SDK
{
    /// <summary>
    /// 班牌刷卡服务：刷卡事件存本地库，再交给门禁数据上传线程上传
    /// </summary>
    public class WCFService1 : IWCFService1
    {
        ReadCardCommon rCommond = new ReadCardCommon();

        public string Hello()
        {
            return "Hello";
        }

        /// <summary>
        /// 班牌刷卡事件保存本地数据库(State 0)，返回1成功，0失败
        /// </summary>
        public string DoorCardEventInsertLocalDB(string DoorEventJson)
        {
            DataTable db = new JSONHelper().JsonToDataTable(DoorEventJson);
            return rCommond.DoorCardEventInsert(db).ToString();
        }

        /// <summary>
        /// 班牌刷卡事件上传：本地库State 0的事件改为State 1，由门禁数据上传线程上传，返回条数
        /// </summary>
        public string DoorCardEventUpLoad(string LicenCode)
        {
            // If Common.LicenceCode was never set it is null, and every non-null argument is
            // refused.
            if (LicenCode != Common.LicenceCode)
            {
                return "证书编号不正确:-9";
            }
            int count = 0;
            DataSet ds = rCommond.GetAllDoorCardEventList(0);
            if (ds != null)
            {
                // Each row is updated by its own call, and the count is incremented without
                // checking that call's result, so the returned number is the number of rows found.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    rCommond.UpdateDoorCardEvent(int.Parse(dr["DoorCardEventID"].ToString()), 1);
                    count++;
                }
            }
            return count.ToString();
        }
    }
}
