/*
 * Logs in and out against the running site and checks where each request lands and what the pages
 * show, for admin, for a user made with Seed.User and for an anonymous visitor.
 */
using System;
using Xunit;

namespace Caltalor.Tests
{
	// The started site over HTTP: login/logout, the admin menu, the dashboard (Top.aspx), the site root, the error page.
	public class SiteTests
	{
		const string Refused = "ユーザーIDまたはパスワードが正しくありません。";

		[Fact]
		public void Login_LandsOnDashboardWithMenu_AdminOnlyEntriesForAdmin_WrongPasswordIsRefused()
		{
			WebSite site = new WebSite();
			site.Login("admin", "wrong");
			// A wrong password leaves the browser on the login page with the refusal text.
			Assert.EndsWith("/Admin/Login.aspx", site.Url.AbsolutePath);
			Assert.Contains(Refused, site.Html);

			site.Login();
			Assert.Equal("/Top.aspx", site.Url.AbsolutePath);
			Assert.Contains("<h2>Caltalor</h2>", site.Html);
			Assert.Contains("<a href=\"CategoryListAction.aspx\">カテゴリー管理</a>", site.Html);
			Assert.Contains("<a href=\"Admin/Login.aspx\">ログアウト</a>", site.Html);

			site.Login(Seed.User("st" + DateTime.Now.Ticks.ToString("x")).User_id, "pw");
			Assert.Equal("/Top.aspx", site.Url.AbsolutePath);
			Assert.Contains("<a href=\"MessageListAction.aspx\">", site.Html);
			// A user made by Seed.User gets the entry list but not the category management link
			// that admin sees.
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
			// Loading the login page, which the logout link points to, ends the session, so
			// Top.aspx sends back to login.
			site.Get("Admin/Login.aspx");
			site.Get("Top.aspx");
			Assert.Equal("/Admin/Login.aspx", site.Url.AbsolutePath);
		}

		[Fact]
		public void Dashboard_ListsLatestEntriesCommentsAndTrackbacks()
		{
			// The low hex digits of the ticks change fastest, keeping titles short yet distinct
			// between runs.
			string tag = DateTime.Now.Ticks.ToString("x").Substring(8);
			string[] ids = new string[2];
			for (int i = 0; i < 2; i++) ids[i] = Seed.Entry(i + tag, "body");
			string id = ids[1];
			Seed.Comment(id, "guest", "C" + tag);
			Seed.TrackBack(id, "T" + tag);

			WebSite site = new WebSite();
			site.Login();
			for (int i = 0; i < 2; i++) Assert.Contains("Home.aspx?eid=" + ids[i] + "\" target=blank>" + i + tag, site.Html);
			Assert.Contains("Home.aspx?eid=" + id + "#comments\" target=blank>C" + tag, site.Html);
			Assert.Contains("Home.aspx?eid=" + id + "#trackback\" target=blank>T" + tag, site.Html);

			// an ordinary user's own entries, with and without comments, each listed once
			var u = Seed.User("du" + tag);
			string quiet = Seed.Entry("Q" + tag, "body", user: u.Id), busy = Seed.Entry("B" + tag, "body", user: u.Id);
			Seed.Comment(busy, "guest", "1" + tag);
			Seed.Comment(busy, "guest", "2" + tag);
			site.Login(u.User_id, "pw");
			Assert.Contains("Home.aspx?eid=" + quiet + "\" target=blank>Q" + tag, site.Html);
			string link = "Home.aspx?eid=" + busy + "\" target=blank>B" + tag;
			Assert.Contains(link, site.Html);
			// First and last occurrence being the same shows the entry with two comments is listed
			// once, not once per comment.
			Assert.Equal(site.Html.IndexOf(link), site.Html.LastIndexOf(link));
		}

		[Fact]
		public void SiteRoot_ServesTheHomePage_ErrorPageShowsTheGenericErrorText()
		{
			WebSite site = new WebSite();
			site.Get("/");
			Assert.Equal(200, site.Status);
			// The root serves the home page, recognised by its RSS 1.0 link.
			Assert.Contains("Home.aspx?mode=rss1.0", site.Html);

			site.Get("Error.aspx?errKey=system.err.exception");
			Assert.Equal(200, site.Status);
			Assert.Contains("システムエラーが発生しました。", site.Html);
		}
	}
}
