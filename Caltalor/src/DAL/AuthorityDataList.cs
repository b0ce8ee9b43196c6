/*
 * Loads, deletes and imports lists of authority rows, collecting loaded rows as AuthorityInfo
 * objects in one ArrayList exposed as ListData. DoLoad runs a count query and then the select with
 * the same where fragment, so Length holds the total number of matches. DoImport reads the same
 * two columns from a CSV file through a CSV connection string built from the file's folder. Every
 * load appends to the list, so one instance gathers the results of all its calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Collections;
using CaltalorNetLib;
using Caltalor.Model;
using Caltalor.DBAccess;

namespace Caltalor.DAL
{
	/// <summary>
	/// Summary description for AuthorityDataList.
	/// </summary>
	public class AuthorityDataList
	{
		//SQL文
		private const string _SQL_SELECT = "select id, name from  authority ";
		private const string _SQL_DELETE = "delete from authority ";
        /// <summary>
        /// {0} is replaced by the CSV file's name, which serves as the table name.
        /// </summary>
        private const string _SQL_CSV = "select id, name from  {0} ";
		private const string _SQL_COUNT = "select count(id) as count from authority ";
		//インスタンス変数
		private ArrayList _objList;
		private int _maxItems;
		private long _startFrom;
		private long _length;
		private int _realLength;
		//コンストラクタ
		public AuthorityDataList() 
		{
			// Created once per instance. DoLoad and DoImport only append to it, so a second call
			// on the same object returns both result sets together.
			_objList = new ArrayList();			
		}
		/// <summary>
		/// データー
		/// </summary>
		public IList ListData 
		{
			get { return _objList; }
		}
		/// <summary>
		/// 数値指定
		/// </summary>
		public int MaxItems 
		{
			get { return _maxItems; }
			set { _maxItems = value; }
		}
		/// <summary>
		/// 指定数値以後
		/// </summary>
		public long StartFrom 
		{
			get { return _startFrom; }
			set { _startFrom = value; }
		}
		/// <summary>
		/// データーベースから相対する数値
		/// </summary>
		public long Length 
		{
			get { return _length; }
			set { _length = value; }
		}
		/// <summary>
		/// 現在のdata readerの数値
		/// </summary>
		public int RealLength 
		{
			get { return _realLength; }
			set { _realLength = value; }
		}

		/// <summary>
		/// データベースからデーターを読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		public void DoLoad(string whereStr, string orderStr) 
		{
			System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
			System.Text.StringBuilder sbSqlresult = new System.Text.StringBuilder();

			AuthorityInfo info = new AuthorityInfo();

			// An empty order defaults to id; orderStr must be non-null because Trim is called on
			// it.
			if (orderStr.Trim() == String.Empty) orderStr = " order by id";

			// The count uses the same whereStr as the select, e.g. " where name like N'a%'" gives
			// "select count(id) as count from authority  where name like N'a%'".
			sbSql.Append(_SQL_COUNT);
			sbSql.Append(whereStr);

			sbSqlresult.Append(_SQL_SELECT);
			sbSqlresult.Append(whereStr);
			sbSqlresult.Append(orderStr);			
			
			try 
			{
				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sbSql.ToString(), this.GetType().Name))
				{
					if (dr.HasRows) 
					{
						dr.Read();
						// If the count query yields no row, _length keeps its previous value.
						_length = Convert.ToInt64(dr["count"]);
					}
				}

				using(SqlDataReader dr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sbSqlresult.ToString(), this.GetType().Name))
				{					
					if (dr.HasRows) 
					{
						while (dr.Read()) 
						{
							// A new object per row, so each list entry is independent; the casts
							// below throw on NULL columns.
							info = new AuthorityInfo();
							info.Id = (String) dr["id"];
							info.Name = (String) dr["name"];							

							_objList.Add(info);
						}
					}
				}
			} 
			catch (Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// データーの削除
		/// </summary>
		/// <param name="whereStr"></param>
		public void DoDelete(string whereStr) 
		{
			System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
			sbSql.Append(_SQL_DELETE);
			// An empty whereStr produces "delete from authority ", which removes every row.
			sbSql.Append(whereStr);
			
			// 削除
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
		/// <summary>
		/// CSVファイルからのインポート
		/// </summary>
		/// <param name="filepath"></param>
		public void DoImport(string filepath) 
		{
			FileInfo fileInfo = new FileInfo(filepath);
			AuthorityInfo info = new AuthorityInfo();
			string connstring = string.Empty;

			try 
			{				
				// The directory is placed into the CSV connection string template, and the file
				// name into the query. For example "C:\data\auth.csv" yields directory "C:\data"
				// and query "select id, name from  auth.csv ".
				connstring = string.Format(SqlDbAccess.CONN_STRING_CSV, fileInfo.DirectoryName);
                using(SqlDataReader dr = SqlDbAccess.ExecuteCSVReader(connstring, CommandType.Text, string.Format(_SQL_CSV, fileInfo.Name), this.GetType().Name))
				{
					if (dr.HasRows) 
					{
						while (dr.Read()) 
						{
							info = new AuthorityInfo();
							// ToString turns a DBNull cell into an empty string, so blank CSV
							// cells load as "" instead of throwing as the casts in DoLoad do.
							info.Id = dr["id"].ToString();
							info.Name = dr["name"].ToString();
							_objList.Add(info);
						}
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
