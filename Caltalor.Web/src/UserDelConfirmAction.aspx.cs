/*
 * Lists the users that were ticked on the list page and deletes them when the administrator
 * confirms. UserListAction stores the ticked ids in Session["SelectedList"] as a comma-separated
 * string. On the first request, BindData keeps only the digit-only ids from that string and loads
 * the matching users into the repeater. btnDelete_Click walks the repeater rows and deletes the id
 * shown in each row's "lbUserid" label. It then clears "SelectedList" and returns to the list. The
 * back button also clears the entry before returning.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using Caltalor.Controller;
using Caltalor.Model;
using CaltalorNetLib;

namespace Caltalor
{
	/// <summary>
	/// UserDelConfirmAction の概要の説明です。
	/// </summary>
	public class UserDelConfirmAction : System.Web.UI.Page
	{
		/// <summary>
		/// Every normal exit from this page goes to the user list.
		/// </summary>
		const string FORWARD_STR = "UserListAction.aspx";
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Label lblMess;
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected System.Web.UI.WebControls.TextBox txtPassWord;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.WebControls.Literal literal2;
		protected System.Web.UI.WebControls.Label lblGuide;
		protected System.Resources.ResourceManager rsMan;		//説明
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

		private void Page_Load(object sender, System.EventArgs e)
		{
			// These three settings mark the response as not cacheable.
			Response.AddHeader("pragma", "no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";
			SystemAuthority.CheckAdmin(this.Page);

			//多言語情報の取得
			rsMan = Application[Constant.APP_RESOURCE] as System.Resources.ResourceManager;

			//文書翻訳
			lblMess.Text = rsMan.GetString("common.list.deleteconfirm");
			lblGuide.Text = Constant.GUIDE_OF_USER_DELETION;
			
			try
			{
				// Binding happens only on the first request. If "SelectedList" is missing, the
				// cast yields null, Equals throws, and the catch returns to the list.
				if( !this.Page.IsPostBack 
					&& !((String)Session["SelectedList"]).Equals(String.Empty))
				{
					this.BindData();
				}
			}
			catch
			{
				Response.Redirect(FORWARD_STR, false);			
			}
		}

		private void BindData()
		{
			string orderStr = String.Empty;
			long itemCount = 0;

			ArrayList userList = new ArrayList();
			UserController userController = new UserController();

			// Example: a SelectedList of "3, 12,ab,,7" becomes "3,12,7", which gives the clause "
			// where id in (3,12,7)".
			string whereStr = " where id in (" 
				+ GetSafeIdList((string)Session["SelectedList"])
				+ ")";

			userList = userController.DoLoadListByFormat(
				whereStr,
				orderStr, 
				0, 
				out itemCount);

			this.rptObj.DataSource = userList;
			this.rptObj.DataBind();
		}

		//数字のみのIDを連結する
		private string GetSafeIdList(string idList)
		{
			// Null input gives an empty string. Each comma-separated token is trimmed and kept
			// only if it consists entirely of ASCII digits. Kept tokens are joined with commas and
			// no spaces.
			string returnStr = String.Empty;

			if(idList == null)
			{
				return returnStr;
			}

			foreach(string token in idList.Split(','))
			{
				string id = token.Trim();
				// Starting from Length > 0 drops the empty tokens produced by ",," or by a
				// trailing comma.
				bool isNumber = id.Length > 0;
				foreach(char c in id)
				{
					if(c < '0' || c > '9')
					{
						isNumber = false;
						break;
					}
				}
				if(isNumber)
				{
					if(returnStr.Length == 0)
					{
						returnStr = id;
					}
					else
					{
						returnStr = returnStr + "," + id;
					}
				}
			}
			return returnStr;
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			UserInfo userInfoDel = new UserInfo();
			UserController userController = new UserController();

			String aStrId = String.Empty;
			Label id = null;

			try
			{
					// String.Empty.Equals(object) accepts a null argument, so the empty test and
					// the null test can be written in either order.
					if ( !String.Empty.Equals( Session["SelectedList"] )
						&& Session["SelectedList"] != null)
					{
						// Only the rows the repeater actually holds are deleted. The raw session
						// string is not used here, and a row whose label is blank is skipped.
						foreach(RepeaterItem repeaterItem in rptObj.Items)
						{
							id = repeaterItem.FindControl("lbUserid") as Label;
							aStrId = id.Text.Trim();
							if (!aStrId.Equals(""))
							{
								// One UserInfo is reused for every row, and only its Id changes
								// between DoDeleteUser calls.
								userInfoDel.Id = aStrId;

								userController.DoDeleteUser(userInfoDel);
							}
						}
						//session初期化
						Session.Contents.Remove("SelectedList");

						Response.Redirect(FORWARD_STR, false);
						// The return skips the Server.Transfer below. That transfer is reached
						// only when "SelectedList" is null or empty.
						return;
					}
			}
			catch
			{
				//session初期化
				Session.Contents.Remove("SelectedList");

				//画面遷移
				Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"));
			}
			Server.Transfer(FORWARD_STR);
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			//session初期化
			Session.Contents.Remove("SelectedList");
			// This Redirect has no false argument, so it ends the response here.
			Response.Redirect(FORWARD_STR);
		}
	}
}
