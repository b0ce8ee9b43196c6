/*
 * Confirms and carries out the deletion of track backs chosen on the list page. The selection
 * arrives through the session key "selID" and is passed unchanged to Track_backController, both
 * for loading and for deleting. On the first request the page lists those track backs with running
 * numbers and locked, checked boxes. Delete and Back both remove "selID" and return to the list,
 * except that a failed delete goes to the error page. Two static helpers shorten text to
 * Constant.NUMBER_CHAR_CONTENT_MESSAGE characters with a trailing "...".
 */
namespace Caltalor
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Web; 
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;	
	using System.Resources;
	using Caltalor.Controller;
	
	//--------------------------------------
	//	用途：トラックバック削除確認画面
	//	説明：選択したトラックバック項目を削除確認
	//		  or 削除処理後戻る
	//
	//--------------------------------------	
	/// <summary>
	/// TrackBackConfirmListAction の概要の説明です。
	/// </summary>
	public class TrackBackConfirmListAction : System.Web.UI.Page
	{	// 画面遷移先
		/// <summary>
		/// Target of every return to the list, whether after success, failure or cancel.
		/// </summary>
		private const string FORWARD_STR    = "TrackBackListAction.aspx";
		//	画面部品宣言
		protected System.Web.UI.WebControls.Repeater rptObj;
		/// <summary>
		/// Taken from application state on each load to supply the confirmation message text.
		/// </summary>
		protected System.Resources.ResourceManager rsMan;
		protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Literal literal2;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// システム権限のチェックを行います。
			SystemAuthority.CheckAuthority(this.Page);
			// リソース読み込み
			this.rsMan  = Application[Constant.APP_RESOURCE] as ResourceManager;
			// メッセージ設定			
			this.lblMessage.Text    = rsMan.GetString("trackback.delete");
			// For suppress caching
			Response.AddHeader("pragma","no-cache");
			Response.AddHeader("cache-control","private");
			Response.CacheControl="no-cache";

			try
			{
				// Postbacks from the buttons skip reloading; the repeater is restored from view
				// state.
				if(!this.Page.IsPostBack)
				{	// 初期表示時は、トラックバック一覧取得＆表示			
					BindData();						
				}
			}
			catch
			{
				// Any exception thrown here, for example when "selID" is missing from the session,
				// sends the user back to the list. Passing false lets the request finish without
				// aborting the thread.
				Response.Redirect(FORWARD_STR, false);
			}
		}		

		#region Web フォーム デザイナで生成されたコード
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		//--------------------------
		//	メソッド名：BindData
		//	説明：トラックバック情報一覧取得
		//--------------------------
		private void BindData()
		{
			ArrayList			arrL 	= new ArrayList();
			string			strSql  = string.Empty;
			int				intcounter = 0;
			// トラックバック情報モデル 宣言
			Track_backController track_backController  = new Track_backController();

			//　Sessionから、
			// 選択したトラックバックIDの where 句（" where id in (…)"）を取得
			strSql = Session["selID"].ToString();
	
			// 選択したIDのトラックバック情報を取得
			arrL = track_backController.DoLoadListDelete(strSql);
	
			//	トラックバック一覧　Bind
			this.rptObj.DataSource	= arrL;
			// DataBind must run before the loop, because the repeater items only exist after
			// binding.
			this.rptObj.DataBind();
			//	トラックバック一覧表示処理
			//	行数分で、ループ処理
			//	INDEXに１行づつプラス
			//	削除chkBoxもそのまま行数分表示
			try
			{
				foreach (RepeaterItem ri in this.rptObj.Items)
				{
					// Rows are numbered from 1 in display order.
					intcounter++;
					
					
					((Label)ri.FindControl("index")).Text = intcounter.ToString();

					ri.FindControl("track_back_id");

					CheckBox chkDelete	= ri.FindControl("chkDeleteItem") as CheckBox;

					// 常時、チェックは入れた状態にして、チェックは外せないように
					chkDelete.Checked = true;
					// The box is locked because deletion uses the session selection, not the box
					// states. Every listed row is always deleted.
					chkDelete.Enabled=false;
					
				}
			}
			catch
			{
				Response.Redirect(FORWARD_STR, false);
			}
			
		}
		//--------------------------
		//	メソッド名：btnBack_Click
		//	説明：一覧へ戻るボタンを、
		//		　押し下げたまで
		//--------------------------
		private void btnBack_Click(object sender, System.EventArgs e)
		{	// session文の遂行終了
			Session.Contents.Remove("selID");
            // This redirect omits the false argument, so it ends the response immediately.
            Response.Redirect(FORWARD_STR);
		}

		//--------------------------
		//	メソッド名：btnDelete_Click
		//	説明：トラックバック削除ボタンを、
		//		　押し下げたまで
		//--------------------------
		private void btnDelete_Click(object sender, System.EventArgs e)
		{	Track_backController track_backController  = new Track_backController();
			string		strSql;
			try
			{
				// 指定のIDのレコードを削除
				strSql = Session["selID"].ToString();
				// The same clause that selected the rows for display chooses which rows are
				// deleted.
				track_backController.DoDeleteList(strSql);

				// session文の遂行終了
				Session.Contents.Remove("selID");
				
				// 一覧画面遷移
				Response.Redirect(FORWARD_STR, false);
			}
			catch
			{
				//エラー発生時にも、Sessionを遂行終了
				Session.Contents.Remove("selID");
				
				// エラー画面遷移
			
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
			}
		}
		
		//--------------------------
		//	メソッド名：ReplaceTags
		//	説明：引数の文字列が指定文字数を超える時は、
		//		　切り詰めて「...」を付ける
		//--------------------------
		public static string ReplaceTags (string inputStr)
		{
			string strRep = string.Empty;
			
			// Null text and text no longer than the limit are returned unchanged. Text one
			// character over the limit keeps exactly the limit's count of characters and gains
			// "...".
			if(inputStr != null && inputStr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE)
			{
				// Length Check
				strRep = inputStr.Substring(0,Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			else
			{
				strRep = inputStr;
			}
			
			return strRep;
		}

		public static string ReplaceDelTags(string inputStr)
		{
			string strRep = string.Empty;
			// Markup is removed and entities decoded first, so the length counts visible
			// characters and the cut cannot split an entity. For example, "a&amp;b" counts as
			// three characters.
			strRep=CaltalorNetLib.ConvertUtil.RemoveTagHTML(inputStr);
			strRep=System.Web.HttpUtility.HtmlDecode(strRep);
			if(strRep.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE)
			{
				// Length Check
				strRep = strRep.Substring(0,Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			// Re-encoding after the cut restores entities, so the result is safe to write as HTML
			// text.
			strRep=System.Web.HttpUtility.HtmlEncode(strRep);
			return strRep;
		}
	}
}
