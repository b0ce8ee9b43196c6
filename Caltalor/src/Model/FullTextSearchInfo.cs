/*
 * Carries one search result row as strings: a message id and title, a creation date, a weblog
 * name, an actor comment and a type.
 */
using System;

namespace Caltalor.Model {
	/// <summary>
	/// クラス名    : FullTextSearchInfo
	/// 説明        : 全文検索
	/// 作成日      : 2006/03/24
	/// </summary>
	public class FullTextSearchInfo {
		#region "フィールド"
		private string _message_id;
		private string _message_title;
		private string _create_date;
		private string weblog_name;
		private string _actor_comment;
		private string _type;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FullTextSearchInfo() {
			// The constructor empties every field except _actor_comment, which stays null until
			// Actor_comment is set.
			_message_id = string.Empty;
			_message_title = string.Empty; 
			_create_date = string.Empty;
			weblog_name = string.Empty;
			_type = string.Empty;

		}
		#endregion

		#region "プロパティ"
		#region "Message_id"
		public string Message_id {
			get {
				return _message_id;
			}
			set {
				_message_id = value ;
			}
		}
		#endregion

		#region "Message_title"
		public string Message_title {
			get {
				return _message_title;
			}
			set {
				_message_title = value ;
			}
		}
		#endregion

		#region "Create_date"
		/// <summary>
		/// Create_date is stored as text, not as a DateTime.
		/// </summary>
		public string Create_date {
			get {
				return _create_date;
			}
			set {
				_create_date = value ;
			}
		}
		#endregion

		#region "Weblog_name"
		public string Weblog_name {
			get {
				return weblog_name;
			}
			set {
				weblog_name = value ;
			}
		}
		#endregion

		#region "Actor_comment"
		/// <summary>
		/// Unlike the other properties, this returns null on a new instance.
		/// </summary>
		public string Actor_comment {
			get {
				return _actor_comment;
			}
			set {
				_actor_comment = value ;
			}
		}
		#endregion
		
		#region "Type"
		/// <summary>
		/// Type is free text, and no fixed set of values is checked here.
		/// </summary>
		public string Type {
			get {
				return _type;
			}
			set {
				_type = value ;
			}
		}
		#endregion
		#endregion
	}
}
