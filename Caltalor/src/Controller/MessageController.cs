/*
 * Builds where clauses for message queries and hands them to the Caltalor.BLL message, comment and
 * trackback list classes. Ids and user ids have their quotes doubled through
 * ConvertUtil.SqlLiteral before they are placed in literals. Paged loads set StartFrom and a page
 * size, then read Length as the total. Full-text search runs three queries that share one LIKE
 * fragment and concatenates their results.
 */
using System;
using System.Collections;
using System.Configuration;
using CaltalorNetLib;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for MessageController.
	/// </summary>
	public class MessageController
	{
		//全文検索の種類（Constant.TYPE_SEARCH_MESSAGE/COMMENT/TRACKBACK）
		private const string TYPE_SEARCH_MESSAGE = "0";
		private const string TYPE_SEARCH_COMMENT = "1";
		private const string TYPE_SEARCH_TRACKBACK = "2";

		//コンストラクタ
		public MessageController()
		{
		}
		/// <summary>
		/// 記事の読み込み（userIdが空の場合はidのみ、該当なしはnull）
		/// </summary>
		public MessageInfo DoLoad(string id, string userId)
		{
			string whereStr = " where id='" + ConvertUtil.SqlLiteral(id) + "'";
			// Only an empty userId skips the owner filter; null adds " and user_id=''".
			if (userId != string.Empty)
			{
				whereStr += " and user_id='" + ConvertUtil.SqlLiteral(userId) + "'";
			}
			return new Caltalor.BLL.Message().DoLoad(whereStr, string.Empty);
		}
		/// <summary>
		/// 指定された年月の記事がある日（Kizi_dateに日）
		/// </summary>
		public ArrayList GetDayInArrange(int year, int month)
		{
			// Year and month are ints, so they go into the clause unquoted; only rows with
			// draft_flag '0' are counted.
			return (ArrayList) new Caltalor.BLL.MessageList().DoLoadDayInArrange(
				" where YEAR(kizi_date)=" + year + " and MONTH(kizi_date)=" + month + " and draft_flag='0'");
		}
		/// <summary>
		/// 年月別の記事数
		/// </summary>
		public ArrayList DoLoadByYearMonth(long startFrom, out long total)
		{
			Caltalor.BLL.MessageList tableList = new Caltalor.BLL.MessageList();
			tableList.StartFrom = startFrom;
			tableList.MaxItems = new ConfigureController().DoGetMaxItem();
			ArrayList rtnList = (ArrayList) tableList.DoLoadByYearMonth();
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// ブログの記事一覧（カテゴリ名・ユーザー名付き、1ページはNUMBER_NELOOP件）
		/// </summary>
		public ArrayList DoLoadMessageList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.MessageList tableList = new Caltalor.BLL.MessageList();
			tableList.StartFrom = startFrom;
			// The page size comes from the NUMBER_NELOOP application setting, not from the blog
			// settings; a missing setting gives 0.
			tableList.MaxItems = Convert.ToInt32(ConfigurationSettings.AppSettings["NUMBER_NELOOP"]);
			ArrayList rtnList = (ArrayList) tableList.DoLoadMessageList(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// 公開記事・公開コメント・トラックバックの全文検索
		/// </summary>
		public ArrayList DoLoadFullTextSearch(string search)
		{
			// 登録時と同じ変換
			string like = " like N'%" + ConvertUtil.SqlLiteral(ConvertUtil.TagsReplaceStr2(search)) + "%'";

			// The search text gets the same tag escaping as saved content and then quote doubling,
			// so "a<b's" becomes "a&lt;b''s" inside N'%…%'.
			ArrayList rtnList = new ArrayList();
			rtnList.AddRange(new Caltalor.BLL.MessageList().DoLoadFullTextSearch(
				" where draft_flag='0' and (title" + like + " or content" + like + ") ", TYPE_SEARCH_MESSAGE));
			// Each list class takes its own fragment shape: comments get bare conditions on
			// comment and msg, and trackbacks get a leading " and " on tb columns.
			rtnList.AddRange(new Caltalor.BLL.CommentList().DoLoadFullTextSearch(
				"comment.content" + like + " and msg.draft_flag='0'", TYPE_SEARCH_COMMENT, "1"));
			rtnList.AddRange(new Caltalor.BLL.Track_backList().DoLoadFullTextSearch(
				" and (tb.title" + like + " or tb.excerpt" + like + ")", TYPE_SEARCH_TRACKBACK, "0"));
			// Results are appended in the order messages, comments, trackbacks, with no merging or
			// sorting here.
			return rtnList;
		}
		/// <summary>
		/// 記事の読み込み（カテゴリ名・ユーザー名付き、該当なしはnull）
		/// </summary>
		/// <param name="id"></param>
		/// <param name="userId">未使用</param>
		/// <returns></returns>
		public MessageInfo DoLoadCommon(string id, string userId)
		{
			// The column is qualified as message.id, unlike DoLoad, and userId is not used.
			return new Caltalor.BLL.Message().DoLoadCommon(" where message.id='" + ConvertUtil.SqlLiteral(id) + "'", string.Empty);
		}
		/// <summary>
		/// 管理画面の一覧（startFromは0始まり）
		/// </summary>
		public ArrayList DoLoadListByFormat(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.MessageList tableList = new Caltalor.BLL.MessageList();
			tableList.StartFrom = startFrom;
			// The page size comes from the blog settings, as in DoLoadByYearMonth.
			tableList.MaxItems = new ConfigureController().DoGetMaxItem();
			ArrayList rtnList = (ArrayList) tableList.DoLoadByFormat(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// 記事と、そのコメント・トラックバックの削除（"(1,2)"の形式）
		/// </summary>
		public void DoDeleteListMessage(string idList)
		{
			new Caltalor.BLL.MessageList().DoDeleteMessage(idList);
		}
		/// <summary>
		/// 記事登録
		/// </summary>
		public void DoInsertMessage(MessageInfo info)
		{
			new Caltalor.BLL.Message().DoInsertMessage(info);
		}
		/// <summary>
		/// 記事のトラックバック許可フラグ（記事がない場合は-1）
		/// </summary>
		public int DoCheckExist(MessageInfo info)
		{
			return new Caltalor.BLL.Message().DoCheckExist(info);
		}
		/// <summary>
		/// 記事更新
		/// </summary>
		public void DoUpdate(MessageInfo info)
		{
			new Caltalor.BLL.Message().DoUpdate(info);
		}
	}
}
