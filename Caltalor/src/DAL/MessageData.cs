/*
 * Builds SQL text for the message table by joining fixed SQL prefixes with field values that pass
 * through ConvertUtil.SqlLiteral. Caller-supplied where and order fragments are appended as they
 * are. Reads run through SqlDbAccess.ExecuteReader and map only the first returned row into a
 * MessageInfo, with every column held as a string. Most writes open their own connection and
 * transaction, run one statement through SqlDbAccess.ExecuteNonQuery, commit, and roll back before
 * rethrowing on failure. The CategoryInfo overload of DoUpdate instead runs inside a transaction
 * the caller owns, so commit and rollback are left to that caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Caltalor.DBAccess;
using Caltalor.Model;
using CaltalorNetLib;

namespace Caltalor.DAL
{
	/// <summary> 
	/// message数据访问层
	/// </summary>
	public class MessageData
	{
		#region SQL文
		// SELECT SQL文
		private const string _SQL_SELECT = "select id,category_id,user_id,title,content,comment_flag,track_back_flag,ping_id,draft_flag,comment_count,track_back_count,reader_count,expire_date,kizi_date,create_date,update_date from  message ";
		// INSERT SQL文
		private const string _SQL_INSERT = "insert into message(user_id,category_id,title,content,comment_flag,track_back_flag,ping_id,draft_flag,comment_count,track_back_count,reader_count,expire_date,kizi_date,create_date,update_date) " 
			+ " values (";
		// UPDATE SQL文
		private const string _SQL_UPDATE = "update message set ";
		// DELETE SQL文
		private const string _SQL_DELETE = "delete from message ";
		// SELECT MAX ID SQL文
		private const string _SQL_GET_MAX_ID = "select max(id) as id  from message ";
		#endregion

		#region 构造函数
		public MessageData()
		{
		}

		#endregion

		#region 数据操作

		#region 查询
		/// <summary> 
		/// 按条件检索
		/// </summary>
		/// <param name="whereStr">检索条件（带where）</param>
		/// <param name="orderStr">检索条件（带order by）</param>
		/// <returns>检索结果</returns>
		public MessageInfo DoLoad(string whereStr, string orderStr)
		{
			// This stays null when no row matches, so callers must check for null rather than
			// expect an empty object.
			MessageInfo rtnInfo = null;
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.Append(_SQL_SELECT);
			// whereStr is appended verbatim, so it must carry its own leading space and where
			// keyword. An empty string selects every row.
			sqlStr.Append(whereStr);
			// orderStr must not be null, because Trim is called on it. A blank value falls back to
			// ordering by id, so the row returned is the one with the lowest matching id.
			if (orderStr.Trim() == string.Empty)
			{
				orderStr = " order by id";
			}
			sqlStr.Append(orderStr);
			try
			{
				using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text,sqlStr.ToString(), this.GetType().Name))
				{
					// Only the first row is read. For example, if the where matches ids 4, 9 and
					// 12 under the default order, the result holds id 4.
					if (reader.HasRows)
					{
						reader.Read();
						rtnInfo = new MessageInfo();
						// A database NULL converts through DBNull.ToString to an empty string, so
						// null columns come back as "" rather than null.
						rtnInfo.Id = reader["id"].ToString();
						rtnInfo.Category_id = reader["category_id"].ToString();
						rtnInfo.User_id = reader["user_id"].ToString();
						rtnInfo.Title = reader["title"].ToString();
						rtnInfo.Content = reader["content"].ToString();
						rtnInfo.Comment_flag = reader["comment_flag"].ToString();
						rtnInfo.Track_back_flag = reader["track_back_flag"].ToString();
						rtnInfo.Ping_id = reader["ping_id"].ToString();
						rtnInfo.Draft_flag = reader["draft_flag"].ToString();
						rtnInfo.Comment_count = reader["comment_count"].ToString();
						rtnInfo.Track_back_count = reader["track_back_count"].ToString();
						rtnInfo.Reader_count = reader["reader_count"].ToString();
						rtnInfo.Expire_date = reader["expire_date"].ToString();
						rtnInfo.Kizi_date = reader["kizi_date"].ToString();
						rtnInfo.Create_date = reader["create_date"].ToString();
						rtnInfo.Update_date = reader["update_date"].ToString();
					}
					reader.Close();
				}
			}
			catch (Exception exp)
			{
				throw exp;
			}
			//返回结果
			return rtnInfo;
		}
		#endregion

		#region 插入
		/// <summary> 
		/// 数据插入
		/// </summary>
		/// <param name="info">插入数据</param>
		public void DoInsert(MessageInfo info)
		{
			// 插入sql
			StringBuilder insertSql = new StringBuilder();
			insertSql.Append(_SQL_INSERT);
			// Every value, counts and dates included, is quoted as text, so SQL Server converts it
			// to the column's type. A count that is not numeric or a date that cannot be parsed
			// makes the statement fail and roll back.
			insertSql.Append("'" + ConvertUtil.SqlLiteral(info.User_id) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Category_id) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Title) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Content) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Comment_flag) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Track_back_flag) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Ping_id) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Draft_flag) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Comment_count) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Track_back_count) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Reader_count) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Expire_date) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Kizi_date) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Create_date) + "'");
			insertSql.Append(", '" + ConvertUtil.SqlLiteral(info.Update_date) + "'");
			insertSql.Append(")");

			// 插入数据
			try
			{
				// Each call gets its own connection and transaction, so one insert never joins a
				// caller's wider unit of work.
				using(SqlConnection conn =new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{	
					conn.Open();
					using(SqlTransaction trans = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, insertSql.ToString(), this.GetType().Name);
							trans.Commit();
						}
						catch(Exception exp)
						{
							// The transaction is rolled back before the exception goes up to the
							// outer catch, which rethrows it again.
							trans.Rollback();
							throw exp;
						}
					}
				}

			}
			catch (Exception exp)
			{
				throw exp;
			}
		}
		
		/// <summary> 
		/// 数据插入
		/// </summary>
		/// <param name="info">插入数据</param>
		public void DoInsertMessage(MessageInfo info)
		{
			// 插入sql
			StringBuilder insertSql = new StringBuilder();
			insertSql.Append(_SQL_INSERT);
			insertSql.Append("'" + ConvertUtil.SqlLiteral(info.User_id) + "'");
			insertSql.Append(",'" + ConvertUtil.SqlLiteral(info.Category_id) + "'");
			// The Title rewritten by TagsReplaceStr2 is stored back into info, so the caller sees
			// the changed title after this call.
			info.Title = ConvertUtil.TagsReplaceStr2(info.Title);
			// The N prefix makes these Unicode literals, which keeps characters outside the
			// database's code page in title and content.
			insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Title) + "'");
			insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Content) + "'");
			insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Comment_flag) + "'");
			insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Track_back_flag) + "'");
			// ping_id is always stored as null, whatever info.Ping_id holds.
			insertSql.Append(",null");
			insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Draft_flag) + "'");
			// The three counts start at 0 and expire_date is null. kizi_date, create_date and
			// update_date all take the server's getdate(), so any dates in info are ignored.
			insertSql.Append(",0");
			insertSql.Append(",0");
			insertSql.Append(",0");
			insertSql.Append(",null");
			insertSql.Append(",getdate()");
			insertSql.Append(",getdate()");
			insertSql.Append(",getdate()");
			insertSql.Append(")");

			// 插入数据
			try
			{
				using(SqlConnection conn =new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{	
					conn.Open();
					using(SqlTransaction trans = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, insertSql.ToString(), this.GetType().Name);
							trans.Commit();
						}
						catch(Exception exp)
						{
							trans.Rollback();
							throw exp;
						}
					}
				}

			}
			catch (Exception exp)
			{
				throw exp;
			}
		}
		#endregion

		#region 更新
		/// <summary> 
		/// 数据更新
		/// </summary>
		/// <param name="info">更新数据</param>
		/// <param name="whereStr">where条件（带where）</param>
		public void DoUpdate(MessageInfo info,string whereStr)
		{
			// 更新sql文
			StringBuilder updateSql = new StringBuilder();
			updateSql.Append(_SQL_UPDATE);
			// id is assigned as well. With the default where id=info.Id it keeps its value, but a
			// custom whereStr sets every matched row's id to info.Id.
			updateSql.Append(" id = '"+ ConvertUtil.SqlLiteral(info.Id) + "' ");
			updateSql.Append(", category_id = N'"+ ConvertUtil.SqlLiteral(info.Category_id) + "' ");
			updateSql.Append(", user_id = N'"+ ConvertUtil.SqlLiteral(info.User_id) + "' ");
			updateSql.Append(", title = N'"+ ConvertUtil.SqlLiteral(info.Title) + "' ");
			updateSql.Append(", content = N'"+ ConvertUtil.SqlLiteral(info.Content) + "' ");
			updateSql.Append(", comment_flag = N'"+ ConvertUtil.SqlLiteral(info.Comment_flag) + "' ");
			updateSql.Append(", track_back_flag = N'"+ ConvertUtil.SqlLiteral(info.Track_back_flag) + "' ");
			updateSql.Append(", ping_id = N'"+ ConvertUtil.SqlLiteral(info.Ping_id) + "' ");
			updateSql.Append(", draft_flag = N'"+ ConvertUtil.SqlLiteral(info.Draft_flag) + "' ");
			updateSql.Append(", comment_count = N'"+ ConvertUtil.SqlLiteral(info.Comment_count) + "' ");
			updateSql.Append(", track_back_count = '"+ ConvertUtil.SqlLiteral(info.Track_back_count) + "' ");
			updateSql.Append(", reader_count = '"+ ConvertUtil.SqlLiteral(info.Reader_count) + "' ");
			updateSql.Append(", expire_date = '"+ ConvertUtil.SqlLiteral(info.Expire_date) + "' ");
			updateSql.Append(", kizi_date = '"+ ConvertUtil.SqlLiteral(info.Kizi_date) + "' ");
			updateSql.Append(", create_date = '"+ ConvertUtil.SqlLiteral(info.Create_date) + "' ");
			updateSql.Append(", update_date = '"+ ConvertUtil.SqlLiteral(info.Update_date) + "' ");
			// whereStr must not be null. If it is blank, only the row whose id is info.Id is
			// updated. Otherwise the caller's fragment is used verbatim and every row it matches
			// gets all of these values.
			if (whereStr.Trim() == string.Empty)
			{
				updateSql.Append(" where id='"+ ConvertUtil.SqlLiteral(info.Id) + "' ");
			}
			else
			{
				updateSql.Append(whereStr);
			}

			// 更新处理
			try
			{
				using(SqlConnection conn =new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{	
					conn.Open();
					using(SqlTransaction trans = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, updateSql.ToString(), this.GetType().Name);
							trans.Commit();
						}
						catch(Exception exp)
						{
							trans.Rollback();
							throw exp;
						}
					}
				}

			}
			catch (Exception exp)
			{
				throw exp;
			}
		}

		/// <summary> 
		/// 更新博客的目录，当drop一个目录时，将下属的blog归入parent_id这个目录名下
		/// </summary>
		/// <param name="info">category_info</param>
		public void DoUpdate(SqlTransaction trans, CategoryInfo info)
		{
			StringBuilder updateSql = new StringBuilder();
			updateSql.Append(_SQL_UPDATE);
			// When the dropped category's parent is "1", its messages move straight to category 1.
			// Otherwise a subquery looks up the dropped category's own parent_id.
			if (info.Parent_id.Equals("1"))
			{
				updateSql.Append(" category_id =1");
			}
			else
			{
				// For example, if category 7 has parent 3, every message with category_id 7 gets
				// 3. The category row must still exist when this runs; if it is gone, the subquery
				// returns NULL and that NULL is written as the category_id.
				updateSql.Append(" category_id =(");
				updateSql.Append(" select parent_id from category "); 
				updateSql.Append(" where id='"+ ConvertUtil.SqlLiteral(info.Id) + "')");
			}
			updateSql.Append(" where category_id= '" + ConvertUtil.SqlLiteral(info.Id) + "'");
			try 
			{
				 // No commit or rollback happens here. Both belong to the caller that owns trans,
				 // and this statement is undone if that caller rolls back.
				 SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, updateSql.ToString(),  this.GetType().Name);																				
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}
		/// <summary>
		/// 更新博客的时候调用
		/// </summary>
		/// <param name="info"></param>
		public void DoUpdate(MessageInfo info)
		{
			// The target row is always chosen by info.Id alone.
			string whereStr = " where id='" + ConvertUtil.SqlLiteral(info.Id) + "'";
			// 更新sql文
			StringBuilder updateSql = new StringBuilder();
			updateSql.Append(_SQL_UPDATE);
			updateSql.Append(" category_id = '"+ ConvertUtil.SqlLiteral(info.Category_id) + "'");
			info.Title = ConvertUtil.TagsReplaceStr2(info.Title);
			updateSql.Append(", title = N'"+ ConvertUtil.SqlLiteral(info.Title) + "' ");
			updateSql.Append(", content = N'"+ ConvertUtil.SqlLiteral(info.Content) + "' ");
			updateSql.Append(", comment_flag = N'"+ ConvertUtil.SqlLiteral(info.Comment_flag) + "' ");
			updateSql.Append(", track_back_flag = N'"+ ConvertUtil.SqlLiteral(info.Track_back_flag) + "' ");
			updateSql.Append(", draft_flag = N'"+ ConvertUtil.SqlLiteral(info.Draft_flag) + "' ");
			// kizi_date and ping_id are written only when non-empty and non-null, so blank values
			// keep what is already stored. Checking string.Empty.Equals first is fine for null,
			// which just returns false.
			if (!(string.Empty.Equals(info.Kizi_date)) && info.Kizi_date != null)
			{
				updateSql.Append(", kizi_date = '"+ ConvertUtil.SqlLiteral(info.Kizi_date) + "' ");
			}
			if (!(string.Empty.Equals(info.Ping_id)) && info.Ping_id != null)
			{
				updateSql.Append(", ping_id ='" +ConvertUtil.SqlLiteral(info.Ping_id) + "'");
			}
			// update_date takes server time. user_id, create_date, expire_date and the three
			// counts are never touched by this overload.
			updateSql.Append(", update_date =getdate()");
			updateSql.Append(whereStr);
			// 更新处理
			try
			{
				using(SqlConnection conn =new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{	
					conn.Open();
					using(SqlTransaction trans = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, updateSql.ToString(), this.GetType().Name);
							trans.Commit();
						}
						catch(Exception exp)
						{
							trans.Rollback();
							throw exp;
						}
					}
				}

			}
			catch (Exception exp)
			{
				throw exp;
			}
			
		}
		#endregion

		#region 删除
		/// <summary> 
		/// 数据删除
		/// </summary>
		/// <param name="info">删除数据</param>
		public void DoDelete(MessageInfo info)
		{
			// 删除sql文
			StringBuilder deleteSql = new StringBuilder();
			deleteSql.Append(_SQL_DELETE);
			// Exactly the row whose id is info.Id is targeted. Other fields of info are ignored.
			deleteSql.Append(" where id='"+ ConvertUtil.SqlLiteral(info.Id) + "' ");

			// 删除处理
			try
			{
				using(SqlConnection conn =new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{	
					conn.Open();
					using(SqlTransaction trans = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, deleteSql.ToString(), this.GetType().Name);
							trans.Commit();
						}
						catch(Exception exp)
						{
							trans.Rollback();
							throw exp;
						}
					}
				}

			}
			catch (Exception exp)
			{
				throw exp;
			}
		}
		#endregion
		
		#region 检查某条数据是否已存在(根据信条件）
		/// <summary> 
		/// 数据检查
		/// </summary>
		/// <param name="info">检查数据</param>
		public int DoCheckExist(MessageInfo info)
		{
			// The result is the row's track_back_flag converted to an int, not a row count. It is
			// -1 when no row has info.Id.
			int result;
			// 检索sql文
			StringBuilder selectSql = new StringBuilder();
			selectSql.Append(_SQL_SELECT);
			selectSql.Append(" where id='"+ ConvertUtil.SqlLiteral(info.Id) + "' ");

			// 检索处理
			try
			{
				using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text,selectSql.ToString(), this.GetType().Name))
				{
					if (reader.HasRows)
					{
						reader.Read();
						// A NULL track_back_flag makes Convert.ToInt32 throw on DBNull, and that
						// exception is rethrown to the caller.
						result = Convert.ToInt32(reader["track_back_flag"]);
					}
					else
					{
						result = -1;
					}
				}
			}
			catch (Exception exp)
			{
				throw exp;
			}
			return result;
		}
		#endregion
		
		#region 查询
		/// <summary> 
		/// 按条件检索
		/// </summary>
		/// <param name="whereStr">检索条件（带where）</param>
		/// <param name="orderStr">检索条件（带order by）</param>
		/// <returns>检索结果</returns>
		public MessageInfo DoLoadCommon(string whereStr, string orderStr)
		{
			MessageInfo rtnInfo = null;
			StringBuilder sqlStr = new StringBuilder();
			// Every column is aliased so the reader below can find it by simple name even though
			// three tables are joined.
			sqlStr.Append("select message.id as id");
			sqlStr.Append(",message.category_id as category_id");
			sqlStr.Append(",category.name as category_name");
			sqlStr.Append(",message.user_id as user_id");
            // User_name is filled from [user].user_id, while the join matches message.user_id
            // against [user].id. The brackets are needed because user is a reserved word in SQL
            // Server.
            sqlStr.Append(",[user].user_id as login_id");
            sqlStr.Append(",message.title as title");
			sqlStr.Append(",message.content as content");
			sqlStr.Append(",message.ping_id as ping_id");
			sqlStr.Append(",message.comment_flag as comment_flag");
			sqlStr.Append(",message.track_back_flag as track_back_flag");
			sqlStr.Append(",message.draft_flag as draft_flag");
			sqlStr.Append(",message.comment_count as comment_count");
			sqlStr.Append(",message.track_back_count as track_back_count");
			sqlStr.Append(",message.reader_count as reader_count");
			sqlStr.Append(",message.create_date as create_date");
			sqlStr.Append(",message.kizi_date as kizi_date");
			// The left joins keep a message whose category or user row is missing. category_name
			// and login_id are then NULL and come back as empty strings.
			sqlStr.Append(" from message left join category on message.category_id=category.id");
            sqlStr.Append(" left join [user] on message.user_id=[user].id");
            // Because category and [user] both have an id column, a where fragment must qualify
            // ambiguous names, for example message.id, or SQL Server rejects the query.
            sqlStr.Append(whereStr);
			if (orderStr.Trim() == string.Empty)
			{
				// In ORDER BY, the unqualified id resolves to the select-list alias, which is
				// message.id, so this default does not clash with the joined tables.
				orderStr = " order by id";
			}
			sqlStr.Append(orderStr);
			try
			{
				using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,sqlStr.ToString(), this.GetType().Name))
				{
					if (reader.HasRows)
					{
						reader.Read();
						rtnInfo = new MessageInfo();
						rtnInfo.Id = reader["id"].ToString();
						rtnInfo.Category_id = reader["category_id"].ToString();
						rtnInfo.Category_name = reader["category_name"].ToString();
						rtnInfo.User_id = reader["user_id"].ToString();
						rtnInfo.User_name = reader["login_id"].ToString();
						rtnInfo.Title = reader["title"].ToString();
						rtnInfo.Content = reader["content"].ToString();
						rtnInfo.Comment_flag = reader["comment_flag"].ToString();
						rtnInfo.Track_back_flag = reader["track_back_flag"].ToString();
						rtnInfo.Ping_id = reader["ping_id"].ToString();
						rtnInfo.Draft_flag = reader["draft_flag"].ToString();
						rtnInfo.Comment_count = reader["comment_count"].ToString();
						rtnInfo.Track_back_count = reader["track_back_count"].ToString();
						rtnInfo.Reader_count = reader["reader_count"].ToString();
						// expire_date and update_date are not selected, so those properties of the
						// returned MessageInfo are never filled by this method.
						rtnInfo.Create_date = reader["create_date"].ToString();
						rtnInfo.Kizi_date = reader["kizi_date"].ToString();
					}
					reader.Close();
				}
			}
			catch (Exception exp)
			{
				throw exp;
			}
			//返回结果
			return rtnInfo;
		}
		#endregion
		#endregion
	}
}
