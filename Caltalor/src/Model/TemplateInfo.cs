/*
 * Holds one template row: an id, a name and the names of its HTML and CSS files. Each is a plain
 * string whose setter stores the value unchecked.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : TemplateInfo
	/// 説明      : Template テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class TemplateInfo {
		#region "フィールド"
		private string _id;
		private string _name;
		private string _html_file;
		private string _css_file;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TemplateInfo() {
			// All four fields start as empty strings, so a new object reads as "" everywhere until
			// values are assigned.
			_id = string.Empty;
			_name = string.Empty;
			_html_file = string.Empty;
			_css_file = string.Empty;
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

		#region "Name"
		public string Name {
			get {
				return _name;
			}
			set {
				_name = value ;
			}
		}
		#endregion

		#region "Html_file"
		public string Html_file {
			get {
				return _html_file;
			}
			set {
				_html_file = value ;
			}
		}
		#endregion

		#region "Css_file"
		public string Css_file {
			get {
				return _css_file;
			}
			set {
				_css_file = value ;
			}
		}
		#endregion
		#endregion
	}
}
