/*
 * Handles single log records and paged log lists, each operation on a new LogData or LogDataList,
 * with exceptions rethrown. Log screens out blank Ids only on update; insert, delete and the
 * existence check forward the record as is. LogList passes StartFrom and MaxItems before loading
 * and stores the data list's Length afterwards.
 */
using System;

namespace Caltalor.BLL
{
	public class Log
	{
		public Log()
		{
		}

		public Caltalor.Model.LogInfo DoLoad(string whereStr, string orderStr)
		{
			Caltalor.Model.LogInfo t;
			Caltalor.DAL.LogData o = new Caltalor.DAL.LogData();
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

		public void DoInsert(Caltalor.Model.LogInfo info)
		{
			Caltalor.DAL.LogData o = new Caltalor.DAL.LogData();
			try
			{
				// There is no Id check before insert; the record goes to the data layer as given.
				o.DoInsert(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoUpdate(Caltalor.Model.LogInfo info, string whereStr)
		{
            Caltalor.DAL.LogData o = new Caltalor.DAL.LogData();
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

		public void DoDelete(Caltalor.Model.LogInfo info)
		{
			Caltalor.DAL.LogData o = new Caltalor.DAL.LogData();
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
		/// No blank-Id shortcut: the data layer matches on message, IP address and day, not on Id,
		/// so it is always asked.
		/// </summary>
		public bool DoCheckExist(Caltalor.Model.LogInfo info)
		{
            bool rt;
            Caltalor.DAL.LogData o = new Caltalor.DAL.LogData();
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
			Caltalor.DAL.LogDataList o = new Caltalor.DAL.LogDataList();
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
	public class LogList
	{
        /// <summary>
        /// _length is written only by DoLoad and stays 0 before the first successful load.
        /// </summary>
        private int _maxItems;
        private long _startFrom, _length;

		public LogList()
        {
        }

        public int MaxItems
        {
            set
            {
                _maxItems = value;
            }
            get
            {
                return _maxItems;
            }
        }
        public long StartFrom
        {
            set
            {
                _startFrom = value;
            }
            get
            {
                return _startFrom;
            }
        }
        public long Length
        {
            get
            {
                return _length;
            }
        }

		public System.Collections.IList DoLoad(string whereStr, string orderStr)
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.LogDataList o = new Caltalor.DAL.LogDataList();
			try
			{
				// Paging is copied before the load so that the data list applies it to this query.
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				o.DoLoad(whereStr, orderStr);
				// If the load throws, Length keeps the value from the previous load.
				_length = o.Length;
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public void DoDelete(string whereStr)
		{
			Caltalor.DAL.LogDataList o = new Caltalor.DAL.LogDataList();
			try
			{
				// Deletes by filter text only; paging is not used.
				o.DoDelete(whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
    }
}
