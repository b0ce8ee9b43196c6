/*
 * Business-layer access to uploaded-file records: File_upload handles one record and
 * File_uploadList pages over many. Each call creates a fresh data object and rethrows its
 * exceptions. Update and existence checks skip blank Ids, while insert and delete forward the
 * record unchanged. File_uploadList passes its StartFrom and MaxItems to the data list before
 * loading and keeps the data list's Length afterwards.
 */
using System;

namespace Caltalor.BLL
{
	public class File_upload
	{
		public File_upload()
		{
		}

		public Caltalor.Model.File_uploadInfo DoLoad(string whereStr, string orderStr)
		{
			Caltalor.Model.File_uploadInfo t = new Caltalor.Model.File_uploadInfo();
			Caltalor.DAL.File_uploadData o = new Caltalor.DAL.File_uploadData();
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

		public void DoInsert(Caltalor.Model.File_uploadInfo info)
		{
			Caltalor.DAL.File_uploadData o = new Caltalor.DAL.File_uploadData();
			try
			{
				// There is no Id check on insert, so a record with a blank Id still reaches the
				// data layer.
				o.DoInsert(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoUpdate(Caltalor.Model.File_uploadInfo info, string whereStr)
		{
            Caltalor.DAL.File_uploadData o = new Caltalor.DAL.File_uploadData();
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

		public void DoDelete(Caltalor.Model.File_uploadInfo info)
		{
			Caltalor.DAL.File_uploadData o = new Caltalor.DAL.File_uploadData();
			try
			{
				o.DoDelete(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public bool DoCheckExist(Caltalor.Model.File_uploadInfo info)
		{bool rt = false;
		    Caltalor.DAL.File_uploadData o = new Caltalor.DAL.File_uploadData();

			// A blank Id answers false before the data layer is asked.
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
			Caltalor.DAL.File_uploadDataList o = new Caltalor.DAL.File_uploadDataList();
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
	public class File_uploadList
	{
        /// <summary>
        /// _length stays 0 until the first successful DoLoad and then holds the data list's Length
        /// from the latest one.
        /// </summary>
        private int _maxItems;
        private long _startFrom, _length;

		public File_uploadList()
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
			Caltalor.DAL.File_uploadDataList o = new Caltalor.DAL.File_uploadDataList();
			try
			{
				// Paging must be set on the data list before its DoLoad runs.
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				o.DoLoad(whereStr, orderStr);
				// Length is read back after the load; a thrown exception leaves the previous value
				// in place.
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
			Caltalor.DAL.File_uploadDataList o = new Caltalor.DAL.File_uploadDataList();
			try
			{
				// The filter text goes to the data list unchanged; the paging fields do not affect
				// deletes.
				o.DoDelete(whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
	} //class
}
