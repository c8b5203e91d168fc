/*
 * Returns every ParkBusiness row as a DataSet with one table.
 */
using System.Data;

namespace PMS.BLL.sysSetting
{
    /// <summary>
    /// 车场业务信息
    /// </summary>
    public class ParkBusiness
    {
        public DataSet GetList()
        {
            return DbHelperSQLite.Query("select * from ParkBusiness");
        }
    }
}
