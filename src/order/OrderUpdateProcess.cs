/*
 * Keeps the BasicUserInfo given to the constructor, and on each call builds a new
 * DBOrderUpdateStatus with it and passes data1 through. Uoload calls UpdateStatus, UoloadAll calls
 * UpdateStatusTogether, and each returns that method's string list unchanged.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using WcfSolvalioLibrary;

namespace WcfSolvalioLibrary.order
{
    public class OrderUpdateProcess
    {
        private BasicUserInfo userObj;

        public  OrderUpdateProcess(BasicUserInfo userObj)
        {
            this.userObj = userObj;
        }

        public List<string> Uoload(string data1)
        {
            DBOrderUpdateStatus updateStatus = new DBOrderUpdateStatus(userObj);

            List<string> rRet = updateStatus.UpdateStatus(data1);
            
            return rRet;
        }

        public List<string> UoloadAll(string data1)
        {
            DBOrderUpdateStatus updateStatus = new DBOrderUpdateStatus(userObj);

            List<string> rRet = updateStatus.UpdateStatusTogether(data1);

            return rRet;
        }
    }
}
