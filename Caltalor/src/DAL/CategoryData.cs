/*
 * Reads and writes single rows of the category table. Loads build SQL either from caller text,
 * with whereStr and orderStr appended as given, or with an @id parameter; SetObjectValues then
 * turns the first row into a CategoryInfo or null. Writes go through SqlParameterDbAccess. The
 * sub-category insert, the move and the two-row sort swap each open their own connection and
 * transaction, so reading the next sort_no and writing it, or both swaps, succeed or fail
 * together. The reparenting DoUpdate instead runs inside a transaction the caller owns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using Caltalor.DBAccess;
using Caltalor.Model;
using CaltalorNetLib;

namespace Caltalor.DAL {
	#region Info
	/// <summary>
	/// DAL「CategoryData」: category テーブル１件の読込、登録、更新、削除
	/// （親カテゴリは parent_id=1、id=1 はルートの行）
	/// </summary>
	public class CategoryData {
		//SQL文定義用
		private const string _SQL_SELECT = "select id, name, parent_id, sort_no from  category ";
		/// <summary>
		/// Takes id from the caller, while _SQL_INSERT_NEW leaves id out so the database supplies
		/// it.
		/// </summary>
		private const string _SQL_INSERT = "insert into category(id,name,parent_id,sort_no) values (@id, @name, @parent_id, @sort_no)";
		private const string _SQL_INSERT_NEW = "insert into category(name,parent_id,sort_no) values (@name, @parent_id, @sort_no)";
		private const string _SQL_UPDATE = "update category set ";
		private const string _SQL_DELETE = "delete from category ";
		/// <summary>
		/// max over a parent with no children still returns one row holding NULL, which
		/// GetNextSortNo turns into 1.
		/// </summary>
		private const string _SQL_GET_MAX_SORT_NO = "select max(sort_no) as sort_no from category where parent_id=@parent_id";

		public CategoryData() {
		}

		#region Category取得用メソッド
		/// <summary>
		/// 渡されたWHRER条件式、とORDER条件式をセットし、
		/// データベースCategoryからデータを１件取得します。
		/// </summary>
		/// <param name="whereStr">WHRE条件式</param>
		/// <param name="orderStr">ORDER条件式</param>
		public CategoryInfo DoLoad(string whereStr, string orderStr) {
			CategoryInfo info = null;
			StringBuilder sqlBuf = new StringBuilder();
			sqlBuf.Append(_SQL_SELECT);
			sqlBuf.Append(whereStr);
			// whereStr is appended raw, so it must begin with a space and where, or be empty for
			// all rows. A null orderStr throws here at Trim.
			if (orderStr.Trim() == string.Empty) {
				orderStr = " order by id";
			}
			sqlBuf.Append(orderStr);

			try {
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sqlBuf.ToString(), this.GetType().Name)) {
					info = SetObjectValues(rdr);
				}
			} catch (Exception ex) {
				throw ex;
			}
			return info;
		}

		/// <summary>
		/// idでデータを１件取得します。
		/// </summary>
		/// <param name="idStr">id</param>
		public CategoryInfo DoLoad(string idStr) {
			CategoryInfo info = null;
			try {
				using (SqlDataReader rdr = SqlParameterDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_SELECT + " where id=@id", "@id", idStr)) {
					info = SetObjectValues(rdr);
				}
			} catch (Exception ex) {
				throw ex;
			}
			return info;
		}

		/// <summary>
		/// Reads at most the first row and closes the reader. With no rows it returns null, and a
		/// NULL column becomes an empty string through DBNull.ToString.
		/// </summary>
		private CategoryInfo SetObjectValues(SqlDataReader rdr) {
			CategoryInfo info = null;
			if (rdr.HasRows) {
				rdr.Read();
				info = new CategoryInfo();
				info.Id = rdr["id"].ToString();
				info.Name = rdr["name"].ToString();
				info.Parent_id = rdr["parent_id"].ToString();
				info.Sort_no = rdr["sort_no"].ToString();
			}
			rdr.Close();
			return info;
		}
		#endregion

		#region 登録
		/// <summary>
		/// 渡されたデータインスタンス（idを含む）をデータベースに挿入します。
		/// </summary>
		public void DoInsert(CategoryInfo info) {
			try {
				SqlParameterDbAccess.ExecuteNonQuery(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_INSERT,
					"@id", info.Id, "@name", info.Name, "@parent_id", info.Parent_id, "@sort_no", info.Sort_no);
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// 親カテゴリを登録します。（Parent_id="1"、Sort_no="0" は呼び出し側で設定）
		/// </summary>
		public void DoInsertParent(CategoryInfo info) {
			// The converted name is written back into info, so the caller's object changes too.
			info.Name = ConvertUtil.TagsReplaceStr2(info.Name);
			try {
				SqlParameterDbAccess.ExecuteNonQuery(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_INSERT_NEW,
					"@name", info.Name, "@parent_id", info.Parent_id, "@sort_no", info.Sort_no);
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// サブカテゴリを登録します。sort_no は同じ親の中の最後（最大＋１）です。
		/// </summary>
		public void DoInsertSub(CategoryInfo info) {
			info.Name = ConvertUtil.TagsReplaceStr2(info.Name);
			try {
				using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) {
					myConn.Open();
					using (SqlTransaction myTrans = myConn.BeginTransaction()) {
						try {
							// Reading the maximum and inserting share one transaction. For
							// children with sort_no 1, 2 and 4, the maximum is 4 and the new row
							// gets "5".
							info.Sort_no = GetNextSortNo(myTrans, info.Parent_id);
							SqlParameterDbAccess.ExecuteNonQuery(myTrans, _SQL_INSERT_NEW,
								"@name", info.Name, "@parent_id", info.Parent_id, "@sort_no", info.Sort_no);
							myTrans.Commit();
						} catch (Exception ex) {
							myTrans.Rollback();
							throw ex;
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// 親カテゴリの中の次の sort_no（最大＋１、ない場合は１）
		/// </summary>
		private string GetNextSortNo(SqlTransaction trans, string parentId) {
			object sortNo = SqlParameterDbAccess.ExecuteScalar(trans, _SQL_GET_MAX_SORT_NO, "@parent_id", parentId);
			if (sortNo == null || sortNo == DBNull.Value) {
				return "1";
			}
			return (Convert.ToInt32(sortNo) + 1).ToString();
		}
		#endregion

		#region 更新
		/// <summary>
		/// 渡されたデータとデータベースのデータを照合して、
		/// 一致するデータをアップデート（whereStr が空の場合は id で照合）
		/// </summary>
		public void DoUpdate(CategoryInfo info, string whereStr) {
			StringBuilder sqlTotal = new StringBuilder();
			sqlTotal.Append(_SQL_UPDATE);
			sqlTotal.Append(" name = @name, parent_id = @parent_id, sort_no = @sort_no ");
			// An empty or blank whereStr updates by info.Id. Otherwise the caller's clause is
			// used, and @id is supplied but may go unreferenced.
			if (whereStr.Trim() == string.Empty) {
				sqlTotal.Append(" where id=@id ");
			} else {
				sqlTotal.Append(whereStr);
			}
			try {
				SqlParameterDbAccess.ExecuteNonQuery(SqlDbAccess.CONN_STRING_NON_DTC, sqlTotal.ToString(),
					"@id", info.Id, "@name", info.Name, "@parent_id", info.Parent_id, "@sort_no", info.Sort_no);
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// サブカテゴリを別の親カテゴリへ移動します。（新しい親の中の最後）
		/// </summary>
		public void DoUpdate(CategoryInfo info) {
			try {
				using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) {
					myConn.Open();
					using (SqlTransaction myTrans = myConn.BeginTransaction()) {
						try {
							// The moved row is placed after the new parent's last child. For a
							// parent whose maximum is 3 it gets 4, and its old siblings keep their
							// numbers, leaving a gap.
							info.Sort_no = GetNextSortNo(myTrans, info.Parent_id);
							SqlParameterDbAccess.ExecuteNonQuery(myTrans, _SQL_UPDATE + " parent_id = @parent_id, sort_no = @sort_no where id=@id",
								"@id", info.Id, "@parent_id", info.Parent_id, "@sort_no", info.Sort_no);
							myTrans.Commit();
						} catch (Exception ex) {
							myTrans.Rollback();
							throw ex;
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// ２件の sort_no を保存します。（並び順の入れ替え）
		/// </summary>
		public void DoUpdate(CategoryInfo info1, CategoryInfo info2) {
			string sqlStr = _SQL_UPDATE + " sort_no = @sort_no where id=@id";
			try {
				using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)) {
					myConn.Open();
					using (SqlTransaction myTrans = myConn.BeginTransaction()) {
						try {
							// The caller passes the numbers already exchanged, for example A=2 and
							// B=1 when A had 1 and B had 2. The shared transaction stops one row
							// changing without the other.
							SqlParameterDbAccess.ExecuteNonQuery(myTrans, sqlStr, "@id", info1.Id, "@sort_no", info1.Sort_no);
							SqlParameterDbAccess.ExecuteNonQuery(myTrans, sqlStr, "@id", info2.Id, "@sort_no", info2.Sort_no);
							myTrans.Commit();
						} catch (Exception ex) {
							myTrans.Rollback();
							throw ex;
						}
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// カテゴリ名を更新します。
		/// </summary>
		public void DoUpdateName(CategoryInfo info, string id) {
			// The row is found by the id argument, not by info.Id.
			info.Name = ConvertUtil.TagsReplaceStr2(info.Name);
			try {
				SqlParameterDbAccess.ExecuteNonQuery(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_UPDATE + " name = @name where id=@id",
					"@id", id, "@name", info.Name);
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// カテゴリ削除のトランザクションの中で、削除するカテゴリのサブカテゴリを
		/// その親（親カテゴリの場合は 1）の下へ移します。
		/// </summary>
		public void DoUpdate(SqlTransaction trans, CategoryInfo info) {
			try {
				// info.Id names the category being removed and info.Parent_id the new parent.
				// Every row whose parent_id equals info.Id is moved in one statement.
				SqlParameterDbAccess.ExecuteNonQuery(trans, _SQL_UPDATE + " parent_id = @parent_id where parent_id=@id",
					"@id", info.Id, "@parent_id", info.Parent_id);
			} catch (Exception ex) {
				throw ex;
			}
		}
		#endregion

		#region 削除
		/// <summary>
		/// 渡されたデータとデータベースのデータを照合して、
		/// 一致するデータを削除
		/// </summary>
		public void DoDelete(CategoryInfo info) {
			try {
				// Deletes only the row itself; rows that name it as their parent are left as they
				// are.
				SqlParameterDbAccess.ExecuteNonQuery(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_DELETE + " where id=@id", "@id", info.Id);
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// Returns true when a row with info.Id exists. Disposing the reader also closes its
		/// connection, since the reader was opened with CloseConnection.
		/// </summary>
		public bool DoCheckExist(CategoryInfo info) {
			try {
				using (SqlDataReader rdr = SqlParameterDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, _SQL_SELECT + " where id=@id", "@id", info.Id)) {
					return rdr.HasRows;
				}
			} catch (Exception ex) {
				throw ex;
			}
		}
		#endregion
	}
	#endregion
}
