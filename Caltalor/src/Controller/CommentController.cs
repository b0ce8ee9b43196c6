/*
 * Passes comment operations from the pages to the Caltalor.BLL comment classes. The paged admin
 * list and the recent list take their size from the blog settings, while the per-message list sets
 * no MaxItems. The comment-count adjustment on the message and the status change are separate
 * calls.
 */
using System;
using System.Collections;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for CommentController.
	/// </summary>
	public class CommentController
	{
		//公開コメントのステータス（Constant.COMMENT_STATUS_PUBLIC）
		private const string COMMENT_STATUS_PUBLIC = "1";

		//コンストラクタ
		public CommentController()
		{
		}
		/// <summary>
		/// 管理画面の一覧（startFromは0始まり）
		/// </summary>
		public ArrayList DoLoadList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.CommentList tableList = new Caltalor.BLL.CommentList();
			tableList.StartFrom = startFrom;
			tableList.MaxItems = new ConfigureController().DoGetMaxItem();
			ArrayList rtnList = (ArrayList) tableList.DoLoad(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// 非公開コメントを公開する前に記事のコメント数を加算
		/// </summary>
		public void DoUpdateMessagePublic(string id)
		{
			new Caltalor.BLL.CommentList().DoUpdateMessagePublic(id);
		}
		/// <summary>
		/// コメントのステータス更新
		/// </summary>
		public void DoUpdateStatus(CommentInfo info, string id)
		{
			// The id argument overwrites any Id already on info before the update.
			info.Id = id;
			new Caltalor.BLL.Comment().DoUpdateStatus(info, string.Empty);
		}
		/// <summary>
		/// 公開コメントを非公開・削除する前に記事のコメント数を減算
		/// </summary>
		public void DoUpdateMessage(string id)
		{
			new Caltalor.BLL.CommentList().DoUpdateMessage(id);
		}
		/// <summary>
		/// データーベースの削除
		/// </summary>
		public void DoDeleteList(string whereStr)
		{
			new Caltalor.BLL.CommentList().DoDelete(whereStr);
		}
		/// <summary>
		/// 最近のコメント
		/// </summary>
		public ArrayList DoLoadRecentComment()
		{
			Caltalor.BLL.CommentList tableList = new Caltalor.BLL.CommentList();
			tableList.MaxItems = new ConfigureController().DoGetMaxItem();
			// The number of recent comments equals the configured page size.
			return (ArrayList) tableList.DoLoadRecentComment();
		}
		/// <summary>
		/// 記事のコメント一覧（全件）
		/// </summary>
		public ArrayList DoLoadCommentList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.CommentList tableList = new Caltalor.BLL.CommentList();
			tableList.StartFrom = startFrom;
			ArrayList rtnList = (ArrayList) tableList.DoLoad(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// コメント登録（公開の場合は記事のコメント数も加算）
		/// </summary>
		public void DoInsert(CommentInfo info)
		{
			// Equals is called on the constant, so a null Status simply gives false instead of
			// throwing.
			new Caltalor.BLL.Comment().DoInsert(info, COMMENT_STATUS_PUBLIC.Equals(info.Status));
		}
	}
}
