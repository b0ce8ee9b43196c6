/*
 * Checks the public blog page and its feeds over HTTP after seeding entries, comments, trackbacks,
 * users and categories through Seed and the controllers. Each test builds titles with Unique, so
 * its rows can be found on pages that also show other tests' data. Before asserts both the
 * presence and the order of two fragments. Tests that change shared configuration restore it in
 * finally.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using Caltalor.Controller;
using Caltalor.DBAccess;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
	// The public blog (Home.aspx with skin/default.html) and its feeds, over HTTP. Entries, comments and
	// trackbacks are made through the controllers, as the admin pages make them (shared database: unique values).
	public class HomeTests
	{
		/// <summary>
		/// The absolute URL the page writes into its links, so expected anchors are built from it.
		/// </summary>
		static readonly string Home = WebSite.BaseUrl + "Home.aspx";
		static readonly string Tag = "hm" + DateTime.Now.Ticks.ToString("x");
		/// <summary>
		/// Bumped by Unique; combined with Tag, each call yields a new title for this run.
		/// </summary>
		static int seq;

		static string Unique(string prefix)
		{
			return prefix + (++seq) + "_" + Tag;
		}

		static void Before(string html, string first, string second)
		{
			Assert.Contains(first, html);
			Assert.Contains(second, html);
			// Compares the first occurrence of each fragment; the message names both when the
			// order is wrong.
			Assert.True(html.IndexOf(first) < html.IndexOf(second), first + " before " + second);
		}

		[Fact]
		public void FrontPage_ListsPublishedEntriesNewestFirst_ShortensLongBodies_AndPages()
		{
			DateTime now = DateTime.Now;
			// 190 x followed by 20 y inside <b>: the summary drops the tags and cuts at 200
			// characters (190 x and 10 y), then adds "...".
			string longBody = "<p>" + new string('x', 190) + "<b>yyyyyyyyyyyyyyyyyyyy</b></p>";
			string older = Unique("older"), draft = Unique("draft"), newest = Unique("newest");
			// Four entries at 6 to 3 seconds ago, then a draft, older and newest, so newest leads
			// and older follows it.
			for (int i = 6; i > 2; i--) Seed.Entry(Unique("mid"), "body", now.AddSeconds(-i));
			Seed.Entry(draft, "body", now.AddSeconds(-2), "1");
			Seed.Entry(older, "<p>short body</p>", now.AddSeconds(-1));
			string id = Seed.Entry(newest, longBody, now);

			WebSite site = new WebSite();
			site.Get("Home.aspx");
			Assert.Equal(200, site.Status);
			Before(site.Html, "<h2>" + newest + "</h2>", "<h2>" + older + "</h2>");
			Assert.DoesNotContain(draft, site.Html);
			Assert.Contains("<p>short body</p>", site.Html);
			Assert.Contains(new string('x', 190) + "yyyyyyyyyy...", site.Html);
			// Eleven y before "..." would mean the cut went past 200 characters.
			Assert.DoesNotContain("yyyyyyyyyyy...", site.Html);
			Assert.Contains("<a href=\"" + Home + "?eid=" + id + "\">続きを読む</a>", site.Html);
			// Page 0 links only to older entries; page 1 links back to page 0.
			Assert.Contains("<a href=\"" + Home + "?page=1\">古い記事 &raquo;</a>", site.Html);
			Assert.DoesNotContain("新しい記事", site.Html);

			site.Get("Home.aspx?page=1");
			Assert.Contains("<a href=\"" + Home + "?page=0\">&laquo; 新しい記事</a>", site.Html);
			Assert.DoesNotContain("<h2>" + newest + "</h2>", site.Html);
		}

		[Fact]
		public void EntryPage_ShowsFullBodyApprovedCommentsTrackbacksAndTrackbackUrl_DraftOrUnknownGoesHome()
		{
			string body = "<p>" + new string('z', 300) + "</p>";
			string id = Seed.Entry(Unique("entry"), body, DateTime.Now.AddDays(-400));
			string ok = Unique("approved"), held = Unique("held"), tb = Unique("tb");
			// The "&" in the actor checks that names are escaped: it comes back as &amp;.
			Seed.Comment(id, "reader & co", ok);
			Seed.Comment(id, "reader", held, "0");
			Seed.TrackBack(id, tb);

			WebSite site = new WebSite();
			site.Get("Home.aspx?eid=" + id);
			Assert.Equal(200, site.Status);
			Assert.Contains(body, site.Html);
			Assert.DoesNotContain("続きを読む", site.Html);
			Assert.Contains("<p>" + ok + "</p>", site.Html);
			Assert.Contains(">reader &amp; co</a>", site.Html);
			Assert.DoesNotContain(held, site.Html);
			// The trackback shows its title, then a link to its URL under its blog name, opening
			// in a new window.
			Assert.Contains(tb + " / <a href=\"http://localhost/tb\" target=\"_blank\">blog " + tb + "</a>", site.Html);
			// The receiver URL is tb.aspx followed by the entry id.
			Assert.Contains("トラックバックURL: " + WebSite.BaseUrl + "tb.aspx/" + id, site.Html);
			// The comment form carries the entry id in a hidden c_eid field.
			Assert.Contains("<input type=\"hidden\" name=\"c_eid\" value=\"" + id + "\">", site.Html);

			string draft = Seed.Entry(Unique("draft"), "body", DateTime.Now.AddDays(-400), "1");
			// A draft, an unknown id and a non-numeric id each end on the plain Home.aspx URL.
			foreach (string eid in new string[] { draft, "99999999", "abc" })
			{
				site.Get("Home.aspx?eid=" + eid);
				Assert.Equal(Home, site.Url.ToString());
			}
		}

		[Fact]
		public void Filters_ByCategoryMonthDayAuthorProfileAndSearch()
		{
			string login = Unique("au");
			string uid = Seed.User(login, "about " + login).Id;
			long n;
			string cat = Unique("cat");
			CategoryInfo ci = new CategoryInfo();
			ci.Name = cat; ci.Parent_id = "1"; ci.Sort_no = "0";
			new CategoryController().DoInsertParent(ci);
			string cid = null;
			// DoInsertParent returns no id, so the new category is found by name in the menu list.
			foreach (CategoryInfo c in new CategoryController().DoLoadListForMenu("", "", 0, out n)) if (c.Name == cat) cid = c.Id;

			string a = Unique("a"), b = Unique("b"), word = Unique("word");
			string aid = Seed.Entry(a, "text " + word, new DateTime(2001, 2, 3, 10, 0, 0), "0", uid, cid);
			string last = Unique("sameday"); // six entries on 2001/02/03, a page (NUMBER_NELOOP) holds five
			// i = 1..5 are dated 8:59 back to 8:55, all before a. With five entries per page, i =
			// 5 (last, the earliest) is the only one pushed to page 1.
			for (int i = 1; i <= 5; i++) Seed.Entry(i == 5 ? last : Unique("sameday"), "text", new DateTime(2001, 2, 3, 9, 0, 0).AddMinutes(-i));
			string bid = Seed.Entry(b, "text", new DateTime(2001, 2, 14, 10, 0, 0));
			Seed.Comment(bid, "reader", "comment " + word);
			Seed.TrackBack(bid, "trackback " + word);

			WebSite site = new WebSite();
			Func<string, string> get = q => site.Get("Home.aspx?" + q);
			string ha = "<h2>" + a + "</h2>", hb = "<h2>" + b + "</h2>";
			Assert.Contains(ha, get("cid=" + cid));
			Assert.DoesNotContain(hb, site.Html);
			// Month lists show the newest first: b (the 14th) before a (the 3rd).
			Before(get("month=200102"), hb, ha);
			Assert.Contains(ha, get("day=20010203"));
			Assert.DoesNotContain(hb, site.Html);
			// The older link keeps the day filter in its query.
			Assert.Contains("<a href=\"" + Home + "?page=1&day=20010203\">古い記事", site.Html);
			// The filter value is URL-encoded in the link, with <b> written as %3cb%3e.
			Assert.Contains("<a href=\"" + Home + "?page=0&cid=%3cb%3e\">", get("page=1&cid=<b>"));
			Assert.Contains("<h2>" + last + "</h2>", get("page=1&day=20010203"));
			Assert.DoesNotContain(hb, site.Html);
			Assert.Contains(ha, get("uid=" + uid));
			Assert.DoesNotContain(hb, site.Html);
			// Each entry shows its author with a link to the uid filter.
			Assert.Contains("投稿者 <a href=\"" + Home + "?uid=" + uid + "\">" + login + "</a>", site.Html);

			get("pid=" + uid);
			Assert.Contains("<h2><a href=\"mailto:" + login + "@example.com\">" + login + "</a></h2>", site.Html);
			Assert.Contains("<p>about " + login + "</p>", site.Html);
			Assert.DoesNotContain(ha, site.Html);

			get("search=" + word);
			Assert.Contains("検索ワード：" + word, site.Html);
			Assert.Contains("<li><a href=\"" + Home + "?eid=" + aid + "\">" + a + "(", site.Html);
			Assert.Contains("<li><a href=\"" + Home + "?eid=" + bid + "#comments\">" + b + "=>reader(", site.Html);
			Assert.Contains("<li><a href=\"" + Home + "?eid=" + bid + "#trackback\">trackback " + word + "=>blog trackback " + word + "(", site.Html);
			Assert.DoesNotContain(ha, site.Html);
		}

		[Fact]
		public void CalendarAndSidebars_MarkDaysMoveMonths_ListRecentItemsWithTheirOwnDatesCategoriesArchiveAuthors()
		{
			string cat = Unique("cat"), sub = Unique("sub");
			CategoryController cc = new CategoryController();
			CategoryInfo ci = new CategoryInfo();
			ci.Name = cat; ci.Parent_id = "1"; ci.Sort_no = "0";
			cc.DoInsertParent(ci);
			long n;
			string cid = null, sid = null;
			foreach (CategoryInfo c in cc.DoLoadListForMenu("", "", 0, out n)) if (c.Name == cat) cid = c.Id;
			ci = new CategoryInfo();
			ci.Name = sub; ci.Parent_id = cid;
			cc.DoInsertSub(ci);
			// The subcategory is looked up by name the same way.
			foreach (CategoryInfo c in cc.DoLoadListForMenu("", "", 0, out n)) if (c.Name == sub) sid = c.Id;

			string title = Unique("side");
			// The arguments after the date are the draft flag, user id "1" and the category.
			string id = Seed.Entry(title, "body", new DateTime(2002, 3, 5, 9, 0, 0), "0", "1", cid);
			Seed.Entry(Unique("side"), "body", new DateTime(2002, 3, 5, 9, 0, 0), "0", "1", sid);
			// The 6th's only entry is a draft, so that day gets no calendar link and the month
			// count stays at 2.
			Seed.Entry(Unique("side"), "body", new DateTime(2002, 3, 6, 9, 0, 0), "1", "1", sid);
			// two comments and two trackbacks of one entry, on other days, newer than any other
			DateTime d1 = DateTime.Now.AddDays(30), d2 = DateTime.Now.AddDays(31);
			string c1 = Seed.Comment(id, "first", Unique("c")), c2 = Seed.Comment(id, "second & third", Unique("c"));
			// Seed.Comment sets no date, so create_date is written directly with a parameterised
			// update.
			using (SqlConnection conn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
			{
				conn.Open();
				foreach (string[] p in new string[][] { new string[] { c1, d1.ToString("yyyy/MM/dd") }, new string[] { c2, d2.ToString("yyyy/MM/dd") } })
				{
					SqlCommand cmd = new SqlCommand("update comment set create_date=@date where id=@id", conn);
					cmd.Parameters.AddWithValue("@date", p[1]);
					cmd.Parameters.AddWithValue("@id", p[0]);
					cmd.ExecuteNonQuery();
				}
			}
			Seed.TrackBack(id, Unique("t"), date: d1);
			Seed.TrackBack(id, Unique("t"), date: d2);

			WebSite site = new WebSite();
			site.Get("Home.aspx?month=200203");
			string html = site.Html;
			// The calendar header links to the previous and the next month.
			Assert.Contains("<a href=\"" + Home + "?month=200202\">&laquo;</a> 2002年03月 <a href=\"" + Home + "?month=200204\">&raquo;</a>", html);
			Assert.Contains("<a href=\"" + Home + "?day=20020305\">5</a>", html);
			Assert.DoesNotContain("?day=20020306", html);
			Assert.Contains("<a href=\"" + Home + "?month=200203\">2002年03月 (2)</a>", html);
			// The category with its count, then its subcategory nested in a <ul>; each has one
			// entry.
			Assert.Contains("<li><a href=\"" + Home + "?cid=" + cid + "\">" + cat + "</a> (1)<ul>\n<li><a href=\"" + Home + "?cid=" + sid + "\">" + sub + "</a> (1)</li>", html);
			Assert.Contains("<a href=\"" + Home + "?pid=1\">&raquo; admin</a>", html);
			string link = "<li><a href=\"" + Home + "?eid=" + id;
			// Recent comments are grouped under the entry title, newest first, each dated MM/dd
			// and with the actor escaped.
			Assert.Contains("<li>" + title + "<ul>\n" + link + "#comments\">" + d2.ToString("MM/dd") + " second &amp; third</a></li>\n"
				+ link + "#comments\">" + d1.ToString("MM/dd") + " first</a></li>", html);
			// Trackbacks follow the same grouping and order.
			Before(html, "<li>" + title + "<ul>\n" + link + "#trackback\">" + d2.ToString("MM/dd") + " ", link + "#trackback\">" + d1.ToString("MM/dd") + " ");

			site.Get("Home.aspx");
			// With no month given, the calendar shows the current month.
			Assert.Contains(DateTime.Now.ToString("yyyy年MM月"), site.Html);
			// The newest published entry by kizi_date, which the recent list must show.
			string newest = ((MessageInfo) new MessageController().DoLoadMessageList(" where draft_flag=0", " order by kizi_date desc", 0, out n)[0]).Id;
			Assert.Contains("<li><a href=\"" + Home + "?eid=" + newest + "\">", site.Html);
		}

		[Fact]
		public void PostComment_StoresAndShowsItAsTyped_RememberMeFillsTheForm()
		{
			string id = Seed.Entry(Unique("post"), "body", DateTime.Now.AddDays(-400));
			string text = Unique("コメント"), typed = text + " 1 < 2 & 3 <b>";
			WebSite site = new WebSite();
			site.Get("Home.aspx?eid=" + id);
			// set_cookie set to on asks the page to remember the name, mail and URL.
			site.Post(null, "c_name", "太郎&B <i>", "c_email", "taro@example.com", "c_url", "https://example.com/", "c_mes", typed, "set_cookie", "on");
			// The post redirects back to the entry page.
			Assert.Equal(Home + "?eid=" + id, site.Url.ToString());
			// escaped once: reads as typed, the tag as text
			Assert.Contains("<p>" + text + " 1 &lt; 2 &amp; 3 &lt;b&gt;</p>", site.Html);
			Assert.Contains("<a href=\"mailto:taro@example.com\">太郎&amp;B &lt;i&gt;</a> <a href=\"https://example.com/\">[URL]</a>", site.Html);
			Assert.Equal("1", new MessageController().DoLoad(id, "").Comment_count);

			site.Get("Home.aspx?eid=" + id);
			// The next visit fills the form from the cookie, escaped, and leaves the text area
			// empty.
			Assert.Contains("name=\"c_name\" value=\"太郎&amp;B &lt;i&gt;\"", site.Html);
			Assert.Contains("name=\"c_email\" value=\"taro@example.com\"", site.Html);
			Assert.Contains("name=\"c_url\" value=\"https://example.com/\"", site.Html);
			Assert.Contains("<textarea name=\"c_mes\" rows=\"5\" cols=\"40\"></textarea>", site.Html);
		}

		[Fact]
		public void PostComment_EmptyNameOrBodyAndMalformedMailAreRefusedWithTheirMessages_TypedValuesKept()
		{
			string id = Seed.Entry(Unique("bad"), "body", DateTime.Now.AddDays(-400));
			WebSite site = new WebSite();
			site.Get("Home.aspx?eid=" + id);
			// An empty name and a malformed mail at once: both messages appear, each ended by <br
			// />.
			site.Post(null, "c_name", "", "c_email", "not-a-mail", "c_url", "http://example.com/", "c_mes", "typed body");
			Assert.Equal(Home + "?eid=" + id, site.Url.ToString());
			Assert.Contains("<p class=\"error\">名前を入力してください。<br />メールアドレスの形式が正しくありません。<br /></p>", site.Html);
			Assert.Contains("name=\"c_email\" value=\"not-a-mail\"", site.Html);
			Assert.Contains("name=\"c_url\" value=\"http://example.com/\"", site.Html);
			Assert.Contains(">typed body</textarea>", site.Html);

			// The second post passes the name check but leaves the comment empty.
			site.Post(null, "c_name", "花子", "c_email", "", "c_mes", "");
			Assert.Contains("<p class=\"error\">コメントを入力してください。<br /></p>", site.Html);
			Assert.Contains("name=\"c_name\" value=\"花子\"", site.Html);
			// Refused posts store no comment and leave the count at 0.
			Assert.Equal("0", new MessageController().DoLoad(id, "").Comment_count);
			long n;
			Assert.Equal(0, new CommentController().DoLoadList(" where message_id=" + id, "", 0, out n).Count);
		}

		[Fact]
		public void PostComment_WithModeration_IsHeldWithTheNotice_AndShownOncePublished()
		{
			Caltalor.BLL.Configure configure = new Caltalor.BLL.Configure();
			ConfigureInfo conf = configure.DoLoad(" where id=1", "");
			string id = Seed.Entry(Unique("mod"), "body", DateTime.Now.AddDays(-400));
			string text = Unique("held");
			// Comment_flag "0" holds new comments for approval; finally sets it back to "1" for
			// the other tests.
			conf.Comment_flag = "0";
			configure.DoUpdate(conf, " where id=1");
			try
			{
				WebSite site = new WebSite();
				site.Get("Home.aspx?eid=" + id);
				site.Post(null, "c_name", "reader", "c_email", "", "c_url", "", "c_mes", text);
				Assert.Contains("<p class=\"error\">コメントは管理者の承認後に公開されます。</p>", site.Html);
				// The held comment is not shown.
				Assert.DoesNotContain(text, site.Html);

				// the admin comment list's change (CommentListChangeAction.btnChange_Click)
				CommentController cc = new CommentController();
				long n;
				CommentInfo c = (CommentInfo) cc.DoLoadList(" where message_id=" + id, "", 0, out n)[0];
				Assert.Equal("0", c.Status);
				CommentInfo change = new CommentInfo();
				change.Status = "1";
				// Raising the counter and publishing the row take two calls, as on the change
				// page.
				cc.DoUpdateMessagePublic(c.Id);
				cc.DoUpdateStatus(change, c.Id);
				site.Get("Home.aspx?eid=" + id);
				Assert.Contains("<p>" + text + "</p>", site.Html);
				// Once the comment is published, the notice paragraph is empty.
				Assert.Contains("<p class=\"error\"></p>", site.Html);
			}
			finally
			{
				conf.Comment_flag = "1";
				configure.DoUpdate(conf, " where id=1");
			}
		}

		[Fact]
		public void Feeds_Rss10AndRss20_AreWellFormedAndListPublishedEntries()
		{
			// The "&" in the title must be escaped in XML; LoadXml throws on a malformed feed.
			string title = Unique("feed A & B"), draft = Unique("feeddraft");
			string id = Seed.Entry(title, "<p>feed body</p>", DateTime.Now.AddDays(-400));
			Seed.Entry(draft, "body", DateTime.Now.AddDays(-400), "1");
			string link = Home + "?eid=" + id;

			WebSite site = new WebSite();
			XmlDocument rss1 = new XmlDocument();
			rss1.LoadXml(site.Get("Home.aspx?mode=rss1.0"));
			// RSS 1.0 elements live in the RSS and RDF namespaces, so the XPath needs a prefix for
			// each.
			XmlNamespaceManager ns = new XmlNamespaceManager(rss1.NameTable);
			ns.AddNamespace("r", "http://purl.org/rss/1.0/");
			ns.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			// Finds the item by its link and checks its title.
			Assert.Equal(title, rss1.SelectSingleNode("/rdf:RDF/r:item[r:link='" + link + "']/r:title", ns).InnerText);
			// The channel's rdf:Seq must also list the entry's link as a resource.
			Assert.NotNull(rss1.SelectSingleNode("/rdf:RDF/r:channel/r:items/rdf:Seq/rdf:li[@rdf:resource='" + link + "']", ns));
			Assert.DoesNotContain(draft, site.Html);

			XmlDocument rss2 = new XmlDocument();
			rss2.LoadXml(site.Get("Home.aspx?mode=rss2.0"));
			Assert.Equal(title, rss2.SelectSingleNode("/rss/channel/item[link='" + link + "']/title").InnerText);
			// The RSS 2.0 description carries the body's markup as text.
			Assert.Contains("<p>feed body</p>", rss2.SelectSingleNode("/rss/channel/item[link='" + link + "']/description").InnerText);
			Assert.DoesNotContain(draft, site.Html);
		}
	}
}
