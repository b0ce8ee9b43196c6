/*
 * Passes single trackback records between callers and Track_backData, and forwards file imports to
 * Track_backDataList. Each method creates a new DAL object, makes one call and rethrows on
 * failure. Update and the existence check refuse a blank Id, but insert and delete forward info
 * without that check.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Caltalor.Model;
using Caltalor.DAL;

namespace Caltalor.BLL
{
	/// <summary>
	/// Summary description for Track_back.
	/// </summary>
	public class Track_back
	{
		//コンストラクタ
		public Track_back() 
		{
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		/// <returns></returns>
		public Caltalor.Model.Track_backInfo DoLoad(string whereStr, string orderStr) 
		{
			// This placeholder is overwritten by the DAL result, so the returned value is whatever
			// Track_backData.DoLoad returns.
			Track_backInfo rtnInfo = new Track_backInfo();
			Caltalor.DAL.Track_backData tableData = new Caltalor.DAL.Track_backData();

			try 
			{
				rtnInfo = tableData.DoLoad(whereStr, orderStr);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnInfo;
		}
		/// <summary>
		/// データーベースへ新記録
		/// </summary>
		/// <param name="info"></param>
		public void DoInsert(Caltalor.Model.Track_backInfo info) 
		{
			// Unlike DoUpdate and DoCheckExist, no blank-Id check runs before the insert; info
			// goes to the DAL as is.
			Caltalor.DAL.Track_backData tableData = new Caltalor.DAL.Track_backData();
			try 
			{
				tableData.DoInsert(info);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
		/// <summary>
		/// データーベースを修正
		/// </summary>
		/// <param name="info"></param>
		/// <param name="whereStr"></param>
		public void DoUpdate(Caltalor.Model.Track_backInfo info, string whereStr) 
		{
			Caltalor.DAL.Track_backData tableData = new Caltalor.DAL.Track_backData();
		
			// A whitespace-only Id skips the update silently. Id must be non-null because Trim is
			// called on it.
			if(info.Id.Trim() == String.Empty) return;

			try 
			{
				tableData.DoUpdate(info, whereStr);				
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
		/// <summary>
		/// データーベースを削除
		/// </summary>
		/// <param name="info"></param>
		public void DoDelete(Caltalor.Model.Track_backInfo info) 
		{
			Caltalor.DAL.Track_backData tableData = new Caltalor.DAL.Track_backData();
			
			try 
			{
				// No Id check; the DAL decides which row info identifies.
				tableData.DoDelete(info);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
		/// <summary>
		/// 検索記録はあるかどうかを見る
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public bool DoCheckExist(Caltalor.Model.Track_backInfo info) 
		{
			bool rtnFlg = false;
			Caltalor.DAL.Track_backData tableData = new Caltalor.DAL.Track_backData();
			
			// A blank Id answers false without a database call.
			if(info.Id.Trim() == String.Empty) 
			{
				return false;
			}
			try 
			{
				rtnFlg = tableData.DoCheckExist(info);				
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnFlg;
		}
		/// <summary>
		/// インポート
		/// </summary>
		/// <param name="strPath"></param>
		/// <returns></returns>
		public bool DoImport(string strPath) 
		{
			FileInfo fileInfo = new FileInfo(strPath);
			Caltalor.DAL.Track_backDataList list = new Caltalor.DAL.Track_backDataList();
			
			try 
			{
				list.DoImport(strPath);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}

			// True only means DoImport returned; an import failure surfaces as an exception.
			return true;
		}
	}
}
