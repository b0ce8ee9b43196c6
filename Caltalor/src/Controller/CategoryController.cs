/*
 * Thin layer between the pages and the Caltalor.BLL category classes. Single-row loads build where
 * clauses with quotes doubled by ConvertUtil.SqlLiteral. Paged list methods set StartFrom, and
 * sometimes MaxItems, on a fresh list object and read its Length as the total after loading. Two
 * helpers join category ids into comma-separated strings.
 */
using System;
using System.Collections;
using CaltalorNetLib;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for CategoryController.
	/// </summary>
	public class CategoryController
	{
		//コンストラクタ
		public CategoryController()
		{
		}
		/// <summary>
		/// カテゴリの読み込み（parentIdが空の場合はidのみ、該当なしは空のCategoryInfo）
		/// </summary>
		public CategoryInfo DoLoad(string id, string parentId)
		{
			CategoryInfo info;
			// Only an empty string takes the id-only path; null goes to the where-clause branch.
			if (parentId == string.Empty)
			{
				info = new Caltalor.BLL.Category().DoLoad(id);
			}
			else
			{
				// Both values have their quotes doubled before they go into the literals, so id
				// "a'b" becomes 'a''b'.
				info = new Caltalor.BLL.Category().DoLoad(" where id='" + ConvertUtil.SqlLiteral(id) + "' and parent_id='" + ConvertUtil.SqlLiteral(parentId) + "'", string.Empty);
			}
			// A missing row yields a new, empty CategoryInfo, so callers get an object rather than
			// null.
			return (info == null) ? new CategoryInfo() : info;
		}
		/// <summary>
		/// カテゴリの読み込み
		/// </summary>
		public CategoryInfo DoLoad(string id)
		{
			return DoLoad(id, string.Empty);
		}
		/// <summary>
		/// 親カテゴリ登録
		/// </summary>
		public void DoInsertParent(CategoryInfo info)
		{
			new Caltalor.BLL.Category().DoInsertParent(info);
		}
		/// <summary>
		/// サブカテゴリ登録
		/// </summary>
		public void DoInsertSub(CategoryInfo info)
		{
			new Caltalor.BLL.Category().DoInsertSub(info);
		}
		/// <summary>
		/// カテゴリ名の更新
		/// </summary>
		public void DoUpdateName(CategoryInfo info, string id)
		{
			new Caltalor.BLL.Category().DoUpdateName(info, id);
		}
		/// <summary>
		/// 管理画面のカテゴリ一覧（startFromは0始まり）
		/// </summary>
		public ArrayList DoLoadList(long startFrom, out long total)
		{
			Caltalor.BLL.CategoryList tableList = new Caltalor.BLL.CategoryList();
			tableList.StartFrom = startFrom;
			// The page size comes from the blog settings, which are read from the database on each
			// call.
			tableList.MaxItems = new ConfigureController().DoGetMaxItem();
			ArrayList rtnList = (ArrayList) tableList.DoLoadList();
			// Length is read after the load call, so it reflects the query just run.
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// カテゴリ一覧（startFromは1始まり）
		/// </summary>
		public ArrayList DoLoadList(string whereStr, string orderStr, long startFrom, int maxItem, out long total)
		{
			Caltalor.BLL.CategoryList tableList = new Caltalor.BLL.CategoryList();
			tableList.StartFrom = startFrom;
			tableList.MaxItems = maxItem;
			ArrayList rtnList = (ArrayList) tableList.DoLoadCategory(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// 同じ親を持つカテゴリ（並び順）
		/// </summary>
		public ArrayList DoLoadListSubCategory(string id)
		{
			return (ArrayList) new Caltalor.BLL.CategoryList().DoLoadListSubCategory(id);
		}
		/// <summary>
		/// 並び順の入れ替え（Sort_noは呼び出し側で入れ替え済み）
		/// </summary>
		public void DoUpdate(CategoryInfo info1, CategoryInfo info2)
		{
			new Caltalor.BLL.Category().DoUpdate(info1, info2);
		}
		/// <summary>
		/// サブカテゴリの親の変更
		/// </summary>
		public void DoUpdate(CategoryInfo info)
		{
			new Caltalor.BLL.Category().DoUpdate(info);
		}
		/// <summary>
		/// メニュー用のカテゴリ一覧（公開記事数付き）
		/// </summary>
		public ArrayList DoLoadListForMenu(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.CategoryList tableList = new Caltalor.BLL.CategoryList();
			tableList.StartFrom = startFrom;
			// MaxItems is not set here, so the list object's own default applies.
			ArrayList rtnList = (ArrayList) tableList.DoLoadForMenu(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// ユーザーの記事作成禁止カテゴリのid（"1,2"の形式、ない場合は"-1"）
		/// </summary>
		public string GetProhibitListCategory(string userId)
		{
			IList list = new Caltalor.BLL.Category_privilegeList().DoLoad(" where user_id='" + ConvertUtil.SqlLiteral(userId) + "'", string.Empty);
			string ids = string.Empty;
			foreach (Category_privilegeInfo info in list)
			{
				// Joins ids with commas: rows 3 and 5 give "3" and then "3,5".
				ids += (ids == string.Empty ? "" : ",") + info.Category_id;
			}
			return (ids == string.Empty) ? "-1" : ids;
		}
		/// <summary>
		/// 禁止カテゴリ以外のカテゴリ（親、子の順）
		/// </summary>
		public ArrayList DoLoadCategory(string prohibitCategory)
		{
			return (ArrayList) new Caltalor.BLL.CategoryList().DoLoad(prohibitCategory);
		}
		/// <summary>
		/// カテゴリとそのサブカテゴリのid（"1,2"の形式）
		/// </summary>
		public string GetListCategoryID(string id)
		{
			// Matches the category itself and its direct children, by id or by parent_id.
			string whereStr = " where id='" + ConvertUtil.SqlLiteral(id) + "' or parent_id='" + ConvertUtil.SqlLiteral(id) + "'";
			string ids = string.Empty;
			foreach (CategoryInfo info in new Caltalor.BLL.CategoryList().DoLoad(whereStr, string.Empty))
			{
				ids += (ids == string.Empty ? "" : ",") + info.Id;
			}
			// Returns an empty string when nothing matches, unlike GetProhibitListCategory, which
			// returns "-1".
			return ids;
		}
		/// <summary>
		/// 親カテゴリ一覧
		/// </summary>
		public ArrayList DoLoadParent()
		{
			return (ArrayList) new Caltalor.BLL.CategoryList().DoLoadParent();
		}
	}
}
