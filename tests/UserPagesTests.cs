/*
 * Drives the user screens of the running site through WebSite sessions and checks the results in
 * both the returned HTML and the database. Each test seeds its own rows through Seed, naming them
 * with the per-run Tag so that repeated runs do not collide. Admin gives a logged-in session whose
 * Html holds the page just opened, which the next Post sends back. Box finds the list check box to
 * tick, and Count checks the database directly.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Caltalor.Controller;
using Caltalor.DBAccess;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
	// The user screens over HTTP: list (sort, paging), add, edit, delete, own profile.
	public class UserPagesTests
	{
		/// <summary>
		/// Hex ticks with the first six digits dropped, which keeps the fast-changing low digits as
		/// a short suffix unique to each run.
		/// </summary>
		static readonly string Tag = DateTime.Now.Ticks.ToString("x").Substring(6);
		/// <summary>
		/// The page messages the tests expect for a user id already in use and for a button pressed
		/// with no user ticked.
		/// </summary>
		const string Taken = "このユーザーIDは既に使われています。", NoneSelected = "ユーザーを選択してください。";

		/// <summary>
		/// Signs in with WebSite.Login's default account and then opens path, so the caller's next
		/// Post submits that page's form.
		/// </summary>
		static WebSite Admin(string path)
		{
			WebSite site = new WebSite();
			site.Login();
			site.Get(path);
			return site;
		}

		// The name of the list row's check box for the user with this numeric id.
		static string Box(string html, string id)
		{
			// The id span must follow the box on the same HTML line ([^\n]* stops at a newline);
			// with no match, Groups[1].Value is "", so the later Post sets a field with an empty
			// name.
			return Regex.Match(html, "name=\"([^\"]+Checkbox1)\"[^\\n]*>" + id + "</span>").Groups[1].Value;
		}

		static int Count(string sql, string value)
		{
			// Uses its own connection rather than the site's, so the count shows only what the
			// site has committed.
			using (SqlConnection conn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
			{
				conn.Open();
				SqlCommand cmd = new SqlCommand(sql, conn);
				cmd.Parameters.AddWithValue("@v", value);
				return Convert.ToInt32(cmd.ExecuteScalar());
			}
		}

		[Fact]
		public void List_SortsByColumn_AndPagesWithTheSortKept()
		{
			// Seeds eleven ids 000<Tag>01 to 000<Tag>11, aiming them at the top of an ascending
			// user_id sort so they span the first two pages.
			for (int i = 1; i <= 11; i++) Seed.User("000" + Tag + i.ToString("00"));
			WebSite site = Admin("Top.aspx");
			Assert.Contains("<a href=\"UserListAction.aspx\">", site.Html);
			site.Get("UserListAction.aspx?order_by=user_id&order=asc");
			Assert.True(site.Html.IndexOf("000" + Tag + "01") < site.Html.IndexOf("000" + Tag + "02"));
			// The eleventh seeded user is missing from page one, so the page holds at most ten
			// rows.
			Assert.DoesNotContain("000" + Tag + "11", site.Html);
			Assert.Contains("javascript:doPaging(2)", site.Html);

			// doPaging(2): the form posted to UserListAction.aspx?index=2
			site.Html = Regex.Replace(site.Html, "<form([^>]*)action=\"[^\"]*\"", "<form$1action=\"UserListAction.aspx?index=2\"");
			// No button is named and the URL carries no order_by, so the new page's order can come
			// only from the posted form state; 11 present and 01 absent proves the ascending sort
			// survived.
			site.Post(null);
			Assert.Contains("000" + Tag + "11", site.Html);
			Assert.DoesNotContain("000" + Tag + "01", site.Html);
		}

		[Fact]
		public void AddUser_ThroughConfirmPage_ThenTheUserLogsIn_TakenIdRefused()
		{
			string login = "add" + Tag;
			WebSite site = Admin("UserListAction.aspx");
			site.Post("btnNewUser");
			Assert.Equal("/UserListInsertAction.aspx", site.Url.AbsolutePath);
			site.Post("btnConfirm", "txtUserName", login, "txtPassWord", "pw1", "txtEmail", "a@example.com", "txtDesc", "d" + Tag);
			Assert.Equal("/UserConfirmInsertAction.aspx", site.Url.AbsolutePath);
			// The confirm page carries the entered values on as input values, so btnDoInsert posts
			// them back.
			Assert.Contains("value=\"d" + Tag + "\"", site.Html);
			site.Post("btnDoInsert");
			Assert.Equal("/UserListAction.aspx", site.Url.AbsolutePath);
			Assert.Contains(login, site.Html);

			// A new WebSite has its own cookie container, so this login does not touch the admin
			// session.
			WebSite user = new WebSite();
			user.Login(login, "pw1");
			Assert.Equal("/Top.aspx", user.Url.AbsolutePath);

			site.Get("UserListInsertAction.aspx");
			site.Post("btnConfirm", "txtUserName", login, "txtPassWord", "pw2", "txtEmail", "b@example.com", "txtDesc", "");
			Assert.Equal("/UserListInsertAction.aspx", site.Url.AbsolutePath);
			Assert.Contains(Taken, site.Html);
			// Besides the message, the refused id is not written back into the user id field.
			Assert.DoesNotContain("value=\"" + login + "\"", site.Html);
		}

		[Fact]
		public void AddUser_RefusedByTheDatabase_ShowsTheErrorPage()
		{
			WebSite site = Admin("UserListInsertAction.aspx");
			site.Post("btnConfirm", "txtUserName", "rf" + Tag, "txtPassWord", "pw", "txtEmail", "r@example.com", "txtDesc", "");
			// The check constraint is added only after the confirm page, so validation passes and
			// just the database insert fails.
			Seed.Sql("alter table [user] add constraint ck_" + Tag + " check (user_id <> N'rf" + Tag + "')");
			try { site.Post("btnDoInsert"); }
			finally { Seed.Sql("alter table [user] drop constraint ck_" + Tag); }
			Assert.Equal("/Error.aspx", site.Url.AbsolutePath);
		}

		[Fact]
		public void AddPage_ValidatesUserIdPasswordAndMailOnSubmit_WithItsServedScript()
		{
			WebSite site = new WebSite();
			// With this browser User-Agent the site sends its validators as client script.
			site.UserAgent = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
			site.Login();
			string html = site.Get("UserListInsertAction.aspx");
			// Each "X Y" pair becomes a check for the script line X.controltovalidate = "Y"; for
			// example RequiredFieldValidator1.controltovalidate = "txtUserName";.
			foreach (string v in new[] { "RequiredFieldValidator1 txtUserName", "RequiredFieldValidator2 txtPassWord", "RequiredFieldValidator4 txtEmail", "RegularExpressionValidator1 txtEmail" })
				Assert.Contains(v.Replace(" ", ".controltovalidate = \"") + "\";", html);
			Assert.Contains("Page_ValidationSummaries =  new Array(document.getElementById ('ValidationSummary1'))", html);
			Assert.Contains("onsubmit=\"javascript:return window.WebForm_OnSubmit();\"", html);
			Assert.Contains("if (!window.ValidatorOnSubmit()) return false;", html);

			// Fetches the first WebResource.axd script the page links, which must hold the
			// validator functions the page calls.
			site.Get(WebSite.Attr(Regex.Match(html, "<script src=\"/WebResource.axd[^>]*>").Value, "src"));
			Assert.Equal(200, site.Status);
			Assert.Contains("webForm.RequiredFieldValidatorEvaluateIsValid = function", site.Html);
		}

		[Fact]
		public void EditSelectedUser_ThroughConfirmPage_TakenIdRefused()
		{
			UserInfo a = Seed.User("ea" + Tag), b = Seed.User("eb" + Tag);
			WebSite site = Admin("UserListAction.aspx");
			// Ticks only a's box; the other fields come from the list page.
			site.Post("btnEdit", Box(site.Html, a.Id), "on");
			Assert.Equal("/UserListEditAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("value=\"" + a.Mail + "\"", site.Html);

			// Only the user id changes, to b's, and the other fields keep the values shown for a.
			site.Post("btnConfirm", "txtUserName", b.User_id);
			Assert.Equal("/UserListEditAction.aspx", site.Url.AbsolutePath);
			Assert.Contains(Taken, site.Html);

			site.Post("btnConfirm", "txtUserName", a.User_id, "txtPassWord", "new", "txtEmail", "new" + a.Mail, "txtDesc", "desc" + Tag);
			Assert.Equal("/UserEditListConfirmAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("value=\"new" + a.Mail + "\"", site.Html);
			site.Post("btnUpdate");
			Assert.Equal("/UserListAction.aspx", site.Url.AbsolutePath);

			UserInfo saved = new UserController().DoLoad(a.Id, "");
			// Authority_id stays "1" because the edit form does not change it.
			Assert.Equal(new string[] { a.User_id, "new", "new" + a.Mail, "desc" + Tag, "1" },
				new string[] { saved.User_id, saved.Password, saved.Mail, saved.Description, saved.Authority_id });
			// b still has the seeded password "pw", so the refused edit left b unchanged.
			Assert.Equal("pw", new UserController().DoLoad(b.Id, "").Password);
		}

		[Fact]
		public void DeleteSelectedUsers_AfterConfirmPage_WithTheirEntries_NothingSelectedShowsMessage()
		{
			WebSite site = Admin("UserListAction.aspx");
			site.Post("btnDelete");
			Assert.Contains(NoneSelected, site.Html);
			// Reloads the list so that btnEdit is posted from a fresh list page and not from the
			// page showing the message.
			site.Get("UserListAction.aspx");
			site.Post("btnEdit");
			Assert.Equal("/UserListAction.aspx", site.Url.AbsolutePath);
			Assert.Contains(NoneSelected, site.Html);

			UserInfo keep = Seed.User("dk" + Tag), c = Seed.User("dc" + Tag), d = Seed.User("dd" + Tag);
			// c owns an entry with a comment and a trackback, so the delete must also remove these
			// dependent rows.
			string mid = Seed.Entry("del" + Tag, "body", user: c.Id);
			Seed.Comment(mid, "guest", "comment");
			Seed.TrackBack(mid, "tb");

			site.Get("UserListAction.aspx");
			site.Post("btnDelete", Box(site.Html, c.Id), "on", Box(site.Html, d.Id), "on");
			Assert.Equal("/UserDelConfirmAction.aspx", site.Url.AbsolutePath);
			Assert.Contains(c.User_id, site.Html);
			Assert.Contains(d.User_id, site.Html);
			// Only the ticked users are listed for confirmation.
			Assert.DoesNotContain(keep.User_id, site.Html);
			site.Post("btnDelete");
			Assert.Equal("/UserListAction.aspx", site.Url.AbsolutePath);
			Assert.Contains(keep.User_id, site.Html);

			Assert.Equal(0, Count("select count(*) from [user] where id = @v", c.Id) + Count("select count(*) from [user] where id = @v", d.Id));
			Assert.Equal(1, Count("select count(*) from [user] where id = @v", keep.Id));
			Assert.Equal(0, Count("select count(*) from message where id = @v", mid));
			Assert.Equal(0, Count("select count(*) from comment where message_id = @v", mid));
			Assert.Equal(0, Count("select count(*) from track_back where message_id = @v", mid));
		}

		[Fact]
		public void OwnProfile_EditedThroughConfirmPage_ShowsInSessionAndDatabase()
		{
			UserInfo u = Seed.User("own" + Tag);
			WebSite site = new WebSite();
			site.Login(u.User_id, "pw");
			Assert.Contains("<a href=\"UserEditAction.aspx\">", site.Html);
			site.Get("UserEditAction.aspx");
			Assert.Contains("value=\"" + u.Mail + "\"", site.Html);
			// No txtUserName is sent, so the user id stays as it is.
			site.Post("btnConfirm", "txtPassWord", "np", "txtEmail", "np" + u.Mail, "txtDesc", "me" + Tag);
			Assert.Equal("/UserEditConfirmAction.aspx", site.Url.AbsolutePath);
			site.Post("btnUpdate");
			Assert.Equal("/UserEditAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("value=\"np" + u.Mail + "\"", site.Html);
			UserInfo saved = new UserController().DoLoad(u.Id, "");
			Assert.Equal(new string[] { "np", "np" + u.Mail, "me" + Tag, "1" }, new string[] { saved.Password, saved.Mail, saved.Description, saved.Authority_id });

			// the session now holds the new password (kept when left empty) and still an author's menu
			site.Post("btnConfirm", "txtEmail", "x" + u.Mail);
			// The password box is filled with "np" even though this post did not send it.
			Assert.Matches("value=\"np\"[^>]*name=\"txtPassWord\"", site.Html);
			site.Get("Top.aspx");
			Assert.Equal("/Top.aspx", site.Url.AbsolutePath);
			// No link to the user list means the session did not gain admin rights.
			Assert.DoesNotContain("UserListAction.aspx", site.Html);
		}

		[Fact]
		public void UserList_SendsNonAdminToLogin()
		{
			WebSite site = new WebSite();
			// A freshly seeded user has authority "1", which the user list refuses.
			site.Login(Seed.User("na" + Tag).User_id, "pw");
			site.Get("UserListAction.aspx");
			Assert.Equal("/Admin/Login.aspx", site.Url.AbsolutePath);
		}
	}
}
