/*
 * Loads, deletes and imports many category_privilege rows. DoLoad runs a count query and a select
 * with the same caller where clause, storing the count in Length and appending each row to the
 * list exposed as ListData. DoImport appends rows read from a CSV file to that same list. DoDelete
 * removes matching rows in one transaction. The list is created once in the constructor and never
 * cleared, so repeated loads, or an import after a load, accumulate rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using Caltalor.DBAccess;

namespace  Caltalor.DAL {
	#region List
	/// <summary>
	/// List 用データデータ DAL である Category_privilegeDataList の概要の説明です。
	/// </summary>
	public class Category_privilegeDataList{
		#region SQL文定義域
		private string sqlSelect ="select id, user_id, category_id from  category_privilege ";
		private string sqlDelete ="delete from category_privilege ";
		/// <summary>
		/// {0} is replaced by the CSV file's name, which then stands where a table name would.
		/// </summary>
		private string sqlCSV ="select id, user_id, category_id from  {0} ";
		private string sqlCount ="select count(id) as count from category_privilege ";
		#endregion

		#region プロパティ

		//リスト取得用
		private System.Collections.ArrayList objList;

		//最大アイテム数
		private int maxItems;

		//取得開始番号
		private long startFrom;

		//検索結果数
		private long length=0;
		#endregion

		#region コンストラクタ
		public Category_privilegeDataList() {
			objList = new System.Collections.ArrayList();
		}
		#endregion

		#region Access方法リスト取得用プロパティ
		/// <summary>
		/// Returns the live list rather than a copy, so changes the caller makes show up in later
		/// reads.
		/// </summary>
		public System.Collections.IList ListData {
			get{ return objList; }
		}
		public int MaxItems {
			get{ return maxItems; }
			set{ maxItems = value; }
		}
		public long StartFrom {
			get{ return startFrom; }
			set{ startFrom = value; }
		}
		/// <summary>
		/// Holds the count from the last DoLoad. It stays 0 if no count row came back, and callers
		/// can overwrite it.
		/// </summary>
		public long Length {
			get{ return length; }
			set{ length = value; }
		}
		#endregion


		#region データベース読込メソッド
		/// <summary>
		/// 渡されたWHERE条件式とORDER条件式をセットし、
		/// データベースからCategory_privilegeInfoリストを読み込みます。
		/// </summary>
		/// <param name="whereStr">WHERE条件式</param>
		/// <param name="orderStr">ORDER条件式</param>
		public void DoLoad(string whereStr, string orderStr) {

			StringBuilder totalSql= new StringBuilder();
			StringBuilder selectSql = new StringBuilder();
			Caltalor.Model.Category_privilegeInfo obj;

			//order指定されていなければorder by id
			if (orderStr.Trim() == string.Empty) {
				orderStr=" order by id";
			}
			// Count and select run as separate queries on the same whereStr, so rows changed
			// between them can make Length differ from the number of rows added.
			totalSql.Append(sqlCount);
			totalSql.Append(whereStr);

			selectSql.Append(sqlSelect);
			selectSql.Append(whereStr);
			selectSql.Append(orderStr);

			try {
				//Count取得
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,totalSql.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						rdr.Read();
						length = Convert.ToInt64(rdr["count"]);
					}
				}
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,selectSql.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						//１件ずつListにセット
						while (rdr.Read()){
							obj = new Caltalor.Model.Category_privilegeInfo();
							obj.Id = rdr["id"].ToString();
							obj.User_id = rdr["user_id"].ToString();
							obj.Category_id = rdr["category_id"].ToString();
							objList.Add(obj);
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// 渡されたWHERE条件式をセットし、
		/// データベースの該当レコードをDeleteします。
		/// </summary>
		/// <param name="whereStr">WHERE条件式</param>
		public void DoDelete(string whereStr) {

			StringBuilder sqlTotal= new StringBuilder();
			sqlTotal.Append(sqlDelete);
			// An empty whereStr leaves a bare delete, which removes every row of the table.
			sqlTotal.Append(whereStr);

			using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)){
				myConn.Open();
				using (SqlTransaction myTrans = myConn.BeginTransaction()) {
						try {
							// On failure the transaction is rolled back and the error rethrown, so
							// a failed delete removes nothing.
							SqlDbAccess.ExecuteNonQuery(myTrans, CommandType.Text,sqlTotal.ToString(), this.GetType().Name);
							myTrans.Commit();
						}catch(Exception ex){
							myTrans.Rollback();
							throw ex;
						}
				}
			}
		}

		/// <summary>
		/// 渡されたCSVデータをインポートする
		/// </summary>
		/// <param name="filepath">CSVファイルのパス</param>
		public void DoImport(string filepath) {
			FileInfo info = new FileInfo(filepath);
			// The connection string receives the file's folder, and the query receives the file
			// name.
			string connectionString = string.Format(SqlDbAccess.CONN_STRING_CSV, info.DirectoryName);
			string SQL= string.Format(sqlCSV,info.Name);
			Caltalor.Model.Category_privilegeInfo obj;
			try {
				using (SqlDataReader rdr = SqlDbAccess.ExecuteCSVReader(connectionString ,CommandType.Text , SQL, this.GetType().Name)){
					if (rdr.HasRows){
						while (rdr.Read()){
							obj = new Caltalor.Model.Category_privilegeInfo();
							obj.Id = rdr["id"].ToString();
							obj.User_id = rdr["user_id"].ToString();
							obj.Category_id = rdr["category_id"].ToString();
							objList.Add(obj);
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}
		#endregion
	}
	#endregion
}
