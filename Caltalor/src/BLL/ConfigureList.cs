/*
 * Loads configuration rows a page at a time and deletes them by filter, each call on a new
 * ConfigureDataList. Set StartFrom and MaxItems before DoLoad: they are passed down before the
 * query, and Length is copied back from the data list afterwards.
 */
using System;

namespace Caltalor.BLL
{
	public class ConfigureList
	{
        private int _maxItems;
        private long _startFrom, _length;

		public ConfigureList()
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
			Caltalor.DAL.ConfigureDataList o = new Caltalor.DAL.ConfigureDataList();
			try
			{
				// Paging is copied before the load; StartFrom 0 and MaxItems 10, for example,
				// reach the data list as 0 and 10.
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				o.DoLoad(whereStr, orderStr);
				// Length stays at its previous value if the load throws.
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
			Caltalor.DAL.ConfigureDataList o = new Caltalor.DAL.ConfigureDataList();
			try
			{
				// Deletes by filter text only; paging does not apply.
				o.DoDelete(whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
	} //class
}
