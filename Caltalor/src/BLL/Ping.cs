/*
 * Passes single ping records between callers and PingData, and forwards a file import to
 * PingDataList. Each method builds a new DAL object, makes one call and rethrows any failure.
 * Insert, update and the existence check first trim Id and stop when it is blank, so Id must not
 * be null.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Caltalor.Model;
using Caltalor.DAL;

namespace Caltalor.BLL
{
	/// <summary>
	/// Summary description for Ping.
	/// </summary>
	public class Ping
	{
		//コンストラクタ
		public Ping() 
		{
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		/// <returns></returns>
		public Caltalor.Model.PingInfo DoLoad(string whereStr, string orderStr) 
		{
			PingInfo rtnInfo;
			Caltalor.DAL.PingData tableData = new Caltalor.DAL.PingData();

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
		public void DoInsert(Caltalor.Model.PingInfo info) 
		{
			Caltalor.DAL.PingData tableData = new Caltalor.DAL.PingData();
		
			// An Id of only whitespace, such as "  ", turns the insert into a silent no-op; the
			// caller gets no signal that nothing was written.
			if(info.Id.Trim() == String.Empty) return;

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
		public void DoUpdate(Caltalor.Model.PingInfo info, string whereStr) 
		{
			Caltalor.DAL.PingData tableData = new Caltalor.DAL.PingData();
		
			// The same blank-Id guard as DoInsert: whitespace-only Id means no update and no
			// error.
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
		public void DoDelete(Caltalor.Model.PingInfo info) 
		{
			Caltalor.DAL.PingData tableData = new Caltalor.DAL.PingData();
			
			try 
			{
				// No Id check here, unlike insert and update; the DAL decides which row info
				// identifies.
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
		public bool DoCheckExist(Caltalor.Model.PingInfo info) 
		{
			bool rtnFlg;
			Caltalor.DAL.PingData tableData = new Caltalor.DAL.PingData();
			
			// A blank Id answers false without touching the database.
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
			Caltalor.DAL.PingDataList list = new Caltalor.DAL.PingDataList();
			
			try 
			{
				list.DoImport(strPath);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			// True only means the import call returned. A failed import arrives as an exception,
			// not as false.
			return true;
		}
	}
}
