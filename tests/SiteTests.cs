using System;
using Caltalor.Controller;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
	// The started site over HTTP: login/logout, the admin menu, the dashboard (Top.aspx), the error page.
	public class SiteTests
	{
		const string Refused = "ユーザーIDまたはパスワードが正しくありません。";

		[Fact]
		public void Login_LandsOnDashboardWithMenu_AdminOnlyEntriesForAdmin_WrongPasswordIsRefused()
		{
			WebSite site = new WebSite();
			site.Login("admin", "wrong");
			Assert.EndsWith("/Admin/Login.aspx", site.Url.AbsolutePath);
			Assert.Contains(Refused, site.Html);

			site.Login();
			Assert.Equal("/Top.aspx", site.Url.AbsolutePath);
			Assert.Contains("<h2>Caltalor</h2>", site.Html);
			Assert.Contains("<a href=\"CategoryListAction.aspx\">カテゴリー管理</a>", site.Html);
			Assert.Contains("<a href=\"Admin/Login.aspx\">ログアウト</a>", site.Html);

			UserInfo u = new UserInfo();
			u.User_id = "st" + DateTime.Now.Ticks.ToString("x"); u.Password = "pw"; u.Mail = "a@example.com"; u.Authority_id = "1";
			new UserController().DoInsertUser(u);
			site.Login(u.User_id, "pw");
			Assert.Equal("/Top.aspx", site.Url.AbsolutePath);
			Assert.Contains("<a href=\"MessageListAction.aspx\">", site.Html);
			Assert.DoesNotContain("CategoryListAction.aspx", site.Html);
		}

		[Fact]
		public void AdminPages_NeedLogin_AndLogoutEndsTheSession()
		{
			WebSite site = new WebSite();
			site.Get("Top.aspx");
			Assert.Equal("/Admin/Login.aspx", site.Url.AbsolutePath);

			site.Login();
			site.Get("Top.aspx");
			Assert.Equal("/Top.aspx", site.Url.AbsolutePath);
			site.Get("Admin/Login.aspx");
			site.Get("Top.aspx");
			Assert.Equal("/Admin/Login.aspx", site.Url.AbsolutePath);
		}

		[Fact]
		public void Dashboard_ListsLatestEntriesCommentsAndTrackbacks()
		{
			string tag = DateTime.Now.Ticks.ToString("x").Substring(8);
			MessageController mc = new MessageController();
			string[] ids = new string[2];
			for (int i = 0; i < 2; i++)
			{
				MessageInfo m = new MessageInfo();
				m.User_id = "1"; m.Category_id = "1"; m.Title = i + tag; m.Content = "body";
				m.Comment_flag = "1"; m.Track_back_flag = "1"; m.Draft_flag = "0";
				mc.DoInsertMessage(m);
				long total;
				ids[i] = ((MessageInfo)mc.DoLoadListByFormat(" where title=N'" + i + tag + "'", "", 0, out total)[0]).Id;
			}
			string id = ids[1];
			CommentInfo c = new CommentInfo();
			c.Message_id = id; c.Actor = "guest"; c.Content = "C" + tag; c.Status = "1";
			new CommentController().DoInsert(c);
			Track_backInfo t = new Track_backInfo();
			t.Message_id = id; t.Title = "T" + tag; t.Excerpt = "excerpt"; t.Url = "http://localhost/"; t.Blog_name = "blog";
			t.Create_date = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			new Track_backController().DoInsert(t);

			WebSite site = new WebSite();
			site.Login();
			for (int i = 0; i < 2; i++) Assert.Contains("Home.aspx?eid=" + ids[i] + "\" target=blank>" + i + tag, site.Html);
			Assert.Contains("Home.aspx?eid=" + id + "#comments\" target=blank>C" + tag, site.Html);
			Assert.Contains("Home.aspx?eid=" + id + "#trackback\" target=blank>T" + tag, site.Html);
		}

		[Fact]
		public void ErrorPage_ShowsTheGenericErrorText()
		{
			WebSite site = new WebSite();
			site.Get("Error.aspx?errKey=system.err.exception");
			Assert.Equal(200, site.Status);
			Assert.Contains("システムエラーが発生しました。", site.Html);
		}
	}
}
