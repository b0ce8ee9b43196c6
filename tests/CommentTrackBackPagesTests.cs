/*
 * Exercises the admin comment, trackback and reader-log pages and the tb.aspx receiver. Rows are
 * seeded through Seed and the controllers, then a WebSite client walks each list, confirm and
 * commit post, and the tests check both the returned HTML and the counters stored on the entry.
 * Pick finds each row's checkbox name from the repeater's span ids and posts the ticked boxes with
 * a button. SortedPages reaches page 2 by rewriting the form action the way the page's paging
 * script does. Entry rereads the message row after each step, so counts are checked against the
 * database rather than the page.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Caltalor.Controller;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
	// The comment, trackback and reader-log screens and the trackback receiver (tb.aspx), over HTTP.
	// Rows are seeded through the controllers as Home.aspx makes them; names start with a fullwidth
	// "ｚ" (above kana and kanji) and a tag that grows with time, so a descending sort puts this
	// test's rows first (shared database).
	public class CommentTrackBackPagesTests
	{
		/// <summary>
		/// The hex tick count keeps the same number of digits for present-day clocks, so a later
		/// tag also compares greater as a string.
		/// </summary>
		static string NewTag()
		{
			return "ｚ" + DateTime.Now.Ticks.ToString("x");
		}

		/// <summary>
		/// Rereads the message row so Comment_count, Track_back_count and Reader_count reflect
		/// every change made so far.
		/// </summary>
		static MessageInfo Entry(string id)
		{
			return new MessageController().DoLoad(id, "");
		}

		// On the list sorted descending by the column (this test's rows first), ticks the rows whose
		// id label shows these ids and clicks the button.
		static void Pick(WebSite site, string page, string column, string label, string box, string button, params string[] ids)
		{
			site.Get(page + "?order_by=" + column + "&order=desc");
			// Name and value pairs laid out flat for WebSite.Post: slot 2i holds a checkbox name
			// and slot 2i+1 its value.
			string[] fields = new string[ids.Length * 2];
			for (int i = 0; i < ids.Length; i++)
			{
				// The repeater renders each row's label as id="rptObj_ctl03_id", optionally with a
				// suffix like _0. Group 1 captures the row key ctl03, and requiring "</span>"
				// right after the id keeps id 12 from matching a row that shows 123.
				Match m = Regex.Match(site.Html, "id=\"rptObj_(ctl\\d+)_" + label + "(_\\d+)?\">" + ids[i] + "</span>");
				Assert.True(m.Success, "row " + ids[i]);
				// The posted name is the $-separated form of the same control, e.g.
				// "rptObj$ctl03$chkId", with "on" as a browser sends for a ticked box.
				fields[2 * i] = "rptObj$" + m.Groups[1].Value + "$" + box;
				fields[2 * i + 1] = "on";
			}
			site.Post(button, fields);
		}

		static void PickComments(WebSite site, string button, params string[] ids)
		{
			Pick(site, "CommentListAction.aspx", "comment.actor", "id", "chkId", button, ids);
		}

		static bool InOrder(string html, string first, string second)
		{
			// Appending "<" makes the match end where the text ends, so tag+"1" is not found
			// inside tag+"11". The check a > 0 fails when first is missing, and a missing second
			// gives -1, which fails the comparison.
			int a = html.IndexOf(first + "<", StringComparison.Ordinal);
			return a > 0 && a < html.IndexOf(second + "<", StringComparison.Ordinal);
		}

		// Rows tag00..tag11 sorted descending by the column: page 1 holds 11..02; then what the
		// page's doPaging(2) does (post the form to <page>?index=2) shows 01, 00 in the same sort.
		// Returns page 1.
		static string SortedPages(string page, string column, string tag)
		{
			WebSite site = new WebSite();
			site.Login();
			// Twelve rows, ten to a page here: the descending sort puts 11 first and 02 last on
			// page 1.
			string first = site.Get(page + "?order_by=" + column + "&order=desc");
			Assert.True(InOrder(first, tag + "11", tag + "02"));
			Assert.DoesNotContain(tag + "01<", first);
			Assert.Contains("doPaging(2)", first);

			// Only the action attribute changes, and $1 keeps whatever attributes came before it.
			// The posted form therefore carries the same state, and the page sees index=2 with the
			// sort it already holds.
			site.Html = Regex.Replace(first, "<form ([^>]*)action=\"[^\"]*\"", "<form $1action=\"" + page + "?index=2\"");
			// A null button posts the form fields alone, as the paging script's submit does.
			site.Post(null);
			// The current page number is rendered in red.
			Assert.Contains("<font color=red>2</font>", site.Html);
			Assert.True(InOrder(site.Html, tag + "01", tag + "00"));
			Assert.DoesNotContain(tag + "02<", site.Html);
			return first;
		}

		[Fact]
		public void CommentList_SortsAndPages_KeepingTheSortOnTheNextPage()
		{
			string tag = NewTag(), entry = Seed.Entry(tag, "body");
			// Two-digit names (00..11) keep string order equal to number order.
			for (int i = 0; i < 12; i++) Seed.Comment(entry, tag + i.ToString("00"), "text");

			SortedPages("CommentListAction.aspx", "comment.actor", tag);

			// a second sort link keeps the first column as the next key
			WebSite site = new WebSite();
			site.Login();
			site.Get("CommentListAction.aspx?order_by=comment.actor&order=desc");
			// The seeded comments share one status, so only the kept actor key can put 11 before
			// 02.
			site.Get("CommentListAction.aspx?order_by=comment.status&order=desc");
			Assert.True(InOrder(site.Html, tag + "11", tag + "02"));
		}

		[Fact]
		public void CommentChange_PublishesAndHidesTheSelected_AfterTheConfirmPage_CountFollows()
		{
			string tag = NewTag(), entry = Seed.Entry(tag, "body");
			// The "0" argument seeds each comment hidden, which is why the entry's count starts at
			// 0.
			string a = Seed.Comment(entry, tag + "a", "text", "0"), b = Seed.Comment(entry, tag + "b", "text", "0");
			Assert.Equal("0", Entry(entry).Comment_count);

			WebSite site = new WebSite();
			site.Login();
			// The list's btnChange only opens the confirm page; the second btnChange, on that
			// page, commits.
			PickComments(site, "btnChange", a, b);
			Assert.Equal("/CommentListChangeAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("以下の内容で登録します。", site.Html);
			Assert.Contains(tag + "a", site.Html);
			site.Post("btnChange");
			Assert.Equal("/CommentListAction.aspx", site.Url.AbsolutePath);
			// Change flips each selected comment: both hidden ones are published, so the count
			// goes from 0 to 2. Changing b again hides it, taking the count from 2 to 1.
			Assert.Equal("2", Entry(entry).Comment_count);

			PickComments(site, "btnChange", b);
			site.Post("btnChange");
			Assert.Equal("1", Entry(entry).Comment_count);
			long total;
			// Reads b straight from the table to check its status, since the count alone cannot
			// tell which comment went hidden.
			CommentInfo hidden = (CommentInfo)new CommentController().DoLoadList(" where id in (" + b + ")", "", 0, out total)[0];
			Assert.Equal("0", hidden.Status);
		}

		[Fact]
		public void CommentDelete_RemovesTheSelected_AfterTheConfirmPage_CountFollows()
		{
			string tag = NewTag(), entry = Seed.Entry(tag, "body");
			// a and c are public and b is hidden, so the count is 2. Deleting a and b takes it to
			// 1, because removing the hidden b leaves the public count unchanged.
			string a = Seed.Comment(entry, tag + "a", "text"), b = Seed.Comment(entry, tag + "b", "text", "0");
			Seed.Comment(entry, tag + "c", "text");
			Assert.Equal("2", Entry(entry).Comment_count);

			WebSite site = new WebSite();
			site.Login();
			PickComments(site, "btnDeleteComment", a, b);
			Assert.Equal("/CommentListDelAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("以下のデータを削除します。", site.Html);
			// The delete confirm page names its button btnDelete, unlike the list's
			// btnDeleteComment.
			site.Post("btnDelete");
			Assert.Equal("/CommentListAction.aspx", site.Url.AbsolutePath);
			Assert.DoesNotContain(tag + "a", site.Html);
			Assert.DoesNotContain(tag + "b", site.Html);
			Assert.Contains(tag + "c", site.Html);
			Assert.Equal("1", Entry(entry).Comment_count);
		}

		[Fact]
		public void Lists_FailingToLoad_ShowTheErrorPage()
		{
			WebSite site = new WebSite();
			site.Login();
			foreach (string table in new[] { "comment", "track_back" })
			{
				// Renaming the table makes the list's query fail. The finally block renames it
				// back even when Get throws, since the other tests use the same database.
				Seed.Sql("rename table " + table + " to " + table + "_gone");
				try { site.Get(table == "comment" ? "CommentListAction.aspx" : "TrackBackListAction.aspx"); }
				finally { Seed.Sql("rename table " + table + "_gone to " + table); }
				Assert.Equal("/Error.aspx", site.Url.AbsolutePath);
			}
		}

		[Fact]
		public void Actions_WithNothingSelected_ShowTheirMessage()
		{
			WebSite site = new WebSite();
			site.Login();
			site.Get("CommentListAction.aspx");
			// No checkbox is ticked, so each button shows its prompt instead of a confirm page.
			site.Post("btnChange");
			Assert.Contains("対象を選択してください。", site.Html);
			site.Post("btnDeleteComment");
			Assert.Equal("/CommentListAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("対象を選択してください。", site.Html);
			site.Get("TrackBackListAction.aspx");
			site.Post("btnDelete");
			Assert.Equal("/TrackBackListAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("トラックバックを選択してください。", site.Html);
		}

		[Fact]
		public void Lists_ForAnAuthor_ShowOnlyTheAuthorsOwnEntries()
		{
			string tag = NewTag();
			// mine belongs to a fresh user and other to the default one, and each gets one comment
			// and one trackback.
			string mine = Seed.Entry(tag + "m", "body", user: Seed.User(tag).Id), other = Seed.Entry(tag + "o", "body");
			Seed.Comment(mine, tag + "cm", "text"); Seed.Comment(other, tag + "co", "text");
			Seed.TrackBack(mine, tag + "tm", "e"); Seed.TrackBack(other, tag + "to", "e");

			WebSite site = new WebSite();
			site.Login(tag, "pw");
			site.Get("CommentListAction.aspx");
			Assert.Contains(tag + "cm", site.Html);
			Assert.DoesNotContain(tag + "co", site.Html);
			site.Get("TrackBackListAction.aspx");
			Assert.Contains(tag + "tm", site.Html);
			Assert.DoesNotContain(tag + "to", site.Html);
		}

		[Fact]
		public void TrackBackList_SortsAndPages_ShorteningLongExcerpts()
		{
			string tag = NewTag(), entry = Seed.Entry(tag, "body");
			// The excerpt is 150 characters: the list keeps the first 100 (99 x and the y) and
			// adds "...".
			string excerpt = new string('x', 99) + "y-cut-off-" + new string('w', 40);
			// Only row 11, the first row of the descending page 1, gets the long excerpt.
			for (int i = 0; i < 12; i++) Seed.TrackBack(entry, tag + i.ToString("00"), i == 11 ? excerpt : "short");

			string first = SortedPages("TrackBackListAction.aspx", "track_back.title", tag);
			Assert.Contains(new string('x', 99) + "y...", first);
			Assert.DoesNotContain("-cut-off-", first);
		}

		[Fact]
		public void TrackBackDelete_RemovesTheSelected_AfterTheConfirmPage_CountFollows()
		{
			string tag = NewTag(), entry = Seed.Entry(tag, "body");
			string a = Seed.TrackBack(entry, tag + "a", "one");
			Seed.TrackBack(entry, tag + "b", "two");
			Assert.Equal("2", Entry(entry).Track_back_count);

			WebSite site = new WebSite();
			site.Login();
			// The trackback list labels its ids track_back_id and names its checkbox
			// chkDeleteItem.
			Pick(site, "TrackBackListAction.aspx", "track_back.title", "track_back_id", "chkDeleteItem", "btnDelete", a);
			Assert.Equal("/TrackBackConfirmListAction.aspx", site.Url.AbsolutePath);
			Assert.Contains("以下のトラックバックを削除します。", site.Html);
			Assert.Contains(tag + "a", site.Html);
			site.Post("btnDelete");
			Assert.Equal("/TrackBackListAction.aspx", site.Url.AbsolutePath);
			// The "<" ties the match to the end of the title text.
			Assert.DoesNotContain(tag + "a<", site.Html);
			Assert.Contains(tag + "b<", site.Html);
			Assert.Equal("1", Entry(entry).Track_back_count);
		}

		[Fact]
		public void ReaderList_ShowsTheVisitOfTheEntryPage_AndPages()
		{
			string tag = NewTag(), entry = Seed.Entry(tag, "body");
			WebSite site = new WebSite();
			// An anonymous visit to the entry page logs one reader.
			site.Get("Home.aspx?eid=" + entry);
			Assert.Equal("1", Entry(entry).Reader_count);
			LogController lc = new LogController();
			for (int i = 1; i <= 10; i++)
			{
				LogInfo l = new LogInfo();
				// Ten older visits, one per day from yesterday back to ten days ago, each from its
				// own host.
				l.Message_id = entry; l.Ip_address = "host" + i; l.Create_date = DateTime.Today.AddDays(-i).ToString("yyyy/MM/dd");
				lc.DoInsert(l);
			}

			// Eleven rows are listed oldest first: page 1 holds host10 back to host1, which leaves
			// today's visit for page 2.
			site.Get("ReaderListAction.aspx?id=" + entry);
			Assert.Contains("host10", site.Html);
			Assert.Contains(DateTime.Today.AddDays(-10).ToString("yyyy/MM/dd"), site.Html);
			Assert.DoesNotContain(DateTime.Today.ToString("yyyy/MM/dd"), site.Html);
			// Posting with __EVENTTARGET set to lblPage2 is the postback the page-2 link makes.
			site.Post(null, "__EVENTTARGET", "lblPage2");
			// the visitor's host name as Request.UserHostName gives it (the address when unresolved)
			Assert.Matches("<td>(localhost|127\\.0\\.0\\.1)</td>\\s*<td>" + DateTime.Today.ToString("yyyy/MM/dd") + "</td>", site.Html);
			Assert.DoesNotContain("host10", site.Html);

			// twelve readers of one day with their own computer names and descriptions: each shown once over the two pages
			string busy = Seed.Entry(tag + "busy", "body");
			for (int i = 1; i <= 12; i++)
			{
				LogInfo l = new LogInfo();
				// i*5 % 13 and i*8 % 13 give twelve different values for i = 1..12; for example,
				// i=1 gives pc5 and reader 8, and i=2 gives pc10 and reader 3. Names and
				// descriptions therefore differ on every row and run in a different order from the
				// addresses.
				l.Message_id = busy; l.Ip_address = "10.0.0." + i; l.Computer_name = "pc" + i * 5 % 13; l.Description = "reader " + i * 8 % 13;
				l.Create_date = DateTime.Today.AddHours(i).AddMinutes(i * 5).ToString("yyyy/MM/dd HH:mm:ss");
				lc.DoInsert(l);
			}
			// Both pages are joined, so a row dropped or repeated across the page break shows up.
			string pages = site.Get("ReaderListAction.aspx?id=" + busy) + site.Post(null, "__EVENTTARGET", "lblPage2");
			for (int i = 1; i <= 12; i++) Assert.Single(Regex.Matches(pages, "<td>10\\.0\\.0\\." + i + "</td>").Cast<Match>());
		}

		[Fact]
		public void TrackBackPing_ToTbAspx_IsStoredOnTheEntry_AndAnsweredWithErrorZero()
		{
			string tag = NewTag(), entry = Seed.Entry(tag, "body");
			WebSite site = new WebSite();
			// A bare form whose action is tb.aspx/<entry id>, resolved against the base URL, lets
			// Post send the ping fields to the receiver.
			site.Html = "<form action=\"tb.aspx/" + entry + "\"></form>";
			site.Url = new Uri(WebSite.BaseUrl);
			// This ping names the entry both in the path and in a message_id field, and uses a
			// capitalised Title and a client_url field.
			site.Post(null, "Title", tag + "ping", "excerpt", "pinged text", "client_url", "http://localhost/other", "message_id", entry);
			Assert.Matches("<response>\\s*<error>0</error>\\s*<message>Success</message>\\s*</response>", site.Html);
			Assert.Equal("1", Entry(entry).Track_back_count);
			// a ping as the TrackBack spec sends it: the entry is named by the URL alone
			site.Post(null, "title", tag + "std", "excerpt", "standard ping", "url", "http://localhost/std", "blog_name", "std");
			Assert.Contains("<error>0</error>", site.Html);
			Assert.Equal("2", Entry(entry).Track_back_count);

			// The stored ping appears with its title and excerpt on the public entry page and,
			// after login, in the admin trackback list.
			site.Get("Home.aspx?eid=" + entry);
			Assert.Contains(tag + "ping", site.Html);
			Assert.Contains("pinged text", site.Html);
			site.Login();
			site.Get("TrackBackListAction.aspx?order_by=track_back.title&order=desc");
			Assert.Contains(tag + "ping", site.Html);
		}
	}
}
