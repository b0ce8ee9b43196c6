/*
 * Shows the comments whose ids are in Session["SelectedList"] and, on update, switches each one
 * between public and non-public before returning to CommentListAction.aspx. The first GET binds
 * the rows. The update postback reads status and id back from those same rows instead of querying
 * again. Both the update button and the back button remove SelectedList, so the list page starts
 * with no selection.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CaltalorNetLib;
using Caltalor.Controller;
using Caltalor.Model;

namespace Caltalor
{
	/// <summary>
	/// コメント状態変更画面
	/// </summary>
	public class CommentListChangeAction : System.Web.UI.Page
	{
		/// <summary>
		/// 一覧画面へ遷移
		/// </summary>
		private const string FORWARD_STR = "CommentListAction.aspx";

		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.Label lblMess;

		/// <summary>
		/// メッセージリソース
		/// </summary>
		private ResourceManager rsMan = null;
		protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.WebControls.Button btnChange;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Literal literal2;

		#region Web フォーム デザイナで生成されたコード 

		/// <summary>
		/// OnInit
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{			
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{			
			btnChange.Click += new EventHandler(this.btnChange_Click);
			btnBack.Click += new EventHandler(this.btnBack_Click);
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Page_Load
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//システム管理者か
			SystemAuthority.CheckAuthority(this.Page);

			// Set on every request, postbacks included.
			rsMan = Application[Constant.APP_RESOURCE] as ResourceManager;
			lblMess.Text = rsMan.GetString("common.form.editconfirm");

			//キャッシュの黙止
			Response.AddHeader("pragma", "no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";

			try
			{
				//初回アクセスを判別
				if(this.Page.IsPostBack == false && (string.Empty.Equals(Session["SelectedList"]) == false))
				{
					// If SelectedList is missing rather than empty, this test still passes and
					// BindData builds "where id in ()". Any exception from that load sends the
					// user back to the list.
					BindData(0);
				}
			}
			catch
			{
				Response.Redirect(FORWARD_STR);
				return;
			}
		}

		/// <summary>
		/// Data基から表示する
		/// </summary>
		/// <param name="startFrom">初期番号</param>
		private void BindData(long startFrom)
		{
			ArrayList list = new ArrayList();
			CommentController controller = new CommentController();
			string strWhere = string.Empty;
			string orderStr = string.Empty;
			long cnt = 0;

			// The ids are the comma-separated string built by the list page, so "3,7,12" gives "
			// where id in (3,7,12)". The fragment is passed with an empty order and offset 0.
			strWhere = " where id in (" + (string)Session["SelectedList"] + ")";

			list = controller.DoLoadList(strWhere,orderStr, 0 , out cnt);

			rptObj.DataSource = list;
			rptObj.DataBind();
		}

		/// <summary>
		/// [更新する]をクリックした場合、ステータスを変更する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnChange_Click(object sender, System.EventArgs e)
		{
			CommentController controller = new CommentController();
			CommentInfo cinfo = new CommentInfo();
			string status = string.Empty;
			string cId = string.Empty;
			
			try
			{				
				//選択したデータが存在する
				if(string.Empty.Equals(Session["SelectedList"]) == false)
				{
					//ステータスを変更する
					foreach(RepeaterItem item in this.rptObj.Items)
					{
						// On this postback the rows come from view state, not from a new query.
						// Label1 holds the raw status and id holds the comment id.
						status = (item.FindControl("Label1") as Label).Text.Trim();
						cId = (item.FindControl("id") as Label).Text.Trim();

						//ステータスを非公開から公開にする
						if(status == Constant.NO_DRAFT_FLAG)
						{
							// Status "0" becomes public and calls DoUpdateMessagePublic, while
							// public "1" becomes "0" and calls DoUpdateMessage. Any other value
							// leaves the row untouched. A single cinfo is reused, with its Status
							// set again for each row.
							cinfo.Status =  Constant.COMMENT_STATUS_PUBLIC;
							//公開させる
							controller.DoUpdateMessagePublic(cId);
							//ステータスを変更
							controller.DoUpdateStatus(cinfo,cId);
						}
						//ステータスを公開から非公開にする
						else if(status == Constant.COMMENT_STATUS_PUBLIC)
						{
							cinfo.Status =  Constant.NO_DRAFT_FLAG;
							//非公開にする
							controller.DoUpdateMessage(cId);
							//ステータスを変更
							controller.DoUpdateStatus(cinfo,cId);
						}
					}
					// Cleared only after every row has been processed. The catch also clears it
					// and goes to Error.aspx.
					Session.Contents.Remove("SelectedList");
				}
				// Passing false keeps the redirect from throwing inside the try; a thrown abort
				// would land in the catch and go to Error.aspx.
				Response.Redirect(FORWARD_STR,false);
			}
			catch
			{
				Session.Contents.Remove("SelectedList");
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
			}
		}
	
		/// <summary>
		/// [戻る]をクリックした場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			Session.Contents.Remove("SelectedList");
			// The selection is removed here so a later visit does not show it again.
			Response.Redirect(FORWARD_STR);
		}

		/// <summary>
		/// HTMLタグを消して表示する
		/// </summary>
		/// <param name="inputStr"></param>
		/// <returns></returns>
		public static string ReplaceTags(String inputStr)
		{
			string result = string.Empty;

			//入力文字が指定文字数を超える場合は
			if(inputStr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE)
			{
				inputStr = inputStr.Substring(0,Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			// Truncation runs first, so the "..." and the 100-character limit apply to the text
			// before CleanTextHTML processes it.
			result = ConvertUtil.CleanTextHTML(inputStr);
			return result;
		}

		/// <summary>
		/// ステータスを判断する
		/// </summary>
		/// <param name="inputStr">ステータスの値</param>
		/// <returns></returns>
		public static string GetStatus(string inputStr)
		{
			//コメントが「公開」の場合
			if(inputStr.Trim() == Constant.COMMENT_STATUS_PUBLIC)
			{
				return Constant.OPEN;
			}
			else
			{
				return Constant.NONOPEN;
			}
		}
	}
}
