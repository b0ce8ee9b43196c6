/*
 * Holds one message record as strings. It covers category and user ids, title and content,
 * comment, track-back and draft flags, three counters, several dates, and a category name and user
 * name carried alongside. The class only stores values, so counters, flags and dates all stay text
 * that callers convert themselves.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : MessageInfo
	/// 説明      : Message テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class MessageInfo {
		#region "フィールド"
		private string _id;
		private string _category_id;
		private string _user_id;
		private string _title;
		private string _content;
		private string _comment_flag;
		private string _track_back_flag;
		private string _ping_id;
		private string _draft_flag;
		private string _comment_count;
		private string _track_back_count;
		private string _reader_count;
		private string _expire_date;
		private string _kizi_date;
		private string _create_date;
		private string _update_date;
		private string _category_name;
		private string _user_name;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MessageInfo() {
			// Sixteen fields start as empty strings; _category_name and _user_name are not set
			// here and stay null until assigned.
			_id = string.Empty;
			_category_id = string.Empty;
			_user_id = string.Empty;
			_title = string.Empty;
			_content = string.Empty;
			_comment_flag = string.Empty;
			_track_back_flag = string.Empty;
			_ping_id = string.Empty;
			_draft_flag = string.Empty;
			_comment_count = string.Empty;
			_track_back_count = string.Empty;
			_reader_count = string.Empty;
			_expire_date = string.Empty;
			_kizi_date = string.Empty;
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

		#region "Category_id"
		/// <summary>
		/// Category_id and User_id hold ids as text. Category_name and User_name are separate
		/// fields and nothing here keeps them in step with the ids.
		/// </summary>
		public string Category_id {
			get {
				return _category_id;
			}
			set {
				_category_id = value ;
			}
		}
		#endregion

		#region "User_id"
		public string User_id {
			get {
				return _user_id;
			}
			set {
				_user_id = value ;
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

		#region "Comment_flag"
		/// <summary>
		/// Flags are strings with no allowed values enforced here, so a caller must agree with the
		/// data on what marks a flag as set.
		/// </summary>
		public string Comment_flag {
			get {
				return _comment_flag;
			}
			set {
				_comment_flag = value ;
			}
		}
		#endregion

		#region "Track_back_flag"
		public string Track_back_flag {
			get {
				return _track_back_flag;
			}
			set {
				_track_back_flag = value ;
			}
		}
		#endregion

		#region "Ping_id"
		public string Ping_id {
			get {
				return _ping_id;
			}
			set {
				_ping_id = value ;
			}
		}
		#endregion

		#region "Draft_flag"
		public string Draft_flag {
			get {
				return _draft_flag;
			}
			set {
				_draft_flag = value ;
			}
		}
		#endregion

		#region "Comment_count"
		/// <summary>
		/// Counts are text and must be parsed before any arithmetic; the empty string on a new
		/// instance makes int.Parse throw a FormatException.
		/// </summary>
		public string Comment_count {
			get {
				return _comment_count;
			}
			set {
				_comment_count = value ;
			}
		}
		#endregion

		#region "Track_back_count"
		public string Track_back_count {
			get {
				return _track_back_count;
			}
			set {
				_track_back_count = value ;
			}
		}
		#endregion

		#region "Reader_count"
		public string Reader_count {
			get {
				return _reader_count;
			}
			set {
				_reader_count = value ;
			}
		}
		#endregion


		#region "Expire_date"
		/// <summary>
		/// Expire_date, Kizi_date, Create_date and Update_date are all unparsed strings. Comparing
		/// them as text orders them correctly only if every value uses the same fixed-width format.
		/// </summary>
		public string Expire_date {
			get {
				return _expire_date;
			}
			set {
				_expire_date = value ;
			}
		}
		#endregion

		#region "Kizi_date"
		public string Kizi_date {
			get {
				return _kizi_date;
			}
			set {
				_kizi_date = value ;
			}
		}
		#endregion

		#region "Create_date"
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

		#region "Category_name"
		/// <summary>
		/// Unlike the id and date properties, this returns null on a new instance because the
		/// constructor does not set it.
		/// </summary>
		public string Category_name {
			get {
				return _category_name;
			}
			set {
				_category_name = value ;
			}
		}
		#endregion

		#region "User_name"
		/// <summary>
		/// Also null until set, like Category_name.
		/// </summary>
		public string User_name {
			get {
				return _user_name;
			}
			set {
				_user_name = value ;
			}
		}
		#endregion
		#endregion
	}
}
