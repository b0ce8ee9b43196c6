/*
 * Drives the running site as a browser would, to check two things: the admin-only weblog settings
 * change the title on Home and on its RSS 2.0 feed, and any logged-in user can upload, list, fetch
 * and delete files. The settings test reads the configuration first and writes it back in a
 * finally block, because every test shares one database.
 */
using System;
using System.Text.RegularExpressions;
using Caltalor.Controller;
using Caltalor.Model;
using CaltalorNetLib;
using Xunit;

namespace Caltalor.Tests
{
	// The weblog settings (BlogConfig.aspx, admin only) and the file upload page (FileUpLoadAction.aspx).
	public class BlogConfigFileUploadTests
	{
		[Fact]
		public void BlogConfig_ChangesNameAndPageSize_BlogTitleAndListsFollow()
		{
			// The settings are read before anything changes, so the finally block can put them
			// back for the tests that follow.
			ConfigureInfo before = new ConfigureController().DoLoad("1", "");
			// The ampersand checks that the title is HTML-escaped, and the tick hex makes the name
			// unique.
			string name = "B&C " + DateTime.Now.Ticks.ToString("x");
			WebSite site = new WebSite();
			site.Login();
			try
			{
				site.Get("BlogConfig.aspx");
				// The form must start with the name Caltalor, so the shared database has to hold
				// that name when the test begins.
				Assert.Equal("Caltalor", WebSite.Fields(site.Html)["txtName"]);
				site.Post("btnSubmit", "txtName", name, "txtMaxItem", "7");
				// The new page size is checked in the database through the controller, not only on
				// the form.
				Assert.Equal(7, new ConfigureController().DoGetMaxItem());
				site.Get("BlogConfig.aspx");
				Assert.Equal(name, WebSite.Fields(site.Html)["txtName"]);
				Assert.Equal("7", WebSite.Fields(site.Html)["txtMaxItem"]);
				site.Get("Home.aspx");
				Assert.Contains("<title>" + name.Replace("&", "&amp;") + "</title>", site.Html);
				site.Get("Home.aspx?mode=rss2.0");
				Assert.Contains("<channel><title>" + name.Replace("&", "&amp;") + "</title>", site.Html);

				// After a fresh non-admin user logs in, the same client is sent to the admin login
				// instead of the settings.
				site.Login(Seed.User("bf" + DateTime.Now.Ticks.ToString("x")).User_id, "pw");
				site.Get("BlogConfig.aspx");
				Assert.Equal("/Admin/Login.aspx", site.Url.AbsolutePath);
			}
			finally
			{
				// TagsReplaceStr undoes the escaping that TagsReplaceStr2 applies, as the helper
				// tests show, so the loaded name and description go to DoUpdate unescaped.
				before.Weblog_name = ConvertUtil.TagsReplaceStr(before.Weblog_name);
				before.Description = ConvertUtil.TagsReplaceStr(before.Description);
				new Caltalor.BLL.Configure().DoUpdate(before, "");
			}
		}

		[Fact]
		public void FileUpload_AnyUserUploads_FileIsListedAndFetchable_DeleteRemovesRowAndFile()
		{
			string file = "up" + DateTime.Now.Ticks.ToString("x") + ".txt", content = "hello " + file;
			string big = "big" + file, bigContent = new string('b', 2 * 1024 * 1024); // over nginx's default 1 MB, under ASP.NET's 4 MB
			WebSite site = new WebSite();
			site.Login(Seed.User("bf" + DateTime.Now.Ticks.ToString("x")).User_id, "pw");
			site.Get("FileUpLoadAction.aspx");
			// The big file is uploaded first, and a new client that has not logged in fetches it
			// back from Userfiles.
			site.PostFile("btnUpload", "filUpload", big, bigContent);
			Assert.Equal(bigContent, new WebSite().Get("Userfiles/" + big));
			// Group 1 is the name of the row's checkbox, which is used later to tick that row for
			// deletion.
			Match bigRow = Regex.Match(site.Html, "name=\"([^\"]+)\" />\\s*</td>\\s*<td><a href=\"Userfiles/" + big + "\"");
			site.PostFile("btnUpload", "filUpload", file, content);
			// The row must show the file's link and its size, which is content.Length because the
			// text is ASCII.
			Match row = Regex.Match(site.Html, "name=\"([^\"]+)\" />\\s*</td>\\s*<td><a href=\"Userfiles/" + file + "\"[^>]*>" + file + "</a></td>\\s*<td>" + content.Length + "</td>");
			Assert.True(row.Success, site.Html);

			// Delete with nothing ticked only shows a message, and the file stays listed and
			// fetchable.
			site.Post("btnDelete");
			Assert.Contains("対象を選択してください。", site.Html);
			Assert.Contains(file, site.Html);

			Assert.Equal(content, new WebSite().Get("Userfiles/" + file));

			// Both checkboxes are posted as on, so both rows are removed in one request.
			site.Post("btnDelete", row.Groups[1].Value, "on", bigRow.Groups[1].Value, "on");
			Assert.DoesNotContain(file, site.Html);
			WebSite other = new WebSite();
			other.Get("Userfiles/" + file);
			// The deleted file is gone from disk as well, so a new client gets 404.
			Assert.Equal(404, other.Status);
		}
	}
}
