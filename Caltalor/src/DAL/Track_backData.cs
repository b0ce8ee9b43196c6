/*
 * Reads and writes trackback rows and keeps each parent message's track_back_count in step with
 * them. DoInsert and DoDelete pair the trackback statement with an update of the message counter
 * inside one transaction, so either both changes apply or neither does. DoLoad joins track_back to
 * message and [user], then trims and shortens fields before returning a Track_backInfo. All SQL is
 * built as text from info values and caller-supplied clauses and runs through SqlDbAccess; no
 * state is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text ;
using Caltalor.Model;
using Caltalor.DBAccess;


namespace Caltalor.DAL
{
	/// <summary>
	/// Track_backData의 요약 설명입니다.
	/// </summary>
	public class Track_backData
	{
		/// <summary>
		/// Used only by DoCheckExist; DoLoad builds its own joined query.
		/// </summary>
		private const string _SQL_SELECT = "select id,message_id,title,excerpt,url,blog_name,sent_ip,create_date from  track_back ";
		/// <summary>
		/// update_date is filled by getdate() in DoInsert rather than from info.
		/// </summary>
		private const string _SQL_INSERT = "insert into track_back(message_id,title,excerpt,url,blog_name,sent_ip,create_date,update_date)  values (";
		private const string _SQL_UPDATE = "update track_back set ";
		private const string _SQL_DELETE = "delete from track_back ";

		public Track_backData()
		{
		}

		//LOAD
		public Track_backInfo DoLoad(string whereStr , string orderStr)
		{
			// Returned unchanged when no row matches, so callers get an empty Track_backInfo
			// rather than null.
			Track_backInfo info = new Track_backInfo();
			StringBuilder strSQL = new StringBuilder() ;
			strSQL.Append("select track_back.id, track_back.message_id, track_back.title, track_back.excerpt,");
			strSQL.Append(" track_back.create_date, track_back.sent_ip, track_back.url, track_back.blog_name, track_back.update_date");
            // The inner joins drop trackbacks whose message, or whose message's user row, is
            // missing, and they let whereStr filter on message or [user] columns as well.
            strSQL.Append(" from track_back inner join message on track_back.message_id = message.id");
			strSQL.Append(" inner join [user] ON message.user_id = [user].id ");
			strSQL.Append(whereStr);
			// orderStr must not be null; a blank value falls back to track_back.id, which fixes
			// which row is read first.
			if( orderStr.Trim() == string.Empty )
				orderStr = " order by track_back.id";
			strSQL.Append(orderStr);
			
			try
			{
				//데이터를 가져오는 부분
				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( SqlDbAccess.CONN_STRING_NON_DTC,
					CommandType.Text, strSQL.ToString() , GetType().Name) )
				{
					if(rdr.HasRows) //데이터가 있다면
					{
						rdr.Read();
						info = new Track_backInfo();
						
						// Text fields go through ToString, so a NULL column becomes an empty
						// string rather than throwing.
						info.Id = rdr["id"].ToString().Trim(); 
						info.Message_id = rdr["message_id"].ToString().Trim (); 
						info.Title = rdr["title"].ToString().Trim(); 
						// Titles are capped at 100 characters; for example, a 130-character title
						// keeps its first 100.
						if( info.Title.Length > 100 )
							info.Title = info.Title.Substring(0, 100); 
						info.Excerpt = rdr["excerpt"].ToString().Trim (); 
						info.Url = rdr["url"].ToString().Trim (); 
						info.Blog_name = rdr["blog_name"].ToString().Trim (); 
						info.Sent_ip = rdr["sent_ip"].ToString().Trim (); 
						// Create_date is the column's ToString form, untrimmed; update_date is
						// selected but not read.
						info.Create_date = rdr["create_date"].ToString(); 

					}
					rdr.Close();
				}
			}
			catch ( System.Exception e )
			{
				throw e;
			}
			return info;

		}

		//INSERT
		public void DoInsert(Track_backInfo info)
		{
			StringBuilder strSQL = new StringBuilder() ;
			
			// trackback이 insert될 때 message 테이블의 trackback count 증가
			string strSQLCountUp = "update message set track_back_count=track_back_count +1 where id ='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Message_id) + "'"; 

			strSQL.Append(_SQL_INSERT);
			strSQL.Append("'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Message_id) + "'");
			
			//트랙백 title에 html tag 들어 있는것 치환
			info.Title = CaltalorNetLib.ConvertUtil.TagsReplaceStr2(info.Title);
			
			strSQL.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Title) + "'");
			strSQL.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Excerpt) + "'");
			strSQL.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Url) + "'");
			strSQL.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Blog_name) + "'");
			strSQL.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Sent_ip) + "'");
			// create_date is taken from the caller's string, while the next value sets update_date
			// from the database server's clock.
			strSQL.Append(", '" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Create_date) + "'");
			strSQL.Append(",getdate()");
			strSQL.Append(")");
            
			try
			{
				using(SqlConnection conn = new SqlConnection( SqlDbAccess.CONN_STRING_NON_DTC ))
				{
					conn.Open();
					using(SqlTransaction trans = conn.BeginTransaction())
					{
						try
						{
							/* insert */
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, strSQL.ToString(), this.GetType().Name );
							/* count-up */ 
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, strSQLCountUp, this.GetType().Name );

							// Committing only after both statements means a failed counter update
							// also removes the inserted trackback.
							trans.Commit();
						}
						catch ( Exception e )
						{
							trans.Rollback();
							throw e;
						}
					}
				}
			}
			catch ( Exception e )
			{
				throw e;
			}
			
		}

		//UPDATE
		public void DoUpdate( Track_backInfo info, string whereStr )
		{
			StringBuilder strSQL = new StringBuilder() ;
			strSQL.Append(_SQL_UPDATE);
			// Every column except update_date is rewritten from info, so fields left empty in info
			// overwrite the stored values.
			strSQL.Append(" id = '" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "' ");
			strSQL.Append(", message_id = '" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Message_id) + "' ");
			strSQL.Append(", title = N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Title) + "' ");
			strSQL.Append(", excerpt = N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Excerpt) + "' ");
			strSQL.Append(", url = N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Url) + "' ");
			strSQL.Append(", blog_name = N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Blog_name) + "' ");
			strSQL.Append(", sent_ip = N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Sent_ip) + "' ");
			strSQL.Append(", create_date = '" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Create_date) + "' ");

			// whereStr must not be null; when it is blank, only the row whose id equals info.Id is
			// updated.
			if( whereStr.Trim() == string.Empty )
				strSQL.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "' ");
			else
				strSQL.Append( whereStr );

			try
			{
				using(SqlConnection conn = new SqlConnection( SqlDbAccess.CONN_STRING_NON_DTC ))
				{
					conn.Open();
					using(SqlTransaction trans = conn.BeginTransaction())
					{
						try
						{
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, strSQL.ToString() , this.GetType().Name);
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
			catch ( Exception e)
			{
				throw e;
			}
		}

		//DELETE
		public void DoDelete(Track_backInfo info )
		{
			StringBuilder strSQL = new StringBuilder() ;
            StringBuilder strSQLCountDown = new StringBuilder() ;

			strSQL.Append(_SQL_DELETE);
			strSQL.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "' ");

            // The counter update finds its message by joining through the trackback row, so it has
            // to run before the delete; after the delete the join would match nothing.
            strSQLCountDown.Append("update message set message.track_back_count = message.track_back_count - 1");
            strSQLCountDown.Append(" from track_back, message");
            // Only counters above zero are lowered; for example, 3 becomes 2, while 0 or NULL
            // stays unchanged, so the count never goes negative.
            strSQLCountDown.Append(" where(track_back.message_id = message.id) and (message.track_back_count is not null)");
            strSQLCountDown.Append(" and (message.track_back_count > 0) and (track_back.id = '" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "')");
			
			try
			{
				using(SqlConnection conn = new SqlConnection( SqlDbAccess.CONN_STRING_NON_DTC ))
				{
					conn.Open();
					using(SqlTransaction trans = conn.BeginTransaction())
					{
						try
						{
							// Both statements share the transaction, so a failed delete also
							// restores the counter.
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, strSQLCountDown.ToString() , this.GetType().Name);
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
			catch( Exception e )
			{
				throw e;
			}
		}

		/// <summary>
		/// Data가 존재하는지 조회하는 함수
		/// </summary>
		public bool DoCheckExist(Track_backInfo info )
		{
			StringBuilder strSQL = new StringBuilder() ;

			strSQL.Append(_SQL_SELECT);
			// Only the id is matched; the selected columns are never read.
			strSQL.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "' ");

			try
			{
				//데이터를 가져오는 부분
				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( SqlDbAccess.CONN_STRING_NON_DTC,
						   CommandType.Text, strSQL.ToString() , this.GetType().Name) )
				{
					// Returning inside the using block still disposes the reader, which closes its
					// connection.
					if(rdr.HasRows == false ) //데이터가 없으면
						return false;
				}
			}
			catch ( Exception e )
			{
				throw e;
			}

			return true;
		
		}
	}
}
