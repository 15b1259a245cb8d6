/*
 * Builds T-SQL text and runs nothing itself; callers execute the strings it returns. The customer
 * lookups by pin or by phone are nested into the lists as IN subqueries, so a key that matches
 * several assets can bring in several customers. Every value spliced into the text passes through
 * SqlText first.
 */
using System.Text;

namespace WcfSolvalioLibrary.order
{
    // T-SQL of the Brims lists: a pin or a cell number finds the asset, its department and through it its customer.
    public class DataSql
    {
        public string GetDeviceInfoSql(string pin)
        {
            // The left joins keep an asset whose department or customer row is missing; the
            // customer columns then come back NULL instead of the asset being dropped.
            return "SELECT A.Asset_ID, A.Asset_BBID, C.Cust_ID, C.Cust_Name, C.Cust_Pro_Len FROM Brims.dbo.Asset AS A " +
                   "LEFT JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID " +
                   "LEFT JOIN Brims.dbo.Customer AS C ON C.Cust_ID=B.Cust_ID " +
                   "WHERE A.Asset_Pin='" + SqlText(pin) + "'";
        }

        public string GetOrdExtraSvcItemSql(string pin)
        {
            // Rows of every customer the pin leads to are returned, ordered by OESI_ID.
            return "SELECT OESI_ID, OESI_Name, OESI_Name_Fr, OESI_Type, OESI_AddDay, OESI_Note, Cust_ID, OESI_Item, OESI_Unit " +
                   "FROM Brims.dbo.OrdExtrSvcItem WHERE Cust_ID IN (" + GetCustomerByPinSql(pin) + ") ORDER BY OESI_ID";
        }

        public string GetMockupExtraSvcItemSql(string cellNo)
        {
            // Same column list as the order list, but read from MockupExtrSvcItem and matched by
            // cell number instead of pin.
            return "SELECT OESI_ID, OESI_Name, OESI_Name_Fr, OESI_Type, OESI_AddDay, OESI_Note, Cust_ID, OESI_Item, OESI_Unit " +
                   "FROM Brims.dbo.MockupExtrSvcItem WHERE Cust_ID IN (" + GetCustomerByPhoneSql(cellNo) + ") ORDER BY OESI_ID";
        }

        public string GetDailyLogTypeSql(string pin)
        {
            return "SELECT DLT_ID, DLT_Name, DLT_Name_Fr, DLT_Status, DLT_Note, Cust_ID " +
                   "FROM Brims.dbo.DailyLogType WHERE Cust_ID IN (" + GetCustomerByPinSql(pin) + ") ORDER BY DLT_ID";
        }

        public string GetOrdSubmitItemSql(string pin)
        {
            // Matched on the asset's department directly, not its customer. Ordering by order
            // type, then sequence number, keeps each order type's items together and in display
            // order.
            return "SELECT OSI_ID, OSI_Tag, OSI_DisplayName, OSI_OrderType, OSI_DisplayValue, OSI_SeqNo, OSI_Mandatory, OSI_ItemType, OSI_ItemList " +
                   "FROM Brims.dbo.OrderSubmitItem WHERE Dept_ID IN (SELECT Dept_ID FROM Brims.dbo.Asset WHERE Asset_Pin='" + SqlText(pin) + "') " +
                   "ORDER BY OSI_OrderType, OSI_SeqNo";
        }

        public string GetParaObjSql(string cellNo)
        {
            return "SELECT PM_GPSSendTime, PM_GPSCaptureTime, PM_Push_Service, PM_SendDataWithGPS, PM_History_Ord, PM_History_Msg, " +
                   "PM_History_Log, PM_Pic_Num, PM_OrdUp_Mth, PM_OrdScanCube, PM_OrdScanCubeData " +
                   "FROM Brims.dbo.ParaMng WHERE Cust_ID IN (" + GetCustomerByPhoneSql(cellNo) + ")";
        }

        public string GetInsertExtrSvcSql(string orderId, string itemId, string value, string date, string custId)
        {
            StringBuilder strb = new StringBuilder();
            // The five values go in as quoted strings in the order OD_ID, OESI_ID, OES_Value,
            // OES_AddDate, Cust_ID, so the date's text format is whatever the caller passes.
            strb.Append("INSERT INTO Brims.dbo.OrdExtrSvc (OD_ID, OESI_ID, OES_Value, OES_AddDate, Cust_ID) VALUES ('");
            strb.Append(SqlText(orderId));
            strb.Append("', '");
            strb.Append(SqlText(itemId));
            strb.Append("', '");
            strb.Append(SqlText(value));
            strb.Append("', '");
            strb.Append(SqlText(date));
            strb.Append("', '");
            strb.Append(SqlText(custId));
            strb.Append("')");
            return strb.ToString();
        }

        private string GetCustomerByPinSql(string pin)
        {
            return "SELECT B.Cust_ID FROM Brims.dbo.Asset AS A INNER JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID " +
                   "WHERE A.Asset_Pin='" + SqlText(pin) + "'";
        }

        // a cell number is stored with or without the leading 1, as DataProMs looks it up
        private string GetCustomerByPhoneSql(string cellNo)
        {
            string phone = cellNo;
            string phone2 = cellNo;
            // For "5551234567" (10 digits), phone stays as given and phone2 becomes "15551234567".
            // For "15551234567" (11 digits), phone becomes "5551234567" and phone2 keeps the 1.
            // Any other length compares the same value twice, and a null cellNo throws at Length.
            if (cellNo.Length == 10) phone2 = "1" + cellNo;
            else if (cellNo.Length == 11) phone = cellNo.Substring(1);

            return "SELECT B.Cust_ID FROM Brims.dbo.Asset AS A INNER JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID " +
                   "WHERE A.Asset_Phone='" + SqlText(phone) + "' OR A.Asset_Phone='" + SqlText(phone2) + "'";
        }

        // doubles single quotes so a value stays inside its SQL string literal
        private static string SqlText(string value)
        {
            // O'Neil becomes O''Neil. A null stays null, and string concatenation or Append then
            // adds nothing, so the literal ends up as ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
