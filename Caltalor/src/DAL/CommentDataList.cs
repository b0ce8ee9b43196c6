/*
 * Reads, pages, imports and deletes rows of the comment table and keeps related message comment
 * counts in step, collecting results as model objects in one shared list. Load methods first run a
 * count query to set Length and then read matching rows into ListData. MaxItems and StartFrom must
 * be set before DoLoad, and MaxItems before DoLoadComment. Callers pass the where and order
 * clauses as raw SQL fragments. The list is never cleared, so each load or import appends to what
 * earlier calls left there.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using Caltalor.DBAccess;
using Caltalor.Model;


using CaltalorNetLib;



namespace Caltalor.DAL
{
	/// <summary>
	/// Holds one batch of comment results plus paging settings; one instance per query is the
	/// simplest use, since rows accumulate across calls.
	/// </summary>
	public class CommentDataList
	{
        /// <summary>
        /// Its columns match the fields SetObjectValues reads, so a column dropped here makes that
        /// method stop part-way.
        /// </summary>
        private const string _SQL_SELECT = "select comment.id, comment.message_id, comment.actor,comment.email, comment.url, comment.content, comment.ip, comment.browser_flatform, comment.status,comment.create_date as create_date from  comment ";

		private const string _SQL_DELETE = "delete from comment";

		private const string _SQL_CSV = "select id, message_id, actor, email, url, content, ip,browser_flatform, status, create_date, update_date from  {0} ";

		private const string _SQL_COUNT = "select count(id) as count from comment ";

		/// <summary>
		/// Can hold CommentInfo and, after DoLoadFullTextSearch, FullTextSearchInfo objects, so
		/// readers of ListData may need to check the type.
		/// </summary>
		private ArrayList _objList;
		/// <summary>
		/// In DoLoad a value of zero or less means no paging, so every row is returned;
		/// DoLoadComment uses it as the TOP count.
		/// </summary>
		private int _maxItems;
		/// <summary>
		/// Zero-based index of the first row DoLoad keeps, counted in the ordered result.
		/// </summary>
		private long _startFrom;
		/// <summary>
		/// Total number of matching rows from the count query, not the number of rows kept on the
		/// page.
		/// </summary>
		private long _length;
	    private int _realLength;

		public CommentDataList()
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
		/// Load comment
		/// </summary>
		public void DoLoad(string whereStr, string orderStr)
		{
			long icount = 0L; 
			long lLastItem = 0L;  

			StringBuilder sbSQLCount = new StringBuilder();
			StringBuilder sbSQLLoad = new StringBuilder();
			CommentInfo objInfo = new CommentInfo(); 

			if(orderStr.Trim() == string.Empty)
			{
				orderStr = " order by comment.id";
			}
        
			// Uses the same where clause as the row query, so Length reports all matches even when
			// only one page is loaded.
			sbSQLCount.Append("select count(*) as count  from  comment ");
			sbSQLCount.Append(whereStr);

            sbSQLLoad.Append(_SQL_SELECT);
            sbSQLLoad.Append(whereStr);
			sbSQLLoad.Append(orderStr);

			try
			{
				using(SqlDataReader rdrCount = SqlDbAccess.ExecuteReader(
						SqlDbAccess.CONN_STRING_NON_DTC, 
						CommandType.Text, 
						sbSQLCount.ToString(),
						this.GetType().Name))
				{
					// With no count row, Length keeps whatever value it held before.
					if(rdrCount.HasRows)
					{
						rdrCount.Read();
						this._length = Convert.ToInt64(rdrCount["count"]);
					}
				}
				using(SqlDataReader rdr = SqlDbAccess.ExecuteReader(
						SqlDbAccess.CONN_STRING_NON_DTC, 
						CommandType.Text, 
						sbSQLLoad.ToString(),
						this.GetType().Name))
				{
					if(rdr.HasRows)
					{
						// With StartFrom = 10 and MaxItems = 5, the last index is 15: rows 10 to
						// 14 are kept, and reading stops when the row at index 15 arrives.
						lLastItem = this._startFrom + this._maxItems;

						if( this._maxItems > 0)
						{
							while(rdr.Read())
							{
								// Every row before StartFrom is still read from the server and
								// skipped here, because paging is done on the client.
								if(icount >= this._startFrom && icount < lLastItem)
								{	
									objInfo = SetObjectValues(rdr);
									this._objList.Add(objInfo);
								}
								if(icount >= lLastItem)
									break;
								icount++;
							}
						}
						else
						{
							// MaxItems of zero or less loads all matching rows.
							while(rdr.Read())
							{
								objInfo = SetObjectValues(rdr);
								this._objList.Add(objInfo);
							}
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
		/// Delete rows on table comment
		/// </summary>
		public void DoDelete(string whereStr)
		{
			
			StringBuilder sbSQL = new StringBuilder();
			sbSQL.Append(_SQL_DELETE);
			sbSQL.Append(whereStr);
						
			using(SqlConnection conn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
			{
				conn.Open();
				// A single statement runs in its own transaction, rolled back and rethrown on
				// failure.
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


		public void DoUpdateMessage(string commentId)
		{
			StringBuilder sbSQL = new StringBuilder();
			// Lowers the owning message's comment_count by one only while the comment's status is
			// '1'; once the status has changed the subquery matches nothing, so this must run
			// before the status update. commentId is inserted unquoted.
			string sbUpdateMsg = "update message set comment_count = comment_count -1 WHERE(message.id IN(SELECT message.id FROM comment, message "+
				" WHERE "+
				"  message.id =comment.message_id "+ 
				" AND comment.status = '1' "+
				" AND comment.id =";
			sbSQL.Append(sbUpdateMsg);
			sbSQL.Append(commentId);
			sbSQL.Append("))");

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
			string connectionString = string.Empty;
			CommentInfo info = new CommentInfo();
			try
			{
				// The CSV connection string is filled with the folder of the file, and the file
				// name then serves as the table name in _SQL_CSV.
				connectionString = string.Format(SqlDbAccess.CONN_STRING_CSV,objFileInfo.DirectoryName);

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
							// Every column, dates included, is kept as text; imported rows go only
							// into ListData and are not written to the database.
							info = new CommentInfo();
							info.Id = rdrCSV["id"].ToString();
							info.Message_id = rdrCSV["message_id"].ToString();
							info.Actor = rdrCSV["actor"].ToString();
							info.Email = rdrCSV["email"].ToString();
							info.Url = rdrCSV["url"].ToString();
							info.Content = rdrCSV["content"].ToString();
							info.Ip = rdrCSV["ip"].ToString();
							info.Browser_flatform = rdrCSV["browser_flatform"].ToString();
							info.Status = rdrCSV["status"].ToString();
							info.Create_date = rdrCSV["create_date"].ToString();
							info.Update_date = rdrCSV["update_date"].ToString();
							this._objList.Add(info);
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
		/// Load comment
		/// </summary>
		public void DoLoadList(string whereStr, string orderStr)
		{

			StringBuilder sbSQLCount = new StringBuilder();
			StringBuilder sbSQL = new StringBuilder();
			CommentInfo objInfo = new CommentInfo(); 

			// Unlike DoLoad, this loads every matching row without paging and keeps actor and
			// content without tag stripping.
			if(orderStr.Trim() == string.Empty)
			{
				orderStr = " order by id";
			}

			sbSQLCount.Append(" select count(id) as count");
			sbSQLCount.Append(" from comment ");
			sbSQLCount.Append(whereStr);

			sbSQL.Append(" select id, message_id, actor, email, url, content, ip,browser_flatform, status, create_date");
			sbSQL.Append(" from comment ");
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
							objInfo = new CommentInfo();
							objInfo.Id = rdr["id"].ToString();
							objInfo.Message_id = rdr["message_id"].ToString();
							objInfo.Actor = rdr["actor"].ToString();
							objInfo.Email = rdr["email"].ToString();
							objInfo.Url = rdr["url"].ToString();
							objInfo.Content = rdr["content"].ToString();
							objInfo.Ip = rdr["ip"].ToString();
							objInfo.Browser_flatform = rdr["browser_flatform"].ToString();
							objInfo.Status = rdr["status"].ToString();
							objInfo.Create_date = rdr["create_date"].ToString();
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


		public void DoLoadComment()
		{
			StringBuilder sbSQL = new StringBuilder();
			CommentInfo objInfo = new CommentInfo();

			// Takes the newest published comments (status 1) with their message titles; MaxItems
			// of 0 gives "top 0" and no rows.
			sbSQL.Append(" select  top " + this._maxItems + " m.id as message_id,m.title as message_title,c.actor as comment_name, c.create_date as tmp");
			sbSQL.Append(" from message m,comment c");
			sbSQL.Append(" where m.id=c.message_id and c.status=1 order by tmp desc ");

			try
			{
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
							objInfo = new CommentInfo();
							objInfo.Message_id = rdr["message_id"].ToString();
							objInfo.Message_title = rdr["message_title"].ToString();
							objInfo.Actor = rdr["comment_name"].ToString();
							objInfo.Create_date = rdr["tmp"].ToString();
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

		public void DoLoadFullTextSearch(string whereStr,string type,string public_comment)
		{
			StringBuilder sbSQL = new StringBuilder();
			FullTextSearchInfo objInfo = new FullTextSearchInfo();

			sbSQL.Append(" select msg.id,msg.title,comment.create_date,comment.actor ");
			sbSQL.Append(" from message msg,comment ");
			// public_comment is inserted unquoted as the status value.
			sbSQL.Append(" where msg.id=comment.message_id and comment.status=" + public_comment);
			sbSQL.Append(" and ");
			// whereStr follows an " and ", so it must be a non-empty condition without its own
			// "where".
			sbSQL.Append(whereStr);

			try
			{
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
							objInfo = new FullTextSearchInfo();
							objInfo.Message_id = rdr["id"].ToString();
							objInfo.Message_title = rdr["title"].ToString();
							objInfo.Create_date = rdr["create_date"].ToString();
							// Comment results carry no weblog name, so the field is set empty
							// rather than left at its default.
							objInfo.Weblog_name = string.Empty;
							objInfo.Actor_comment = rdr["actor"].ToString();
							objInfo.Type = type;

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
		/// 判定文字列が全角かどうか
		/// </summary>
		/// <param name="str">判定する文字列</param>
		/// <returns>bool値</returns>
		public static bool Zenkaku(string str) 
		{
			// Counts Shift_JIS bytes; a three-character string passes only at 6 bytes, and an
			// empty string returns true.
			int len = sjisEnc.GetByteCount(str);
			return (len == str.Length * 2);
		} // end method

		/// <summary>
		/// 判定文字列が半角かどうか
		/// </summary>
		/// <param name="str">判定文字列</param>
		/// <returns>bool値</returns>
		public static bool Hankaku(string str) 
		{
			// Passes when the byte count equals the character count, e.g. 4 characters in 4 bytes;
			// an empty string also returns true.
			int len = sjisEnc.GetByteCount(str); 
			return (len == str.Length);
		} // end method


		/// <summary>
		/// Maps one row of _SQL_SELECT; any failure is swallowed, so fields after the failing
		/// column stay unset and the partly filled object is still returned.
		/// </summary>
		private CommentInfo SetObjectValues(SqlDataReader rdr)
		{
			CommentInfo info = new CommentInfo();
			try
			{
                info.Id = rdr["id"].ToString();
                info.Message_id = rdr["message_id"].ToString();
                // Non-breaking space entities are removed before ConvertUtil.RemoveTagHTML2 runs
                // on actor, and again on content.
                info.Actor = ConvertUtil.RemoveTagHTML2(rdr["actor"].ToString().Replace("&nbsp;", ""));
                info.Email = rdr["email"].ToString();
                info.Url = rdr["url"].ToString();
                info.Content = ConvertUtil.RemoveTagHTML2(rdr["content"].ToString().Replace("&nbsp;", ""));
                info.Ip = rdr["ip"].ToString();
                info.Browser_flatform = rdr["browser_flatform"].ToString();
                info.Status = rdr["status"].ToString();
                info.Create_date = rdr["create_date"].ToString();
			}
			catch{}
			return info; 
		}

		// コード体系及び文字列の長短の判別に使用する Encoding
		private static Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");

        public void DoUpdateMessagePublic(string commentId)
        {
            StringBuilder sbSQL = new StringBuilder();
            // Mirror of DoUpdateMessage: raises comment_count by one only while the comment's
            // status is still '0', so it must run before the comment is changed to published.
            string sbUpdateMsg = "update message set comment_count = comment_count +1 WHERE(message.id IN(SELECT message.id FROM comment, message " +
                " WHERE " +
                "  message.id =comment.message_id " +
                " AND comment.status = '0' " +
                " AND comment.id =";
            sbSQL.Append(sbUpdateMsg);
            sbSQL.Append(commentId);
            sbSQL.Append("))");

            using (SqlConnection conn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        SqlDbAccess.ExecuteNonQuery(tran,
                            CommandType.Text,
                            sbSQL.ToString(),
                            this.GetType().Name);

                        tran.Commit();
                    }
                    catch (Exception e)
                    {
                        tran.Rollback();
                        throw e;
                    }
                }
            }
        }
    
	}
}
