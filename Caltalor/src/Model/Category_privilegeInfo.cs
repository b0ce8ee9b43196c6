/*
 * Links a user id to a category id and holds both, plus its own id, as strings with no checks on
 * their values.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : Category_privilegeInfo
	/// 説明      : Category_privilege テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class Category_privilegeInfo {
		#region "フィールド"
		private string _id;
		private string _user_id;
		private string _category_id;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Category_privilegeInfo() {
			// Every field starts as an empty string, so no getter returns null unless a caller
			// assigns null.
			_id = string.Empty;
			_user_id = string.Empty;
			_category_id = string.Empty;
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

		#region "Category_id"
		public string Category_id {
			get {
				return _category_id;
			}
			set {
				_category_id = value ;
			}
		}
		#endregion
		#endregion
	}
	
}
