/*
 * Signs a user in: the first, non-postback request ends the current session, and the button
 * handler checks the ID and password through the business layer, then either shows an error text
 * or stores the user in session and redirects to the top page.
 */
using System;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using Caltalor.Model;

namespace Caltalor
{
	/// <summary>
	/// ログイン画面（開くとログアウトする）
	/// </summary>
	public class Login : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtUserId;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.Button btnLogin;
		protected System.Web.UI.WebControls.Label lblMessage;

		/// <summary>
		/// Page_Load：最初の表示でログアウトする
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				Session.Abandon();
			}
		}

		/// <summary>
		/// ログイン：ユーザーIDとパスワードを確認して、Top画面へ
		/// </summary>
		private void btnLogin_Click(object sender, System.EventArgs e)
		{
			Caltalor.BLL.User user = new Caltalor.BLL.User();
			UserInfo info = user.DoSignIn(txtUserId.Text, txtPassword.Text);
			// A failed sign-in comes back as a UserInfo whose Id is empty, not as null; the error
			// text is read from the ResourceManager kept in application state.
			if (string.Empty.Equals(info.Id))
			{
				ResourceManager rsMan = Application[Constant.APP_RESOURCE] as ResourceManager;
				lblMessage.Text = rsMan.GetString("login.input.error");
				return;
			}
			Session[Constant.LOGIN_USER] = info;
			Response.Redirect("../Top.aspx");
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
