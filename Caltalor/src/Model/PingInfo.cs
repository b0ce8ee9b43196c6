/*
 * Holds one ping row as an id, a name and a url, all plain strings with no checks on assignment.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : PingInfo
	/// 説明      : Ping テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class PingInfo {
		#region "フィールド"
		private string _id;
		private string _name;
		private string _url;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PingInfo() {
			// Every field starts as an empty string, so reading an unset property gives "" rather
			// than null.
			_id = string.Empty;
			_name = string.Empty;
			_url = string.Empty;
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
		#endregion
	}
}
