/*
 * Loads and counts template rows, deletes rows by a caller's where clause, and imports rows from a
 * file read through a separate connection string. DoLoad and DoImport both append TemplateInfo
 * objects to one ArrayList exposed through ListData. Neither method clears that list, so calling
 * them in sequence or repeatedly accumulates rows. DoLoad also stores the matching row count in
 * Length.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Text ;
using System.IO ;

using Caltalor.Model;
using Caltalor.DBAccess;

namespace Caltalor.DAL
{
	/// <summary>
	/// TemplateDataList의 요약 설명입니다.
	/// </summary>
	public class TemplateDataList
	{
		private const string _SQL_SELECT = "select id, name, html_file, css_file from  template ";
		private const string _SQL_DELETE = "delete from template ";
		/// <summary>
		/// The {0} placeholder is filled with the import file's name, so the file itself is queried
		/// as a table.
		/// </summary>
		private const string _SQL_CSV = "select id, html_file, css_file from  {0} ";
		private const string _SQL_COUNT = "select count(id) as count from template ";

		/// <summary>
		/// Shared by DoLoad and DoImport and returned directly through ListData, so callers see
		/// later additions.
		/// </summary>
		private ArrayList _objList;
		/// <summary>
		/// MaxItems, StartFrom and RealLength are only stored and returned by this class; nothing
		/// here reads them when loading.
		/// </summary>
		private int _maxItems;
		private long _startFrom;
		/// <summary>
		/// Set by DoLoad from the count query; it keeps its previous value if that query returns no
		/// row.
		/// </summary>
		private long _length;
		private int _realLength;

		public TemplateDataList()
		{
			_objList = new ArrayList();
		}

		#region Public Properties
		public IList ListData
		{
			get
			{
				return _objList;
			}
		}
        
		public int MaxItems
		{
			get
			{
				return _maxItems;
			}
			set
			{
				_maxItems = value;
			}
		}
        
		public long StartFrom
		{
			get
			{
				return _startFrom;
			}
			set
			{
				_startFrom = value;
			}
		}
        
		public long Length
		{
			get
			{
				return _length;
			}
			set
			{
				_length = value;
			}
		}
        
		public int RealLength
		{
			get
			{
				return _realLength;
			}
			set
			{
				_realLength = value;
			}
		}
		#endregion

		//LOAD
		public void DoLoad(string whereStr, string orderStr)
		{

			StringBuilder strSQL = new StringBuilder() ;
			StringBuilder strSQLList = new StringBuilder() ;

			TemplateInfo info = new TemplateInfo();
			
			//카운트를 알아낸다.
			if(orderStr.Trim() == string.Empty)
				orderStr = " order by id";

			// The count and list queries share whereStr, so both filter the same rows; for
			// example, a clause matching 12 rows gives Length 12 and adds 12 items.
			strSQL.Append(_SQL_COUNT);
			strSQL.Append(whereStr);
            
			strSQLList.Append(_SQL_SELECT);
			strSQLList.Append(whereStr);
			strSQLList.Append(orderStr);

			try
			{
				//카운터를 가져오는 부분
				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( SqlDbAccess.CONN_STRING_NON_DTC,
					CommandType.Text, strSQL.ToString() , GetType().Name) )
				{
					if(rdr.HasRows)
					{
						rdr.Read();
						_length = Convert.ToInt64(rdr["count"]);
					}
				}
                
				//데이터를 가져오는 부분
				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( SqlDbAccess.CONN_STRING_NON_DTC,
					CommandType.Text, strSQLList.ToString() , GetType().Name ) )
				{
					
					if(rdr.HasRows)
					{
						while(rdr.Read())
						{
							// A new object is needed for each row; reusing one instance would make
							// every list entry refer to the last row read.
							info = new TemplateInfo();
							info.Id = rdr["id"].ToString();
							info.Name = (string)rdr["name"];
							info.Html_file = (string)rdr["html_file"];
							info.Css_file = (string)rdr["css_file"];
                          
							// Rows are appended without clearing, so a second DoLoad adds them
							// again after the first batch.
							_objList.Add(info);
						}
					}
				}
			}
			catch( Exception e)
			{
				throw e;
			}
		}

		//DELETE
		public void DoDelete(string whereStr)
		{
			StringBuilder strSQL = new StringBuilder() ;
			strSQL.Append(_SQL_DELETE);
			// whereStr is appended as is; an empty string leaves no where clause, so the statement
			// affects every row in template.
			strSQL.Append(whereStr);

			using(SqlConnection conn = new SqlConnection( SqlDbAccess.CONN_STRING_NON_DTC ))
			{
				conn.Open();
				// If the statement fails, the transaction is rolled back and the exception is
				// rethrown.
				using(SqlTransaction trans = conn.BeginTransaction())
				{
					try
					{
						SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, strSQL.ToString() , this.GetType().Name );
						trans.Commit();
					}
					catch ( Exception e)
					{
						trans.Rollback();
						throw e;
					}
				}
			}
		}

		/// <summary> 
		/// 임포트 기능 
		/// </summary> 
		public void DoImport(string filepath) 
		{ 

			FileInfo fi = new FileInfo(filepath);

            TemplateInfo info = new TemplateInfo();
			
			// The connection string is formatted with the file's directory and the query names the
			// file, so the directory acts as the data source and the file as the table.
			string Connstring = string.Format( SqlDbAccess.CONN_STRING_CSV, fi.DirectoryName );

			try 
			{ 
				using (SqlDataReader rdr = SqlDbAccess.ExecuteCSVReader(Connstring,CommandType.Text, string.Format( _SQL_CSV , fi.Name ), this.GetType().Name ) ) 
				{ 
					if ( rdr.HasRows )
					{
						while (rdr.Read()) 
						{ 
							info = new TemplateInfo();
							// ToString turns a DBNull field into an empty string, so missing
							// values in the file become empty strings instead of throwing; Name
							// stays unset.
							info.Id = rdr["id"].ToString();
							info.Html_file = rdr["html_file"].ToString();
							info.Css_file = rdr["css_file"].ToString();
							_objList.Add(info);
						}
					}
				} 
			} 
			catch ( Exception e) 
			{ 
				throw e; 
			} 
		} 

	}
}
