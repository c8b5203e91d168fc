/*
 * Loads one push server's settings by ServerID from SQLite and returns null when no row matches.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace PMS.BLL.ThirdService
{
    /// <summary>
    /// 推送服务器信息
    /// </summary>
    public class PushServerInfo
    {
        public PMS.Model.PushInfo.PushServerInfo GetModel(string serverID)
        {
            DataSet ds = DbHelperSQLite.Query("select * from PushServerInfo where ServerID=@ServerID", new SqliteParameter("@ServerID", serverID));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            // Only the first row is read. Null columns become empty strings, and Port stays text
            // as in the model.
            DataRow row = ds.Tables[0].Rows[0];
            return new PMS.Model.PushInfo.PushServerInfo
            {
                ServerID = row["ServerID"].ToString(),
                IPAddress = row["IPAddress"].ToString(),
                Port = row["Port"].ToString(),
                Url = row["Url"].ToString(),
                AddMessage1 = row["AddMessage1"].ToString()
            };
        }
    }
}
