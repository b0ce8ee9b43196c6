/*
 * Single-category operations for the business layer, each wrapping one call on a fresh
 * CategoryData and rethrowing its exceptions. A category can be loaded by filter and sort text or
 * by an id string. Inserts come in a checked form (DoInsert skips blank Ids) and in unchecked
 * parent and sub forms. Updates come as a filtered form with the blank-Id check, an unchecked
 * single-record form, a two-record form and a name-only form. Import goes through CategoryDataList
 * rather than CategoryData.
 */
using System;

namespace Caltalor.BLL
{
	public class Category
	{
		public Category()
		{
		}

		public Caltalor.Model.CategoryInfo DoLoad(string whereStr, string orderStr)
		{
			Caltalor.Model.CategoryInfo t;
			Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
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
		
		/// <summary>
		/// The id string goes to the data layer as given, with no blank check at this level.
		/// </summary>
		public Caltalor.Model.CategoryInfo DoLoad(string idStr)
		{
			Caltalor.Model.CategoryInfo t;
			Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			try
			{
				t = o.DoLoad(idStr);
				return t;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public void DoInsert(Caltalor.Model.CategoryInfo info)
		{
          	Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			// The data object already exists at this point, but a blank Id still sends nothing to
			// the database; a null Id throws from Trim.
			if( info.Id.Trim()==string.Empty)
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

		/// <summary>
		/// DoInsertParent and DoInsertSub apply no Id check: they insert a new row and the database
		/// assigns the Id.
		/// </summary>
		public void DoInsertParent(Caltalor.Model.CategoryInfo info)
		{
			Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			try
			{
				o.DoInsertParent(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoInsertSub(Caltalor.Model.CategoryInfo info)
		{
			Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			try
			{
				o.DoInsertSub(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void DoUpdate(Caltalor.Model.CategoryInfo info, string whereStr)
		{
            Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			// Only this filtered overload screens out blank Ids; the single-argument overload
			// below forwards any Id.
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

		public void DoUpdate(Caltalor.Model.CategoryInfo info)
		{
            Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			
			try
			{
				// There is no Id check here, so whatever Id the record carries reaches the data
				// layer.
				o.DoUpdate(info);
			}
			catch(Exception e)
			{
				throw e;
			}        
		}

		/// <summary>
		/// Saves the Sort_no of both entries in one data-layer call (used to swap two categories'
		/// order).
		/// </summary>
		public void DoUpdate(Caltalor.Model.CategoryInfo info1, Caltalor.Model.CategoryInfo info2)
		{
			Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			try
			{
				o.DoUpdate(info1,info2);
			}
			catch(Exception e)
			{
				throw e;
			}        
		}

		public void DoUpdateName(Caltalor.Model.CategoryInfo info, string id)
		{
			Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			try
			{
				// The target id is passed separately, so the Id inside info is not looked at in
				// this layer.
				o.DoUpdateName(info,id);
			}
			catch(Exception e)
			{
				throw e;
			}        
		}

		public void DoDelete(Caltalor.Model.CategoryInfo info)
		{
			Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();
			try
			{
				o.DoDelete(info);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
        
		public bool DoCheckExist(Caltalor.Model.CategoryInfo info)
		{
            bool rt;
            Caltalor.DAL.CategoryData o = new Caltalor.DAL.CategoryData();

			// A blank Id returns false without a database call.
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
			Caltalor.DAL.CategoryDataList o = new Caltalor.DAL.CategoryDataList();
			try
			{
				o.DoImport(strPath);
			}
			catch(Exception e)
			{
				throw e;
			}
			// The result is either true or an exception, never false.
			return true;
		}
	}
}
