/*
 * Gives pages a thin layer over Caltalor.BLL.User and UserList. Single-user calls create a User
 * object per call. List calls create a UserList, set StartFrom, load, and report the matching
 * count through total from its Length. DoLoad and DoUpdate turn an id into a where clause
 * themselves, while the list methods pass caller-built where and order strings on as they are.
 */
using System;
using System.Collections;
using CaltalorNetLib;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for UserController.
	/// </summary>
	public class UserController
	{
		//コンストラクタ
		public UserController()
		{
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		public ArrayList DoLoadList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.UserList tableList = new Caltalor.BLL.UserList();
			tableList.StartFrom = startFrom;
			ArrayList rtnList = (ArrayList) tableList.DoLoad(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// ユーザーの読み込み（該当なしは空のUserInfo）
		/// </summary>
		/// <param name="id"></param>
		/// <param name="userId">未使用</param>
		/// <returns></returns>
		public UserInfo DoLoad(string id, string userId)
		{
			// The id goes through ConvertUtil.SqlLiteral and is then wrapped in single quotes,
			// giving a clause of the form where id='…'. The empty second argument is the order
			// string.
			return new Caltalor.BLL.User().DoLoad(" where id='" + ConvertUtil.SqlLiteral(id) + "'", string.Empty);
		}
		/// <summary>
		/// ユーザー登録
		/// </summary>
		public void DoInsertUser(UserInfo info)
		{
			new Caltalor.BLL.User().DoInsertUser(info);
		}
		/// <summary>
		/// 削除確認用の読み込み（全件）
		/// </summary>
		public ArrayList DoLoadListByFormat(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.UserList tableList = new Caltalor.BLL.UserList();
			tableList.StartFrom = startFrom;
			ArrayList rtnList = (ArrayList) tableList.DoLoadByFormat(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// ユーザーと、その記事・コメント・トラックバック・ログ・権限の削除
		/// </summary>
		public void DoDeleteUser(UserInfo info)
		{
			new Caltalor.BLL.User().DoDeleteUser(info);
		}
		/// <summary>
		/// ログインIDが自分(id)以外のユーザーに使われているか
		/// </summary>
		public bool DoCheckExist(UserInfo info, string id)
		{
			return new Caltalor.BLL.User().DoCheckExist(info, id);
		}
		/// <summary>
		/// ユーザー更新
		/// </summary>
		public void DoUpdate(UserInfo info, string id)
		{
			// The same quoted id clause picks the row to update, so DoUpdate and DoLoad address
			// users the same way.
			new Caltalor.BLL.User().DoUpdate(info, " where id='" + ConvertUtil.SqlLiteral(id) + "'");
		}
		/// <summary>
		/// 一般ユーザーの一覧（startFromは0始まり）
		/// </summary>
		public ArrayList DoLoadListUser(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.UserList tableList = new Caltalor.BLL.UserList();
			tableList.StartFrom = startFrom;
			// Only this list applies the configured page size; DoLoadList and DoLoadListByFormat
			// leave MaxItems unset.
			tableList.MaxItems = new ConfigureController().DoGetMaxItem();
			ArrayList rtnList = (ArrayList) tableList.DoLoadUser(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// ログインIDがすでに使われているか
		/// </summary>
		public bool DoCheckExistUser(UserInfo info)
		{
			return new Caltalor.BLL.User().DoCheckExistUser(info);
		}
	}
}
