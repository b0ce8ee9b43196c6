/*
 * Business-layer pass-through for authority records: each method creates a fresh Caltalor.DAL data
 * object, forwards its arguments to it, and rethrows any exception it raises. Authority works on
 * one record at a time and screens out blank Ids before insert, update and existence checks.
 * AuthorityList loads many records a page at a time. It hands its StartFrom and MaxItems to the
 * data list before loading and copies the data list's Length back afterwards. Between calls, only
 * AuthorityList's three paging fields keep any state.
 */
using System;

namespace Caltalor.BLL
{
	public class Authority
	{
		public Authority()
		{
		}

		/// <summary>
		/// Both strings go to the data layer untouched, and the record it builds is returned as is.
		/// </summary>
		public Caltalor.Model.AuthorityInfo DoLoad(string whereStr, string orderStr)
		{
			Caltalor.Model.AuthorityInfo t;
			Caltalor.DAL.AuthorityData o = new Caltalor.DAL.AuthorityData();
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
		public void DoInsert(Caltalor.Model.AuthorityInfo info)
		{
			// A blank or all-space Id makes the insert a silent no-op with no exception, while a
			// null Id throws NullReferenceException from Trim before any database work.
			if(info.Id.Trim()==string.Empty)
				return;
			Caltalor.DAL.AuthorityData o = new Caltalor.DAL.AuthorityData();
			try
			{
				o.DoInsert(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		public void DoUpdate(Caltalor.Model.AuthorityInfo info, string whereStr)
		{
			if(info.Id.Trim()==string.Empty)
				return;
			Caltalor.DAL.AuthorityData o = new Caltalor.DAL.AuthorityData();
			try
			{
				o.DoUpdate(info, whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		public void DoDelete(Caltalor.Model.AuthorityInfo info)
		{
			Caltalor.DAL.AuthorityData o = new Caltalor.DAL.AuthorityData();
			try
			{
				o.DoDelete(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		public bool DoCheckExist(Caltalor.Model.AuthorityInfo info)
		{
			// A blank Id answers false without asking the data layer, so callers cannot tell a
			// blank Id from a record that was not found.
			if(info.Id.Trim()==string.Empty)
				return false;
			bool rt = false;
			Caltalor.DAL.AuthorityData o = new Caltalor.DAL.AuthorityData();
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
			Caltalor.DAL.AuthorityDataList o = new Caltalor.DAL.AuthorityDataList();
			try
			{
				o.DoImport(strPath);
			}
			catch(Exception e)
			{
				throw e;
			}
			// The only return is true; a failed import shows up as the rethrown exception, so
			// false never comes back.
			return true;
		}

    }
	public class AuthorityList
	{
        /// <summary>
        /// _length is written only by DoLoad and stays 0 until the first load succeeds.
        /// </summary>
        private int _maxItems;
        private long _startFrom, _length;

		public AuthorityList()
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
			Caltalor.DAL.AuthorityDataList o = new Caltalor.DAL.AuthorityDataList();
			try
			{
				// Paging must be on the data list before its DoLoad runs; the values pass through
				// unchanged, so StartFrom 40 and MaxItems 20 arrive as 40 and 20.
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				o.DoLoad(whereStr, orderStr);
				// Length comes from the data list, not from the count of the returned list; if
				// DoLoad throws, the earlier value stays.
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
			Caltalor.DAL.AuthorityDataList o = new Caltalor.DAL.AuthorityDataList();
			try
			{
				o.DoDelete(whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
	} //class
}
