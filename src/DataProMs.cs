/*
 * Reads and writes rows in the Brims.dbo tables over ODBC. Most methods return null on success and
 * an error text otherwise, and hand query results back through out parameters. Most public methods
 * open their own connection, from db_solvalio or a given connection string, run one statement and
 * let the using block close it. SaveOrderPickupScanPro and CheckUserAndProExist instead share one
 * open connection across several commands. Lookups by phone accept a cell number with or without a
 * leading digit by matching two normalized forms.
 */
using System;
using System.Data;
using System.Data.Odbc;
using WcfSolvalioLibrary.order;

namespace WcfSolvalioLibrary {
	public class DataProMs {
		/// <summary>
		/// Returns Constant.db_con, the configured "Brims" connection string or its fallback, and
		/// not the Constant.db_solvalio constant, so every method using this property connects
		/// wherever db_con points.
		/// </summary>
		public static string db_solvalio { get { return Constant.db_con; } }

		/// <summary>
		/// Fetches the asset, department and customer row matching a phone plus user and password,
		/// binding the same query and values as LoginCheck. dt stays null when the connection
		/// cannot be opened.
		/// </summary>
		public string GetUserInfo(string cellno, string user, string pswd, out DataTable dt) {
			String ret=null;
			dt=null;
			
			String phone=cellno;
			String phone2=cellno;
			
			// Builds two forms so either stored format matches. A 10-character "2345678901" gives
			// phone "2345678901" and phone2 "12345678901". An 11-character "12345678901" drops its
			// first character into phone, giving the same pair. Other lengths search for cellno
			// unchanged in both slots. A null cellno throws here, before any database work.
			if(cellno.Length==10) phone2="1"+cellno;
			else if(cellno.Length==11) phone=cellno.Substring(1);
				
			String sql="SELECT A.Asset_ID, A.Dept_ID, B.Cust_ID, A.Asset_AppName, A.Asset_Phone, C.Cust_As_Cstr FROM Brims.dbo.Asset AS A " +
				       "LEFT JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID " +
					   "LEFT JOIN Brims.dbo.Customer AS C ON C.Cust_ID=B.Cust_ID " +
			           "WHERE (A.Asset_Phone=? OR A.Asset_Phone=?) AND A.Asset_User=? AND A.Asset_Pswd=?";

			// The four values bind in order to the four ? markers: both phone forms, then user,
			// then password.
			ret=GetData(DataProMs.db_solvalio, sql, new String[] { phone, phone2, user, pswd }, out dt);
			
			return ret;
		}

		/// <summary>
		/// Wraps the phone-only lookup and copies the first matching row into a BasicUserInfo,
		/// ignoring any further rows. When the query fails or nothing matches, bUserInfo stays
		/// null, so callers must test it even when the returned error is null.
		/// </summary>
		public string GetUserInfo(string cellno, out BasicUserInfo bUserInfo) {
			String ret=null;
			bUserInfo=null;

			DataTable dt;
			ret=GetUserInfo(cellno, out dt);
			if(ret==null) {
				if(dt!=null && dt.Rows.Count>0) {
					DataRow dr=dt.Rows[0];
					bUserInfo=new BasicUserInfo();
					// ToString turns a database NULL, such as a department or customer absent from
					// the left joins, into an empty string rather than throwing.
					bUserInfo.Asset_ID=dr["Asset_ID"].ToString();
					bUserInfo.Dept_ID=dr["Dept_ID"].ToString();
					bUserInfo.Cust_ID=dr["Cust_ID"].ToString();
					bUserInfo.Asset_AppName=dr["Asset_AppName"].ToString().TrimEnd( );
					//----- Don't know why this might get a exception there! -----
					try {
						// A failure reading the customer connection string is only logged.
						// Conn_String is left unset while the rest of the object is still filled
						// in.
						if(dr["Cust_As_Cstr"]!=null) {
							bUserInfo.Conn_String=dr["Cust_As_Cstr"].ToString().TrimEnd( );
						}
					} catch(Exception ex) {
						Log.WriteLog("Get Conn_String error: "+ex.Message);
					}
					bUserInfo.Asset_Phone=dr["Asset_Phone"].ToString().TrimEnd( );					
				}
			}

			return ret;
		}

		/// <summary>
		/// Same join as the password overload, but filtered by phone alone, so any asset with that
		/// phone matches whatever its credentials.
		/// </summary>
		public string GetUserInfo(string cellno, out DataTable dt) {
			String ret=null;
			dt=null;

			String phone=cellno;
			String phone2=cellno;

			if(cellno.Length==10) phone2="1"+cellno;
			else if(cellno.Length==11) phone=cellno.Substring(1);

			String sql="SELECT A.Asset_ID, A.Dept_ID, B.Cust_ID, A.Asset_AppName, A.Asset_Phone, C.Cust_As_Cstr FROM Brims.dbo.Asset AS A " +
				       "LEFT JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID " +
					   "LEFT JOIN Brims.dbo.Customer AS C ON C.Cust_ID=B.Cust_ID " +
				       "WHERE A.Asset_Phone=? OR A.Asset_Phone=?";

			ret=GetData(DataProMs.db_solvalio, sql, new String[] { phone, phone2 }, out dt);

			return ret;
		}

		/// <summary>
		/// A null return with an empty dt means the query ran but found no matching phone, user and
		/// password. Callers must therefore check the row count, not just the return value.
		/// </summary>
		public string LoginCheck(string user, string pswd, string cellno, out DataTable dt) {
			String ret=null;
			dt=null;

			String phone=cellno;
			String phone2=cellno;

			if(cellno.Length==10) phone2="1"+cellno;
			else if(cellno.Length==11) phone=cellno.Substring(1);

			String sql="SELECT A.Asset_ID, A.Dept_ID, B.Cust_ID, A.Asset_AppName, A.Asset_Phone, C.Cust_As_Cstr FROM Brims.dbo.Asset AS A " +
				       "LEFT JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID " +
				       "LEFT JOIN Brims.dbo.Customer AS C ON C.Cust_ID=B.Cust_ID " +
			           "WHERE (A.Asset_Phone=? OR A.Asset_Phone=?) " +
			           "AND A.Asset_User=? AND A.Asset_Pswd=?";

			ret=GetData(DataProMs.db_solvalio, sql, new String[] { phone, phone2, user, pswd }, out dt);

			return ret;
		}

		/// <summary>
		/// Passes no parameters, so the SQL must contain no ? markers.
		/// </summary>
		public string GetData(string connString, string sql, out DataTable dt) {
			return GetData(connString, sql, null, out dt);
		}

		/// <summary>
		/// Opens a fresh connection for one query. An open failure returns a fixed connection
		/// message with dt null. Any later failure returns a fixed data message, with dt null if it
		/// happened before the reader was obtained, or a partly loaded table if Load failed. A null
		/// return means dt holds the full result, possibly zero rows.
		/// </summary>
		private string GetData(string connString, string sql, String[] args, out DataTable dt) {
			String ret=null;
			dt=null;
			using(OdbcConnection conn=new OdbcConnection(connString)) {				
				try {
					conn.Open();
				} catch(Exception ex) {
					ret=ex.Message;
					return "SOLVALIO Database Connection Error.";
				}
				
				OdbcCommand cmd=null;
				OdbcDataReader rdr=null;
				try {
					//----- Get Dataset -----
					cmd=new OdbcCommand(sql, conn);			
					AddParameters(cmd, args);
					rdr=cmd.ExecuteReader();
					dt=new DataTable();
					dt.Load(rdr);				
				} catch(Exception ex) {
					ret="Error for SOLVALIO Database Get Data Operation.";
				} finally {
                    // The reader is closed before the command is disposed; the enclosing using
                    // block disposes the connection afterwards.
                    if(rdr!=null) rdr.Close();
                    if(cmd!=null) cmd.Dispose();
				}
			}
			
			return ret;
		}

		private void AddParameters(OdbcCommand cmd, String[] args) {
			if(args==null) return;
			for(int i=0; i<args.Length; i++) {
				cmd.Parameters.Add("@p"+i, OdbcType.VarChar).Value=args[i]??"";
			}
		}

		/// <summary>
		/// Runs a non-query on its own connection, with error texts like GetData's. The affected
		/// row count is discarded, so a statement that changes no rows still returns null.
		/// </summary>
		public string SetData(string connString, string sql, String[] args=null) {
			String ret=null;
			using(OdbcConnection conn=new OdbcConnection(connString)) {				
				try {
					conn.Open();
				} catch(Exception ex) {
					ret=ex.Message;
					return "SOLVALIO Database Connection Error.";
				}
				
				OdbcCommand cmd=null;
				try {
					cmd=new OdbcCommand(sql, conn);			
					AddParameters(cmd, args);
					cmd.ExecuteNonQuery();
				} catch(Exception ex) {
					ret="Error for SOLVALIO Database Set Data Operation.";
				} finally {
                    if(cmd!=null) cmd.Dispose();
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Saves a pickup scan keyed by order number. It inserts when no row exists for obj.OrdNo.
		/// Otherwise it updates only when the new ScanTime is less than 180000 past the stored
		/// OPS_ScanTime of the first row. Both writes reuse this open connection.
		/// </summary>
		public string SaveOrderPickupScanPro(OrdDataObject obj) {
			String ret=null;
			
			using(OdbcConnection conn=new OdbcConnection(DataProMs.db_solvalio)) {				
				try {
					conn.Open();
				} catch(Exception ex) {
					ret=ex.Message;
					return "SOLVALIO Database Connection Error.";
				}
				
				OdbcCommand cmd=null;
				OdbcDataReader rdr=null;
				try {
					//----- Get Dataset -----
					String sql="SELECT * FROM Brims.dbo.OrderPickupScan WHERE OPS_OrderNo=?";
					cmd=new OdbcCommand(sql, conn);			
					cmd.Parameters.Add("@OPS_OrderNo", OdbcType.Int).Value=obj.OrdNo;
					rdr=cmd.ExecuteReader();
					DataTable dt=new DataTable();
					dt.Load(rdr);				
					
					if(dt!=null && dt.Rows.Count>0) {						
						long scTime=0;
						try {
							// A NULL or non-numeric OPS_ScanTime leaves scTime at 0. The distance
							// then equals the new ScanTime, so the update happens only when that
							// value is below 180000.
							scTime=Convert.ToInt64(dt.Rows[0]["OPS_ScanTime"].ToString());
						}catch {}
						
						// Example: stored 1000000 and new 1150000 give 150000, so the row is
						// updated. New 1200000 gives 200000, so nothing is written and null is
						// returned, as on success. An earlier ScanTime gives a negative distance,
						// which also updates.
						long distance=obj.ScanTime-scTime;
						if(distance<180000) {
							// The helper catches its own exceptions, so its text or null becomes
							// this result, and the outer catch only sees lookup failures.
							ret=UpdateOrderPickupScanPro(conn, obj);
						}
					} else {
						ret=this.InsertOrderPickupScanPro(conn, obj);
					}					
				} catch(Exception ex) {
					ret="Error for SOLVALIO Database Get Data Operation.";
				} finally {
					if(rdr!=null) rdr.Close();
					if(cmd!=null) cmd.Dispose();
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Inserts one OrderPickupScan row on a connection the caller has opened and still owns; it
		/// neither opens nor closes conn. The sixteen parameters must stay in the order of the
		/// column list, since binding is positional. Any failure returns a fixed message and drops
		/// the exception details.
		/// </summary>
		public string InsertOrderPickupScanPro(OdbcConnection conn, OrdDataObject obj) {
			String ret=null;
						
			OdbcCommand cmd=null;
			try {
				DateTime dt=DateTime.Now;
				String yyyymmdd=dt.ToString("yyyyMMdd");
				String hhmmss=dt.ToString("HHmmss");
				
				String sql="INSERT INTO Brims.dbo.OrderPickupScan (OPS_AssetId,OPS_OrderId,OPS_OrderNo,OPS_Pcs,OPS_Wt,OPS_Skid,OPS_DesTerminal,OPS_DesPrv," +
					       "OPS_DesCity,OPS_Shipper,OPS_Consignee,OPS_Collect,OPS_ScanTime,OPS_yyyymmdd,OPS_hhmmss,OPS_Note) " +
					       "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
				cmd=new OdbcCommand(sql, conn);
				cmd.Parameters.Add("@OPS_AssetId", OdbcType.BigInt).Value=obj.AssetId;
				cmd.Parameters.Add("@OPS_OrderId", OdbcType.BigInt).Value=obj.OrderId;
				cmd.Parameters.Add("@OPS_OrderNo", OdbcType.Int).Value=obj.OrdNo;
				cmd.Parameters.Add("@OPS_Pcs", OdbcType.Int).Value=obj.OrdPcs;
				cmd.Parameters.Add("@OPS_Wt", OdbcType.Int).Value=obj.OrdWt;
				cmd.Parameters.Add("@OPS_Skid", OdbcType.Int).Value=obj.OrdSkid;
				cmd.Parameters.Add("@OPS_DesTerminal", OdbcType.Int).Value=obj.DesTrm;
				cmd.Parameters.Add("@OPS_DesPrv", OdbcType.VarChar, 2).Value=obj.DesTrmRrv;
				cmd.Parameters.Add("@OPS_DesCity", OdbcType.VarChar, 20).Value=obj.DesCity;
				cmd.Parameters.Add("@OPS_Shipper", OdbcType.VarChar, 30).Value=obj.Shipper;
				cmd.Parameters.Add("@OPS_Consignee", OdbcType.VarChar, 30).Value=obj.Consignee;
				cmd.Parameters.Add("@OPS_Collect", OdbcType.Int).Value=obj.Collect;
				cmd.Parameters.Add("@OPS_ScanTime", OdbcType.BigInt).Value=obj.ScanTime;
				cmd.Parameters.Add("@OPS_yyyymmdd", OdbcType.Int).Value=obj.OrdDate;
				cmd.Parameters.Add("@OPS_hhmmss", OdbcType.Int).Value=obj.OrdTime;
				cmd.Parameters.Add("@OPS_Note", OdbcType.VarChar, 50).Value=obj.Note;
				
				cmd.ExecuteNonQuery();
			} catch(Exception ex) {
				ret="Error for saving Order Pickup Scan Data into SOLVALIO Database.";
			} finally {
				if(cmd!=null) cmd.Dispose();
			}

			return ret;
		}

		/// <summary>
		/// Overwrites the row for obj.OrdNo on the caller's open connection and resets OPS_Updated
		/// to false each time. OrdNo is bound last because the WHERE marker follows the sixteen SET
		/// markers; moving it would shift every value. A missing row is not an error.
		/// </summary>
		public string UpdateOrderPickupScanPro(OdbcConnection conn, OrdDataObject obj) {
			String ret=null;
			
			OdbcCommand cmd=null;
			try {
				DateTime dt=DateTime.Now;
				String yyyymmdd=dt.ToString("yyyyMMdd");
				String hhmmss=dt.ToString("HHmmss");
				
				String sql="UPDATE Brims.dbo.OrderPickupScan SET OPS_AssetId=?,OPS_OrderId=?,OPS_Pcs=?,OPS_Wt=?,OPS_Skid=?,OPS_DesTerminal=?,OPS_DesPrv=?," +
					"OPS_DesCity=?,OPS_Shipper=?,OPS_Consignee=?,OPS_Collect=?,OPS_ScanTime=?,OPS_yyyymmdd=?,OPS_hhmmss=?,OPS_Note=?,OPS_Updated=? " +
					       "WHERE OPS_OrderNo=?";
				cmd=new OdbcCommand(sql, conn);
				cmd.Parameters.Add("@OPS_AssetId", OdbcType.BigInt).Value=obj.AssetId;
				cmd.Parameters.Add("@OPS_OrderId", OdbcType.BigInt).Value=obj.OrderId;
				cmd.Parameters.Add("@OPS_Pcs", OdbcType.Int).Value=obj.OrdPcs;
				cmd.Parameters.Add("@OPS_Wt", OdbcType.Int).Value=obj.OrdWt;
				cmd.Parameters.Add("@OPS_Skid", OdbcType.Int).Value=obj.OrdSkid;
				cmd.Parameters.Add("@OPS_DesTerminal", OdbcType.Int).Value=obj.DesTrm;
				cmd.Parameters.Add("@OPS_DesPrv", OdbcType.VarChar, 2).Value=obj.DesTrmRrv;
				cmd.Parameters.Add("@OPS_DesCity", OdbcType.VarChar, 20).Value=obj.DesCity;
				cmd.Parameters.Add("@OPS_Shipper", OdbcType.VarChar, 30).Value=obj.Shipper;
				cmd.Parameters.Add("@OPS_Consignee", OdbcType.VarChar, 30).Value=obj.Consignee;
				cmd.Parameters.Add("@OPS_Collect", OdbcType.Int).Value=obj.Collect;
				cmd.Parameters.Add("@OPS_ScanTime", OdbcType.BigInt).Value=obj.ScanTime;
				cmd.Parameters.Add("@OPS_yyyymmdd", OdbcType.Int).Value=obj.OrdDate;
				cmd.Parameters.Add("@OPS_hhmmss", OdbcType.Int).Value=obj.OrdTime;
				cmd.Parameters.Add("@OPS_Note", OdbcType.VarChar, 50).Value=obj.Note;
				cmd.Parameters.Add("@OPS_Updated", OdbcType.Bit).Value=false;
				cmd.Parameters.Add("@OPS_OrderNo", OdbcType.Int).Value=obj.OrdNo;
				
				cmd.ExecuteNonQuery();
			} catch(Exception ex) {
				ret="Error for saving Order Pickup Scan Data into SOLVALIO Database.";
			} finally {
				if(cmd!=null) cmd.Dispose();
			}

			return ret;
		}

		/// <summary>
		/// Writes one DailyLog row on its own connection. The DateTime converted from DlStamp fills
		/// both DL_Stamp and the yyyyMMdd text in DL_Day, so DL_Day follows the stamp rather than
		/// the insert time. DL_AddDate takes the local DateTime.Now. A conversion failure returns
		/// the daily log message.
		/// </summary>
		public string InsertDailyLogPro(DailyLogObject obj) {
			String ret=null;
			
			OdbcCommand cmd=null;
			using(OdbcConnection conn=new OdbcConnection(DataProMs.db_solvalio)) {				
				try {
					conn.Open();
				} catch(Exception ex) {
					ret=ex.Message;
					return "SOLVALIO Database Connection Error.";
				}
				
				try {				
					DateTime datetime=DateTimeConvert.ConvertJavaMiliSecondToUtcDateTime(obj.DlStamp);
					String dlday=datetime.ToString("yyyyMMdd");
					
					String sql="INSERT INTO Brims.dbo.DailyLog (DL_Pin,DL_User,DL_Name,DL_App,DL_Type,DL_Mode,DL_Day,DL_Stamp,DL_AddDate,DL_Note) " +
									   "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                    
                    cmd=new OdbcCommand(sql, conn);
                    cmd.Parameters.Add("@DL_Pin", OdbcType.VarChar, 16).Value=obj.DlPin;
                    cmd.Parameters.Add("@DL_User", OdbcType.VarChar, 16).Value=obj.DlUser;
                    cmd.Parameters.Add("@DL_Name", OdbcType.VarChar, 30).Value=obj.DlName;
                    cmd.Parameters.Add("@DL_App", OdbcType.Int).Value=obj.DlApp;
                    cmd.Parameters.Add("@DL_Type", OdbcType.Int).Value=obj.DlType;
                    cmd.Parameters.Add("@DL_Mode", OdbcType.Int).Value=obj.DlMode;                        
                    cmd.Parameters.Add("@DL_Day", OdbcType.VarChar, 8).Value=dlday;
                    cmd.Parameters.Add("@DL_Stamp", OdbcType.DateTime).Value=datetime;
                    cmd.Parameters.Add("@DL_AddDate", OdbcType.DateTime).Value=DateTime.Now;
                    cmd.Parameters.Add("@DL_Note", OdbcType.VarChar, 200).Value=obj.DlNote;
					
					cmd.ExecuteNonQuery();
				} catch(Exception ex) {
					ret="Error for saving Daily Log Data into SOLVALIO Database.";
				} finally {
					if(cmd!=null) cmd.Dispose();
				}
				
				// Returning inside the using block still disposes the connection on the way out.
				return ret;				
			}			
		}

		/// <summary>
		/// Sets Asset_Pin for one asset. assetId is converted inside the try, so a non-numeric or
		/// overflowing id returns the pin error message instead of throwing. An id matching no
		/// asset changes nothing and still returns null.
		/// </summary>
		public string UpdateSolvalioAppsPin(string assetId, string pin) {
			String ret=null;
			
			using(OdbcConnection conn=new OdbcConnection(DataProMs.db_solvalio)) {				
				try {
					conn.Open();
				} catch(Exception ex) {
					ret=ex.Message;
					return "SOLVALIO Database Connection Error.";
				}
				
				OdbcCommand cmd=null;
				try {
					String sql="UPDATE Brims.dbo.Asset SET Asset_Pin=? WHERE Asset_ID=?";
					cmd=new OdbcCommand(sql, conn);
					cmd.Parameters.Add("@Asset_Pin", OdbcType.VarChar, 30).Value=pin;
					cmd.Parameters.Add("@Asset_ID", OdbcType.BigInt).Value=Convert.ToInt64(assetId);
					
					cmd.ExecuteNonQuery();
				} catch {
					ret="Error for saving Pin into SOLVALIO Database.";
				} finally {
					if(cmd!=null) cmd.Dispose();
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Runs the phone lookup and a Mockup count on one shared connection and returns every
		/// error collected, so an empty list means both queries ran. A failure in one query does
		/// not stop the other. On an open failure the list holds the raw exception message.
		/// bUserInfo stays null without a phone match, and cnt stays 0 when the count query fails.
		/// </summary>
		public System.Collections.Generic.List<String> CheckUserAndProExist(String cellno, String prono,
		                                                                    out BasicUserInfo bUserInfo, out int cnt) {
			System.Collections.Generic.List<String> ret=new System.Collections.Generic.List<String>();
			String errStr=null;
			bUserInfo=null;
			cnt=0;
			DataTable dt=null, prt=null;
			
			using(OdbcConnection conn=new OdbcConnection(DataProMs.db_solvalio)) {				
				try {
					conn.Open();
				} catch(Exception ex) {
					errStr=ex.Message;
					ret.Add(errStr); return ret;
				}

				//-----------------------------------------------
					
				String phone=cellno;
				String phone2=cellno;

				// Same two-form phone match as GetUserInfo: a 10-character number gains a leading
				// "1" in phone2, and an 11-character one loses its first character in phone.
				if(cellno.Length==10) phone2="1"+cellno;
				else if(cellno.Length==11) phone=cellno.Substring(1);

				String sql="SELECT A.Asset_ID, A.Dept_ID, B.Cust_ID, A.Asset_AppName, A.Asset_Phone, C.Cust_As_Cstr FROM Brims.dbo.Asset AS A " +
					"LEFT JOIN Brims.dbo.Department AS B ON A.Dept_ID=B.Dept_ID " +
						"LEFT JOIN Brims.dbo.Customer AS C ON C.Cust_ID=B.Cust_ID " +
					"WHERE A.Asset_Phone=? OR A.Asset_Phone=?";

                // Uses the open-connection overload, whose errors are raw exception messages
                // rather than fixed texts.
                errStr=GetData(sql, conn, new String[] { phone, phone2 }, out dt);
                
                if(errStr!=null) {
					ret.Add(errStr);
				} else {
					if(dt!=null && dt.Rows.Count>0) {
						DataRow dr=dt.Rows[0];
						bUserInfo=new BasicUserInfo();
						bUserInfo.Asset_ID=dr["Asset_ID"].ToString();
						bUserInfo.Dept_ID=dr["Dept_ID"].ToString();
						bUserInfo.Cust_ID=dr["Cust_ID"].ToString();
						bUserInfo.Asset_AppName=dr["Asset_AppName"].ToString().TrimEnd( );
						//----- Don't know why this might get a exception there! -----
						try {
							if(dr["Cust_As_Cstr"]!=null) {
								bUserInfo.Conn_String=dr["Cust_As_Cstr"].ToString().TrimEnd( );
							}
						} catch(Exception ex) {
							Log.WriteLog("Get Conn_String error: "+ex.Message);
						}
						bUserInfo.Asset_Phone=dr["Asset_Phone"].ToString().TrimEnd( );					
					}
                }
                
                //-----------------------------------------------
                sql="SELECT * FROM Brims.dbo.Mockup WHERE ProNo=?";
				errStr=GetData(sql, conn, new String[] { prono }, out prt);

				if(errStr!=null) {
					ret.Add(errStr);
				} else {
					if(prt!=null) {
						// cnt is the number of Mockup rows whose ProNo equals prono; a null prono
						// is bound as an empty string.
						cnt=prt.Rows.Count;
					}
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Runs with no parameters on a connection the caller opened and keeps. Here sql comes
		/// before the connection, the reverse of the connString overloads.
		/// </summary>
		public string GetData(string sql, OdbcConnection conn, out DataTable dt) {
			return GetData(sql, conn, null, out dt);
		}

		/// <summary>
		/// Follows the connString query path without opening or closing anything, and returns the
		/// exception's own message. Closing the reader in finally keeps an open reader from
		/// blocking the caller's next command on the shared connection.
		/// </summary>
		private string GetData(string sql, OdbcConnection conn, String[] args, out DataTable dt) {
			String ret=null;
			dt=null;
			
			OdbcCommand cmd=null;
			OdbcDataReader rdr=null;
			try {
				//----- Get Dataset -----
				cmd=new OdbcCommand(sql, conn);			
				AddParameters(cmd, args);
				rdr=cmd.ExecuteReader();
				dt=new DataTable();
				dt.Load(rdr);				
			} catch(Exception ex) {
				ret=ex.Message;
			} finally {
				if(rdr!=null) rdr.Close();
				if(cmd!=null) cmd.Dispose();
			}

			return ret;
		}

		/// <summary>
		/// Runs the raw sql on its own connection and reads the first column of the first returned
		/// row into id. id is 0 when the statement returns nothing, NULL or a non-numeric value, or
		/// fails, so only the return text tells failure apart.
		/// </summary>
		public string InsertData(string connString, String sql, out long id) {
			id=0;
			String ret=null;
			using(OdbcConnection conn=new OdbcConnection(connString)) {				
				try {
					conn.Open();
				} catch(Exception ex) {
					ret=ex.Message;
					return "SOLVALIO Database Connection Error.";
				}
				
				OdbcCommand cmd=null;
				try {
					cmd=new OdbcCommand(sql, conn);			
					Object objId=cmd.ExecuteScalar();
					id=GetLong(objId);					
				} catch(Exception ex) {
					ret="Error for SOLVALIO Database Set Data Operation.";
				} finally {
					if(cmd!=null) cmd.Dispose();
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Converts any value to long and turns failures into 0. For example, null gives 0, "42"
		/// gives 42, a double 3.7 rounds to 4, and DBNull or "abc" throw inside and give 0.
		/// </summary>
		private long GetLong(Object oobj) {
			long val=0;
			try {
				val=Convert.ToInt64(oobj);
			} catch {}
			
			return val;
		}
	}
}
