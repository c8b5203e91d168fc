/*
 * Wraps SQLite access and opens a fresh connection per call. Query loads one result set into a
 * DataSet, and ExecuteSql runs a script that returns no rows.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace PMS.BLL
{
    /// <summary>
    /// SQLite数据库访问类
    /// </summary>
    public class DbHelperSQLite
    {
        /// <summary>
        /// 连接字符串,可由调用方设置
        /// </summary>
        public static string ConnectionString = "Data Source=PMS.db";

        /// <summary>
        /// 执行查询,返回DataSet
        /// </summary>
        public static DataSet Query(string sql, params SqliteParameter[] parameters)
        {
            DataSet ds = new DataSet();
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                {
                    // Parameters bind the @ names in sql, and the params array may be empty.
                    cmd.Parameters.AddRange(parameters);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        DataTable dt = new DataTable();
                        dt.Load(reader);
                        // The DataSet holds exactly one table, so callers can read Tables[0] even
                        // when it has no rows.
                        ds.Tables.Add(dt);
                    }
                }
            }
            return ds;
        }

        /// <summary>
        /// 执行SQL脚本
        /// </summary>
        public static void ExecuteSql(string sql)
        {
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                {
                    // The whole text runs as one command, so a script of several statements, such
                    // as schema plus seed, executes in one call.
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
