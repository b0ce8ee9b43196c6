/*
 * Passes trackback requests from pages to the Caltalor.BLL trackback classes. Each method creates
 * a fresh BLL object, sets paging fields where it pages, calls it once and casts the result to
 * ArrayList, so no call shares state with another. Page size comes from the configuration through
 * DoGetMaxItem. Paged loads hand back the row count that the list object holds in Length after
 * loading.
 */
using System;
using System.Collections;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for Track_backController.
	/// </summary>
	public class Track_backController
	{
		//コンストラクタ
		public Track_backController()
		{
		}
		/// <summary>
		/// 最近のトラックバック
		/// </summary>
		public ArrayList DoLoadRecentTrackBack()
		{
			Caltalor.BLL.Track_backList tableList = new Caltalor.BLL.Track_backList();
			// The recent list is capped by the configured page size, and StartFrom is not set
			// here.
			tableList.MaxItems = DoGetMaxItem();
			return (ArrayList) tableList.DoLoadRecentTrackBack();
		}
		/// <summary>
		/// 記事のトラックバック一覧（whereStrは" and t.…"）
		/// </summary>
		public ArrayList DoLoadTrackBackList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.Track_backList tableList = new Caltalor.BLL.Track_backList();
			tableList.StartFrom = startFrom;
			// Unlike DoLoadList, this method does not set MaxItems, so the page size is whatever
			// Track_backList holds by default.
			ArrayList rtnList = (ArrayList) tableList.DoLoadList(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// トラックバック登録（記事のトラックバック数も加算）
		/// </summary>
		public void DoInsert(Track_backInfo info)
		{
			new Caltalor.BLL.Track_back().DoInsert(info);
		}
		/// <summary>
		/// 一覧の表示件数
		/// </summary>
		public int DoGetMaxItem()
		{
			return new ConfigureController().DoGetMaxItem();
		}
		/// <summary>
		/// 管理画面の一覧（startFromは1始まり）
		/// </summary>
		public ArrayList DoLoadList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.Track_backList tableList = new Caltalor.BLL.Track_backList();
			tableList.StartFrom = startFrom;
			tableList.MaxItems = DoGetMaxItem();
			ArrayList rtnList = (ArrayList) tableList.DoLoad(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// 削除確認用の読み込み
		/// </summary>
		public ArrayList DoLoadListDelete(string whereStr)
		{
			return (ArrayList) new Caltalor.BLL.Track_backList().DoLoadDelete(whereStr);
		}
		/// <summary>
		/// 削除（記事のトラックバック数も減算）
		/// </summary>
		public void DoDeleteList(string whereStr)
		{
			new Caltalor.BLL.Track_backList().DoDelete(whereStr);
		}
	}
}
