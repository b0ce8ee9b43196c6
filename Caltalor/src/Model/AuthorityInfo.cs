/*
 * Holds one authority row as an id and a name, both strings.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : AuthorityInfo
	/// 説明      : Authority テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class AuthorityInfo {
		#region "フィールド"
		private string _id;
		private string _name;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AuthorityInfo() {
			// Both fields start as empty strings, so the properties return null only if a caller
			// assigns null.
			_id = string.Empty;
			_name = string.Empty;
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
		#endregion
	}
}
