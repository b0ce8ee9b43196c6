namespace Caltalor
{
	/// <summary>
	/// 定数定義
	/// </summary>
	public class Constant
	{
		///メニューのLINK文字列
		public static string[] LINK_STR = {"Home.aspx",
											  "MessageEditAction.aspx",
											  "CategoryListAction.aspx",
											  "MessageListAction.aspx",
											  "TrackBackListAction.aspx",
											  "CommentListAction.aspx",
											  "CategoryPrivilege.aspx",
											  "UserListAction.aspx",
											  "UserEditAction.aspx",
											  "FileUpLoadAction.aspx",
											  "BlogConfig.aspx",
											  "Admin/Login.aspx"
											  };
		///CGIのタイトルの文字列
		public static string[] TEXT_STR = {"ブログを見る",
											  "新規投稿",
											  "カテゴリー管理",
											  "記事一覧",
											  "トラックバック一覧",
											  "コメント一覧",
											  "記事作成禁止ユーザー",
											  "ユーザー一覧",
											  "ユーザー編集",
											  "ファイルアップロード",
											  "ウェブログ設定",
											  "ログアウト"
											  };
		///システム管理者だけ、管理できるCGIのフラッグ
		public static int[]  ONLY_ADMIN = {0,//"Home.aspx"
										   0,//"MessageEditAction.aspx"
										   1,//"CategoryListAction.aspx"
										   0,//"MessageListAction.aspx"
										   0,//"TrackBackListAction.aspx"
										   0,//"CommentListAction.aspx"
										   1,//"CategoryPrivilege.aspx"
										   1,//"UserListAction.aspx"
										   0,//"UserEditAction.aspx"
										   0,//"FileUpLoadAction.aspx"
										   1,//"BlogConfig.aspx"
										   0//"Admin/Login.aspx"
		};
	
		/// <summary>
		/// 常数：ログインユーザー
		/// </summary>
		public static string LOGIN_USER = "LOGIN_USER";

		/// <summary>
		/// 常数：アプリケーションリソース
		/// </summary>
		public static string APP_RESOURCE = "APP_RESOURCE";

		/// <summary>
		/// 常数：設定ファイル
		/// </summary>
		public static string APP_CONFIGURE = "APP_CONFIGURE";

		/// <summary>
		/// 常数:システム管理者
		/// </summary>
		public static string AUTHOR_ADMIN = "0";

		/// <summary> 
		/// 常数:一般投稿者
		/// </summary>
		public static string AUTHOR_USER = "1";

		/// <summary>
		/// 常数:ゲスト投稿者
		/// </summary>
		public static string AUTHOR_GUEST = "2";

		/// <summary>
		/// 常数：Blogger名
		/// </summary>
		public static string C_NAME = "C_NAME";

		/// <summary>
		/// 常数：Bloggerのメールアドレス
		/// </summary>
		public static string C_EMAIL = "C_EMAIL";

		/// <summary>
		/// 常数：Bloggerのホームページ
		/// </summary>
		public static string C_URL = "C_URL";

		/// <summary>
		/// 常数：下書き状態フラグ
		/// </summary>
		public static string DRAFT_FLAG = "1";

		/// <summary>
		/// 常数：公開状態のフラグ
		/// </summary>
		public static string NO_DRAFT_FLAG = "0";

		/// <summary>
		/// 常数：下書きステータス
		/// </summary>
		public static string STR_DRAFT = "下書き";

		/// <summary>
		/// 常数:公開ステータス
		/// </summary>
		public static string STR_NO_DRAFT = "公開";

		/// <summary>
		/// 常数：トラックバック許可フラグ
		/// </summary>
		public static string TRACK_BACK_PERMISSION_FLAG = "1";

		/// <summary>
		/// 常数：トラックバック禁止フラグ
		/// </summary>
		public static string TRACK_BACK_NO_PERMISSION_FLAG = "0";

		/// <summary>
		/// 常数：コメント許可フラグ
		/// </summary>
		public static string COMMENT_PERMISSION_FLAG = "1";

		/// <summary>
		/// 常数：コメント禁止フラグ
		/// </summary>
		public static string COMMENT_NO_PERMISSION_FLAG = "0";

		/// <summary>
		/// 常数：記事
		/// </summary>
		public static string TYPE_SEARCH_MESSAGE = "0";

		/// <summary>
		/// 常数：コメント
		/// </summary>
		public static string TYPE_SEARCH_COMMENT = "1";

		/// <summary>
		/// 常数：トラックバック
		/// </summary>
		public static string TYPE_SEARCH_TRACKBACK = "2";

		/// <summary>
		/// 常数:記事内容の文字数
		/// </summary>
		public static int NUMBER_CHAR_CONTENT_MESSAGE = 100;

		/// <summary>
		/// 常数：「全て」文字列
		/// </summary>
		public static string CONDITION_ALL = "全て";

		/// <summary>
		/// 常数：「全て」の初期値
		/// </summary>
		public static int CONDITION_ALL_VALUE = 0;

		/// <summary>
		/// 常数：コメント公開ステータス
		/// </summary>
		public static string COMMENT_STATUS_PUBLIC = "1";
		
		/// <summary>
		/// 常数：コメント公開ステータス
		/// </summary>
		public static string OPEN = "公開";

		/// <summary>
		/// 常数：コメント非公開ステータス
		/// </summary>
		public static string NONOPEN = "非公開";

		/// <summary>
		/// 常数：ユーザ削除時の注意
		/// </summary>
		public static string GUIDE_OF_USER_DELETION = "※　削除対象ユーザーの投稿記事も全て削除されます　※";
	}
}
