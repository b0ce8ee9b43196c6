/*
 * Loads lists of categories in several shapes, and deletes them by filter, through a new
 * CategoryDataList per call. The caller sets MaxItems and StartFrom beforehand. DoLoad(where,
 * order), DoLoadCategory, DoLoadList() and DoLoadForMenu pass those values to the data list and
 * afterwards store its Length. DoLoad(prohibitCategory), DoLoadParent, DoLoadList(list_id) and
 * DoLoadListSubCategory leave out paging and leave Length as it was. Every result is the data
 * list's ListData, and exceptions are rethrown.
 */
using System;

namespace Caltalor.BLL
{
	public class CategoryList
	{
        /// <summary>
        /// These paging fields persist on the instance, so reusing one CategoryList for several
        /// loads keeps the last StartFrom and MaxItems that were set.
        /// </summary>
        private int _maxItems;
        private long _startFrom, _length;

		public CategoryList()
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
        /// <summary>
        /// Length reflects only the most recent paged load: if a paged load sets it to 57 and
        /// DoLoadParent runs next, it still reads 57.
        /// </summary>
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
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				// Paging is copied onto the data list before the query so that the data list
				// applies it to this load.
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				o.DoLoad(whereStr, orderStr);
				// Length is read after the load; if the load throws, it keeps its earlier value.
				_length = o.Length;
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public System.Collections.IList DoLoadCategory(string whereStr, string orderStr)
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				// Paging and Length are handled as in DoLoad, but the query is the data list's
				// DoLoadCategory.
				o.DoLoadCategory(whereStr, orderStr);
				_length = o.Length;
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public System.Collections.IList DoLoad(string prohibitCategory)
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
                // StartFrom and MaxItems are not passed on here, and Length is not updated.
                o.DoLoad(prohibitCategory);
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public System.Collections.IList DoLoadParent()
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				// No filter, sort or paging is passed, and Length stays unchanged.
				o.DoLoadParent();
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}
		
		public System.Collections.IList DoLoadList()
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				// No filter text is passed; the data list decides which rows make up the list,
				// within the paging set above.
				o.DoLoadList();
				_length = o.Length;
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public System.Collections.IList DoLoadList(string list_id)
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				// The list_id overload applies no paging and does not touch Length.
				o.DoLoadList(list_id);
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public System.Collections.IList DoLoadListSubCategory(string idStr)
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				// The idStr goes to the data list unchanged; paging and Length are not involved.
				o.DoLoadListSubCategory(idStr);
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
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				// The filter text goes through as is, and the paging fields play no part in the
				// delete.
				o.DoDelete(whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public System.Collections.IList DoLoadForMenu(string whereStr, string orderStr)
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				// Paging and Length are handled as in DoLoad, applied to the menu query.
				o.DoLoadForMenu(whereStr, orderStr);
				_length = o.Length;
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}
	} //class
}
