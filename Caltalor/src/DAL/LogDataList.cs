/*
 * Loads one page of log rows, deletes log rows by a caller's filter, and imports log rows from a
 * CSV file, collecting LogInfo objects in an internal list exposed through ListData. DoLoad uses
 * StartFrom and MaxItems to pick a window of the ordered result. It sets Length to the total match
 * count from a separate count query. DoLoad and DoImport both append to the list without clearing
 * it.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using CaltalorNetLib;
using Caltalor.DBAccess;
using Caltalor.Model;

namespace Caltalor.DAL
{
	/// <summary> 
	/// LogDataList Data  
	/// </summary> 
	public class LogDataList
	{
		#region SQL CONSTANTS
        /// <summary>
        /// Returns only message_id, ip_address and create_date. create_date is reformatted with
        /// CONVERT style 111, which drops the time of day, so loaded LogInfo objects carry only
        /// these three values.
        /// </summary>
        private const string _SQL_SELECT = "select message_id, ip_address,  create_date = convert(varchar, convert(datetime, create_date, 111), 111) from  log ";
        private const string _SQL_DELETE = "delete from log ";
		private const string _SQL_CSV = "select id, message_id, ip_address, computer_name, description, create_date from  {0} ";
        private const string _SQL_COUNT = "select count(id) as count from log ";
		#endregion

		#region GET/SET METHOD
		/// <summary>
		/// Object List
		/// </summary>
		private ArrayList _objList;
		/// <summary>
		/// Max Items
		/// </summary>
		private int _maxItems;
		/// <summary>
		/// Start From
		/// </summary>
		private long _startFrom;
		/// <summary>
		/// Length
		/// </summary>
		private long _length;
		/// <summary>
		/// Real Length
		/// </summary>
		private int _realLength;

		/// <summary>
		/// Gets Object List
		/// </summary>
		public IList ListData {
			get {
				return _objList;
			}
		}
		/// <summary>
		/// Gets/sets object for Max Items
		/// </summary>
		public int MaxItems {
			get {
				return _maxItems;
			}
			set {
				_maxItems = value;
			}
		}
		/// <summary>
		/// Gets/sets object for Start From
		/// </summary>
		public long StartFrom {
			get {
				return _startFrom;
			}
			set {
				_startFrom = value;
			}
		}
		/// <summary>
		/// Gets/sets object for Length
		/// </summary>
		public long Length {
			get {
				return _length;
			}
			set {
				_length = value;
			}
		}
		/// <summary>
		/// Real Length
		/// </summary>
		public int RealLength {
			get {
				return _realLength;
			}
			set {
				_realLength = value;
			}
		}
		#endregion

		#region CONSTRUCTOR
		public LogDataList()
		{
			_objList = new ArrayList();
		}
		#endregion

		/// <summary>
		/// whereStr is used verbatim in both queries and must be empty or begin with a where
		/// clause. MaxItems must be set before calling, or no rows are added.
		/// </summary>
		public void DoLoad(string whereStr, string orderStr)
		{
			long i = 0, endRow = 0;

			StringBuilder sqlCount = new StringBuilder();
			StringBuilder sqlScript = new StringBuilder();
			LogInfo info = new LogInfo();

			if (orderStr.Trim() == String.Empty) {
				orderStr = " order by id";
			}

			sqlCount.Append(LogDataList._SQL_COUNT);
			sqlCount.Append(whereStr);

			sqlScript.Append(LogDataList._SQL_SELECT);
			sqlScript.Append(whereStr);
			sqlScript.Append(orderStr);

		
			try {
				using (SqlDataReader dr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlCount.ToString(), this.GetType().Name)) {
					if (dr.HasRows) {
						dr.Read();

						this._length = Convert.ToInt64(dr["count"]);
					}
				}

				using (SqlDataReader dr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlScript.ToString(), this.GetType().Name)) {
					if (dr.HasRows) {
						// Rows are counted from 1. With StartFrom 0 and MaxItems 10, endRow is 10
						// and rows 1 to 10 are kept. With StartFrom 11 and MaxItems 10, endRow is
						// 20 and rows 11 to 20 are kept. With MaxItems 0, endRow falls below the
						// first row kept, so nothing is added.
						endRow = this._startFrom + this._maxItems;
						endRow = (this._startFrom <= 0) ? endRow : endRow - 1;

						while (dr.Read()) {
							i++;
			
							if ((i >= _startFrom) && (i <= endRow)) {
								info = new LogInfo();
								info.Message_id = dr["message_id"].ToString();
								info.Ip_address = dr["ip_address"].ToString();
								info.Create_date = dr["create_date"].ToString();

								this._objList.Add(info);
							}
			
							// Once one row past endRow has been read, the loop stops and the
							// remaining rows stay unread.
							if (i > endRow) {
								break;
							}
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
		/// <summary>
		/// The transaction is committed only after the delete succeeds. An empty whereStr removes
		/// every row of log.
		/// </summary>
		public void DoDelete(string whereStr)
		{
			StringBuilder sqlScript = new StringBuilder();

			sqlScript.Append(LogDataList._SQL_DELETE);
			sqlScript.Append(whereStr);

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
		}
		public void DoImport(string filepath)
		{
			FileInfo fileInfo = new FileInfo(filepath);
			string cn = String.Empty;
			
			LogInfo info = new LogInfo();

			try {
				cn = String.Format(SqlDbAccess.CONN_STRING_CSV, fileInfo.DirectoryName);

				// The CSV file's directory fills CONN_STRING_CSV and its name stands as the table
				// in _SQL_CSV. Every column is read with ToString, so DBNull values become empty
				// strings.
				using (SqlDataReader dr = SqlDbAccess.ExecuteCSVReader(cn, CommandType.Text, String.Format(_SQL_CSV, fileInfo.Name), this.GetType().Name)) {
					if (dr.HasRows) {
						while (dr.Read()) {
							info = new LogInfo();
							info.Id = dr["id"].ToString();
							info.Message_id = dr["message_id"].ToString();
							info.Ip_address = dr["ip_address"].ToString();
							info.Computer_name = dr["computer_name"].ToString();
							info.Description = dr["description"].ToString();
							info.Create_date = dr["create_date"].ToString();
							this._objList.Add(info);
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
	}
}
