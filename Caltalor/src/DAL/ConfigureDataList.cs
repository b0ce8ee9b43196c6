/*
 * Loads, imports and deletes configure rows as lists of ConfigureInfo collected in ListData.
 * DoLoad first sets Length from a count query with the same where clause and then reads every
 * matching row, without paging. DoImport reads a CSV file through the CSV connection, using the
 * file's folder as the data source and its name as the table. Results are appended and never
 * cleared between calls.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using Caltalor.DBAccess;
using Caltalor.Model;


namespace Caltalor.DAL
{
	public class ConfigureDataList
	{
		private const string _SQL_SELECT = "select id, weblog_name, description, comment_flag, max_item, template_id from  configure ";

		private const string _SQL_DELETE = "delete from configure ";

		private const string _SQL_CSV = "select id, weblog_name, description, comment_flag, max_item, template_id from  {0} ";

		private const string _SQL_COUNT = "select count(id) as count from configure ";

		private ArrayList _objList;
		private int _maxItems;
		private long _startFrom;
		private long _length;
		private int _realLength;



		public ConfigureDataList()
		{
			_objList = new ArrayList();
		}

		public IList ListData
		{
			get	{	return _objList; }
		}

		public int MaxItems
		{
			get	{	return _maxItems; }
			set	{	_maxItems = value;}
		}

		public long StartFrom
		{
			get	{	return _startFrom; }
			set	{	_startFrom = value; }
		}

		public long Length
		{
			get	{	return _length; }
			set	{	_length = value; }
		}

		public int RealLength
		{
			get { return _realLength; }
			set { _realLength = value; }
		}


		/// <summary>
		/// whereStr and orderStr are raw SQL fragments; whereStr must be empty or start with its
		/// own "where", and an empty orderStr falls back to ordering by id.
		/// </summary>
		public void DoLoad(string whereStr, string orderStr)
		{

			StringBuilder sbSQLCount = new StringBuilder();
		    StringBuilder sbSQL = new StringBuilder();
			ConfigureInfo objInfo = new ConfigureInfo(); 

			if(orderStr.Trim() == string.Empty)
			{
				orderStr = " order by id";
			}

			sbSQLCount.Append(_SQL_COUNT);
			sbSQLCount.Append(whereStr);

			sbSQL.Append(_SQL_SELECT);
			sbSQL.Append(whereStr);
			sbSQL.Append(orderStr);
			

			try
			{
				using(SqlDataReader rdrCount = SqlDbAccess.ExecuteReader(
						  SqlDbAccess.CONN_STRING_NON_DTC, 
						  CommandType.Text, 
						  sbSQLCount.ToString(),
						  this.GetType().Name))
				{
					if(rdrCount.HasRows)
					{
						rdrCount.Read();
						// Length is the count of all matching rows; with no count row it keeps its
						// previous value.
						this._length = Convert.ToInt64(rdrCount["count"]);
					}
				}
				using(SqlDataReader rdr = SqlDbAccess.ExecuteReader(
						  SqlDbAccess.CONN_STRING_NON_DTC, 
						  CommandType.Text, 
						  sbSQL.ToString(),
						  this.GetType().Name))
				{
					if(rdr.HasRows)
					{
						while(rdr.Read())
						{
							objInfo = new ConfigureInfo();
							objInfo.Id = rdr["id"].ToString();
							// Direct casts throw on NULL in these columns, unlike the ToString
							// columns.
							objInfo.Weblog_name = (string) rdr["weblog_name"];
							objInfo.Description = (string) rdr["description"];
							objInfo.Comment_flag = (string) rdr["comment_flag"];
							objInfo.Max_item = rdr["max_item"].ToString();
							objInfo.Template_id = rdr["template_id"].ToString();
							this._objList.Add(objInfo);

						}
					}
				}
			}
			catch( Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// The fragment is appended to "delete from configure ", so an empty string deletes every
		/// row; the delete runs in a transaction that is rolled back and rethrown on error.
		/// </summary>
		public void DoDelete(string whereStr)
		{
			StringBuilder sbSQL = new StringBuilder();
        
			sbSQL.Append(_SQL_DELETE);
			sbSQL.Append(whereStr);
						
			using(SqlConnection conn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
			{
				conn.Open();

				using(SqlTransaction tran = conn.BeginTransaction())
				{
					try
					{
						SqlDbAccess.ExecuteNonQuery(tran, 
							CommandType.Text, 
							sbSQL.ToString(),							
							this.GetType().Name);

						tran.Commit();
					}
					catch( Exception e)
					{	
						tran.Rollback();
						throw e;
					}
				}
			}
		}


		public void DoImport(string filepath)
		{

			FileInfo objFileInfo = new FileInfo(filepath);
			ConfigureInfo objInfo = new ConfigureInfo();
			// Built outside the try, so a formatting error here is thrown before any reader opens.
			string connectionString = string.Format(SqlDbAccess.CONN_STRING_CSV,objFileInfo.DirectoryName);

			try
			{
				using(SqlDataReader rdrCSV = SqlDbAccess.ExecuteCSVReader(
						  connectionString, 
						  CommandType.Text, 
						  string.Format(_SQL_CSV,objFileInfo.Name),
						  this.GetType().Name))
				{
					if(rdrCSV.HasRows)
					{
						while(rdrCSV.Read())
						{
							objInfo = new ConfigureInfo();
							// Every field is read as text, and the rows stay in ListData without
							// being written to the table.
							objInfo.Id = rdrCSV["id"].ToString();
							objInfo.Weblog_name = rdrCSV["weblog_name"].ToString();
							objInfo.Description = rdrCSV["description"].ToString();
							objInfo.Comment_flag = rdrCSV["comment_flag"].ToString();
							objInfo.Max_item = rdrCSV["max_item"].ToString();
							objInfo.Template_id = rdrCSV["template_id"].ToString();
							this._objList.Add(objInfo);
						}
					}
				}
			}
			catch( Exception e)
			{
				throw e;
			}
		}
    
	}
}
