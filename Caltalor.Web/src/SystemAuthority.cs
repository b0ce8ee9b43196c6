/*
 * Static helpers for admin pages. CheckAuthority requires a logged-in user in session, and
 * CheckAdmin further requires the admin authority. Either one redirects to Admin/Login.aspx when
 * the check fails. Both attach Page_PreRender, which fills the page's literal2 control with menu
 * links just before rendering. Links marked admin-only are left out for other users.
 */
namespace Caltalor
{
	using System;
	using System.Resources;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.SessionState;
	using Caltalor.Model;
	using Licence1;

	/// <summary>
	/// 管理画面の権限チェックとメニュー作成を行う共通クラス
	/// </summary>
	public class SystemAuthority
	{
		/// <summary>
		/// 権限の確認
		/// </summary>
		public static void CheckAuthority(Page page)
		{
			string strAuthority = string.Empty;
			// The handler is attached before the session check, so it is attached even when the
			// redirect branch runs.
			page.PreRender += new EventHandler(Page_PreRender);

			if (page.Session[Constant.LOGIN_USER] != null)
			{
				UserInfo info = page.Session[Constant.LOGIN_USER] as UserInfo;
				strAuthority = info.Authority_id;
			}
			else
			{
				//何らかの原因でログインを異常終了させてしまった場合、ログインページに戻します。
				page.Response.Redirect("Admin/Login.aspx");
			}
		}

		public static void CheckAdmin(Page page)
		{
			page.PreRender += new EventHandler(Page_PreRender);
			if (page.Session[Constant.LOGIN_USER] != null)
			{
				UserInfo info = page.Session[Constant.LOGIN_USER] as UserInfo;
				// The user is treated as an admin only when Authority_id equals
				// Constant.AUTHOR_ADMIN.
				if (!(info.Authority_id.Equals(Constant.AUTHOR_ADMIN)))
				{
					//害悪を企んでいるものとして扱う
					page.Response.Redirect("Admin/Login.aspx");
				}
			}
			else
			{
				//何らかの原因でログインを異常終了させてしまった場合、ログインページに戻します。
				page.Response.Redirect("Admin/Login.aspx");
			}
		}

		/// <summary>
		/// メニュー(literal2)の作成：システム管理者だけのメニューは管理者のみ表示する
		/// </summary>
		private static void Page_PreRender(object sender, EventArgs e)
		{
			Page page = (Page)sender;
			Literal literal2 = page.FindControl("literal2") as Literal;
			// Pages without a literal2 control get no menu.
			if (literal2 == null)
			{
				return;
			}
			UserInfo info = page.Session[Constant.LOGIN_USER] as UserInfo;
			bool isAdmin = info != null && info.Authority_id.Equals(Constant.AUTHOR_ADMIN);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < Constant.LINK_STR.Length; i++)
			{
				// LINK_STR, TEXT_STR and ONLY_ADMIN are read at the same index. A 0 in ONLY_ADMIN
				// shows the link to everyone.
				if (Constant.ONLY_ADMIN[i] == 0 || isAdmin)
				{
					sb.Append("<a href=\"" + Constant.LINK_STR[i] + "\">" + Constant.TEXT_STR[i] + "</a>　");
				}
			}
			literal2.Text = sb.ToString();
		}
	}
}
