/*
 * Shows an administrator a read-only copy of a pending new user, and inserts that user when the
 * insert button is pressed. Page_Load reads the UserInfo that an earlier page stored in session
 * under "UserInfo" and copies its fields into the text boxes. If that entry is absent, Page_Load
 * sends the browser back to the user list. btnDoInsert_Click passes the same session entry to
 * UserController.DoInsertUser, then removes it and returns to the list. An exception on either
 * path leads to Error.aspx with the key "system.err.exception".
 */
using System;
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
	/// UserConfirmInsertAction の概要の説明です。
	/// </summary>
	public class UserConfirmInsertAction : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Label lblMess;
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.Button btnDoInsert;
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected System.Web.UI.WebControls.TextBox txtPassWord;
		protected System.Web.UI.WebControls.Literal literal2;
		protected System.Web.UI.WebControls.Button btnBack;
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
			this.btnDoInsert.Click += new System.EventHandler(this.btnDoInsert_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		//----------説明--------------------------------
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The administrator check runs before any session or resource data is read.
			SystemAuthority.CheckAdmin(this.Page);

			UserInfo userInfo = new UserInfo();
			try
			{
				//多言語情報の取得
				rsMan = Application[Constant.APP_RESOURCE] as System.Resources.ResourceManager;

				//文書翻訳
				lblMess.Text = rsMan.GetString("common.form.editconfirm");
			
				userInfo =(UserInfo)Session["UserInfo"];

				if(userInfo == null)
				{
					// Passing false means the rest of the request is not ended here, so the method
					// simply runs on to its end.
					Response.Redirect("UserListAction.aspx", false);
				}
				else
				{
					this.txtUserName.Text = userInfo.User_id;
					this.txtPassWord.Text = userInfo.Password;
					this.txtEmail.Text = userInfo.Mail;
					this.txtDesc.Text = userInfo.Description;
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"));
			}

		}

		private void btnDoInsert_Click(object sender, System.EventArgs e)
		{
			UserInfo  userInfo = new UserInfo();
			UserController userController = new UserController();

			try
			{
				userInfo =(UserInfo)Session["UserInfo"];
				// The session entry is removed only after DoInsertUser returns, so a failed insert
				// leaves the pending user in session when the catch redirects.
				userController.DoInsertUser(userInfo);

				//session初期化
				Session.Contents.Remove("UserInfo");

				//画面遷移
				Response.Redirect("UserListAction.aspx", false);

			}			
			catch
			{
				//画面遷移
				Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"), false);
			}
		}		
	}
}
