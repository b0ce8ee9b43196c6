/*
 * Drives the admin entry pages through a logged-in WebSite session and checks both the returned
 * HTML and the rows behind it, read through the controllers, Seed or direct SQL. Every title and
 * category name starts with Tag, so rows from other runs on the shared database do not match the
 * patterns that pick ids, titles and checkboxes out of the list HTML. The helpers create
 * categories, log in, read links from list pages, post the list form to another address and
 * reserve local ports for ping servers.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Caltalor.Controller;
using Caltalor.DBAccess;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
	// The entry pages over HTTP, logged in as admin: write (MessageEditAction), edit with trackback and
	// ping (MessageUpdateAction), list (MessageListAction), delete (MessageConfirmListAction).
	public class MessagePagesTests
	{
		/// <summary>
		/// Hex of the ticks when the class loads, so each run gets a prefix earlier runs did not
		/// use.
		/// </summary>
		static readonly string Tag = "mp" + DateTime.Now.Ticks.ToString("x");

		static string NewCategory(string name)
		{
			CategoryController cc = new CategoryController();
			CategoryInfo c = new CategoryInfo();
			c.Name = name; c.Parent_id = "1"; c.Sort_no = "0";
			cc.DoInsertParent(c);
			long total;
			// The new category is looked up by name and its id returned; the name must be unique,
			// or the first match in id order wins.
			return ((CategoryInfo) cc.DoLoadList(" where name=N'" + name + "'", " order by id", 0, 1, out total)[0]).Id;
		}

		static MessageInfo Load(string id)
		{
			return new MessageController().DoLoad(id, "");
		}

		static WebSite LoggedIn()
		{
			WebSite site = new WebSite();
			site.Login();
			return site;
		}

		// the id an entry's row in the list links to
		static string IdOf(string html, string title)
		{
			// Yields an empty string when no link with exactly this title is on the page; the
			// title goes into the pattern unescaped, so it must hold no regex characters.
			return Regex.Match(html, "MessageUpdateAction.aspx\\?id=(\\d+)\">" + title + "</a>").Groups[1].Value;
		}

		// this test's titles in the list, in their order
		static string Titles(string html)
		{
			// Only the part after Tag is kept, so links to Tag+l00 and Tag+l01 give "l00,l01".
			return string.Join(",", Regex.Matches(html, ">" + Tag + "(\\w+)</a>").Cast<Match>().Select(m => m.Groups[1].Value));
		}

		// what doPaging(n) and doSort(c, o) do in the browser: post the form to another address
		static void Submit(WebSite site, string action)
		{
			// Replaces the form's action attribute in the held HTML, writing & as &amp; as an
			// attribute needs, then posts that form.
			site.Html = Regex.Replace(site.Html, "(<form\\b[^>]*\\baction=\")[^\"]*", "${1}" + action.Replace("&", "&amp;"));
			site.Post(null);
		}

		static int FreePort()
		{
			// Port 0 lets the system pick an unused loopback port; the listener stops at once so
			// the test can use the number.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint) l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		[Fact]
		public void Write_NewEntryIsListedAndOnTheBlog_DraftIsNot_EmptyTitleOrBodyIsRefused()
		{
			string cat = NewCategory(Tag + "w");
			WebSite site = LoggedIn();
			Assert.Contains("<a href=\"MessageEditAction.aspx\">新規投稿</a>", site.Html);
			site.Get("MessageEditAction.aspx");
			// Empty title and body must bring both validation messages at once.
			site.Post("btnOK", "txtTitle", "", "fckMessage", "");
			Assert.Contains("件名を入力してください。", site.Html);
			Assert.Contains("内容を入力してください。", site.Html);

			site.Post("btnOK", "txtTitle", Tag + "w1", "ddlCategory", cat, "fckMessage", "<p>本文 <b>b</b></p>");
			// A saved entry redirects to the list filtered to its category.
			Assert.Equal("/MessageListAction.aspx?cate_id=" + cat, site.Url.PathAndQuery);
			string id = IdOf(site.Html, Tag + "w1");
			MessageInfo m = Load(id);
			// New entries default to comments and trackbacks allowed and not a draft.
			Assert.Equal(new[] { cat, "<p>本文 <b>b</b></p>", "1", "1", "0" },
				new[] { m.Category_id, m.Content, m.Comment_flag, m.Track_back_flag, m.Draft_flag });
			site.Get("Home.aspx?eid=" + id);
			// A published entry keeps its eid query on the blog page, while the draft below is
			// redirected to the bare /Home.aspx.
			Assert.Equal("?eid=" + id, site.Url.Query);
			Assert.Contains(Tag + "w1", site.Html);

			site.Get("MessageEditAction.aspx");
			site.Post("btnDraft", "txtTitle", Tag + "w2", "ddlCategory", cat, "fckMessage", "draft");
			string draft = IdOf(site.Html, Tag + "w2");
			Assert.Contains("<td>下書き</td>", site.Html);
			Assert.Equal("1", Load(draft).Draft_flag);
			site.Get("Home.aspx?eid=" + draft);
			Assert.Equal("/Home.aspx", site.Url.PathAndQuery);
		}

		[Fact]
		public void Edit_ChangesTitleBodyCategoryDateAndPermissions_BadDateIsRefused()
		{
			string id = Seed.Entry(Tag + "e");
			string cat = NewCategory(Tag + "e");
			WebSite site = LoggedIn();
			site.Get("MessageUpdateAction.aspx?id=" + id);
			Assert.Contains("value=\"" + Tag + "e\"", site.Html);
			// A non-numeric year, 30 February and an empty year are each refused, and the stored
			// title is still the seeded one afterwards.
			site.Post("btnOK", "txtYear", "20x6");
			Assert.Contains("記事の日付が正しくありません。", site.Html);
			site.Post("btnOK", "txtYear", "2006", "txtMonth", "2", "txtDay", "30");
			Assert.Contains("記事の日付が正しくありません。", site.Html);
			site.Post("btnOK", "txtYear", "");
			Assert.Contains("記事の日付を入力してください。", site.Html);
			Assert.Equal(Tag + "e", Load(id).Title);

			site.Post("btnOK", "txtTitle", Tag + "e2", "fckMessage", "<p>new</p>", "ddlCategory", cat,
				"txtYear", "2006", "txtMonth", "3", "txtDay", "24", "txtHour", "9", "txtMinute", "5",
				"comment", "rdbCommentNoPermission", "trackback", "rdbTrackBackNoPermission");
			Assert.Equal("/MessageListAction.aspx?cate_id=" + cat, site.Url.PathAndQuery);
			MessageInfo m = Load(id);
			Assert.Equal(new[] { Tag + "e2", "<p>new</p>", cat, "0", "0", "0" },
				new[] { m.Title, m.Content, m.Category_id, m.Comment_flag, m.Track_back_flag, m.Draft_flag });
			// The five date fields combine into the stored date 2006-03-24 09:05:00.
			Assert.Equal(new DateTime(2006, 3, 24, 9, 5, 0), DateTime.Parse(m.Kizi_date));
		}

		[Fact]
		public void Edit_SendsTrackbackToAnEntryOfThisBlog_UnknownOrClosedEntriesAreRefused()
		{
			string a = Seed.Entry(Tag + "ta"), b = Seed.Entry(Tag + "tb"), closed = Seed.Entry(Tag + "tc", trackBack: "0");
			string tb = WebSite.BaseUrl + "tb.aspx/";
			WebSite site = LoggedIn();
			site.Get("MessageUpdateAction.aspx?id=" + a);
			// Three lines, each wrong another way: an unknown id, a Home.aspx link instead of a
			// tb.aspx one, and an entry with trackbacks closed; each gets its own numbered message
			// and b's count stays 0.
			site.Post("btnOK", "txtTrackBack", tb + "999999999\r\n" + WebSite.BaseUrl + "Home.aspx/" + b + "\r\n" + tb + closed);
			Assert.Contains("1行目のトラックバックURLが正しくありません。", site.Html);
			Assert.Contains("2行目のトラックバックURLが正しくありません。", site.Html);
			Assert.Contains("3行目の記事はトラックバックを受け付けていません。", site.Html);
			Assert.Equal("0", Load(b).Track_back_count);

			site.Post("btnOK", "txtTrackBack", tb + b);
			// Seed.Entry puts entries in category 1, hence the redirect to cate_id=1.
			Assert.Equal("/MessageListAction.aspx?cate_id=1", site.Url.PathAndQuery);
			long total;
			ArrayList list = new Track_backController().DoLoadTrackBackList(" and t.message_id=" + b, " order by create_date desc", 0, out total);
			Track_backInfo t = list.Cast<Track_backInfo>().Single();
			// The received trackback carries the sending entry's title and links to its blog page.
			Assert.Equal(Tag + "ta", t.Title);
			Assert.EndsWith("/Home.aspx?eid=" + a, t.Url);
			Assert.Equal("1", Load(b).Track_back_count);
		}

		[Fact]
		public void List_EntriesOrCategoriesFailingToLoad_ShowTheErrorPage()
		{
			WebSite site = LoggedIn();
			foreach (string table in new[] { "message", "category" })
			{
				Seed.Sql("rename table " + table + " to " + table + "_gone");
				// The finally restores the table name even when the request throws, leaving the
				// shared database whole for other tests; the assertion runs only after that.
				try { site.Get("MessageListAction.aspx"); }
				finally { Seed.Sql("rename table " + table + "_gone to " + table); }
				Assert.Equal("/Error.aspx", site.Url.AbsolutePath);
			}
		}

		[Fact]
		public void Edit_SendsPingToTheServerChosenFromTheList_UnreachableServerIsReported()
		{
			// Milliseconds mod 1,000,000,000 keep the id below int.MaxValue, leaving room for pid
			// + 1.
			int pid = (int) (DateTime.Now.Ticks / 10000 % 1000000000);
			// Nothing ever listens on deadPort, so the second ping server cannot be reached.
			int port = FreePort(), deadPort = FreePort();
			Caltalor.BLL.Ping ping = new Caltalor.BLL.Ping();
			PingInfo p = new PingInfo();
			p.Id = pid.ToString(); p.Name = Tag + "ping"; p.Url = "http://127.0.0.1:" + port + "/ping";
			ping.DoInsert(p);
			p.Id = (pid + 1).ToString(); p.Name = Tag + "dead"; p.Url = "http://127.0.0.1:" + deadPort + "/ping";
			ping.DoInsert(p);
			string id = Seed.Entry(Tag + "p");

			using (HttpListener listener = new HttpListener())
			{
				string got = null;
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				// Accepts one request, recording its method and path before closing the response.
				listener.BeginGetContext(r =>
				{
					HttpListenerContext c = listener.EndGetContext(r);
					got = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath;
					c.Response.Close();
				}, null);

				WebSite site = LoggedIn();
				site.Get("MessageUpdateAction.aspx?id=" + id);
				Assert.Contains(">" + Tag + "ping</label>", site.Html);
				// Choosing the unreachable server reports it and leaves the entry's Ping_id empty.
				site.Post("btnOK", "rdblPing", (pid + 1).ToString());
				Assert.Contains("更新Pingの送信先が見つかりません。", site.Html);
				Assert.Equal("", Load(id).Ping_id);

				site.Post("btnOK", "rdblPing", pid.ToString());
				Assert.Equal("/MessageListAction.aspx?cate_id=1", site.Url.PathAndQuery);
				Assert.Equal("GET /ping", got);
				Assert.Equal(pid.ToString(), Load(id).Ping_id);
			}
		}

		[Fact]
		public void List_SearchesFiltersByCategorySortsAndPages()
		{
			string cat = NewCategory(Tag + "l");
			// Twelve entries in the new category plus one in category 1 all match Tag + "l": 13
			// hits, so 10 on page 1 and 3 on page 2.
			for (int i = 0; i < 12; i++) Seed.Entry(Tag + "l" + i.ToString("00"), category: cat);
			Seed.Entry(Tag + "lx");
			WebSite site = LoggedIn();
			site.Get("MessageListAction.aspx");
			Assert.Contains("action = 'MessageListAction.aspx?index=' + n", site.Html);
			site.Post("btnSearch", "txtSearch", Tag + "l");
			Assert.Equal(10, Titles(site.Html).Split(',').Length);
			Assert.Contains("doPaging(2)", site.Html);

			Submit(site, "MessageListAction.aspx?order_by=title&order=ASC");
			Assert.Equal("l00,l01,l02,l03,l04,l05,l06,l07,l08,l09", Titles(site.Html));
			Submit(site, "MessageListAction.aspx?index=2");
			Assert.Equal("l10,l11,lx", Titles(site.Html));
			Submit(site, "MessageListAction.aspx?order_by=title&order=DESC");
			// lx sorts first in descending order because x comes after every digit.
			Assert.Equal("lx,l11,l10,l09,l08,l07,l06,l05,l04,l03", Titles(site.Html));

			site.Post("btnSearch", "ddlCategory", cat);
			// The category filter drops lx, leaving 12 entries in reverse order of creation; 10
			// show, then l01 and l00 on page 2.
			Assert.Equal("l11,l10,l09,l08,l07,l06,l05,l04,l03,l02", Titles(site.Html));
			Submit(site, "MessageListAction.aspx?index=2");
			Assert.Equal("l01,l00", Titles(site.Html));
		}

		[Fact]
		public void Delete_SelectedEntriesAfterConfirm_TheirCommentsAndTrackbacksGoToo_NothingSelectedIsRefused()
		{
			string a = Seed.Entry(Tag + "d1"), b = Seed.Entry(Tag + "d2"), kept = Seed.Entry(Tag + "d3");
			Seed.Comment(a, "guest", "comment");
			Seed.TrackBack(b, "tb");
			// Counts rows for entries a and b in message, comment and track_back, e.g. "2,1,1"
			// after seeding.
			Func<string> counts = () => string.Join(",", new[] { "message where id", "comment where message_id", "track_back where message_id" }
				.Select(s => SqlDbAccess.ExecuteScalar(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text,
					"select count(*) from " + s + " in (" + a + "," + b + ")", "MessagePagesTests").ToString()));
			Assert.Equal("2,1,1", counts());

			WebSite site = LoggedIn();
			site.Get("MessageListAction.aspx");
			site.Post("btnSearch", "txtSearch", Tag + "d");
			site.Post("btnDelete");
			Assert.Contains("対象を選択してください。", site.Html);

			// Finds the checkbox whose neighbouring span shows the entry id and returns the form
			// name the page gave it.
			Func<string, string> box = id => Regex.Match(site.Html, "name=\"([^\"]+chkId)\"[^>]*><span[^>]*>" + id + "</span>").Groups[1].Value;
			site.Post("btnDelete", box(a), "on", box(b), "on");
			Assert.Equal("/MessageConfirmListAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("以下のデータを削除します。よろしいですか？", site.Html);
			Assert.Contains("<td>" + Tag + "d1</td>", site.Html);
			Assert.Contains("<td>" + Tag + "d2</td>", site.Html);
			Assert.DoesNotContain(Tag + "d3", site.Html);

			// Confirming deletes both entries with their comment and trackback, while d3 stays.
			site.Post("btnDelete");
			Assert.Contains("<h3>記事一覧</h3>", site.Html);
			Assert.Equal("0,0,0", counts());
			Assert.NotNull(Load(kept));
		}
	}
}
