/*
 * Holds one log entry as strings: its id, a message id, an IP address, a computer name, a
 * description, and create and update dates.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : LogInfo
	/// 説明      : Log テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class LogInfo {
		#region "フィールド"
		private string _id;
		private string _message_id;
		private string _ip_address;
		private string _computer_name;
		private string _description;
		private string _create_date;
		private string _update_date;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LogInfo() {
			// Every field starts as an empty string, so each property on a new entry returns ""
			// rather than null.
			_id = string.Empty;
			_message_id = string.Empty;
			_ip_address = string.Empty;
			_computer_name = string.Empty;
			_description = string.Empty;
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

		#region "Ip_address"
		/// <summary>
		/// Ip_address accepts any text, and no address format is checked.
		/// </summary>
		public string Ip_address {
			get {
				return _ip_address;
			}
			set {
				_ip_address = value ;
			}
		}
		#endregion

		#region "Computer_name"
		public string Computer_name {
			get {
				return _computer_name;
			}
			set {
				_computer_name = value ;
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
	
		#region "Create_date"
		/// <summary>
		/// Create_date and Update_date are plain strings, so their format depends on the code that
		/// fills them; parse them before doing date arithmetic.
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
