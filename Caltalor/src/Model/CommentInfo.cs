/*
 * Holds one comment record as plain strings, including its message link, sender details, status
 * and dates. The class only stores values and does no parsing or validation.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : CommentInfo
	/// 説明      : Comment テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class CommentInfo {
		#region "フィールド"
		private string _id;
		private string _message_id;
		private string _message_title;
		private string _actor;
		private string _email;
		private string _url;
		private string _content;
		private string _ip;
		private string _browser_flatform;
		private string _status;
		private string _create_date;
		private string _update_date;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CommentInfo() {
			// Every field except _message_title is set to an empty string here; _message_title
			// stays null until Message_title is assigned.
			_id = string.Empty;
			_message_id = string.Empty;
			_actor = string.Empty;
			_email = string.Empty;
			_url = string.Empty;
			_content = string.Empty;
			_ip = string.Empty;
			_browser_flatform = string.Empty;
			_status = string.Empty;
			_create_date = string.Empty;
			_update_date = string.Empty;
		}
		#endregion

		#region "プロパティ"
		#region "Id"
		public string Id {
			get {
				return _id;
			}
			set {
				_id = value ;
			}
		}
		#endregion

		#region "Message_id"
		/// <summary>
		/// Message_id is kept as a string, so it must be converted before it is used as a numeric
		/// key.
		/// </summary>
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
		/// <summary>
		/// Unlike the other properties, this returns null on a fresh instance.
		/// </summary>
		public string Message_title {
			get {
				return _message_title;
			}
			set {
				_message_title = value ;
			}
		}
		#endregion

		#region "Actor"
		public string Actor {
			get {
				return _actor;
			}
			set {
				_actor = value ;
			}
		}
		#endregion

		#region "Email"
		public string Email {
			get {
				return _email;
			}
			set {
				_email = value ;
			}
		}
		#endregion

		#region "Url"
		public string Url {
			get {
				return _url;
			}
			set {
				_url = value ;
			}
		}
		#endregion

		#region "Content"
		public string Content {
			get {
				return _content;
			}
			set {
				_content = value ;
			}
		}
		#endregion

		#region "Ip"
		/// <summary>
		/// Ip is free text, and no address format is checked.
		/// </summary>
		public string Ip {
			get {
				return _ip;
			}
			set {
				_ip = value ;
			}
		}
		#endregion

		#region "Browser_flatform"
		public string Browser_flatform {
			get {
				return _browser_flatform;
			}
			set {
				_browser_flatform = value ;
			}
		}
		#endregion

		#region "Status"
		/// <summary>
		/// Status is an unvalidated string, so any value can be stored.
		/// </summary>
		public string Status {
			get {
				return _status;
			}
			set {
				_status = value ;
			}
		}
		#endregion

		#region "Create_date"
		/// <summary>
		/// Dates are stored as text, so their format is whatever the code that fills this object
		/// writes; parse them before comparing.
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

		#region "Update_date"
		public string Update_date {
			get {
				return _update_date;
			}
			set {
				_update_date = value ;
			}
		}
		#endregion
		#endregion
	}
}
