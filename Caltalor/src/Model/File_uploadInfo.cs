/*
 * Describes one uploaded file by name, size, upload date and path, all kept as strings.
 */
namespace Caltalor.Model {
	/// <summary>
	/// クラス名  : File_uploadInfo
	/// 説明      : File_upload テーブルの情報を格納するクラス
	/// 作成日    : 2006/02/22
	/// </summary>
	public class File_uploadInfo {
		#region "フィールド"
		private string _id;
		private string _file_name;
		private string _file_size;
		private string _upload_date;
		private string _upload_path;
		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public File_uploadInfo() {
			// All five fields begin as empty strings, so no getter returns null until a caller
			// assigns null.
			_id = string.Empty;
			_file_name = string.Empty;
			_file_size = string.Empty;
			_upload_date = string.Empty;
			_upload_path = string.Empty;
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

		#region "File_name"
		public string File_name {
			get {
				return _file_name;
			}
			set {
				_file_name = value ;
			}
		}
		#endregion

		#region "File_size"
		/// <summary>
		/// File_size is text, so any unit or number format depends on the code that sets it; parse
		/// it before doing arithmetic.
		/// </summary>
		public string File_size {
			get {
				return _file_size;
			}
			set {
				_file_size = value ;
			}
		}
		#endregion

		#region "Upload_date"
		/// <summary>
		/// Upload_date is also a plain string, with no date checks.
		/// </summary>
		public string Upload_date {
			get {
				return _upload_date;
			}
			set {
				_upload_date = value ;
			}
		}
		#endregion

		#region "Upload_path"
		public string Upload_path {
			get {
				return _upload_path;
			}
			set {
				_upload_path = value ;
			}
		}
		#endregion
		#endregion
	}
}
