/*
 * Reads and writes rows of the template table by building SQL text from fixed prefixes,
 * caller-supplied clauses and TemplateInfo values, then running it through SqlDbAccess. Reads use
 * SqlDbAccess.ExecuteReader, whose reader closes its own connection when disposed. Each write
 * opens its own connection and transaction, commits on success, and on any exception rolls back
 * and rethrows. The methods keep no state between calls, so they can be called in any order.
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
	/// TemplateData의 요약 설명입니다.
	/// </summary>
	public class TemplateData
	{
		/// <summary>
		/// The trailing space lets a caller's where clause be appended directly, so whereStr must
		/// carry its own "where" keyword.
		/// </summary>
		private const string _SQL_SELECT = "select id, name, html_file, css_file from  template ";
		/// <summary>
		/// Lists only id, html_file and css_file, so an inserted row gets no name value from this
		/// class; DoInsert appends the closing parenthesis.
		/// </summary>
		private const string _SQL_INSERT = "insert into template(id,html_file,css_file)  values (";
		private const string _SQL_UPDATE = "update template set ";
		private const string _SQL_DELETE = "delete from template ";

		public TemplateData()
		{
		}

		//LOAD
		public TemplateInfo DoLoad(string whereStr , string orderStr)
		{
			// Returned unchanged when no row matches, so callers get an empty TemplateInfo rather
			// than null.
			TemplateInfo info = new TemplateInfo();
			StringBuilder strSQL = new StringBuilder() ;
			strSQL.Append(_SQL_SELECT);
			strSQL.Append(whereStr);
			// orderStr must not be null because Trim is called on it; a blank value falls back to
			// ordering by id.
			if( orderStr.Trim() == string.Empty )
				orderStr = " order by id";
			strSQL.Append(orderStr);
			
			try
			{
				//데이터를 가져오는 부분
				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( SqlDbAccess.CONN_STRING_NON_DTC,
					CommandType.Text, strSQL.ToString(), this.GetType().Name) )
				{
					if(rdr.HasRows) //데이터가 있다면
					{
						// Only the first row is read, so with a custom orderStr such as "order by
						// id desc" the row with the highest id is returned.
						rdr.Read();
						info = new TemplateInfo();
						
						info.Id = rdr["id"].ToString();
						// The direct casts need non-NULL name, html_file and css_file values; a
						// NULL in any of them makes the cast throw, while id goes through ToString
						// and accepts it.
						info.Name = (string)rdr["name"];
						info.Html_file = (string)rdr["html_file"];
						info.Css_file = (string)rdr["css_file"];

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
		public void DoInsert(TemplateInfo info)
		{
			StringBuilder strSQL = new StringBuilder() ;
			
			strSQL.Append(_SQL_INSERT);
			// id is written as a plain literal, while the two file columns use the N prefix so
			// they are sent as Unicode text.
			strSQL.Append("'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id.ToString()) + "'");
			strSQL.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Html_file) + "'");
			strSQL.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Css_file) + "'");
			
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
							// The statement runs inside the transaction, so a failure is rolled
							// back before the exception leaves the method.
							SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, strSQL.ToString(), this.GetType().Name );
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
		public void DoUpdate( TemplateInfo info, string whereStr )
		{
			StringBuilder strSQL = new StringBuilder() ;
			strSQL.Append(_SQL_UPDATE);
			// id is assigned too, so with a custom whereStr every matched row takes info.Id as its
			// new id.
			strSQL.Append(" id = '" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id.ToString()) + "' ");
			strSQL.Append(", html_file = N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Html_file) + "' ");
			strSQL.Append(", css_file = N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Css_file) + "' ");

			// whereStr must not be null; when it is blank, the update targets the row whose id
			// equals info.Id.
			if( whereStr.Trim() == string.Empty )
				strSQL.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id.ToString()) + "' ");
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
		public void DoDelete(TemplateInfo info )
		{
			StringBuilder strSQL = new StringBuilder() ;
			strSQL.Append(_SQL_DELETE);
			// Deletes by info.Id only; the other fields of info are ignored.
			strSQL.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id.ToString()) + "' ");
			
			try
			{
				using(SqlConnection conn = new SqlConnection( SqlDbAccess.CONN_STRING_NON_DTC ))
				{
					conn.Open();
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
			catch( Exception e )
			{
				throw e;
			}
		}

		/// <summary>
		/// Data가 존재하는지 조회하는 함수
		/// </summary>
		public bool DoCheckExist(TemplateInfo info )
		{
			StringBuilder strSQL = new StringBuilder() ;

			strSQL.Append(_SQL_SELECT);
			// Only the id is matched; the selected columns are never read.
			strSQL.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id.ToString()) + "' ");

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

			// Reached when at least one row matched.
			return true;
		
		}

	}
}
