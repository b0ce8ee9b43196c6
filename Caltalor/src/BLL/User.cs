/*
 * Passes single user records between callers and UserData for loading, inserting, updating,
 * deleting, existence checks and sign-in, and forwards file imports to UserDataList. Each method
 * builds a new DAL object, makes one call and rethrows any failure. Only DoUpdate checks for a
 * blank Id first; the other methods send their arguments to the DAL unchecked.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Caltalor.Model;
using Caltalor.DAL;

namespace Caltalor.BLL
{
	/// <summary>
	/// Summary description for User.
	/// </summary>
	public class User
	{
		//コンストラクタ
		public User() 
		{

		}
		/// <summary>
		/// データーベースから読み込む
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		/// <returns></returns>
		public Caltalor.Model.UserInfo DoLoad(string whereStr, string orderStr) 
		{
			// Overwritten by the DAL result; the caller receives what UserData.DoLoad returns.
			Caltalor.Model.UserInfo rtnInfo = new UserInfo();
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();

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
		public void DoInsert(Caltalor.Model.UserInfo info) 
		{
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();
		
			try 
			{
				// No Id check here, unlike DoUpdate; the DAL gets info as given.
				tableData.DoInsert(info);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
		/// <summary>
		/// データーベースへ新記録
		/// </summary>
		/// <param name="info"></param>
		public void DoInsertUser(Caltalor.Model.UserInfo info) 
		{
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();
		
			try 
			{
				// Calls a different DAL insert from DoInsert; neither one validates info in this
				// layer.
				tableData.DoInsertUser(info);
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
		public void DoUpdate(Caltalor.Model.UserInfo info, string whereStr) 
		{
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();
		
			// A whitespace-only Id skips the update without error. Id must be non-null because
			// Trim is called on it.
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
		public void DoDelete(Caltalor.Model.UserInfo info) 
		{
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();
			
			try 
			{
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
		public bool DoCheckExist(Caltalor.Model.UserInfo info, string id) 
		{
			bool rtnFlg = false;
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();
			
			try 
			{
				// Both info and the separate id string go to the DAL with no blank check on
				// either.
				rtnFlg = tableData.DoCheckExist(info, id);				
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnFlg;
		}
		/// <summary>
		/// 検索記録はあるかどうかを見る
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public bool DoCheckExistUser(Caltalor.Model.UserInfo info) 
		{
			bool rtnFlg = false;
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();
			
			try 
			{
				// Existence check through a different DAL method from DoCheckExist; info is not
				// checked here.
				rtnFlg = tableData.DoCheckExistUser(info);				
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
			Caltalor.DAL.UserDataList list = new Caltalor.DAL.UserDataList();
			
			try 
			{
				list.DoImport(strPath);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}

			// True only means DoImport returned; failures arrive as exceptions.
			return true;
		}
		/// <summary>
		/// DoLoadSignIn
		/// </summary>
		/// <param name="id"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public Caltalor.Model.UserInfo DoSignIn(string id, string password) 
		{
			Caltalor.Model.UserInfo rtnInfo = new UserInfo();
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();
			
			try 
			{
				// id and password are forwarded unchanged. The result replaces the empty UserInfo
				// created above and is whatever UserData.DoSignIn returns.
				rtnInfo = tableData.DoSignIn(id, password);				
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
			return rtnInfo;
		}
		/// <summary>
		/// データーベースを削除
		/// </summary>
		/// <param name="info"></param>
		public void DoDeleteUser(Caltalor.Model.UserInfo info) 
		{
			Caltalor.DAL.UserData tableData = new Caltalor.DAL.UserData();
			
			try 
			{
				// Uses a different DAL delete from DoDelete; no Id check is made in this layer.
				tableData.DoDeleteUser(info);
			} 
			catch (Exception ex) 
			{
				throw ex;
			}
		}
	}
}
