/*
 * Wraps the trackback list queries in Track_backDataList for paged and unpaged reads plus bulk
 * delete. The paged methods (DoLoad, DoLoadList, DoLoadRecentTrackBack) copy StartFrom and
 * MaxItems into a fresh DAL object, run the query and copy Length back. DoLoadDelete and
 * DoLoadFullTextSearch skip that exchange, so Length still holds the last paged total after them.
 */
using System;
using System.Data.SqlClient;
using Caltalor.DAL;
using System.Collections;

namespace Caltalor.BLL
{
	/// <summary>
	/// Summary description for Track_backList.
	/// </summary>
	public class Track_backList
	{
		/// <summary>
		/// Page size handed to each paged DAL query.
		/// </summary>
		private int _maxItems;
		/// <summary>
		/// Start position handed to each paged DAL query together with MaxItems.
		/// </summary>
		private long _startFrom;
		/// <summary>
		/// Total reported by the last successful paged load; unpaged calls leave it unchanged.
		/// </summary>
		private long _length;
		//コンストラクタ
		public Track_backList() 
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
			Caltalor.DAL.Track_backDataList tableList = new Caltalor.DAL.Track_backDataList();

			try 
			{
				//続き
				tableList.StartFrom = _startFrom;
				//最大アイテム数字
				tableList.MaxItems = _maxItems;
				// The query runs here with the paging values just set; Length is copied right
				// after from this same query.
				tableList.DoLoad(whereStr, orderStr);
				//データーベースから相対する数値
				_length = tableList.Length;
				//データー
				rtnList = tableList.ListData;
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnList;
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <returns></returns>
		public IList DoLoadDelete(string whereStr) 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.Track_backDataList tableList = new Caltalor.DAL.Track_backDataList();

			try 
			{
				// No paging: StartFrom, MaxItems and Length are neither passed nor updated.
				tableList.DoLoadDelete(whereStr);
				//データー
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
			Caltalor.DAL.Track_backDataList tableList = new Caltalor.DAL.Track_backDataList();

			try 
			{
				// whereStr reaches the DAL delete unchanged.
				tableList.DoDelete(whereStr);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		/// <returns></returns>
		public IList DoLoadList(string whereStr, string orderStr) 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.Track_backDataList tableList = new Caltalor.DAL.Track_backDataList();

			try 
			{
				//続き
				tableList.StartFrom = _startFrom;
				//最大アイテム数字
				tableList.MaxItems = _maxItems;
				// Same paging and Length flow as DoLoad, through the DAL's DoLoadList query.
				tableList.DoLoadList(whereStr, orderStr);
				//データーベースから相対する数値
				_length = tableList.Length;
				//データー
				rtnList = tableList.ListData;
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnList;
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <returns></returns>
		public IList DoLoadRecentTrackBack() 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.Track_backDataList tableList = new Caltalor.DAL.Track_backDataList();

			try 
			{
				//続き
				tableList.StartFrom = _startFrom;
				//最大アイテム数字
				tableList.MaxItems = _maxItems;
				// Calls the DAL's DoLoadTrackBack with no filter, so only the paging values shape
				// the result; Length is refreshed.
				tableList.DoLoadTrackBack();
				//データーベースから相対する数値
				_length = tableList.Length;
				//データー
				rtnList = tableList.ListData;
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnList;
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <returns></returns>
		public IList DoLoadFullTextSearch(string whereStr, string type, string draft) 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.Track_backDataList tableList = new Caltalor.DAL.Track_backDataList();

			try 
			{
				// draft is forwarded along with whereStr and type. Results are unpaged and Length
				// stays as it was.
				tableList.DoLoadFullTextSearch(whereStr, type, draft);
				//データー
				rtnList = tableList.ListData;
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnList;
		}
	}
}
