/*
 * Reads the blog settings through Caltalor.BLL.Configure and derives the list page size from them,
 * falling back to the maxItems application setting.
 */
using System;
using System.Collections;
using System.Configuration;
using CaltalorNetLib;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for ConfigureController.
	/// </summary>
	public class ConfigureController
	{
		//コンストラクタ
		public ConfigureController()
		{
		}
		/// <summary>
		/// ブログ設定の読み込み（idが空の場合は先頭行）
		/// </summary>
		/// <param name="id"></param>
		/// <param name="description">未使用</param>
		/// <returns></returns>
		public ConfigureInfo DoLoad(string id, string description)
		{
			string whereStr = string.Empty;
			// Null is not equal to the empty string, so it still builds a clause; SqlLiteral turns
			// null into empty, giving " where id=''".
			if (id != string.Empty)
			{
				whereStr = " where id='" + ConvertUtil.SqlLiteral(id) + "'";
			}
			return new Caltalor.BLL.Configure().DoLoad(whereStr, string.Empty);
		}
		/// <summary>
		/// 一覧の表示件数（設定値が空の場合はAppSettingsのmaxItems）
		/// </summary>
		/// <returns></returns>
		public int DoGetMaxItem()
		{
			ConfigureInfo info = DoLoad(string.Empty, string.Empty);
			// An empty Max_item falls back to AppSettings; Convert.ToInt32 gives 0 for a missing
			// setting and throws for non-numeric text.
			if (String.Empty.Equals(info.Max_item))
			{
				return Convert.ToInt32(ConfigurationSettings.AppSettings["maxItems"]);
			}
			return Convert.ToInt32(info.Max_item);
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		public ArrayList DoLoadList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.ConfigureList tableList = new Caltalor.BLL.ConfigureList();
			tableList.StartFrom = startFrom;
			ArrayList rtnList = (ArrayList) tableList.DoLoad(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
	}
}
