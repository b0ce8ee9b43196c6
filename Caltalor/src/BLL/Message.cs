/*
 * Single-message access through a new MessageData per call, rethrowing any exception. There are
 * two insert paths: DoInsert skips blank Ids and DoInsertMessage forwards unconditionally. Both
 * update overloads skip blank Ids, one taking filter text and one not. DoCheckExist returns an int
 * rather than a bool, and DoLoadCommon is a second filtered loader alongside DoLoad.
 */
using System;

namespace Caltalor.BLL
{
	public class Message
	{
		public Message()
		{
		}

		public Caltalor.Model.MessageInfo DoLoad(string whereStr, string orderStr)
		{
			Caltalor.Model.MessageInfo t;
			Caltalor.DAL.MessageData o = new Caltalor.DAL.MessageData();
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

		public void DoInsert(Caltalor.Model.MessageInfo info)
		{
			// The check runs before the data object is created, so a blank Id does no work at all;
			// a null Id throws from Trim.
			if( info.Id.Trim()==string.Empty)
				return;
			Caltalor.DAL.MessageData o = new Caltalor.DAL.MessageData();
			try
			{
				o.DoInsert(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoInsertMessage(Caltalor.Model.MessageInfo info)
		{
			Caltalor.DAL.MessageData o = new Caltalor.DAL.MessageData();
			try
			{
				// There is no Id check here; the record goes to the data layer as is.
				o.DoInsertMessage(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoUpdate(Caltalor.Model.MessageInfo info, string whereStr)
		{
            Caltalor.DAL.MessageData o = new Caltalor.DAL.MessageData();
			// A blank Id skips the update silently.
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

		public void DoUpdate(Caltalor.Model.MessageInfo info)
		{
			Caltalor.DAL.MessageData o = new Caltalor.DAL.MessageData();
			// A blank Id is skipped here as in the filtered overload; a null Id throws from Trim.
			if( info.Id.Trim()==string.Empty)
				return;
			try
			{
				o.DoUpdate(info);
			}
			catch(Exception e)
			{
				throw e;
			}        
		}

		public void DoDelete(Caltalor.Model.MessageInfo info)
		{
			Caltalor.DAL.MessageData o = new Caltalor.DAL.MessageData();
			try
			{
				// The record is forwarded with no Id check.
				o.DoDelete(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Returns the entry's track_back_flag as an int; a blank Id yields -1, the same value the
		/// data layer returns when the entry does not exist.
		/// </summary>
		public int DoCheckExist(Caltalor.Model.MessageInfo info)
		{
            int rt;
            Caltalor.DAL.MessageData o = new Caltalor.DAL.MessageData();
            
			if( info.Id.Trim()==string.Empty)
				return -1;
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
			Caltalor.DAL.MessageDataList o = new Caltalor.DAL.MessageDataList();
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

		public Caltalor.Model.MessageInfo DoLoadCommon(string whereStr, string orderStr)
		{
			Caltalor.Model.MessageInfo t;
			Caltalor.DAL.MessageData o = new Caltalor.DAL.MessageData();
			try
			{
				// Filter and sort text pass unchanged to the data layer's DoLoadCommon rather than
				// its DoLoad.
				t = o.DoLoadCommon(whereStr, orderStr);
				return t;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}
	}
}
