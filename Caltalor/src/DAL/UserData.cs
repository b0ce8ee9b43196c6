/*
 * Reads and writes rows of the [user] table, and removes a user together with the trackbacks,
 * logs, comments, messages and category privileges tied to that user. Every method builds its SQL
 * as text, escaping values with ConvertUtil.SqlLiteral and writing most text columns as N''
 * literals. Each write opens its own connection and transaction, and rolls back and rethrows on
 * any failure. DoLoad and DoSignIn return a UserInfo filled from the first matching row, or an
 * unfilled one when nothing matches. The insert and update methods store TagsReplaceStr2 results
 * back into the caller's UserInfo before using them.
 */
using System.Data;
using System.Data.SqlClient;
using System;
using System.Text;
using Caltalor.Model;
using Caltalor.DBAccess;
using CaltalorNetLib;

namespace Caltalor.DAL
{
	/// <summary>
	/// User の概要の説明です。
	/// </summary>
	public class UserData
	{
		/// <summary>
		/// Callers append their own WHERE text; the constant ends with a space, so a fragment such
		/// as "where ..." can follow it directly.
		/// </summary>
		private const string _SQL_SELECT
			= "select id,user_id,user_name,password,authority_id,mail,description from "
			+ " [user] "
			;

		/// <summary>
		/// Insert that supplies id explicitly; the values must follow this column order.
		/// </summary>
		private const string _SQL_INSERT
			= "insert into [user](id,user_id,user_name,password,authority_id,mail,description) " 
			+ " values ("
			;

		/// <summary>
		/// Insert that omits id and user_name; DoInsertUser appends the values in this column
		/// order, with authority_id last.
		/// </summary>
		private const string _SQL_INSERTUSER
			= "insert into [user](user_id,password,mail,description,authority_id) values ("
			;


		private const string _SQL_UPDATE
			= "update [user] set "
			;

		private const string _SQL_DELETE
			= "delete from [user] "
			;

		public UserData()
		{
		}

		/// <summary>
		/// ロード
		/// </summary>
		public UserInfo DoLoad(
			string whereStr
			,string orderStr
			)
		{
			// Returned as is when no row matches, so its properties keep their defaults.
			UserInfo obj = new UserInfo();
			StringBuilder sb = new StringBuilder();

			//==>SQL文生成
			sb.Append(_SQL_SELECT);
			sb.Append(whereStr);

			// A null orderStr throws on Trim; a blank one is replaced by ordering on id.
			if(orderStr.Trim() == string.Empty)
			{
				orderStr = " order by id";
			}
			sb.Append(orderStr);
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
						// Only the first row is read, even when several rows match whereStr.
						dr.Read();
						obj = new UserInfo();
						obj.Id = dr["id"].ToString();
						obj.User_id = dr["user_id"].ToString();
						obj.User_name = dr["user_name"].ToString();
						obj.Password = dr["password"].ToString();
						obj.Authority_id = dr["authority_id"].ToString();
						obj.Mail = dr["mail"].ToString();
						obj.Description = dr["description"].ToString();
					}
					dr.Close();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return obj;
		}

		/// <summary>
		/// 登録
		/// </summary>
		public void DoInsert(
			UserInfo info
			)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(_SQL_INSERT);
			// id and authority_id are written as non-Unicode literals; the text columns use the N
			// prefix.
			sb.Append("'" + ConvertUtil.SqlLiteral(info.Id) + "'");
			// The converted value replaces the field in the caller's UserInfo, so the caller sees
			// the changed user_id afterward.
			info.User_id = ConvertUtil.TagsReplaceStr2(info.User_id);
			sb.Append(", N'" + ConvertUtil.SqlLiteral(info.User_id) + "'");
			sb.Append(", N'" + ConvertUtil.SqlLiteral(info.User_name) + "'");
			info.Password = ConvertUtil.TagsReplaceStr2(info.Password);
			sb.Append(", N'" + ConvertUtil.SqlLiteral(info.Password) + "'");
			sb.Append(", '" + ConvertUtil.SqlLiteral(info.Authority_id) + "'");
			sb.Append(", N'" + ConvertUtil.SqlLiteral(info.Mail) + "'");
			info.Description = ConvertUtil.TagsReplaceStr2(info.Description);
			sb.Append(", N'" + ConvertUtil.SqlLiteral(info.Description) + "'");
			sb.Append(")");

			try
			{
				// Each write opens a new connection whose transaction covers only this one
				// statement.
				using(SqlConnection conn = 
						  new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{
					conn.Open();

					using(SqlTransaction trn
							  = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sb.ToString()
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
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// 登録
		/// </summary>
		public void DoInsertUser(
			UserInfo info
			)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(_SQL_INSERTUSER);
 
			info.User_id = ConvertUtil.TagsReplaceStr2(info.User_id);
			sb.Append("N'" + ConvertUtil.SqlLiteral(info.User_id) + "'");
			info.Password = ConvertUtil.TagsReplaceStr2(info.Password);		
			sb.Append(", N'" + ConvertUtil.SqlLiteral(info.Password) + "'");
			sb.Append(", N'" + ConvertUtil.SqlLiteral(info.Mail) + "'");
			info.Description = ConvertUtil.TagsReplaceStr2(info.Description);
			sb.Append(", N'" + ConvertUtil.SqlLiteral(info.Description) + "'");
			// Authority_id goes last to match the column order in _SQL_INSERTUSER.
			sb.Append(", '" + ConvertUtil.SqlLiteral(info.Authority_id) + "'");
			sb.Append(")");

			try
			{
				using(SqlConnection conn = 
						  new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{
					conn.Open();

					using(SqlTransaction trn
							  = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sb.ToString()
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
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void DoUpdate(
			UserInfo info
			,string whereStr
			)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(_SQL_UPDATE);
			info.User_id = ConvertUtil.TagsReplaceStr2(info.User_id);
			sb.Append(" user_id = N'" + ConvertUtil.SqlLiteral(info.User_id) + "' ");
			sb.Append(", user_name = N'" + ConvertUtil.SqlLiteral(info.User_name) + "' ");
			// Unlike the insert methods, this method writes the password without passing it
			// through TagsReplaceStr2.
			sb.Append(", password = N'" + ConvertUtil.SqlLiteral(info.Password) + "' ");
			sb.Append(", authority_id = '" + ConvertUtil.SqlLiteral(info.Authority_id) + "' ");
			sb.Append(", mail = N'" + ConvertUtil.SqlLiteral(info.Mail) + "' ");
			info.Description = ConvertUtil.TagsReplaceStr2(info.Description);
			sb.Append(", description = N'" + ConvertUtil.SqlLiteral(info.Description) + "'");

			// A blank whereStr targets the row whose id is info.Id; otherwise whereStr replaces
			// that condition entirely and must start with "where".
			if(whereStr.Trim() == string.Empty)
			{
				sb.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
			}
			else
			{
				sb.Append(whereStr);
			}


			try
			{
				using(SqlConnection conn = 
						  new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{
					conn.Open();

					using(SqlTransaction trn
							  = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sb.ToString()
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
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// 削除
		/// </summary>
		public void DoDelete(
			UserInfo info
			)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(_SQL_DELETE);
			// Deletes only the [user] row; the rows tied to it are removed by DoDeleteUser
			// instead.
			sb.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");

			try
			{
				using(SqlConnection conn = 
						  new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{
					conn.Open();

					using(SqlTransaction trn
							  = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sb.ToString()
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
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// ユーザー削除
		/// </summary>
		public void DoDeleteUser(
			UserInfo info
			)
		{
			StringBuilder sbTrack_back = new StringBuilder();
			StringBuilder sbLog = new StringBuilder();
			StringBuilder sbComment = new StringBuilder();
			StringBuilder sbMessage = new StringBuilder();
			StringBuilder sbCategory_privilege = new StringBuilder();
			StringBuilder sbUser = new StringBuilder();
 
			string track_backDelete = string.Empty;
			string logDelete = string.Empty;
			string commentDelete = string.Empty;
			string messageDelete = string.Empty;
			string category_privilegeDelete = string.Empty;

			// Trackbacks, logs and comments are matched through the user's messages, so they are
			// deleted before the message rows they refer to by message_id.
			track_backDelete = "delete from track_back where "
				+ " (message_id IN (select "
				+ " message.id FROM  [USER], message where "
				+ " message.user_id = [USER].id AND ([USER].id = ";

			logDelete = "delete from log where "
				+ " (message_id IN (select "
				+ " message.id "
				+ " FROM  [USER], message where "
				+ " message.user_id = [USER].id AND ([USER].id =";

			commentDelete = "delete from comment "
				+ " where "
				+ " (message_id IN (select "
				+ "  message.id FROM  [USER], message where "
				+ " message.user_id = [USER].id AND ([USER].id = ";

			// The subquery returns the given user's id once for each of that user's messages, so
			// every message of that user is deleted; with no messages, nothing is deleted.
			messageDelete = "delete from Message "
				+ " where "
				+ " (message.user_id IN (select "
				+ "  message.user_id FROM   [USER], message where"
				+ " message.user_id = [USER].id AND ([USER].id = ";

			category_privilegeDelete = "delete from category_privilege where "
				+ " (category_privilege.user_id IN " 
				+ " (select category_privilege.user_id "
				+ " FROM  [USER],category_privilege "
				+ " where "
				+ " category_privilege.user_id = [USER].id AND ([USER].id = ";

			sbTrack_back.Append(track_backDelete);
			// The ")))" closes the "([USER].id =" group, the IN subquery and the outer condition
			// opened in each prefix string.
			sbTrack_back.Append("'" + ConvertUtil.SqlLiteral(info.Id) + "')))");
			sbLog.Append(logDelete);
			sbLog.Append("'" + ConvertUtil.SqlLiteral(info.Id) + "')))");
			sbComment.Append(commentDelete);
			sbComment.Append("'" + ConvertUtil.SqlLiteral(info.Id) + "')))");
			sbMessage.Append(messageDelete);
			sbMessage.Append("'" + ConvertUtil.SqlLiteral(info.Id) + "')))");
			sbCategory_privilege.Append(category_privilegeDelete);
			sbCategory_privilege.Append("'" + ConvertUtil.SqlLiteral(info.Id) + "')))");
			sbUser.Append(_SQL_DELETE);
			sbUser.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");

			try
			{
				using(SqlConnection conn = 
						  new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
				{
					conn.Open();

					using(SqlTransaction trn
							  = conn.BeginTransaction())
					{
						try
						{
							// The six deletes run in one transaction in this order: track_back,
							// log, comment, message, category_privilege and then [user]; a failure
							// in any of them rolls back all of them.
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sbTrack_back.ToString()
								,this.GetType().Name 
								);
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sbLog.ToString()
								,this.GetType().Name 
								);
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sbComment.ToString()
								,this.GetType().Name 
								);
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sbMessage.ToString()
								,this.GetType().Name 
								);
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sbCategory_privilege.ToString()
								,this.GetType().Name 
								);
							SqlDbAccess.ExecuteNonQuery(
								trn
								,CommandType.Text
								,sbUser.ToString()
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
			catch(Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// ユーザの存在チェック
		/// </summary>
		public bool DoCheckExistUser(UserInfo info)
		{
			StringBuilder sb = new StringBuilder();

			//==>SQL文生成
			sb.Append(_SQL_SELECT);
			// Matches on user_id alone; any matching row, including the caller's own, makes the
			// result true.
			sb.Append("where user_id ='" +  ConvertUtil.SqlLiteral(info.User_id) + "' ");
			//<==SQL文生成

			try
			{
				//==>レコード取得
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC 
						   ,CommandType.Text
						   ,sb.ToString()
						   ,this.GetType().Name 
						   ))
				{

					//==>データ取得・存在チェック
					//レコードが存在しない場合
					if(dr.HasRows == false)
					{
						// Returning inside the using block still disposes the reader.
						return false;
					}
					//<==データ取得・存在チェック

				}
				//==>レコード取得
			}
			catch(Exception e)
			{
				throw e;
			}

			return true;
		}

		/// <summary>
		/// ユーザーの存在チェック
		/// </summary>
		public bool DoCheckExist(UserInfo info, string id)
		{
			StringBuilder sb = new StringBuilder();
			

			//==>SQL文生成
			sb.Append(_SQL_SELECT);
			sb.Append("where user_id ='" +  ConvertUtil.SqlLiteral(info.User_id) + "' ");
			// Rows whose id equals the given id are excluded, so only another user with the same
			// user_id makes the result true.
			sb.Append("and id != '" + ConvertUtil.SqlLiteral(id) + "'");
			//<==SQL文生成

			try
			{
				//==>レコード取得
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC 
						   ,CommandType.Text 
						   ,sb.ToString()
						   ,this.GetType().Name 
						   ))
				{

					//==>データ取得・存在チェック
					//レコードが存在しない場合
					if(dr.HasRows == false)
					{
						return false;
					}
					//<==データ取得・存在チェック

				}
				//==>レコード取得
			}
			catch(Exception e)
			{
				throw e;
			}

			return true;
		}

		/// <summary>
		/// ユーザーIDからログイン判定
		/// </summary>
		public UserInfo DoSignIn(string id
			, string password)
		{
			UserInfo obj = new UserInfo();
			StringBuilder sb = new StringBuilder();

			sb.Append(_SQL_SELECT);
			// user_id is compared as a non-Unicode literal and password as an N'' literal, using
			// the text exactly as stored.
			sb.Append(" where user_id='" + ConvertUtil.SqlLiteral(id) + "' ");
			sb.Append(" and password=N'" + ConvertUtil.SqlLiteral(password) + "' ");

			try
			{
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(
						   SqlDbAccess.CONN_STRING_NON_DTC
						   ,CommandType.Text
						   ,sb.ToString()
						   ,this.GetType().Name 
						   ))
				{

					// When no row matches, the UserInfo created at the start is returned with its
					// properties at their defaults.
					if(dr.HasRows)
					{
						dr.Read();
						obj = new UserInfo();
						obj.Id = dr["id"].ToString();
						obj.User_id = dr["user_id"].ToString();
						obj.User_name = dr["user_name"].ToString();
						obj.Password = dr["password"].ToString();
						obj.Authority_id = dr["authority_id"].ToString();
						obj.Mail = dr["mail"].ToString();
						obj.Description = dr["description"].ToString();
					}
					dr.Close();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return obj;
		} 	
	}
}
