/*
 * Pages through ping records via PingDataList. Set MaxItems and StartFrom, call DoLoad, then read
 * Length for the total the DAL reported. Each call uses a new DAL object, so no rows carry over
 * between calls.
 */
using System;
using System.Data.SqlClient;
using Caltalor.DAL;
using System.Collections;

namespace Caltalor.BLL
{
	/// <summary>
	/// Summary description for PingList.
	/// </summary>
	public class PingList
	{
		private int _maxItems;
		private long _startFrom;
		private long _length;
		//コンストラクタ
		public PingList() 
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
			Caltalor.DAL.PingDataList tableList = new Caltalor.DAL.PingDataList();

			try 
			{
				tableList.StartFrom = _startFrom;
				tableList.MaxItems = _maxItems;
				// Length is copied only after this returns, so a failing load leaves the earlier
				// Length in place.
				tableList.DoLoad(whereStr, orderStr);
				_length = tableList.Length;
				rtnList = tableList.ListData;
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
			Caltalor.DAL.PingDataList tableList = new Caltalor.DAL.PingDataList();

			try 
			{
				// whereStr goes to the DAL unchanged; the paging fields are not involved.
				tableList.DoDelete(whereStr);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
	}
}
