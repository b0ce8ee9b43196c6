/*
 * Reads, inserts, updates, deletes and checks for rows of the ping table, each located by its id
 * column unless a caller passes its own filter. Each write builds one SQL string from a PingInfo,
 * passing every value through ConvertUtil.SqlLiteral. It then runs the string on a new connection
 * in its own transaction, committing on success and rolling back before rethrowing. No state is
 * kept between calls, so one instance can be reused freely.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;

using Caltalor.DBAccess;
using Caltalor.Model;

namespace  Caltalor.DAL {
	#region Info
	/// <summary>
	/// DAL「PingData」の概要を表に記述します。
	/// </summary>
	public class PingData{
		//SQL文定義用
		private string sqlSelect ="select id,name,url from  ping ";
		/// <summary>
		/// DoInsert appends the id, name and url values in that order, then the closing
		/// parenthesis.
		/// </summary>
		private string sqlInsert ="insert into ping(id,name,url)  values (";
		private string sqlUpdate ="update ping set ";
		private string sqlDelete ="delete from ping ";

		public PingData() {
		}
		#region Ping取得用メソッド

		/// <summary>
		/// 渡されたWHRER条件式、とORDER条件式をセットし、
		/// データベースPingからデータを１件取得します。
		/// </summary>
		/// <param name="whereStr">WHRE条件式</param>
		/// <param name="orderStr">ORDER条件式</param>
		public Caltalor.Model.PingInfo DoLoad (string whereStr, string orderStr){

			// Returns null when nothing matches; when several rows match, only the first in
			// orderStr order (default " order by id") is returned. whereStr must start with a
			// space, and a null orderStr throws at Trim.
			Caltalor.Model.PingInfo info = null;
			StringBuilder sqlBuf = new StringBuilder();
			sqlBuf.Append(sqlSelect);
			sqlBuf.Append(whereStr);
			if (orderStr.Trim() == string.Empty) {
				orderStr=" order by id";
			}
			sqlBuf.Append(orderStr);

			try {
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,sqlBuf.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						rdr.Read();
					   info = new Caltalor.Model.PingInfo();
					   info.Id   = rdr["id"].ToString();
					   info.Name = rdr["name"].ToString();
					   info.Url  = rdr["url"].ToString();
					}
					rdr.Close();
				}
			} catch (Exception ex) {
				throw ex;
			}
			return info;
		}
		#endregion

		/// <summary>
		/// 渡されたデータインスタンスをデータベースに挿入します。
		/// </summary>
		/// <param name="info">PingInfo の説明</param>
		public void DoInsert(Caltalor.Model.PingInfo info) {
				StringBuilder sqlTotal= new StringBuilder();
				sqlTotal.Append(sqlInsert);
				// id is written as a plain literal, while name and url use N'...' so they are sent
				// as Unicode literals.
				sqlTotal.Append("'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "'");
				sqlTotal.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Name) + "'");
				sqlTotal.Append(", N'" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Url) + "'");
				sqlTotal.Append(")");
				//実行
				try{
					using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)){
						myConn.Open();
						using (SqlTransaction myTrans = myConn.BeginTransaction()) {
							try {
								SqlDbAccess.ExecuteNonQuery(myTrans, CommandType.Text,sqlTotal.ToString(), this.GetType().Name);
								myTrans.Commit();
							}catch(Exception ex){
								myTrans.Rollback();
								throw ex;
							}
						}
					}
				}catch(Exception ex){
					throw ex;
				}
		}
		/// <summary>
		/// 渡されたデータとデータベースのデータを照合して、
		/// 一致するデータをアップデート
		/// </summary>
		/// <param name="info">PingInfo の説明</param>
		public void DoUpdate(Caltalor.Model.PingInfo info, string whereStr) {

				// The SET clause also rewrites id with info.Id. An empty whereStr targets the row
				// whose id equals info.Id; any other whereStr replaces that default verbatim and
				// must contain its own " where".
				StringBuilder sqlTotal= new StringBuilder();
				sqlTotal.Append(sqlUpdate);
				sqlTotal.Append(" id = '"          + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "' ");
				sqlTotal.Append(", name = N'"      + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Name) + "' ");
				sqlTotal.Append(", url = N'"       + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Url) + "' ");
				//WHERE
				if (whereStr.Trim() == string.Empty) {
					sqlTotal.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "' ");
				} else {
					sqlTotal.Append(whereStr);
				}

				try{
					using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)){
						myConn.Open();
						using (SqlTransaction myTrans = myConn.BeginTransaction()) {
							try {
								SqlDbAccess.ExecuteNonQuery(myTrans, CommandType.Text,sqlTotal.ToString(), this.GetType().Name);
								myTrans.Commit();
							}catch(Exception ex){
								myTrans.Rollback();
								throw ex;
							}
						}
					}
				}catch(Exception ex){
					throw ex;
				}
		}
		/// <summary>
		/// 渡されたデータとデータベースのデータを照合して、
		/// 一致するデータを削除
		/// </summary>
		/// <param name="info">PingInfo の説明</param>
		public void DoDelete(Caltalor.Model.PingInfo info) {

			// Rows are chosen only by info.Id; the other fields of info are ignored.
			StringBuilder sqlTotal= new StringBuilder();
			sqlTotal.Append(sqlDelete);

			sqlTotal.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "' ");


			try{
				using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)){
					myConn.Open();
					using (SqlTransaction myTrans = myConn.BeginTransaction()) {
						try {
							SqlDbAccess.ExecuteNonQuery(myTrans, CommandType.Text,sqlTotal.ToString(), this.GetType().Name);
							myTrans.Commit();
						}catch(Exception ex){
							myTrans.Rollback();
							throw ex;
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}
		/// <summary>
		/// Returns true when at least one ping row has info.Id and false otherwise; the early
		/// return still disposes the reader through using.
		/// </summary>
		public bool DoCheckExist(Caltalor.Model.PingInfo info) {

			StringBuilder sqlTotal= new StringBuilder();
			sqlTotal.Append(sqlSelect);
			sqlTotal.Append(" where id='" + CaltalorNetLib.ConvertUtil.SqlLiteral(info.Id) + "' ");

			try {
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,sqlTotal.ToString(), this.GetType().Name)){
				   if (rdr.HasRows == false){
					   return false;
				   }
				}
			}catch (Exception ex) {
				throw ex;
			}
			return true;
		}
	}
	#endregion
}
