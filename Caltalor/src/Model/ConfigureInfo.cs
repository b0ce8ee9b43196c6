/*
 * Holds one configuration record as strings: a name, a description, a comment flag, an item limit
 * and a template id.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : ConfigureInfo
	/// 説明      : Configure テーブルの情報を格納するクラス
	/// 作成日    : 2006/03/08
	/// </summary>
	public class ConfigureInfo {
		#region "フィールド"
		private string _id;
		private string _weblog_name;
		private string _description;
		private string _comment_flag;
		private string _max_item;
		private string _template_id;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConfigureInfo() {
			// Every field starts as an empty string, so each property on a new instance returns ""
			// rather than null.
			_id = string.Empty;
			_weblog_name = string.Empty;
			_description = string.Empty;
			_comment_flag = string.Empty;
			_max_item = string.Empty;
			_template_id = string.Empty;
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

		#region "Weblog_name"
		public string Weblog_name {
			get {
				return _weblog_name;
			}
			set {
				_weblog_name = value ;
			}
		}
		#endregion

		#region "Description"
		public string Description {
			get {
				return _description;
			}
			set {
				_description = value ;
			}
		}
		#endregion

		#region "Comment_flag"
		/// <summary>
		/// Comment_flag is stored as a string, and no fixed set of allowed values is enforced here.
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

		#region "Max_item"
		/// <summary>
		/// Max_item is text, so a caller that needs a number must parse it and decide what an empty
		/// string means.
		/// </summary>
		public string Max_item {
			get {
				return _max_item;
			}
			set {
				_max_item = value ;
			}
		}
		#endregion

		#region "Template_id"
		public string Template_id {
			get {
				return _template_id;
			}
			set {
				_template_id = value ;
			}
		}
		#endregion
		#endregion
	}
}
