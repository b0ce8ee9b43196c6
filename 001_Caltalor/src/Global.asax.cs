using System;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Caltalor.Model;

namespace Caltalor
{
	/// <summary>
	/// Global の概要の説明です。
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// メッセージリソースをアプリケーションに格納する
		/// </summary>
		protected void Application_Start(Object sender, EventArgs e)
		{
			Application[Constant.APP_RESOURCE] = new ResourceManager("Caltalor.Messages", typeof(Global).Assembly);
		}

		/// <summary>
		/// ページの表示前にメニューを作成させる
		/// </summary>
		protected void Application_PreRequestHandlerExecute(Object sender, EventArgs e)
		{
			Page page = Context.Handler as Page;
			if (page != null)
			{
				page.PreRender += new EventHandler(this.Page_PreRender);
			}
		}

		/// <summary>
		/// メニュー(literal2)の作成：システム管理者だけのメニューは管理者のみ表示する
		/// </summary>
		private void Page_PreRender(object sender, EventArgs e)
		{
			Page page = (Page)sender;
			Literal literal2 = page.FindControl("literal2") as Literal;
			if (literal2 == null)
			{
				return;
			}
			UserInfo info = page.Session[Constant.LOGIN_USER] as UserInfo;
			bool isAdmin = info != null && info.Authority_id.Equals(Constant.AUTHOR_ADMIN);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < Constant.LINK_STR.Length; i++)
			{
				if (Constant.ONLY_ADMIN[i] == 0 || isAdmin)
				{
					sb.Append("<a href=\"" + Constant.LINK_STR[i] + "\">" + Constant.TEXT_STR[i] + "</a>　");
				}
			}
			literal2.Text = sb.ToString();
		}
	}
}
