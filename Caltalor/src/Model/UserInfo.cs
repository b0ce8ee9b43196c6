/*
 * Holds one user record as strings. UserDataList builds one of these for each row it reads,
 * whether from the database or from a CSV file.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : UserInfo
	/// 説明      : User テーブルの情報を格納するクラス
	/// 作成日    : 2006/07/20
	/// </summary>
	public class UserInfo {
		#region "フィールド"
		private string _id;
		private string _user_id;
		private string _user_name;
		private string _password;
		private string _authority_id;
		private string _mail;
		private string _description;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserInfo() {
			// All seven fields start as empty strings, so a new instance returns null from no
			// getter until null is assigned.
			_id = string.Empty;
			_user_id = string.Empty;
			_user_name = string.Empty;
			_password = string.Empty;
			_authority_id = string.Empty;
			_mail = string.Empty;
			_description = string.Empty;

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

		#region "User_name"
		public string User_name {
			get {
				return _user_name;
			}
			set {
				_user_name = value ;
			}
		}
		#endregion

		#region "Password"
		/// <summary>
		/// Password holds whatever string the reader or caller supplies, and this class does no
		/// hashing or checking of it.
		/// </summary>
		public string Password {
			get {
				return _password;
			}
			set {
				_password = value ;
			}
		}
		#endregion

		#region "Authority_id"
		/// <summary>
		/// Authority_id is text. UserDataList.DoLoadUser filters on authority_id = 1 in its SQL,
		/// not through this property.
		/// </summary>
		public string Authority_id {
			get {
				return _authority_id;
			}
			set {
				_authority_id = value ;
			}
		}
		#endregion

		#region "Mail"
		public string Mail {
			get {
				return _mail;
			}
			set {
				_mail = value ;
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
		#endregion
	}
}
