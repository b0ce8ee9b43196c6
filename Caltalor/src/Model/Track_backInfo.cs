/*
 * Holds one track-back record as strings: the message it belongs to and that message's title, plus
 * a title, excerpt, URL, blog name, sender IP and two dates.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : Track_backInfo
	/// 説明      : Track_back テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class Track_backInfo {
		#region "フィールド"
		private string _id;
		private string _message_id;
		private string _message_title;
		private string _title;
		private string _excerpt;
		private string _url;
		private string _blog_name;
		private string _sent_ip;
		private string _create_date;
		private string _update_date;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Track_backInfo() {
			// All fields except _message_title start as empty strings; _message_title stays null
			// until Message_title is set.
			_id = string.Empty;
			_message_id = string.Empty;
			_title = string.Empty;
			_excerpt = string.Empty;
			_url = string.Empty;
			_blog_name = string.Empty;
			_sent_ip = string.Empty;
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
		/// Unlike the other properties, this returns null on a new instance.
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

		#region "Title"
		public string Title {
			get {
				return _title;
			}
			set {
				_title = value ;
			}
		}
		#endregion

		#region "Excerpt"
		public string Excerpt {
			get {
				return _excerpt;
			}
			set {
				_excerpt = value ;
			}
		}
		#endregion

		#region "Url"
		/// <summary>
		/// Url is stored as given, with no check that it is a well-formed address.
		/// </summary>
		public string Url {
			get {
				return _url;
			}
			set {
				_url = value ;
			}
		}
		#endregion

		#region "Blog_name"
		public string Blog_name {
			get {
				return _blog_name;
			}
			set {
				_blog_name = value ;
			}
		}
		#endregion

		#region "Sent_ip"
		/// <summary>
		/// Sent_ip is free text, and no IP format is enforced.
		/// </summary>
		public string Sent_ip {
			get {
				return _sent_ip;
			}
			set {
				_sent_ip = value ;
			}
		}
		#endregion

		#region "Create_date"
		/// <summary>
		/// Dates are text, so whoever fills this object sets their format; parse them before
		/// comparing.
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
