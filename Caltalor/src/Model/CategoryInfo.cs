/*
 * Carries one category record between layers. Every value, including sort_no and message_count, is
 * kept as a string that callers must parse themselves.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : CategoryInfo
	/// 説明      : Category テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class CategoryInfo {
		#region "フィールド"
		private string _id;
		private string _name;
		private string _parent_id;
		private string _sort_no;
		private string _message_count;
		private string _move_up;
		private string _move_down;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CategoryInfo() {
			// All fields start as empty strings except _message_count, which stays null until
			// Message_count is set.
			_id = string.Empty;
			_name = string.Empty;
			_parent_id = string.Empty;
			_sort_no = string.Empty;
			_move_up = string.Empty;
			_move_down = string.Empty;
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

		#region "Parent_id"
		public string Parent_id {
			get {
				return _parent_id;
			}
			set {
				_parent_id = value ;
			}
		}
		#endregion

		#region "Sort_no"
		/// <summary>
		/// Sort_no is a string, so comparing it as text puts "10" before "9"; convert it before
		/// sorting numerically.
		/// </summary>
		public string Sort_no {
			get {
				return _sort_no;
			}
			set {
				_sort_no = value ;
			}
		}
		#endregion

		#region "Message_count"
		/// <summary>
		/// Unlike the other properties, this returns null on a new instance, so check for null
		/// before using it.
		/// </summary>
		public string Message_count {
			get {
				return _message_count;
			}
			set {
				_message_count = value ;
			}
		}
		#endregion
	
		#region "Move_up"
		public string Move_up {
			get {
				return _move_up;
			}
			set {
				_move_up = value ;
			}
		}
		#endregion

		#region "Move_down"
		public string Move_down {
			get {
				return _move_down;
			}
			set {
				_move_down = value ;
			}
		}
		#endregion
		#endregion
	}
}
