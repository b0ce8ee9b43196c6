using System;
using System.Data.SqlClient;
using Caltalor.Controller;
using Caltalor.DBAccess;
using Caltalor.Model;

namespace Caltalor.Tests
{
	// Test rows made through the controllers, as the pages make them; users and entries are found
	// back by name and title, so callers pass unique ones (shared database).
	public static class Seed
	{
		// An author with the password "pw" and the mail <login>@example.com.
		public static UserInfo User(string login, string description = "")
		{
			UserController uc = new UserController();
			UserInfo u = new UserInfo();
			u.User_id = login; u.Password = "pw"; u.Mail = login + "@example.com"; u.Authority_id = "1"; u.Description = description;
			uc.DoInsertUser(u);
			long n;
			return (UserInfo) uc.DoLoadList(" where user_id=N'" + login + "'", "", 0, out n)[0];
		}

		// An entry open to comments; with kizi, dated then. Returns its id.
		public static string Entry(string title, string content = "<p>body</p>", DateTime? kizi = null, string draft = "0", string user = "1", string category = "1", string trackBack = "1")
		{
			MessageController mc = new MessageController();
			MessageInfo m = new MessageInfo();
			m.User_id = user; m.Category_id = category; m.Title = title; m.Content = content;
			m.Comment_flag = "1"; m.Track_back_flag = trackBack; m.Draft_flag = draft;
			mc.DoInsertMessage(m);
			long n;
			// the insert leaves the stored (escaped) title in m.Title; the update escapes it again
			m.Id = ((MessageInfo) mc.DoLoadListByFormat(" where title=N'" + m.Title + "'", "", 0, out n)[0]).Id;
			if (kizi != null)
			{
				m.Title = title;
				m.Kizi_date = kizi.Value.ToString("yyyy/MM/dd HH:mm:ss");
				mc.DoUpdate(m);
			}
			return m.Id;
		}

		public static string Comment(string entry, string actor, string content, string status = "1")
		{
			CommentInfo c = new CommentInfo();
			c.Message_id = entry; c.Actor = actor; c.Content = content; c.Status = status; c.Ip = "127.0.0.1";
			CommentController cc = new CommentController();
			cc.DoInsert(c);
			long n;
			return ((CommentInfo) cc.DoLoadList(" where message_id=" + entry, " order by id desc", 0, out n)[0]).Id;
		}

		// From the blog "blog <title>" at http://localhost/tb, received now unless dated.
		public static string TrackBack(string entry, string title, string excerpt = "excerpt", DateTime? date = null)
		{
			Track_backInfo t = new Track_backInfo();
			t.Message_id = entry; t.Title = title; t.Excerpt = excerpt; t.Url = "http://localhost/tb"; t.Blog_name = "blog " + title;
			t.Sent_ip = "127.0.0.1"; t.Create_date = (date ?? DateTime.Now).ToString("yyyy/MM/dd HH:mm:ss");
			Track_backController tc = new Track_backController();
			tc.DoInsert(t);
			return ((Track_backInfo) tc.DoLoadListDelete(" where title=N'" + title + "'")[0]).Id;
		}

		// Runs one statement as given, e.g. to make the database refuse a row or lose a table for a while.
		public static void Sql(string sql)
		{
			using (SqlConnection conn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
			{
				conn.Open();
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}
		}
	}
}
