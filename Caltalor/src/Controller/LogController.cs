/*
 * Forwards view-log checks, inserts and paged log reads to the Caltalor.BLL log classes, and
 * exposes the configured page size from ConfigureController.
 */
using System;
using System.Collections;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for LogController.
	/// </summary>
	public class LogController
	{
		//コンストラクタ
		public LogController()
		{
		}
		/// <summary>
		/// 同じIPから本日すでに読まれたか
		/// </summary>
		public bool DoCheckExist(LogInfo info)
		{
			return new Caltalor.BLL.Log().DoCheckExist(info);
		}
		/// <summary>
		/// ログ登録（記事の閲覧数も加算）
		/// </summary>
		public void DoInsert(LogInfo info)
		{
			new Caltalor.BLL.Log().DoInsert(info);
		}
		/// <summary>
		/// 一覧の表示件数
		/// </summary>
		public int DoGetMaxItem()
		{
			// Each call reloads the settings row to get this value.
			return new ConfigureController().DoGetMaxItem();
		}
		/// <summary>
		/// データーベースから読み込む（startFromは1始まり）
		/// </summary>
		public ArrayList DoLoadList(string whereStr, string orderStr, long startFrom, int maxItem, out long total)
		{
			Caltalor.BLL.LogList tableList = new Caltalor.BLL.LogList();
			tableList.StartFrom = startFrom;
			// Unlike the other paged loads, the caller supplies the page size here.
			tableList.MaxItems = maxItem;
			ArrayList rtnList = (ArrayList) tableList.DoLoad(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
	}
}
