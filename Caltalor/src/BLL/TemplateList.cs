using System;
using System.Data.SqlClient;
using Caltalor.DAL;
using System.Collections;

namespace Caltalor.BLL
{
	/// <summary>
	/// Summary description for TemplateList.
	/// </summary>
	public class TemplateList
	{
		/// <summary>
		/// MaxItems and StartFrom are copied to the DAL list per load. Length is 0 until DoLoad
		/// runs.
		/// </summary>
		private int _maxItems;
		private long _startFrom;
		private long _length;
		//コンストラクタ
		public TemplateList() 
		{
		}
		/// <summary>
		/// 数値指定
		/// </summary>
		public int MaxItems 
		{
			get { return _maxItems; }
			set { _maxItems = value; }
		}
		/// <summary>
		/// 指定数値以後
		/// </summary>
		public long StartFrom 
		{
			get { return _startFrom; }
			set { _startFrom = value; }
		}
		/// <summary>
		/// データーベースから相対する数値
		/// </summary>
		public long Length 
		{
			get { return _length; }
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		/// <returns></returns>
		public IList DoLoad(string whereStr, string orderStr) 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.TemplateDataList list = new Caltalor.DAL.TemplateDataList();

			try 
			{
				//続き
				list.StartFrom = _startFrom;
				//最大アイテム数字
				list.MaxItems = _maxItems;
				// whereStr and orderStr must already include their "where" and "order by"
				// keywords.
				list.DoLoad(whereStr, orderStr);
				//データーベースから相対する数値
				_length = list.Length;
				//データー
				rtnList = list.ListData;
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnList;
		}
		/// <summary>
		/// データーベースの削除
		/// </summary>
		/// <param name="whereStr"></param>
		public void DoDelete(string whereStr) 
		{
			Caltalor.DAL.TemplateDataList list = new Caltalor.DAL.TemplateDataList();

			try 
			{
				// whereStr is forwarded unchanged to the DAL delete.
				list.DoDelete(whereStr);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
	}
}
