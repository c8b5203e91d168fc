/*
 * Reads a park's push settings for one PMS and server pair from SQLite into a model.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace PMS.BLL.ThirdService
{
    /// <summary>
    /// 推送停车场信息
    /// </summary>
    public class PushParkInfo
    {
        public PMS.Model.PushInfo.PushParkInfo GetModel(string pmsid, string serverID)
        {
            DataSet ds = DbHelperSQLite.Query("select * from PushParkInfo where PMSID=@PMSID and ServerID=@ServerID",
                new SqliteParameter("@PMSID", pmsid), new SqliteParameter("@ServerID", serverID));
            // No matching row yields null. When several rows match, only the first is used.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            DataRow row = ds.Tables[0].Rows[0];
            // Null columns become empty strings through ToString on DBNull.
            return new PMS.Model.PushInfo.PushParkInfo
            {
                PMSID = row["PMSID"].ToString(),
                ServerID = row["ServerID"].ToString(),
                ParkinglotId = row["ParkinglotId"].ToString(),
                DecryptionKey = row["DecryptionKey"].ToString()
            };
        }
    }
}
