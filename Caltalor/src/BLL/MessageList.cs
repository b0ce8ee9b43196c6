/*
 * Wraps the message list queries of the data layer for callers that page through results. Every
 * method creates a fresh MessageDataList, forwards its filter and order strings, and rethrows any
 * exception. The paged loads copy StartFrom and MaxItems into that object before querying and copy
 * its Length back afterwards. Set the paging properties first, call a paged load, then read
 * Length. The RSS, full-text, day and delete calls skip the paging fields entirely, so Length
 * still holds the value from the last paged load.
 */
using System;
using System.Data.SqlClient;
using Caltalor.DAL;
using System.Collections;

namespace Caltalor.BLL
{
	/// <summary>
	/// Summary description for MessageList.
	/// </summary>
	public class MessageList
	{
		/// <summary>
		/// Page size copied into each paged DAL query; this layer passes it on without checking its
		/// range.
		/// </summary>
		private int _maxItems;
		/// <summary>
		/// Start position, copied into each paged DAL query together with MaxItems.
		/// </summary>
		private long _startFrom;
		/// <summary>
		/// Total count the DAL reported for the last successful paged load. Callers can only read
		/// it, and the unpaged loads and the deletes leave it unchanged.
		/// </summary>
		private long _length;

		//コンストラクタ
		public MessageList() 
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
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
				//続き
				tableList.StartFrom = _startFrom;
				//最大アイテム数字
				tableList.MaxItems = _maxItems;
				// The query runs here, so StartFrom and MaxItems must already be set on the DAL
				// object. Length is copied right after, so it describes this same query.
				tableList.DoLoad(whereStr, orderStr);
				//データーベースから相対する数値
				_length = tableList.Length;
				//データー
				rtnList = tableList.ListData;
			} 
			catch (Exception ex) 
			{
				// The DAL exception reaches the caller. Because the Length copy after the call is
				// skipped, _length keeps its earlier value when a load fails.
				throw ex;
			}
			return rtnList;
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		/// <returns></returns>
		public IList DoLoadByFormat(string whereStr, string orderStr) 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
				tableList.StartFrom = _startFrom;
				tableList.MaxItems = _maxItems;
				// Same paging and Length flow as DoLoad, but through the DAL's formatted query
				// variant.
				tableList.DoLoadByFormat(whereStr, orderStr);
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
		/// データーベースから読み込む
		/// </summary>
		/// <returns></returns>
		public IList DoLoadForRss() 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
				// No StartFrom, MaxItems or Length exchange, so paging settings have no effect on
				// the RSS result.
				tableList.DoLoadForRss();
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
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
				// whereStr reaches the DAL delete unchanged. This object's paging state plays no
				// part.
				tableList.DoDelete(whereStr);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
		/// <summary>
		/// データーベースの削除
		/// </summary>
		/// <param name="whereStr"></param>
		public void DoDeleteMessage(string whereStr) 
		{
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
				// Calls a different DAL delete method from DoDelete with the same kind of
				// whereStr. Nothing on this object changes.
				tableList.DoDeleteMessage(whereStr);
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
		/// <returns></returns>
		public IList DoLoadMessageList(string whereStr, string orderStr) 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
				tableList.StartFrom = _startFrom;
				tableList.MaxItems = _maxItems;
				// Paged like DoLoad, so Length is refreshed from this query's count.
				tableList.DoLoadMessageList(whereStr, orderStr);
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
		/// データーベースから読み込む
		/// </summary>
		/// <returns></returns>
		public IList DoLoadByYearMonth() 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
                tableList.StartFrom = _startFrom;
				tableList.MaxItems = _maxItems;
				// Takes no filter, so only StartFrom and MaxItems shape the result; Length is
				// refreshed afterwards.
				tableList.DoLoadByYearMonth();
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
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <returns></returns>
		public IList DoLoadFullTextSearch(string whereStr, string type) 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
				// whereStr and type go straight to the DAL full-text search, without paging;
				// Length keeps its previous value.
				tableList.DoLoadFullTextSearch(whereStr, type);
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
		public IList DoLoadDayInArrange(string whereStr) 
		{
			IList rtnList = new ArrayList();		
			Caltalor.DAL.MessageDataList tableList = new Caltalor.DAL.MessageDataList();

			try 
			{
				// Unpaged load filtered only by whereStr; Length is not touched.
				tableList.DoLoadDayInArrange(whereStr);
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
