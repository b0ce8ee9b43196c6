using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Caltalor.Controller;
using Caltalor.Model;

namespace Caltalor
{
	/// <summary>
	/// Summary description for MessageConfirmListAction.
	/// </summary>
	public class MessageConfirmListAction : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdCategoryID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdSearchStr;
		protected ResourceManager rsMan;
		protected System.Web.UI.WebControls.Literal literal2;

		private const string FORWARD_STR = "MessageListAction.aspx";

		private void Page_Load(object sender, System.EventArgs e)
		{
			SystemAuthority.CheckAuthority(this.Page);
			rsMan = this.Application[Constant.APP_RESOURCE] as ResourceManager;
			lblTitle.Text = rsMan.GetString("common.list.deleteconfirm");
			// The list page posts its drop-down and search box here. They are kept in hidden
			// fields so they travel back with the transfer.
			hdCategoryID.Value = Request.Form["ddlCategory"];
			hdSearchStr.Value = Request.Form["txtSearch"];
			Response.AddHeader("pragma", "no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";
			// if not back
			try
			{
				if (!this.Page.IsPostBack)
				{
					//if no back or no another operation
					if (!Session["SelectedList"].Equals(string.Empty))
					{
						BindData();
					}
				}
			}
			catch
			{
				// Passing false leaves the request running instead of aborting the thread.
				Response.Redirect(FORWARD_STR,false);
			}
		}

		/// <summary>
		/// get the message info to bind the page
		/// </summary>
		private void BindData()
		{
			string orderStr = string.Empty;
			ArrayList objList = new ArrayList();
			MessageController objController = new MessageController();
			// the entries ticked on the list page (Session["SelectedList"])
			string strWhere = " where id in (" + (string)Session["SelectedList"] + ")";
			long total = 0;

			// load the entries
			objList = objController.DoLoadListByFormat(strWhere,orderStr,0,out total);
			//必要となる情報が揃いましたので表示部件に値を入れます
			rptObj.DataSource = objList; //画面上に表示したいオブジェクト情報を指定します
			rptObj.DataBind();
		}

		/// <summary>
		/// let the draft_flag be visual
		/// </summary>
		/// <param name="flag">translated</param>
		/// <returns></returns>
		public static string TranlateDraftFlag(string flag)
		{
			// A flag matching neither constant yields an empty string.
			string resultStr = string.Empty;
			if (Constant.DRAFT_FLAG.Equals(flag))
			{
				resultStr = Constant.STR_DRAFT;
			}
			if (Constant.NO_DRAFT_FLAG.Equals(flag))
			{
				resultStr = Constant.STR_NO_DRAFT;
			}
			return resultStr;
		}

		/// <summary>
		/// to chieck out the content length and deal with
		/// </summary>
		/// <param name="inputStr">the ori content str</param>
		/// <returns>the result str</returns>
		public static string ReplaceTags(string inputStr)
		{
			string resultstr = string.Empty;
			// Cuts to NUMBER_CHAR_CONTENT_MESSAGE characters without an ellipsis. A null input
			// throws.
			if (inputStr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE) 
			{
				resultstr = inputStr.Substring(0, Constant.NUMBER_CHAR_CONTENT_MESSAGE);
			}
			else
			{
				resultstr = inputStr;
			}
			return resultstr;
		}

		/// <summary>
		/// to chieck out the content length and deal with
		/// </summary>
		/// <param name="inputStr">the ori content str</param>
		/// <returns>the result str</returns>
		public static string ReplaceDelTags(string inputStr)
		{
			string resultstr = string.Empty;
			resultstr = CaltalorNetLib.ConvertUtil.RemoveTagHTML(inputStr);
			// Tags are stripped and entities decoded before measuring, so "&amp;" counts as one
			// character. Encoding again after the cut keeps the output HTML text and never splits
			// an entity.
			resultstr = HttpUtility.HtmlDecode(resultstr);
			if (resultstr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE) 
			{
				resultstr = resultstr.Substring(0, Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			resultstr = HttpUtility.HtmlEncode(resultstr);
			return resultstr;
		}

		#region Web Form デザイナから生成されたコード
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


		/// <summary>
		/// logic opearte for delete and display a result info
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			MessageController objController = new MessageController();
			string whereStr = string.Empty;
			try
			{
				if (!string.Empty.Equals(Session["SelectedList"].ToString()))
				{
					whereStr = "(" + (string)Session["SelectedList"] + ")";
					//delete the selected entries
					objController.DoDeleteListMessage(whereStr);
					//delete the selected list at last after delete and you need not consider the search string relateing to this
					Session.Contents.Remove("SelectedList");
				}
			}
			catch
			{
				Session.Contents.Remove("SelectedList");
				// The list page, loaded without cate_id, copies this value back into
				// MessageListActionCategoryID and reselects that category.
				Session["MessageConfirmListActionCategoryID"] = Session["MessageListActionCategoryID"];
				// This overload ends the response by throwing, so the session copy and transfer
				// below run only after a successful delete.
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
			Session["MessageConfirmListActionCategoryID"] = Session["MessageListActionCategoryID"];
			// Server.Transfer(path) keeps the posted form, so the list page finds hdCategoryID and
			// hdSearchStr and rebuilds its search from them.
			Server.Transfer(FORWARD_STR);
		}
		
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			// Dropping the selection means the next delete on the list needs a fresh choice.
			Session.Contents.Remove("SelectedList");
			Session["MessageConfirmListActionCategoryID"] = Session["MessageListActionCategoryID"];
			Server.Transfer(FORWARD_STR);
		}
	}
}
