/*
 * Lets an administrator edit another user's account, chosen on the list page. Page_Load stores the
 * "id" query value in Session["SelectedEditList"], loads that user, keeps its Id in Session["id"],
 * and fills the form. btnConfirm_Click asks DoCheckExist about the posted user name for that id.
 * When the check returns false, it builds a UserInfo with AUTHOR_USER authority, stores it in
 * Session["userInfo"] and moves to UserEditListConfirmAction. Otherwise it shows a message and
 * refills the form from the database.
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
	/// UserListEditAction の概要の説明です。
	/// </summary>
	public class UserListEditAction : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
		protected System.Web.UI.WebControls.CustomValidator EmailUniqueCustomValidator;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected System.Web.UI.WebControls.TextBox txtPassWord;
		protected System.Web.UI.WebControls.Button btnConfirm;
		protected System.Web.UI.WebControls.Label lbMess;
		protected System.Web.UI.WebControls.TextBox txtDesc;		
		protected System.Web.UI.WebControls.Literal literal2;
		private System.Resources.ResourceManager rsMan;		//説明
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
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
			this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Page_Load runs on every request, postbacks included. btnConfirm_Click therefore takes
		/// the typed values from Request.Form and not from the refilled text boxes.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			UserInfo userInfo = new UserInfo();
			UserController userController = new UserController();

			SystemAuthority.CheckAdmin(this.Page);

			try
			{
				try
				{
					// btnConfirm_Click reads SelectedEditList both for the name check and for
					// reloading the stored record.
					Session["SelectedEditList"] = Request.QueryString["id"];

					//データを取得する
					userInfo = userController.DoLoad(Session["SelectedEditList"].ToString(), string.Empty);

					Session["id"] = userInfo.Id;
			
					//画面表示
					this.txtUserName.Text = HttpUtility.HtmlDecode(userInfo.User_id);
					this.txtPassWord.Text = userInfo.Password;
					this.txtEmail.Text = userInfo.Mail;
					this.txtDesc.Text = HttpUtility.HtmlDecode(userInfo.Description);
				}
				catch
				{
					Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"));
				}
			}
			finally
			{
				// The finally block runs after success and also after the catch. A blank Id, user
				// name, password or mail on the loaded record sends the browser back to the list.
				if(userInfo.Id == "" || userInfo.User_id == "" 
					|| userInfo.Password == "" || userInfo.Mail == "")
				Response.Redirect("UserListAction.aspx");
			}

		}

		private void btnConfirm_Click(object sender, System.EventArgs e)
		{
			UserController userController = new UserController();		//DBとのアクセス用
			UserInfo userInfoForm = new UserInfo();
			UserInfo userInfoSearched = new UserInfo();
			bool bExist = false;

			try
			{
				lbMess.Visible = false;
				// The name is checked against the record chosen on the list page, after being cut
				// to 20 characters.
				userInfoSearched.User_id = GetString(Request.Form["txtUserName"].ToString(),20);
				bExist = userController.DoCheckExist(
					userInfoSearched,
					Session["SelectedEditList"].ToString());
				if(bExist == false)
				{
					userInfoForm.Id = Session["id"].ToString();
					userInfoForm.User_id = GetString(Request.Form["txtUserName"].ToString(),20);
					//パスワードが入力されない場合、元のパスワードを利用
					if(String.Empty.Equals(GetString(Request.Form["txtPassWord"].ToString(),20)))
					{
						// A blank password keeps the current one, which is read again from the
						// database for the selected id and not taken from session.
						userInfoSearched = userController.DoLoad(Session["SelectedEditList"].ToString(), string.Empty);
						userInfoForm.Password = userInfoSearched.Password;
					}
					else
					{
						userInfoForm.Password = GetString(Request.Form["txtPassWord"].ToString(),20);
					}
					userInfoForm.Mail = GetString(Request.Form["txtEmail"].ToString(),100);
					userInfoForm.Description = GetString(Request.Form["txtDesc"].ToString(),100);
					// Authority is always set to AUTHOR_USER, whatever the record held before.
					userInfoForm.Authority_id = Constant.AUTHOR_USER;
				
					// UserEditListConfirmAction shows this object and then saves it.
					Session["userInfo"]= userInfoForm;

					Response.Redirect("UserEditListConfirmAction.aspx", false);
				}
				else
				{
					lbMess.Visible = true;
				
					//多言語処理の取得
					rsMan = Application[Constant.APP_RESOURCE] as System.Resources.ResourceManager;

					//文書翻訳
					lbMess.Text = rsMan.GetString("userlist.action");
	
					// When the name check returns true, the typed values are replaced by the
					// stored record.
					userInfoForm = userController.DoLoad(Session["SelectedEditList"].ToString(), string.Empty);
					//画面右側各項目に
					this.txtUserName.Text = userInfoForm.User_id;
					this.txtPassWord.Text = userInfoForm.Password;
					this.txtEmail.Text = userInfoForm.Mail;
					this.txtDesc.Text = userInfoForm.Description;
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"));
			}
		}
		/// <summary>
		/// Null or empty input is returned unchanged. Otherwise the text is trimmed, then cut to
		/// maxLength characters. Example: " bob " with maxLength 2 gives "bo".
		/// </summary>
		public string GetString(string inputString, int maxLength)
		{
			System.Text.StringBuilder returnStr = new System.Text.StringBuilder();
			if(inputString != null && inputString != String.Empty)
			{
				//trim belt, 先後のブランク削除
				inputString = inputString.Trim();

				if(inputString.Length > maxLength)
				{
					inputString = inputString.Substring(0, maxLength);
				}
			}
			return inputString;
		}
	}
}
