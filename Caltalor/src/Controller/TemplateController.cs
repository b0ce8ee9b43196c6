using System;
using System.Collections;
using CaltalorNetLib;
using Caltalor.Model;

namespace Caltalor.Controller
{
	/// <summary>
	/// Summary description for TemplateController.
	/// </summary>
	public class TemplateController
	{
		//コンストラクタ
		public TemplateController()
		{
		}
		/// <summary>
		/// テンプレートの読み込み
		/// </summary>
		/// <param name="id"></param>
		/// <param name="name">未使用</param>
		/// <returns></returns>
		public TemplateInfo DoLoad(string id, string name)
		{
			return new Caltalor.BLL.Template().DoLoad(" where id='" + ConvertUtil.SqlLiteral(id) + "'", string.Empty);
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		public ArrayList DoLoadList(string whereStr, string orderStr, long startFrom, out long total)
		{
			Caltalor.BLL.TemplateList tableList = new Caltalor.BLL.TemplateList();
			tableList.StartFrom = startFrom;
			ArrayList rtnList = (ArrayList) tableList.DoLoad(whereStr, orderStr);
			total = tableList.Length;
			return rtnList;
		}
	}
}
