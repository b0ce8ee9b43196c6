/*
 * List-level comment operations over a new CommentDataList per call: paged loads, filtered delete,
 * a non-paged full-text search and two counter adjustments on a comment's entry. DoLoad and
 * DoLoadRecentComment pass StartFrom and MaxItems down before loading and copy Length back
 * afterwards. The search and counter methods ignore paging and leave Length unchanged. Exceptions
 * are rethrown.
 */
using System;

namespace Caltalor.BLL
{
	public class CommentList
	{
        private int _maxItems;
        private long _startFrom, _length;

		public CommentList()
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
        /// Only DoLoad and DoLoadRecentComment update this value.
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
			Caltalor.DAL.CommentDataList o = new Caltalor.DAL.CommentDataList();
			try
			{
				// Paging is copied before the load so that this query uses it.
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				o.DoLoad(whereStr, orderStr);
				// If the load throws, Length keeps its earlier value.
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
			Caltalor.DAL.CommentDataList o = new Caltalor.DAL.CommentDataList();
			try
			{
				o.DoDelete(whereStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Takes one comment id: if that comment is public, lowers its entry's comment_count by one.
		/// </summary>
		public void DoUpdateMessage(string commentId)
		{
			Caltalor.DAL.CommentDataList o = new Caltalor.DAL.CommentDataList();
			try
			{
				o.DoUpdateMessage(commentId);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public System.Collections.IList DoLoadRecentComment()
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CommentDataList o = new Caltalor.DAL.CommentDataList();
			try
			{
				// No filter or sort text is passed here; only the paging set on this object is
				// handed down.
				o.StartFrom = _startFrom;
				o.MaxItems = _maxItems;
				o.DoLoadComment();
				_length = o.Length;
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		public System.Collections.IList DoLoadFullTextSearch(string whereStr, string type, string public_comment)
		{
			System.Collections.IList res = new System.Collections.ArrayList();
			Caltalor.DAL.CommentDataList o = new Caltalor.DAL.CommentDataList();
			try
			{
				// whereStr, type and public_comment go through as given; StartFrom and MaxItems
				// are not applied and Length is not updated.
				o.DoLoadFullTextSearch(whereStr, type, public_comment);
				res = o.ListData;
				return res;
			}
			catch(Exception e)
			{
				throw e;
			}	
		}

		/// <summary>
		/// Takes one comment id: if that comment is private, raises its entry's comment_count by one.
		/// </summary>
		public void DoUpdateMessagePublic(string commentId)
		{
			Caltalor.DAL.CommentDataList o = new Caltalor.DAL.CommentDataList();
			try
			{
				o.DoUpdateMessagePublic(commentId);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
	} //class
}
