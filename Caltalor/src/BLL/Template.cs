/*
 * Passes single template records between callers and TemplateData, and forwards file imports to
 * TemplateDataList. Each method makes a new DAL object, makes one call and rethrows on failure.
 * Insert, update and the existence check skip work when the trimmed Id is empty. Calling Trim on
 * Id means Id must be non-null.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Caltalor.Model;
using Caltalor.DAL;

namespace Caltalor.BLL
{
	/// <summary>
	/// Summary description for Template.
	/// </summary>
	public class Template
	{
		//コンストラクタ
		public Template() 
		{
		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		/// <returns></returns>
		public Caltalor.Model.TemplateInfo DoLoad(string whereStr, string orderStr) 
		{
			// The empty TemplateInfo is replaced by the DAL result, so the caller receives
			// whatever TemplateData.DoLoad returns.
			TemplateInfo rtnInfo = new TemplateInfo();
			Caltalor.DAL.TemplateData tableData = new Caltalor.DAL.TemplateData();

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
		public void DoInsert(Caltalor.Model.TemplateInfo info) 
		{
			Caltalor.DAL.TemplateData tableData = new Caltalor.DAL.TemplateData();
		
			// A whitespace-only Id makes the insert a silent no-op.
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
		public void DoUpdate(Caltalor.Model.TemplateInfo info, string whereStr) 
		{
			Caltalor.DAL.TemplateData tableData = new Caltalor.DAL.TemplateData();
		
			// Same blank-Id guard: nothing is updated and no error is raised.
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
		public void DoDelete(Caltalor.Model.TemplateInfo info) 
		{
			Caltalor.DAL.TemplateData tableData = new Caltalor.DAL.TemplateData();
			
			try 
			{
				// Deletion skips the blank-Id guard that insert and update apply; the DAL receives
				// info as given.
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
		public bool DoCheckExist(Caltalor.Model.TemplateInfo info) 
		{
			bool rtnFlg = false;
			Caltalor.DAL.TemplateData tableData = new Caltalor.DAL.TemplateData();
			
			// A blank Id answers false without a database call, so rtnFlg's initial false is
			// returned through this path rather than the DAL.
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
			Caltalor.DAL.TemplateDataList list = new Caltalor.DAL.TemplateDataList();
			
			try 
			{
				list.DoImport(strPath);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}

			// True only signals that the import call returned; failures arrive as exceptions.
			return true;
		}
	}
}
