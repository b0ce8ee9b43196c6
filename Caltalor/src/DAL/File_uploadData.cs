/*
 * Reads, inserts, updates, deletes and checks rows of the file_upload table by building SQL text
 * from File_uploadInfo fields. Each method builds its statement in a StringBuilder and hands it to
 * SqlDbAccess with the non-DTC connection string. Reads go through ExecuteReader. Writes go
 * through ExecuteNonQuery inside a transaction, on a connection the method opens itself. No state
 * is kept between calls, so the methods can be called in any order.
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
	/// File_uploadData Data  
	/// </summary> 
	public class File_uploadData
	{
		#region SQL CONSTANTS
		/// <summary>
		/// Ends with a space so a caller's where clause can follow directly.
		/// </summary>
		private const string _SQL_SELECT = "select id,file_name,file_size,upload_date,upload_path from  file_upload ";
		private const string _SQL_INSERT = "insert into file_upload(file_name,file_size,upload_date,upload_path)  values (";
		// NOTE: May include ID
        private const string _SQL_UPDATE = "update file_upload set ";
        private const string _SQL_DELETE = "delete from file_upload ";
		#endregion

		#region CONSTRUCTOR
		public File_uploadData()
		{
		}
		#endregion

		/// <summary>
		/// whereStr is appended verbatim after the table name, so it must be empty or begin with a
		/// where clause. orderStr must not be null, and a blank one becomes ordering by id.
		/// </summary>
		public File_uploadInfo DoLoad(string whereStr, string orderStr)
		{
            File_uploadInfo info = new File_uploadInfo();
			StringBuilder sqlScript = new StringBuilder();

			sqlScript.Append(File_uploadData._SQL_SELECT);
			sqlScript.Append(whereStr);

			if (orderStr.Trim() == String.Empty) {
				orderStr = " order by id";
			}
			sqlScript.Append(orderStr);

			try {
				using (SqlDataReader rdData = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlScript.ToString(), this.GetType().Name)) {
					// Only the first row is read, so when several rows match, the order decides
					// which one is returned. With no rows, the empty File_uploadInfo created at
					// the start is returned rather than null.
					if (rdData.HasRows) {
						rdData.Read();

						info = new File_uploadInfo();
						// The direct casts need each column to hold a non-null string.
						info.Id = (string)rdData["id"];
						info.File_name = (string)rdData["file_name"];
						info.File_size = (string)rdData["file_size"];
						info.Upload_date = (string)rdData["upload_date"];
						info.Upload_path = (string)rdData["upload_path"];
					}

					rdData.Close();
				}
			} catch(Exception ex) {
				throw ex;
			}

			return info;
		}
		public void DoInsert(File_uploadInfo info)
		{
			StringBuilder sqlScript = new StringBuilder();
		
			// Write the insert script
			sqlScript.Append(File_uploadData._SQL_INSERT);
			// Each value passes through ConvertUtil.SqlLiteral and is then quoted. file_name and
			// upload_path get the N prefix for Unicode literals, while file_size and upload_date
			// are plain literals.
			sqlScript.Append("N'" + ConvertUtil.SqlLiteral(info.File_name) + "'");
			sqlScript.Append(", '" + ConvertUtil.SqlLiteral(info.File_size) + "'");
			sqlScript.Append(", '" + ConvertUtil.SqlLiteral(info.Upload_date) + "'");
			sqlScript.Append(", N'" + ConvertUtil.SqlLiteral(info.Upload_path) + "'");
			sqlScript.Append(")");

			try {
				using (SqlConnection objConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) {
					objConn.Open();
					// The statement runs in its own transaction. It commits only after
					// ExecuteNonQuery returns, and it rolls back if that call throws, with the
					// exception passed on to the caller.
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
		public void DoUpdate(File_uploadInfo info, String whereStr)
		{
			StringBuilder sqlScript = new StringBuilder();

			// Write the update script
			sqlScript.Append(File_uploadData._SQL_UPDATE);
			// The SET list also writes id from info.Id, so every row the where clause matches
			// receives that id.
			sqlScript.Append(" id = '" + ConvertUtil.SqlLiteral(info.Id) + "' ");
			sqlScript.Append(", file_name = N'" + ConvertUtil.SqlLiteral(info.File_name) + "' ");
			sqlScript.Append(", file_size = '" + ConvertUtil.SqlLiteral(info.File_size) + "' ");
			sqlScript.Append(", upload_date = '" + ConvertUtil.SqlLiteral(info.Upload_date) + "' ");
			sqlScript.Append(", upload_path = N'" + ConvertUtil.SqlLiteral(info.Upload_path) + "' ");

			// With a blank whereStr the row is matched by info.Id. Otherwise the caller's clause
			// is the only filter, so it must begin with where.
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
		public void DoDelete(File_uploadInfo info)
		{
			StringBuilder sqlScript = new StringBuilder();

			// Write the delete script
			sqlScript.Append(File_uploadData._SQL_DELETE);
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
		/// <summary>
		/// Returns true when at least one row has info.Id. The using block disposes the reader on
		/// the early return too.
		/// </summary>
		public bool DoCheckExist(File_uploadInfo info)
		{
			StringBuilder sqlScript = new StringBuilder();

			sqlScript.Append(File_uploadData._SQL_SELECT);
			sqlScript.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");

			try {
				using (SqlDataReader rdData = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlScript.ToString(), this.GetType().Name)) {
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
