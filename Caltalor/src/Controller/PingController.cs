using System;
using System.Collections;
using CaltalorNetLib;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for PingController.
	/// </summary>
	public class PingController
	{
		//コンストラクタ
		public PingController()
		{
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		public ArrayList DoLoadList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.PingList tableList = new Caltalor.BLL.PingList();
			tableList.StartFrom = startFrom;
			ArrayList rtnList = (ArrayList) tableList.DoLoad(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
		/// <summary>
		/// Pingの読み込み（該当なしはnull）
		/// </summary>
		/// <param name="id"></param>
		/// <param name="host">未使用</param>
		/// <returns></returns>
		public PingInfo DoLoad(string id, string host)
		{
			return new Caltalor.BLL.Ping().DoLoad(" where id='" + ConvertUtil.SqlLiteral(id) + "'", string.Empty);
		}
	}
}
