/*
 * Lists the comments whose ids are in Session["SelectedList"] for confirmation and, on delete,
 * removes them and returns to CommentListAction.aspx. Before the delete, each listed comment with
 * public status triggers DoUpdateMessage with its id. The delete and back buttons both remove
 * SelectedList, and a failure during delete also clears it and goes to Error.aspx.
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
using Caltalor.Controller;
using Caltalor.Model;
namespace Caltalor
{
	/// <summary>
	/// コメント削除画面
	/// </summary>
	public class CommentListDelAction : System.Web.UI.Page
	{
		/// <summary>
		/// 一覧画面へ遷移
		/// </summary>
		private const string FORWARD_STR = "CommentListAction.aspx";

		/// <summary>
		/// メッセージリソース
		/// </summary>
		private ResourceManager rsMan = null;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblMess;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.WebControls.Repeater rptObj;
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
			btnDelete.Click += new EventHandler(this.btnDelete_Click);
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

			rsMan = Application[Constant.APP_RESOURCE] as ResourceManager;
			// The confirmation text is set on every request, so it still shows after a postback.
			lblMess.Text = rsMan.GetString("common.list.deleteconfirm");

			//キャッシュの黙止
			Response.AddHeader("pragma", "no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";

			try
			{
				
				//初回アクセスを判別
				if(this.Page.IsPostBack == false && (string.Empty.Equals(Session["SelectedList"]) == false))
				{
					// Binding happens only on the first GET. The delete postback reads the rows
					// restored from view state.
					BindDataDel(0);
				}
			}
			catch
			{			
				Response.Redirect(FORWARD_STR, false);
			}
		}
		
		/// <summary>
		/// DB基から一覧データ表示
		/// </summary>
		private void BindDataDel(long startFrom)
		{
			ArrayList list = new ArrayList();
			CommentController controller = new CommentController();
			string strWhere = string.Empty;
			string orderStr = string.Empty;
			long cnt = 0;

			// As on the change page, "3,7,12" becomes " where id in (3,7,12)".
			strWhere = " where id in (" + (string)Session["SelectedList"] + ")";

			list = controller.DoLoadList(strWhere,orderStr, 0 , out cnt);

			rptObj.DataSource = list;
			rptObj.DataBind();
		}

		/// <summary>
		/// データを削除
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			CommentController controller = new CommentController();
			string strWhere = string.Empty;
			Label cIdLabel;
			Label statusLabel = null;
			string cId = string.Empty;
			string status = string.Empty;
			try
			{
				// An empty or a missing selection skips the update and the delete and goes
				// straight back to the list.
				if(string.Empty.Equals(Session["SelectedList"]) == false && (Session["SelectedList"] != null))
				{
					// The delete uses this id list from the session, not the displayed rows, so
					// the removed comments are exactly the stored selection.
					strWhere = " where id in (" + (string)Session["SelectedList"] + ")";
	
					foreach(RepeaterItem item in this.rptObj.Items)
					{
						// Status comes from the lbStatus label of each displayed row. Only rows
						// equal to COMMENT_STATUS_PUBLIC call DoUpdateMessage, and they do so
						// before DoDeleteList removes the comments.
						statusLabel = item.FindControl("lbStatus") as Label;
						status = statusLabel.Text.Trim();
						if(status.Equals(Constant.COMMENT_STATUS_PUBLIC))
						{
							cIdLabel = item.FindControl("id") as Label;
							cId = cIdLabel.Text.Trim();
							controller.DoUpdateMessage(cId);
						}
					}	

					//選択リストのDataを削除
					controller.DoDeleteList(strWhere);

					Session.Contents.Remove("SelectedList");
				}
				// false keeps the redirect from aborting the thread inside this try. On failure
				// the selection is cleared and the user goes to Error.aspx.
				Response.Redirect(FORWARD_STR, false);
			}
			catch
			{
				Session.Contents.Remove("SelectedList");
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
			}
		}

		/// <summary>
		/// 「戻る」クリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			// The selection is removed so it is not reused by a later visit to this page or the
			// change page.
			Session.Contents.Remove("SelectedList");
			Response.Redirect(FORWARD_STR);
		}
		
		/// <summary>
		/// コメント内容を規定の文字数で省略する
		/// </summary>
		/// <param name="inputStr"></param>
		/// <returns></returns>
		public static string ReplaceTags(String inputStr)
		{
			string result = string.Empty;
			//文字数が規定の文字数になる場合、超える文を省略する
			if(inputStr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE)
			{
				// This is the same truncation as on the list page: beyond 100 characters the text
				// is cut to 100 plus "...".
				result = inputStr.Substring(0,Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			else
			{
				result = inputStr;
			}
			return result;
		}

		/// <summary>
		/// ステータスを判断する
		/// </summary>
		/// <param name="inputStr"></param>
		/// <returns></returns>
		public static string GetStatus(string inputStr)
		{
			//コメントが「公開」の場合
			if(inputStr.Trim() == Constant.COMMENT_STATUS_PUBLIC)
			{
				// This is the same mapping as on the list page: only a trimmed "1" shows as 公開.
				return Constant.OPEN;
			}
			else
			{
				return Constant.NONOPEN;
			}
		}
	}
}
