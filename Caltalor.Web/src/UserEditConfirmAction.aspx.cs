/*
 * Second step of self-editing. Page_Load shows the UserInfo that UserEditAction left in
 * Session["info"]. btnUpdate_Click saves that object through DoUpdate, keyed by Session["id"]. It
 * then replaces the login user in session with the saved object and returns to the edit page.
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
	/// UserEditConfirmAction の概要の説明です。
	/// </summary>
	public class UserEditConfirmAction : System.Web.UI.Page
	{
		/// <summary>
		/// Target of a successful update, and of a failed Page_Load.
		/// </summary>
		const string FORWARD_STR = "UserEditAction.aspx";
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Label lblMess;
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected System.Web.UI.WebControls.TextBox txtPassWord;
		protected System.Web.UI.WebControls.Button btnUpdate;
		protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.WebControls.Literal literal2;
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
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			UserController  userController = new UserController();
			UserInfo userInfo = new UserInfo();

			try
			{
				userInfo =(UserInfo)Session["info"];
				// If Session["id"] is missing, ToString throws and the catch redirects to the
				// error page without saving.
				userController.DoUpdate(userInfo,Session["id"].ToString());

				//session値の上書き（session値を格納しているため、再ログインせずにユーザのレベルを変えられるから）
				Session[Constant.LOGIN_USER]= userInfo;
							
				Response.Redirect(FORWARD_STR, false);
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"), false);
			}		
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			UserInfo userInfo = new UserInfo();

			try
			{
				SystemAuthority.CheckAuthority(this.Page);
				//多言語情報の取得
				rsMan = Application[Constant.APP_RESOURCE] as System.Resources.ResourceManager;

				//文書翻訳
				lblMess.Text = rsMan.GetString("common.form.editconfirm");
			
				// If Session["info"] is null, the property reads throw and the catch sends the
				// browser back to UserEditAction.aspx.
				userInfo = (UserInfo)Session["info"];
				this.txtUserName.Text = userInfo.User_id;
				this.txtPassWord.Text = userInfo.Password;
				this.txtEmail.Text = userInfo.Mail;
				this.txtDesc.Text = userInfo.Description;
			}
			catch
			{
				Response.Redirect(FORWARD_STR, false);
			}
		}
	}
}
