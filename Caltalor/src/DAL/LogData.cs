/*
 * Reads, inserts, updates, deletes and checks rows of the log table, building SQL text from
 * LogInfo fields and running it through SqlDbAccess with the non-DTC connection string. Inserting
 * a log row also raises reader_count on the matching message row within the same transaction, so
 * the two writes succeed or fail together. DoCheckExist looks for a log entry with the same
 * message and IP address on the same calendar day. The class keeps no state between calls.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using CaltalorNetLib;
using Caltalor.DBAccess;
using Caltalor.Model;

namespace Caltalor.DAL
{
	/// <summary> 
	/// LogData Data  
	/// </summary> 
	public class LogData
	{
		#region SQL CONSTANTS
		private const string _SQL_SELECT = "select id,message_id,ip_address,computer_name,description,create_date from  log ";
		private const string _SQL_INSERT = "insert into log(message_id,ip_address,computer_name,description,create_date)  values (";
        private const string _SQL_UPDATE = "update log set ";
        private const string _SQL_DELETE = "delete from log ";
		#endregion

		#region CONSTRUCTOR
		public LogData()
		{
		}
		#endregion

		/// <summary>
		/// Returns null when no row matches; otherwise it returns only the first row in the given
		/// order, with a blank orderStr falling back to ordering by id. whereStr is appended
		/// verbatim and must be empty or begin with a where clause.
		/// </summary>
		public LogInfo DoLoad(string whereStr, string orderStr)
		{
			LogInfo info = null;
			StringBuilder sqlScript = new StringBuilder();

			sqlScript.Append(LogData._SQL_SELECT);
			sqlScript.Append(whereStr);

			if (orderStr.Trim() == String.Empty) {
				orderStr = " order by id";
			}
			sqlScript.Append(orderStr);

			try {
				using (SqlDataReader rdData = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlScript.ToString(), this.GetType().Name)) {
					if (rdData.HasRows) {
						rdData.Read();

						info = new LogInfo();
						// The direct casts require each column to hold a non-null string.
						info.Id = (string)rdData["id"];
						info.Message_id = (string)rdData["message_id"];
						info.Ip_address = (string)rdData["ip_address"];
						info.Computer_name = (string)rdData["computer_name"];
						info.Description = (string)rdData["description"];
						info.Create_date = (string)rdData["create_date"];
					}

					rdData.Close();
				}
			} catch(Exception ex) {
				throw ex;
			}

			return info;
		}
		public void DoInsert(LogInfo info)
		{
			StringBuilder sqlScript = new StringBuilder();
			StringBuilder sqlUpdate = new StringBuilder();
		
			// Write the insert script
			sqlScript.Append(LogData._SQL_INSERT);
            // message_id and create_date go in as plain literals and the other three with the N
            // prefix for Unicode text. Each value first passes through ConvertUtil.SqlLiteral.
            sqlScript.Append("'" + ConvertUtil.SqlLiteral(info.Message_id) + "'"); 
			sqlScript.Append(", N'" + ConvertUtil.SqlLiteral(info.Ip_address) + "'");
			sqlScript.Append(", N'" + ConvertUtil.SqlLiteral(info.Computer_name) + "'");
			sqlScript.Append(", N'" + ConvertUtil.SqlLiteral(info.Description) + "'");
			sqlScript.Append(", '" + ConvertUtil.SqlLiteral(info.Create_date) + "'");
			sqlScript.Append(")");

			// Increases the counter by one in place on the message whose id equals
			// info.Message_id.
			sqlUpdate.Append("update message set reader_count=reader_count+1");
			sqlUpdate.Append(" from message");
			sqlUpdate.Append(" where id='" + ConvertUtil.SqlLiteral(info.Message_id) + "'");

			try {
				using (SqlConnection objConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) {
					objConn.Open();
					using (SqlTransaction objTrans = objConn.BeginTransaction()) {
						try {
							// The insert runs before the counter update, on the same transaction.
							// If either call throws, both are rolled back and the exception is
							// passed on.
							SqlDbAccess.ExecuteNonQuery(objTrans, CommandType.Text, sqlScript.ToString(), this.GetType().Name);

							SqlDbAccess.ExecuteNonQuery(objTrans, CommandType.Text, sqlUpdate.ToString(), this.GetType().Name);

							objTrans.Commit();
						} catch (Exception ex) {
							objTrans.Rollback();
							throw ex;
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
		public void DoUpdate(LogInfo info, String whereStr)
		{
			StringBuilder sqlScript = new StringBuilder();

			// Write the update script
			sqlScript.Append(LogData._SQL_UPDATE);
			// id is never written here. With a blank whereStr the row is found by info.Id;
			// otherwise the caller's clause is the only filter.
			sqlScript.Append(" message_id = '" + ConvertUtil.SqlLiteral(info.Message_id) + "'");
			sqlScript.Append(", ip_address = N'" + ConvertUtil.SqlLiteral(info.Ip_address) + "' ");
			sqlScript.Append(", computer_name = N'" + ConvertUtil.SqlLiteral(info.Computer_name) + "' ");
			sqlScript.Append(", description = N'" + ConvertUtil.SqlLiteral(info.Description) + "' ");
			sqlScript.Append(", create_date = '" + ConvertUtil.SqlLiteral(info.Create_date) + "' ");

			if (whereStr.Trim() == String.Empty) {
				sqlScript.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
			} else {
				sqlScript.Append(whereStr);
			}

			try {
				using (SqlConnection objConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) {
					objConn.Open();
					using (SqlTransaction objTrans = objConn.BeginTransaction()) {
						try {
							SqlDbAccess.ExecuteNonQuery(objTrans, CommandType.Text, sqlScript.ToString(), this.GetType().Name);

							objTrans.Commit();
						} catch (Exception ex) {
							objTrans.Rollback();
							throw ex;
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
		public void DoDelete(LogInfo info)
		{
			StringBuilder sqlScript = new StringBuilder();

			// Write the delete script
			sqlScript.Append(LogData._SQL_DELETE);
			// Only info.Id selects the row to remove; the other fields of info are not used.
			sqlScript.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");

			try {
				using (SqlConnection objConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) {
					objConn.Open();
					using (SqlTransaction objTrans = objConn.BeginTransaction()) {
						try {
							SqlDbAccess.ExecuteNonQuery(objTrans, CommandType.Text, sqlScript.ToString(), this.GetType().Name);

							objTrans.Commit();
						} catch (Exception ex) {
							objTrans.Rollback();
							throw ex;
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
		public bool DoCheckExist(LogInfo info)
		{
			StringBuilder sqlScript = new StringBuilder();

			// DateTime.Parse throws when Create_date cannot be parsed, before any query is built.
			// Only the year, month and day of the result are used.
			DateTime createDate = DateTime.Parse(info.Create_date);

			sqlScript.Append(LogData._SQL_SELECT);

			sqlScript.Append(" where message_id='" + ConvertUtil.SqlLiteral(info.Message_id) + "'");
			sqlScript.Append(" and ip_address='" + ConvertUtil.SqlLiteral(info.Ip_address) + "'");
			// Comparing YEAR, MONTH and DAY separately matches any time on that calendar day. Two
			// entries for the same message and IP a few hours apart therefore count as existing.
			sqlScript.Append(" and YEAR(create_date)=" + createDate.Year);
			sqlScript.Append(" and MONTH(create_date)=" + createDate.Month);
			sqlScript.Append(" and DAY(create_date)=" + createDate.Day);

			try {
				using (SqlDataReader rdData = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlScript.ToString(), this.GetType().Name)) {
					// Returns false when no row matches and true otherwise; no row is actually
					// read.
					if (!rdData.HasRows) {
						return (false);
					}
				}
			} catch(Exception ex) {
				throw ex;
			}

			return (true);
		}
	}
}
