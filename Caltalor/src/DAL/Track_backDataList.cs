/*
 * Loads trackback rows from SQL Server into an in-memory list and deletes trackbacks while keeping
 * each parent message's trackback counter in step. Each load method builds SQL text by appending
 * caller-supplied where and order fragments, runs it through SqlDbAccess.ExecuteReader, and adds
 * one object per row to the shared _objList, which ListData exposes. Nothing in the class clears
 * that list, so repeated loads on one instance add to the same list. DoLoad, DoLoadDelete and
 * DoLoadList first run a count query and store the total in _length, then read the rows. DoLoad
 * pages on the client side, so MaxItems and StartFrom must be set before it is called.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Caltalor.Model;
using Caltalor.DBAccess;
using CaltalorNetLib;

namespace Caltalor.DAL
{
	/// <summary>
	/// Track_backDataList の概要の説明です。
	/// </summary>
	public class Track_backDataList
	{
		/// <summary>
		/// Base select with no WHERE clause; DoLoadDelete and DoDelete append the caller's fragment
		/// straight after the trailing space, so that fragment must itself start with "where".
		/// </summary>
		private const string _SQL_SELECT
		= "select id, message_id, title, excerpt, url, blog_name, sent_ip, create_date from "
			+ " track_back "
			;

		private const string _SQL_DELETE
			= "delete from track_back "
			;

		/// <summary>
		/// Template for DoImport: {0} receives the CSV file name, which serves as the table name
		/// for a connection opened on the file's directory.
		/// </summary>
		private const string _SQL_CSV
			= "select id, message_id, title, excerpt, url, blog_name, sent_ip, create_date from "
			+ " {0} "
			;

		/// <summary>
		/// Count over track_back alone, used by DoLoadDelete so that _length covers the same rows
		/// as _SQL_SELECT with the same where fragment.
		/// </summary>
		private const string _SQL_COUNT
			= "select count(id) as count from track_back "
			;
		

		/// <summary>
		/// Result list shared by every load method; it holds Track_backInfo objects, except that
		/// DoLoadFullTextSearch adds FullTextSearchInfo objects.
		/// </summary>
		private ArrayList _objList;
		/// <summary>
		/// Page size for DoLoad and the TOP value for DoLoadTrackBack; zero or less makes DoLoad
		/// return every row.
		/// </summary>
		private int _maxItems;
		/// <summary>
		/// 1-based row number where DoLoad's page begins; 0 and 1 give the same page.
		/// </summary>
		private long _startFrom;
		/// <summary>
		/// Total row count from the count query, not the number of rows added to the list; it keeps
		/// its previous value if the count query returns no row.
		/// </summary>
		private long _length;
		private int _realLength;

		public Track_backDataList()
		{
			_objList = new ArrayList();
		}

		/// <summary>
		/// データリストを取得する
		/// </summary>
		public IList ListData
		{
			get
			{
				// Returns the internal list itself, so later loads change what a caller already
				// holds.
				return _objList;
			}
		}

		/// <summary>
		/// リストの区間の最大長
		/// </summary>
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

		/// <summary>
		/// 開始インデックス
		/// </summary>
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

		/// <summary>
		/// リストの要素数
		/// </summary>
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

		/// <summary>
		/// 返されたリストの実際の要素数
		/// </summary>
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

		/// <summary>
		/// ロード
		/// </summary>
		public void DoLoad(
			string whereStr
			,string orderStr
			)
		{
			// Number of rows read so far; it is incremented before the range test, so the first
			// row is 1.
			long index = 0;
			long stopIndex = 0;

			//==>SQL文生成
			StringBuilder sbCount = new StringBuilder();
			StringBuilder sb = new StringBuilder();
			Track_backInfo obj = new Track_backInfo();

			//ORDER句が空の場合
			if(orderStr.Trim() == string.Empty)
			{
				// Used when orderStr is blank or whitespace; a null orderStr throws on Trim.
				orderStr = " order by track_back.id";
			}

			//件数計算用SQL
			sbCount.Append("select count(track_back.id) as count ");
			// The count and the select use the same joins and whereStr, so _length matches what
			// the select can return; whereStr follows a join directly and therefore must begin
			// with "where".
			sbCount.Append(" from track_back inner join message on track_back.message_id = message.id");
			sbCount.Append(" inner join [user] on message.user_id = [user].id ");
			sbCount.Append(whereStr);

			//検索用SQL
			sb.Append("select track_back.id, track_back.message_id, track_back.title, track_back.excerpt,");
			sb.Append(" track_back.create_date, track_back.sent_ip, track_back.url, track_back.blog_name, track_back.update_date");
			sb.Append(" from track_back inner join message on track_back.message_id = message.id");
			sb.Append(" inner join [user] on message.user_id = [user].id ");
			sb.Append(whereStr);
			sb.Append(orderStr);

			//<==SQL文生成
			
			try
			{
				//件数計算
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sbCount.ToString()
						   ,this.GetType().Name 
						   ))
				{
					if(dr.HasRows)
					{
						dr.Read();
						_length = Convert.ToInt64(dr["count"]);
					}
				}

				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sb.ToString()
						   ,this.GetType().Name 
						   ))
				{
					if(dr.HasRows)
					{
						//リストの要素数の取得指定ありの場合
						if(_maxItems > 0)
						{
							// Last row number in the page. Example: StartFrom 11 and MaxItems 10
							// give 21 - 1 = 20, so rows 11 to 20 are kept; StartFrom 0 gives
							// stopIndex 10 and rows 1 to 10.
							stopIndex = _startFrom + _maxItems;

							if(_startFrom > 0)
							{
								stopIndex = stopIndex - 1;
							}
							
							while(dr.Read())
							{
								index = index + 1;
								// Rows before the page are read and discarded, because paging
								// happens here rather than in the SQL.
								if(index >= _startFrom && index <= stopIndex)
								{
									obj = new Track_backInfo();
									obj.Id = dr["id"].ToString().Trim();
									obj.Message_id = dr["message_id"].ToString().Trim();
									// Title and excerpt have "&nbsp;" removed and then go through
									// RemoveTagHTML2 without trimming; the other text columns are
									// only trimmed.
									obj.Title = ConvertUtil.RemoveTagHTML2(dr["Title"].ToString().Replace("&nbsp;",""));
									obj.Excerpt = ConvertUtil.RemoveTagHTML2(dr["Excerpt"].ToString().Replace("&nbsp;",""));															
									obj.Url = dr["url"].ToString().Trim();
									obj.Blog_name = dr["blog_name"].ToString().Trim();
									obj.Sent_ip = dr["sent_ip"].ToString().Trim();
									obj.Create_date = dr["create_date"].ToString();
									_objList.Add(obj);
								}
								// The first row past the page is read but not added, and reading
								// stops there.
								if(index > stopIndex)
								{
									break;
								}
							}
						}
						//リストの要素数の取得指定無しの場合
						else
						{
							// With no page size, every returned row is added.
							while(dr.Read())
							{
								obj = new Track_backInfo();
								obj.Id = dr["id"].ToString().Trim();
								obj.Message_id = dr["message_id"].ToString().Trim();
								obj.Title = ConvertUtil.RemoveTagHTML2(dr["title"].ToString().Replace("&nbsp;",""));
								obj.Excerpt = ConvertUtil.RemoveTagHTML2(dr["excerpt"].ToString().Replace("&nbsp;",""));															
								obj.Url = dr["url"].ToString().Trim();
								obj.Blog_name = dr["blog_name"].ToString().Trim();
								obj.Sent_ip = dr["sent_ip"].ToString().Trim();
								obj.Create_date = dr["create_date"].ToString();
								_objList.Add(obj);
							}
						}
					}
					// Closing here is in addition to the Dispose performed by the using block.
					dr.Close();
				}
			}
			catch(Exception e)
			{
				// Rethrowing with "throw e" resets the exception's stack trace to this line.
				throw e;
			}
		}
		/// <summary>
		/// ロード
		/// </summary>
		public void DoLoadDelete(
			string whereStr
			)
		{
			//==>SQL文生成
			StringBuilder sbCount = new StringBuilder();
			StringBuilder sb = new StringBuilder();
			Track_backInfo obj = new Track_backInfo();

			//件数計算用SQL
			sbCount.Append(_SQL_COUNT);
			// whereStr goes straight after "track_back ", so it must begin with "where".
			sbCount.Append(whereStr);

			//検索用SQL
			sb.Append(_SQL_SELECT);
			sb.Append(whereStr);
			//<==SQL文生成
			
			try
			{
				//件数計算
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sbCount.ToString()
						   ,this.GetType().Name 
						   ))
				{
					if(dr.HasRows)
					{
						dr.Read();
						// Total matching rows, read before the detail query runs.
						_length = Convert.ToInt64(dr["count"]);
					}
					dr.Close();
				}
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sb.ToString()
						   ,this.GetType().Name 
						   ))
				{
					if(dr.HasRows)
					{
						while(dr.Read())
						{
							obj = new Track_backInfo();
							obj.Id = dr["id"].ToString();
							obj.Message_id  = dr["message_id"].ToString();
							// Title, url, blog_name and sent_ip are cast directly to string, so a
							// NULL in any of them throws InvalidCastException; here only excerpt
							// is trimmed and no HTML is stripped.
							obj.Title = (string)dr["title"];
							obj.Excerpt = dr["excerpt"].ToString().Trim();
							obj.Url = (string)dr["url"];
							obj.Blog_name = (string)dr["blog_name"];
							obj.Sent_ip = (string)dr["sent_ip"];
							obj.Create_date = dr["create_date"].ToString();
							_objList.Add(obj);
						}
					}
					dr.Close();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// 削除
		/// </summary>
		public void DoDelete(
			string whereStr
			)
		{
			StringBuilder sb = new StringBuilder();
			StringBuilder sbDelete = new StringBuilder();
			StringBuilder sbSub = new StringBuilder();
			

			sb.Append(_SQL_SELECT);
			// Selects the rows to delete; each one is deleted individually below.
			sb.Append(whereStr);

			using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
					   SqlDbAccess.CONN_STRING_NON_DTC
					   ,CommandType.Text
					   ,sb.ToString()
					   ,this.GetType().Name 
					   ))
			{

				if(dr.HasRows)
				{
					// Each row gets its own connection and transaction, so a failure part way
					// leaves earlier rows deleted and committed.
					while(dr.Read())
					{
						sbDelete = new StringBuilder();
						sbDelete.Append(_SQL_DELETE);
						sbDelete.Append(" where(id = '" + dr["id"].ToString() + "')");

						sbSub  = new StringBuilder();
						// The guards on NULL and > 0 keep the counter from going negative; when
						// they fail, the update changes nothing and the delete still runs.
						sbSub.Append("update message set track_back_count = track_back_count - 1");
						sbSub.Append(" where(id = '" + dr["message_id"].ToString() + "') and (track_back_count is not null)");
						sbSub.Append(" and (track_back_count > 0)");

						using(SqlConnection conn = 
								  new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
						{
							conn.Open();

							using(SqlTransaction trn = conn.BeginTransaction())
							{
								try
								{
									// The counter update and the delete share one transaction, so
									// the rollback undoes both together.
									SqlDbAccess.ExecuteNonQuery(
										trn
										,CommandType.Text
										,sbSub.ToString()
										,this.GetType().Name
										);

									SqlDbAccess.ExecuteNonQuery(
										trn
										,CommandType.Text
										,sbDelete.ToString()
										,this.GetType().Name
										);
									trn.Commit();
								}
								catch(Exception e)
								{
									trn.Rollback();
									throw e;
								}
							}
						}
					}
				}
				dr.Close();
			}
		}

		/// <summary>
		/// CSVインポート
		/// </summary>
		public void DoImport(string filepath)
		{
			FileInfo fi = new FileInfo(filepath);
			// CONN_STRING_CSV takes the directory as its {0}, and the file name becomes the table
			// in _SQL_CSV.
			string connectionString = string.Format(
				SqlDbAccess.CONN_STRING_CSV
				,fi.DirectoryName
				);

			Track_backInfo obj = new Track_backInfo();

			try
			{
				using(SqlDataReader dr = SqlDbAccess.ExecuteCSVReader(
						   connectionString
						   ,CommandType.Text
						   ,string.Format(_SQL_CSV,fi.Name)
						   ,this.GetType().Name 
						   ))
				{

					if(dr.HasRows)
					{
						while( dr.Read())
						{
							// The CSV values are only added to the list as strings, without
							// trimming; nothing is written to the database here.
							obj = new Track_backInfo();
							obj.Id = dr["id"].ToString();
							obj.Message_id  = dr["message_id"].ToString();
							obj.Title = dr["title"].ToString();
							obj.Excerpt = dr["excerpt"].ToString();
							obj.Url = dr["url"].ToString();
							obj.Blog_name = dr["blog_name"].ToString();
							obj.Sent_ip = dr["sent_ip"].ToString();
							obj.Create_date = dr["create_date"].ToString();
							_objList.Add(obj);
						}
					}
					dr.Close();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// 一覧ロード用
		/// </summary>
		public void DoLoadList(
			string whereStr
			,string orderStr
			)
		{
			//==>SQL文生成
			StringBuilder sbCount = new StringBuilder();
			StringBuilder sb = new StringBuilder();
			Track_backInfo obj = new Track_backInfo();
			//ORDER句が空の場合
			if(orderStr.Trim() == String.Empty)
			{
				// Unqualified create_date is resolved by the database among the three joined
				// tables.
				orderStr=" order by create_date";
			}
			//件数計算用SQL
			sbCount.Append("select count(t.id) as count");
			sbCount.Append(" from track_back t,message m,[user] u");
			// The joins are written as WHERE conditions, so whereStr is appended after them and
			// must begin with "and", unlike in DoLoad.
			sbCount.Append(" where t.message_id=m.id and m.user_id=u.id ");
			sbCount.Append(whereStr);
			//検索用SQL
			sb.Append("select t.id as id");
			sb.Append(",u.user_id as user_id");
			sb.Append(",t.message_id as message_id");
			sb.Append(",t.title as title");
			sb.Append(",t.excerpt as excerpt");
			sb.Append(",t.url as url");
			sb.Append(",t.blog_name as blog_name");
			sb.Append(",t.sent_ip as sent_ip");
			sb.Append(",t.create_date as create_date");
			sb.Append(" from track_back t,message m,[user] u");
			sb.Append(" where t.message_id=m.id and m.user_id=u.id ");
			sb.Append(whereStr);
			sb.Append(orderStr);
			//<==SQL文生成

			try
			{
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sbCount.ToString()
						   ,this.GetType().Name 
						   ))
				{

					if(dr.HasRows)
					{
						dr.Read();
						// Count of rows matching the same conditions as the list query below.
						_length = Convert.ToInt64(dr["count"]);
					}
				}
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sb.ToString()
						   ,this.GetType().Name 
						   ))
				{

					if(dr.HasRows)
					{
						while(dr.Read())
						{
							obj = new Track_backInfo();
							obj.Id = dr["user_id"].ToString();
							obj.Message_id = dr["message_id"].ToString();
							// Title and excerpt are cleaned the same way as in DoLoad; the other
							// fields are taken untrimmed.
							obj.Title = ConvertUtil.RemoveTagHTML2(dr["title"].ToString().Replace("&nbsp;",""));
							obj.Excerpt = ConvertUtil.RemoveTagHTML2(dr["excerpt"].ToString().Replace("&nbsp;",""));	
							obj.Url = dr["url"].ToString();
							obj.Blog_name = dr["blog_name"].ToString();
							obj.Sent_ip = dr["sent_ip"].ToString();
							obj.Create_date = dr["create_date"].ToString();
							_objList.Add(obj);
						}
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// 最新のトラックバックを取得（作成日の新しい順に MaxItems 件）
		/// </summary>
		public void DoLoadTrackBack()
		{
			StringBuilder sb = new StringBuilder();
			Track_backInfo obj = new Track_backInfo();

			// _maxItems becomes the TOP value, so zero returns no rows; the most recent trackbacks
			// come first because of the descending sort below.
			sb.Append(" select "
				+ " top " + _maxItems + " m.id as message_id"
				+ ",m.title as message_title"
				+ ",u.user_id as user_id"
				+ ",t.url as url"
				+ ",t.create_date as create_date"
				);
			sb.Append(" from message m,track_back t,[user] u"
				+ " where m.id=t.message_id and u.id=m.user_id"
				+ " order by create_date desc ");

			try
			{
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sb.ToString()
						   ,this.GetType().Name 
						   ))
				{
					if(dr.HasRows)
					{
						while(dr.Read())
						{
							obj = new Track_backInfo();
							obj.Message_id = dr["message_id"].ToString();
							// Only the message title is cleaned of "&nbsp;" and tags; this query
							// does not select the trackback's own title or excerpt.
							obj.Message_title = ConvertUtil.RemoveTagHTML2(dr["message_title"].ToString().Replace("&nbsp;",""));
							obj.Sent_ip = dr["user_id"].ToString();
							obj.Url = dr["url"].ToString();
							obj.Create_date = dr["create_date"].ToString();
							_objList.Add(obj);
						}
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// ロード(全文検索用)
		/// </summary>
		public void DoLoadFullTextSearch(
			string whereStr
			,string type
			,string draft
			)
		{
			//==>SQL文生成
			//検索用SQL
			StringBuilder sb = new StringBuilder();
			FullTextSearchInfo obj = new FullTextSearchInfo();

			sb.Append(" select tb.message_id as message_id,tb.title as title ,tb.blog_name as blog_name,tb.create_date as create_date ");
			sb.Append(" from track_back tb, message msg  ");
			// draft is escaped with SqlLiteral and compared as a string; whereStr is appended
			// after this condition, so it must begin with "and".
			sb.Append(" where msg.id = tb.message_id and msg.draft_flag ='" + ConvertUtil.SqlLiteral(draft) + "'");
			sb.Append(whereStr);

			//<==SQL文生成
			
			try
			{
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sb.ToString()
						   ,this.GetType().Name 
						   ))
				{
					if(dr.HasRows)
					{
						while(dr.Read())
						{
							obj = new FullTextSearchInfo();
							obj.Message_id = dr["message_id"].ToString();
							obj.Message_title = dr["title"].ToString();
							obj.Create_date = dr["create_date"].ToString();
							obj.Weblog_name = dr["blog_name"].ToString();
							// Trackback hits carry no actor comment; type is copied unchanged to
							// every row so the caller can tell result kinds apart.
							obj.Actor_comment = string.Empty;
							obj.Type = type;
							_objList.Add(obj);
						}
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}


	}	
}
