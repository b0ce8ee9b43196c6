/*
 * Single-record access to configuration rows through a new ConfigureData per call, plus a row
 * count and the highest id. Update and existence checks skip blank Ids, while insert and delete
 * forward the record unchanged. Exceptions from the data layer are rethrown, and import goes
 * through ConfigureDataList.
 */
using System;

namespace Caltalor.BLL
{
	public class Configure
	{
		public Configure()
		{
		}

		public Caltalor.Model.ConfigureInfo DoLoad(string whereStr, string orderStr)
		{
			Caltalor.Model.ConfigureInfo t = new Caltalor.Model.ConfigureInfo();
			Caltalor.DAL.ConfigureData o = new Caltalor.DAL.ConfigureData();
			try
			{
				t = o.DoLoad(whereStr, orderStr);
				return t;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public void DoInsert(Caltalor.Model.ConfigureInfo info)
		{
			Caltalor.DAL.ConfigureData o = new Caltalor.DAL.ConfigureData();
			try
			{
				// There is no Id check on insert; the record reaches the data layer as is.
				o.DoInsert(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoUpdate(Caltalor.Model.ConfigureInfo info, string whereStr)
		{
            Caltalor.DAL.ConfigureData o = new Caltalor.DAL.ConfigureData();
			// A blank Id skips the update without any error; a null Id throws from Trim.
			if(info.Id.Trim()==string.Empty)
				return;
			try
			{
				o.DoUpdate(info, whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}        
		}

		public void DoDelete(Caltalor.Model.ConfigureInfo info)
		{
			Caltalor.DAL.ConfigureData o = new Caltalor.DAL.ConfigureData();
			try
			{
				o.DoDelete(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
        
		public bool DoCheckExist(Caltalor.Model.ConfigureInfo info)
		{
			bool rt = false;
            Caltalor.DAL.ConfigureData o = new Caltalor.DAL.ConfigureData();

			// A blank Id returns false without a database call.
			if(info.Id.Trim()==string.Empty)
				return false;
			try
			{
				rt = o.DoCheckExist(info);
				return rt;
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		
		public long DoGetTotalRow()
		{
			long rt = 0;
			Caltalor.DAL.ConfigureData o = new Caltalor.DAL.ConfigureData();
			try
			{
				// The data layer's count is returned unchanged.
				rt = o.DoGetTotalRow();
				return rt;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public int GetMaxId()
		{
			int maxId = 0;
			Caltalor.DAL.ConfigureData o = new Caltalor.DAL.ConfigureData();            
			try
			{
				// The starting 0 is overwritten by the data layer's result; if that call throws,
				// the exception propagates and nothing is returned.
				maxId = o.GetMaxID();
			}
			catch(Exception e)
			{
				throw e;
			}
			return maxId;
		}

		public bool DoImport(string strPath)
		{
			System.IO.FileInfo objInfo = new System.IO.FileInfo(strPath);
			Caltalor.DAL.ConfigureDataList o = new Caltalor.DAL.ConfigureDataList();
			try
			{
				o.DoImport(strPath);
			}
			catch(Exception e)
			{
				throw e;
			}
			// The result is true or an exception, never false.
			return true;
		}
	}
}
