/*
 * Reads and writes rows of the configure table, one record at a time, through ConfigureInfo.
 * Inserts and updates run the name and description through ConvertUtil.TagsReplaceStr2, writing
 * the result back into the caller's object, and then build literal SQL with
 * ConvertUtil.SqlLiteral. Each write runs in its own transaction that is rolled back and rethrown
 * on error. DoCheckExist, DoDelete and the default DoUpdate all match on info.Id, and GetMaxID
 * works out the next id as one above the current maximum.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using CaltalorNetLib;
using Caltalor.DBAccess;
using Caltalor.Model;


namespace Caltalor.DAL
{
	public class ConfigureData
	{
        private const string _SQL_SELECT = "select id,weblog_name,description,comment_flag,max_item,template_id from  configure ";

		private const string _SQL_INSERT = "insert into configure(weblog_name,description,comment_flag,max_item,template_id)  values (";

		private const string _SQL_UPDATE = "update configure set ";

		private const string _SQL_DELETE = "delete from configure ";

		private const string _SQL_GET_MAX_ID = "select max(id) as id  from configure ";

		public ConfigureData()
		{
		}


		/// <summary>
		/// Returns only the first row of the ordered result, or a ConfigureInfo with default fields
		/// when nothing matches.
		/// </summary>
		public ConfigureInfo DoLoad(string whereStr, string orderStr)
		{
		
			ConfigureInfo objInfo = new ConfigureInfo();		
			StringBuilder sbSQL = new StringBuilder();

			sbSQL.Append(_SQL_SELECT);
			sbSQL.Append(whereStr);			

			if(orderStr.Trim() == string.Empty)
			{
				orderStr = " order by id";
			}

			sbSQL.Append(orderStr);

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
						rdr.Read();

						objInfo = new ConfigureInfo();
                        objInfo.Id = rdr["id"].ToString();
						// These three columns are cast directly, so a NULL in any of them throws
						// InvalidCastException, while the ToString columns turn NULL into an empty
						// string.
						objInfo.Weblog_name = (string) rdr["weblog_name"];
						objInfo.Description = (string) rdr["description"];
						objInfo.Comment_flag = (string) rdr["comment_flag"];
                        objInfo.Max_item = rdr["max_item"].ToString();
                        objInfo.Template_id = rdr["template_id"].ToString();
					}
					rdr.Close();
				}
			}
			catch( Exception e)
			{
				throw e;
			}
			return objInfo;
		}


		public void DoInsert(ConfigureInfo info)
		{

			StringBuilder sbSQL = new StringBuilder();

			sbSQL.Append(_SQL_INSERT);

			// Stores the converted text back into info, so the caller's object holds the converted
			// name after the call.
			info.Weblog_name = ConvertUtil.TagsReplaceStr2(info.Weblog_name);
			// Name, description and comment_flag are written as N'' Unicode literals; max_item and
			// template_id as plain quoted literals.
			sbSQL.Append("N'" + ConvertUtil.SqlLiteral(info.Weblog_name,50) + "'");

			info.Description = ConvertUtil.TagsReplaceStr2(info.Description);
			sbSQL.Append(", N'" + ConvertUtil.SqlLiteral(info.Description) + "'");

			sbSQL.Append(", N'" + ConvertUtil.SqlLiteral(info.Comment_flag) + "'");

			sbSQL.Append(", '" + ConvertUtil.SqlLiteral(info.Max_item.ToString()) + "'");

			sbSQL.Append(", '" + ConvertUtil.SqlLiteral(info.Template_id.ToString()) + "'");

			sbSQL.Append(")");

			
			try
			{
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
			catch( Exception e)
			{
				throw e;
			}
		}

		public void DoUpdate(ConfigureInfo info, string whereStr)
		{
			
			StringBuilder sbSQL = new StringBuilder();

			sbSQL.Append(_SQL_UPDATE);

			info.Weblog_name = ConvertUtil.TagsReplaceStr2(info.Weblog_name);
			sbSQL.Append(" weblog_name = N'" + ConvertUtil.SqlLiteral(info.Weblog_name,50) + "' ");

			info.Description = ConvertUtil.TagsReplaceStr2(info.Description);
			sbSQL.Append(", description = N'" + ConvertUtil.SqlLiteral(info.Description) + "' ");

	
			sbSQL.Append(", comment_flag = N'" + ConvertUtil.SqlLiteral(info.Comment_flag) + "' ");

			
			sbSQL.Append(", max_item = '" + ConvertUtil.SqlLiteral(info.Max_item.ToString()) + "' ");

		
			sbSQL.Append(", template_id = '" + ConvertUtil.SqlLiteral(info.Template_id.ToString()) + "' ");


			// With an empty whereStr the row is chosen by info.Id, quotes doubled; otherwise
			// whereStr is used verbatim and info.Id is ignored.
			if(whereStr.Trim() == string.Empty)
			{
				sbSQL.Append(" where id='" + info.Id.Replace("'", "''") + "' ");
			}
			else
			{
				sbSQL.Append(whereStr);
			}

			try
			{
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
			catch( Exception e)
			{
				throw e;
			}
		}
		
		public void DoDelete(ConfigureInfo info)
		{
			
			StringBuilder	sbSQL = new StringBuilder();
			
			sbSQL.Append(_SQL_DELETE);
			// Matches one id with single quotes doubled, so at most the rows with that id are
			// removed.
			sbSQL.Append(" where id='" + info.Id.Replace("'", "''") + "' ");
						
			try
			{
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
			catch( Exception e)
			{
				throw e;
			}
		}
		public bool DoCheckExist(ConfigureInfo info)
		{
			StringBuilder sbSQL = new StringBuilder();

			sbSQL.Append(_SQL_SELECT);
			sbSQL.Append(" where id='" + info.Id.Replace("'", "''") + "' ");

			try
			{
				using(SqlDataReader rdr = SqlDbAccess.ExecuteReader(
						SqlDbAccess.CONN_STRING_NON_DTC, 
						CommandType.Text, 
						sbSQL.ToString(),
						this.GetType().Name))
				{
					// Any returned row counts as existing; no row is read.
					if(rdr.HasRows)
					{
						return true;
					}
					else
					{
						return false;
					}
				}     
			}
			catch( Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Counts by reading every configure row on the client rather than with a COUNT query.
		/// </summary>
		public long DoGetTotalRow()
		{
			long	totalRow = 0L;
			StringBuilder sbSQL = new StringBuilder();

			sbSQL.Append(_SQL_SELECT);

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
							totalRow++;
						}
					}
					rdr.Close();
				}
			}
			catch( Exception e)
			{
				throw e;
			}
			return totalRow;
		}


		public int GetMaxID()
		{
			int id=0;
			StringBuilder sbSQL = new StringBuilder();

			sbSQL.Append(_SQL_GET_MAX_ID);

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
						rdr.Read();
						// A maximum of 7 yields 8. On an empty table max(id) is NULL, the
						// conversion throws, and the catch returns 1.
						id = Convert.ToInt32(rdr["id"]) + 1;
					}
					rdr.Close();
				}
			}
			catch
			{
				// Any failure, including a database error, yields 1.
				id = 1;
			}
			return id ;
		}


	


	}
}
