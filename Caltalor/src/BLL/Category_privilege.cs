/*
 * Business-layer access to category privilege records: Category_privilege works on one record and
 * Category_privilegeList pages over many. Each method creates its own data object and rethrows
 * that object's exceptions. Insert is gated on the user and category ids rather than on Id, while
 * update and existence checks are gated on Id. The list class forwards StartFrom and MaxItems
 * before loading and copies the data list's Length back afterwards.
 */
using System;

namespace Caltalor.BLL
{
	public class Category_privilege
	{
		public Category_privilege()
		{
		}

		public Caltalor.Model.Category_privilegeInfo DoLoad(string whereStr, string orderStr)
		{
			Caltalor.Model.Category_privilegeInfo t;
			Caltalor.DAL.Category_privilegeData o = new Caltalor.DAL.Category_privilegeData();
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

		public void DoInsert(Caltalor.Model.Category_privilegeInfo info)
		{
          	Caltalor.DAL.Category_privilegeData o = new Caltalor.DAL.Category_privilegeData();
			// User_id and Category_id must both be non-blank: if either is blank or all spaces the
			// insert is skipped silently, and a null in either throws from Trim.
			if( info.User_id.Trim()==string.Empty)
				return;
			if( info.Category_id.Trim()==string.Empty)
				return;
			try
			{
				o.DoInsert(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoUpdate(Caltalor.Model.Category_privilegeInfo info, string whereStr)
		{
            Caltalor.DAL.Category_privilegeData o = new Caltalor.DAL.Category_privilegeData();
			// Update checks Id instead, so a record with valid user and category ids but a blank
			// Id is not updated.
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

		public void DoDelete(Caltalor.Model.Category_privilegeInfo info)
		{
			Caltalor.DAL.Category_privilegeData o = new Caltalor.DAL.Category_privilegeData();
			try
			{
				o.DoDelete(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
        
		public bool DoCheckExist(Caltalor.Model.Category_privilegeInfo info)
		{
            bool rt;
            Caltalor.DAL.Category_privilegeData o = new Caltalor.DAL.Category_privilegeData();

			// A blank Id returns false without asking the data layer.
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
			Caltalor.DAL.Category_privilegeDataList o = new Caltalor.DAL.Category_privilegeDataList();
			try
			{
				o.DoImport(strPath);
			}
			catch(Exception e)
			{
				throw e;
			}
			// Reaching this line means the import did not throw, so the result is true.
			return true;
		}
	}
	public class Category_privilegeList
	{
        /// <summary>
        /// _length stays 0 until DoLoad succeeds, and after that it holds the data list's Length
        /// from the latest load.
        /// </summary>
        private int _maxItems;
        private long _startFrom, _length;

		public Category_privilegeList()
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
			Caltalor.DAL.Category_privilegeDataList o = new Caltalor.DAL.Category_privilegeDataList();
			try
			{
				// Paging must be set before the data list's DoLoad so that it limits this query.
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				o.DoLoad(whereStr, orderStr);
				// If the load throws, this assignment is skipped and Length keeps its previous
				// value.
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
			Caltalor.DAL.Category_privilegeDataList o = new Caltalor.DAL.Category_privilegeDataList();
			try
			{
				// Deletes by filter text alone; the paging fields are not applied.
				o.DoDelete(whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
	} //class
}
