/*
 * Turns name/value pairs into JSON-style array text and parses flat JSON-like text back into a
 * DataTable. Pairs are queued as preformatted strings in arrData, and ItemOk adds a marker that
 * closes the current object. ToString joins the queue into the array text. JsonToDataTable ignores
 * that state and splits text with a regex and string splitting.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;

public class JSONHelper
{
    /// <summary>
    /// Holds each formatted pair in insertion order, plus "&lt;BR&gt;" markers that end an object;
    /// nothing here clears it.
    /// </summary>
    protected ArrayList arrData = new ArrayList();
    public JSONHelper()
    {
       
    }
    /// <summary>
    /// 向json对象中添加一项元素的值，如果设置该项元素的值，需要调用ItemOk()方法。
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    public void AddItem(string name,string value)
    {
        // A backslash or quote in a name or value is escaped, so the text stays valid JSON.
        this.arrData.Add("\"" + name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\":\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
    }
    /// <summary>
    /// Unlike AddItem, this wraps name and value in single quotes and escapes nothing.
    /// </summary>
    public void AddItemNew(string name,string value)
    {
        this.arrData.Add("'" + name + "':'" + value + "'");
    }
    /// <summary>
    /// Call after the last pair of each object; pairs added before the next call stay in the same
    /// object.
    /// </summary>
    public void ItemOk()
    {
        this.arrData.Add("<BR>");
    }
    /// <summary>
    /// Example: AddItem("a","1"), ItemOk(), AddItem("b","2"), ItemOk() gives [{"a":"1"},{"b":"2"}].
    /// Each pair is written with a trailing comma, which is dropped when a marker or the end is
    /// reached. An empty list gives [{}].
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        int Count = 0;
        sb.Append("[{");
        if (this.arrData.Count > 0)
        {
            foreach (string item in arrData)
            {
                Count++;
                if (item != "<BR>")
                {

                    sb.Append(item + ",");
                }
                else
                {
                    sb.Replace(",", "", sb.Length - 1, 1);
                    sb.Append("},");
                    // A new object is opened only if entries remain after this marker.
                    if (Count<this.arrData.Count)
                    {
                        sb.Append("{");
                    }
                   
                }
            }
            sb.Replace(",", "", sb.Length - 1, 1);
            sb.Append("]");
        }
        else
        {

            sb.Append("}]");
        }
        return sb.ToString();
    }

    /// <summary>
    /// JSON转换为DataTable
    /// </summary>
    /// <param name="strJson">得到的json</param>
    /// <returns></returns>
    public DataTable JsonToDataTable(string strJson)
    {
        // The table name is fixed rather than read from the JSON.
        string strName = "doorEventDB";
        DataTable tb = null;
  
        //获取数据  
        Regex rg = new Regex(@"(?<={)[^}]+(?=})");  
        // Each brace-free span between { and } becomes one row; if nothing matches, the method
        // returns null.
        MatchCollection mc = rg.Matches(strJson);  
        for (int i = 0; i < mc.Count; i++)
        {
            string strRow = mc[i].Value;
            string[] strRows = strRow.Split(',');
            //创建表  
            if (tb == null)  
            {  
                tb = new DataTable();  
                tb.TableName = strName;  
                // Column names come only from the first row: the text before each first colon,
                // with double quotes removed.
                foreach (string str in strRows)  
                {  
                    DataColumn dc = new DataColumn();  
                    string[] strCell = str.Split(':');  
                    dc.ColumnName = strCell[0].Replace("\"","");  
                    tb.Columns.Add(dc);  
                }  
                tb.AcceptChanges();  
            }  
           
            //增加内容  
            DataRow dr =tb.NewRow();
            // Cells are filled by position, so later rows must list their fields in the first
            // row's order and count.
            for (int r = 0; r < strRows.Length; r++)
            {
                // Column 5 rejoins the three pieces after its name, so "t":"08:15:30" becomes
                // 08:15:30; other cells keep only the piece after the first colon.
                if(r==5)
                {
                    string s1=strRows[r].Replace("\"", "");
                    string[] ss1=s1.Split(':');
                    dr[r] =ss1[1]+":"+ss1[2]+":"+ss1[3];
                }

                else
                {
                    dr[r] = strRows[r].Split(':')[1].Replace("\"", "");
                }  
            }  
            tb.Rows.Add(dr);  
            tb.AcceptChanges();  
        }  
  return tb;  
    }
}
