/*
 * Forwards single-comment operations to a new CommentData per call and rethrows any exception.
 * Insert passes its permited flag through unchanged and does no Id check. Update by filter and the
 * existence check skip blank Ids, while status update and delete forward whatever record they
 * receive.
 */
using System;

namespace Caltalor.BLL
{
	public class Comment
	{
		public Comment()
		{
		}

		public Caltalor.Model.CommentInfo DoLoad(string whereStr, string orderStr)
		{
			Caltalor.Model.CommentInfo t = new Caltalor.Model.CommentInfo(); 
			Caltalor.DAL.CommentData o = new Caltalor.DAL.CommentData();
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

		public void DoInsert(Caltalor.Model.CommentInfo info, bool permited)
		{
          	Caltalor.DAL.CommentData o = new Caltalor.DAL.CommentData();
            
			try
			{
				// permited reaches the data layer exactly as given; this layer does not interpret
				// it.
				o.DoInsert(info, permited);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoUpdate(Caltalor.Model.CommentInfo info, string whereStr)
		{
            Caltalor.DAL.CommentData o = new Caltalor.DAL.CommentData();
			
			// A blank Id skips the update silently; a null Id throws from Trim.
			if( info.Id.Trim()==string.Empty)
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

		public void DoUpdateStatus(Caltalor.Model.CommentInfo info, string whereStr)
		{
			Caltalor.DAL.CommentData o = new Caltalor.DAL.CommentData();
			try
			{
				// Unlike DoUpdate, this method has no blank-Id check, so every record goes to the
				// data layer.
				o.DoUpdateStatus(info, whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}        
		}

		public void DoDelete(Caltalor.Model.CommentInfo info)
		{
			Caltalor.DAL.CommentData o = new Caltalor.DAL.CommentData();
			try
			{
				o.DoDelete(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
        
		public bool DoCheckExist(Caltalor.Model.CommentInfo info)
		{
            Caltalor.DAL.CommentData o = new Caltalor.DAL.CommentData();
            bool rt = false;
			// A blank Id yields false without a database call.
			if( info.Id.Trim()==string.Empty)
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
		public bool DoImport(string strPath)
		{
			System.IO.FileInfo objInfo = new System.IO.FileInfo(strPath);
			Caltalor.DAL.CommentDataList o = new Caltalor.DAL.CommentDataList();
			try
			{
				 o.DoImport(strPath);
			}
			catch(Exception e)
			{
				throw e;
			}
			// The result is true or an exception; false is never returned.
			return true;
		}
	}
}
