/*
 * Reads and writes single rows of the authority table by building SQL text from fixed prefixes
 * plus caller-supplied where and order fragments. Values come from AuthorityInfo, pass through
 * ConvertUtil.SqlLiteral and are wrapped in quotes. Reads go through SqlDbAccess.ExecuteReader.
 * Each write opens its own connection and runs one statement inside a transaction that is
 * committed on success and rolled back on any exception before rethrowing.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using CaltalorNetLib;
using Caltalor.Model;
using Caltalor.DBAccess;

namespace Caltalor.DAL
{
	/// <summary>
	/// Summary description for AuthorityData.
	/// </summary>
	public class AuthorityData
	{
		/// <summary>
		/// The trailing space lets a caller's fragment such as "where id='a'" follow directly after
		/// the table name.
		/// </summary>
		private const string _SQL_SELECT = "select id,name from  authority ";
		/// <summary>
		/// Left open: DoInsert appends both values and the closing parenthesis.
		/// </summary>
		private const string _SQL_INSERT = "insert into authority(id,name)  values (";
		private const string _SQL_UPDATE = "update authority set ";
		private const string _SQL_DELETE = "delete from authority ";

		public AuthorityData()
		{
		}
		/// <summary>
		/// 读取数据库记录
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		/// <returns></returns>
		public Caltalor.Model.AuthorityInfo DoLoad(string whereStr, string orderStr) 
		{
			// Stays null when no row matches, so callers must check for null.
			AuthorityInfo info = null;
			System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
			sbSql.Append(_SQL_SELECT);
			sbSql.Append(whereStr);

			// An empty order defaults to id. Example: whereStr " where id='a'" with orderStr ""
			// gives "select id,name from  authority  where id='a' order by id".
			if (orderStr.Trim() == String.Empty) orderStr = " order by id";
			sbSql.Append(orderStr);
			
			try 
			{
                using(SqlDataReader dr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sbSql.ToString(), this.GetType().Name))
				{
					if (dr.HasRows)
					{
						// Only the first row is read; any further matches are ignored.
						dr.Read();
						info = new AuthorityInfo();
						// These casts throw if a column holds NULL.
						info.Id = (String) dr["id"];
						info.Name = (String) dr["name"];
					}
					dr.Close();
				}
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return info;
		}
		/// <summary>
		/// データーベースへ新記録
		/// </summary>
		/// <param name="info"></param>
		public void DoInsert(AuthorityInfo info) 
		{
		    System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
			sbSql.Append(_SQL_INSERT);
			sbSql.Append("'" + ConvertUtil.SqlLiteral(info.Id) + "'");		
			// The N prefix makes the name a Unicode string literal in SQL Server. Id is sent as a
			// plain literal.
			sbSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Name) + "'");	
			sbSql.Append(")");
			
			try 
			{			
                using(SqlConnection cieConnection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) 
                {
                    cieConnection.Open(); 
                    // The single insert runs in a transaction so that the failure path can roll
                    // back before the exception propagates.
                    using(SqlTransaction cieTransaction = cieConnection.BeginTransaction()) 
                    {
                        try 
                        {
                            SqlDbAccess.ExecuteNonQuery(cieTransaction, CommandType.Text, sbSql.ToString(), this.GetType().Name);

                            cieTransaction.Commit();
                        } 
                        catch (Exception ex) 
                        {
                            cieTransaction.Rollback();
                            throw ex;
                        }
                    }
                }
			} 
			catch (Exception e) 
			{
				throw e;
			}
		}
		/// <summary>
		/// データーベースを修正
		/// </summary>
		/// <param name="info"></param>
		/// <param name="whereStr"></param>
		public void DoUpdate(AuthorityInfo info, string whereStr) 
		{
		    System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
			sbSql.Append(_SQL_UPDATE);
			// id is also assigned from info.Id. With an empty whereStr the row is found by that
			// same Id, so the update rewrites the name but cannot move a row to a new id.
			sbSql.Append(" id = '" + ConvertUtil.SqlLiteral(info.Id) + "' ");
			sbSql.Append(", name = N'" + ConvertUtil.SqlLiteral(info.Name) + "' ");
			// Example: Id "x", Name "y" and empty whereStr build "update authority set  id = 'x' ,
			// name = N'y'  where id='x' ". A non-empty whereStr replaces that key and must bring
			// its own "where".
			if(whereStr.Trim() == String.Empty) 
			{
				sbSql.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
			}
			else
			{
				sbSql.Append(whereStr);
			}
			
			try 
			{			
                using(SqlConnection cieConnection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) 
                {
                    cieConnection.Open(); 
                    using(SqlTransaction cieTransaction = cieConnection.BeginTransaction()) 
                    {
                        try 
                        {
                            SqlDbAccess.ExecuteNonQuery(cieTransaction, CommandType.Text, sbSql.ToString(), this.GetType().Name);

                            cieTransaction.Commit();
                        } 
                        catch (Exception ex) 
                        {
                            cieTransaction.Rollback();
                            throw ex;
                        }
                    }
                }
			} 
			catch (Exception e) 
			{
				throw e;
			}
		}
		/// <summary>
		/// データーベースを削除
		/// </summary>
		/// <param name="info"></param>
		public void DoDelete(AuthorityInfo info) 
		{
			System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
			sbSql.Append(_SQL_DELETE);
			// Deletes by info.Id only; Name is not used.
			sbSql.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
			
			try 
			{			
                using(SqlConnection cieConnection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) 
                {
                    cieConnection.Open(); 
                    using(SqlTransaction cieTransaction = cieConnection.BeginTransaction()) 
                    {
                        try 
                        {
                            SqlDbAccess.ExecuteNonQuery(cieTransaction, CommandType.Text, sbSql.ToString(), this.GetType().Name);

                            cieTransaction.Commit();
                        } 
                        catch (Exception ex) 
                        {
                            cieTransaction.Rollback();
                            throw ex;
                        }
                    }
                }
			} 
			catch (Exception e) 
			{
				throw e;
			}
		}
		/// <summary>
		/// 検索記録はあるかどうかを見る
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public bool DoCheckExist(AuthorityInfo info) 
		{
			System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
			sbSql.Append(_SQL_SELECT);
			sbSql.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
			try 
			{
                using (SqlDataReader dr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sbSql.ToString(), this.GetType().Name))
				{
					// True as soon as any row with this id exists; no row is read.
					if (dr.HasRows) 
					{
						return true;
					} 
					else 
					{
						return false;
					}
				}
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
	}
}
