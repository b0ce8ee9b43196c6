/*
 * Reads and writes single rows of category_privilege, which pairs a user_id with a category_id.
 * DoLoad appends caller text to the select and fills one Category_privilegeInfo from the first
 * row, or returns null. The other methods pass values as parameters through SqlParameterDbAccess,
 * each on its own connection and transaction. Insert leaves id to the database, delete matches on
 * the user and category pair, and the existence check matches on id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using Caltalor.DBAccess;
using Caltalor.Model;

namespace Caltalor.DAL {
	#region Info
	/// <summary>
	/// DAL「Category_privilegeData」: category_privilege テーブル（記事作成禁止ユーザー）１件の読込、登録、更新、削除
	/// </summary>
	public class Category_privilegeData {
		//SQL文定義用
		private const string _SQL_SELECT = "select id, user_id, category_id from  category_privilege ";
		private const string _SQL_INSERT = "insert into category_privilege(user_id,category_id) values (@user_id, @category_id)";
		private const string _SQL_UPDATE = "update category_privilege set user_id = @user_id, category_id = @category_id ";
		private const string _SQL_DELETE = "delete from category_privilege where user_id=@user_id and category_id=@category_id";

		public Category_privilegeData() {
		}

		/// <summary>
		/// 渡されたWHRER条件式、とORDER条件式をセットし、
		/// データベースCategory_privilegeからデータを１件取得します。
		/// </summary>
		/// <param name="whereStr">WHRE条件式</param>
		/// <param name="orderStr">ORDER条件式</param>
		public Category_privilegeInfo DoLoad(string whereStr, string orderStr) {
			Category_privilegeInfo info = null;
			StringBuilder sqlBuf = new StringBuilder();
			sqlBuf.Append(_SQL_SELECT);
			sqlBuf.Append(whereStr);
			// A null orderStr throws at Trim. An empty one sorts by id, so the row returned is the
			// one with the lowest id.
			if (orderStr.Trim() == string.Empty) {
				orderStr = " order by id";
			}
			sqlBuf.Append(orderStr);

			try {
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlBuf.ToString(), this.GetType().Name)) {
					if (rdr.HasRows) {
						rdr.Read();
						info = new Category_privilegeInfo();
						info.Id = rdr["id"].ToString();
						info.User_id = rdr["user_id"].ToString();
						info.Category_id = rdr["category_id"].ToString();
					}
					rdr.Close();
				}
			} catch (Exception ex) {
				throw ex;
			}
			return info;
		}

		/// <summary>
		/// 渡されたデータインスタンスをデータベースに挿入します。
		/// </summary>
		public void DoInsert(Category_privilegeInfo info) {
			try {
				SqlParameterDbAccess.ExecuteNonQuery(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_INSERT,
					"@user_id", info.User_id, "@category_id", info.Category_id);
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// 渡されたデータとデータベースのデータを照合して、
		/// 一致するデータをアップデート（whereStr が空の場合は id で照合）
		/// </summary>
		public void DoUpdate(Category_privilegeInfo info, string whereStr) {
			// A blank whereStr means the row with info.Id is updated. Any other text replaces that
			// clause and must begin with a space.
			string sqlStr = _SQL_UPDATE + ((whereStr.Trim() == string.Empty) ? " where id=@id " : whereStr);
			try {
				SqlParameterDbAccess.ExecuteNonQuery(SqlDbAccess.CONN_STRING_NON_DTC, sqlStr,
					"@id", info.Id, "@user_id", info.User_id, "@category_id", info.Category_id);
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// ユーザーとカテゴリが一致するデータを削除
		/// </summary>
		public void DoDelete(Category_privilegeInfo info) {
			try {
				// Every row with this user and category is removed, so duplicate pairs go
				// together; info.Id is not used.
				SqlParameterDbAccess.ExecuteNonQuery(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_DELETE,
					"@user_id", info.User_id, "@category_id", info.Category_id);
			} catch (Exception ex) {
				throw ex;
			}
		}

		public bool DoCheckExist(Category_privilegeInfo info) {
			try {
				// Checks by info.Id, unlike DoDelete, which matches on the pair.
				using (SqlDataReader rdr = SqlParameterDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_SELECT + " where id=@id", "@id", info.Id)) {
					return rdr.HasRows;
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
	}
	#endregion
}
