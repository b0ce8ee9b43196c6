/*
 * Loads, deletes and imports sets of file_upload rows, collecting them as File_uploadInfo objects
 * in one internal list exposed through ListData. DoLoad first runs a count query to set Length and
 * then reads every matching row. DoImport reads rows from a CSV file through its own connection
 * string. Both append to the same list without clearing it, so repeated calls on one instance
 * accumulate entries.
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
	/// File_uploadDataList Data  
	/// </summary> 
	public class File_uploadDataList
	{
		#region SQL CONSTANTS
        private const string _SQL_SELECT = "select id, file_name, file_size, upload_date, upload_path from  file_upload ";
        private const string _SQL_DELETE = "delete from file_upload ";
		/// <summary>
		/// {0} is replaced by the CSV file's name, which serves as the table name in the query.
		/// </summary>
		private const string _SQL_CSV = "select id, file_name, file_size, upload_date, upload_path from  {0} ";
        private const string _SQL_COUNT = "select count(id) as count from file_upload ";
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
			// Returns the internal list itself, so callers see, and can change, what DoLoad and
			// DoImport added.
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
		public File_uploadDataList()
		{
			_objList = new ArrayList();
		}
		#endregion

		/// <summary>
		/// whereStr is appended verbatim to both the count and the select query, so it must be
		/// empty or begin with a where clause, and orderStr must not be null. No paging is applied
		/// here: every matching row is added, whatever MaxItems and StartFrom hold.
		/// </summary>
		public void DoLoad(string whereStr, string orderStr)
		{
			StringBuilder sqlCount = new StringBuilder();
            StringBuilder sqlScript = new StringBuilder();
            File_uploadInfo info = new File_uploadInfo();

			if (orderStr.Trim() == String.Empty) {
				orderStr = " order by id";
			}

			sqlCount.Append(File_uploadDataList._SQL_COUNT);
			sqlCount.Append(whereStr);

            sqlScript.Append(File_uploadDataList._SQL_SELECT);
			sqlScript.Append(whereStr);
            sqlScript.Append(orderStr);

			try {
				// The count runs as a separate query before the select, so Length holds the total
				// number of matches, not the number of rows added to the list.
				using (SqlDataReader dr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlCount.ToString(), this.GetType().Name)) {
					if (dr.HasRows) {
						dr.Read();

						this._length = Convert.ToInt64(dr["count"]);
					}
				}

				using (SqlDataReader dr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlScript.ToString(), this.GetType().Name)) {
					if (dr.HasRows) {
						while (dr.Read()) {
							info = new File_uploadInfo();
                            // id is converted with ToString, so a non-string id column still
                            // loads. The other columns need non-null string values for their
                            // casts.
                            info.Id = dr["id"].ToString();
                            info.File_name = (string)dr["file_name"];
                            info.File_size = (string)dr["file_size"];
                            info.Upload_date = (string)dr["upload_date"];
                            info.Upload_path = (string)dr["upload_path"];

							this._objList.Add(info);
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
		/// <summary>
		/// A failure rolls the transaction back and the exception reaches the caller. An empty
		/// whereStr leaves the delete unfiltered, which removes every row of file_upload.
		/// </summary>
		public void DoDelete(string whereStr)
		{
			StringBuilder sqlScript = new StringBuilder();

            sqlScript.Append(File_uploadDataList._SQL_DELETE);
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
			
            File_uploadInfo info = new File_uploadInfo();
			// CONN_STRING_CSV is formatted with the file's directory, and the file name becomes
			// the table in _SQL_CSV, so the CSV file itself is what gets queried.
			string cn = String.Format(SqlDbAccess.CONN_STRING_CSV, fileInfo.DirectoryName);

			try {
				using (SqlDataReader dr = SqlDbAccess.ExecuteCSVReader(cn, CommandType.Text, String.Format(_SQL_CSV, fileInfo.Name), this.GetType().Name)) {
					if (dr.HasRows) {
						while (dr.Read()) {
                            info = new File_uploadInfo();
                            // ToString is used on every column, so a DBNull value becomes an empty
                            // string instead of failing a cast.
                            info.Id = dr["id"].ToString();
                            info.File_name = dr["file_name"].ToString();
                            info.File_size = dr["file_size"].ToString();
                            info.Upload_date = dr["upload_date"].ToString();
                            info.Upload_path = dr["upload_path"].ToString();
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
