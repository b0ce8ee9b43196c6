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
	/// システムで使用する共通クラスの操作性を禁止する。
	/// </summary>
	public class SystemAuthority
	{
		/// <summary>
		/// 権限の確認
		/// </summary>
		public static void CheckAuthority(Page page)
		{
			string strAuthority = string.Empty;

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
			if (page.Session[Constant.LOGIN_USER] != null)
			{
				UserInfo info = page.Session[Constant.LOGIN_USER] as UserInfo;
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

	}
}
