/*
 * Exercises the DAL classes and the dashboard's parameterized queries against the database through
 * SqlClient, inserting rows with Tag-made titles and reading them back to compare values.
 * NewMessage inserts through MessageData and reloads by title, so each caller needs a title unique
 * on the shared database. The tests cover round trips of Japanese text, quotes and long bodies,
 * T-SQL functions and conversions in the DAL, rollback of a failed insert, and the @user_id filter
 * of the dashboard queries.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Caltalor.DAL;
using Caltalor.DBAccess;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
    // Mono's SqlClient against the SQL Server stand-in, through the DAL's own statements and
    // transactions, and Top.aspx.cs's parameterized queries. The database is shared: unique values.
    public class SqlServerStandInTests
    {
        /// <summary>
        /// 32 hex digits of a new GUID, so titles from this run collide with no others.
        /// </summary>
        static readonly string Tag = "si" + Guid.NewGuid().ToString("N");

        // MessageData.DoInsertMessage (kizi_date = getdate()), read back by MessageData.DoLoad
        static MessageInfo NewMessage(string userId, string title, string content)
        {
            MessageInfo m = new MessageInfo();
            m.User_id = userId; m.Category_id = "1"; m.Title = title; m.Content = content;
            m.Comment_flag = "1"; m.Track_back_flag = "1"; m.Draft_flag = "0";
            new MessageData().DoInsertMessage(m);
            // Reloading by title reads the row as stored, including the kizi_date the database
            // filled in; the N prefix keeps Japanese titles Unicode.
            return new MessageData().DoLoad(" where title=N'" + title + "'", "");
        }

        [Fact]
        public void RowsWrittenThroughTheDal_ReadBackTheSameValues()
        {
            // 28 characters repeated 400 times make 11,200 characters, with quotes and backslashes
            // that must survive the statements unchanged.
            string body = string.Concat(Enumerable.Repeat("本文です 'quote' C:\\dir\\ a@b.jp ", 400)); // > 8 KB each way
            MessageInfo m = NewMessage("1", "日本語の記事 " + Tag, body);
            Assert.Equal(new[] { "日本語の記事 " + Tag, body, "1", "0" }, new[] { m.Title, m.Content, m.User_id, m.Draft_flag });

            // TrackBackHandler: the date as DateTime.ToString() in ja-JP
            DateTime sent = new DateTime(2006, 3, 24, 9, 5, 12);
            Track_backInfo t = new Track_backInfo();
            t.Message_id = m.Id; t.Title = "トラックバック " + Tag; t.Excerpt = "抜粋 'です'"; t.Url = "http://localhost/";
            // The date goes in as ja-JP text and must parse back to the same moment.
            t.Blog_name = "ブログ"; t.Sent_ip = "127.0.0.1"; t.Create_date = sent.ToString(new CultureInfo("ja-JP"));
            new Track_backData().DoInsert(t);
            Track_backInfo back = new Track_backData().DoLoad(" where track_back.message_id=" + m.Id, "");
            Assert.Equal(new[] { t.Title, t.Excerpt, "ブログ", t.Url }, new[] { back.Title, back.Excerpt, back.Blog_name, back.Url });
            Assert.Equal(sent, DateTime.Parse(back.Create_date));
        }

        [Fact]
        public void TSqlConstructsInTheDal_GiveTheSqlServerResults()
        {
            DateTime before = DateTime.Now.AddSeconds(-2);
            MessageInfo m = NewMessage("1", "集計 " + Tag, "本文");
            // kizi_date comes from getdate(), so it must fall within two seconds of the test's own
            // clock.
            Assert.InRange(DateTime.Parse(m.Kizi_date), before, DateTime.Now.AddSeconds(2)); // getdate()

            // LogData.DoInsert: the insert and UPDATE ... FROM in one transaction
            LogInfo log = new LogInfo();
            log.Message_id = m.Id; log.Ip_address = "127.0.0.1"; log.Computer_name = ""; log.Description = "";
            log.Create_date = new DateTime(2006, 3, 24, 9, 5, 12).ToString(new CultureInfo("ja-JP"));
            new LogData().DoInsert(log);
            // Inserting a log row also sets the entry's reader count to 1 within the same
            // transaction.
            Assert.Equal("1", new MessageData().DoLoad(" where id=" + m.Id, "").Reader_count);

            // LogDataList: select create_date = convert(varchar, convert(datetime, x, 111), 111)
            LogDataList logs = new LogDataList();
            logs.MaxItems = 10;
            logs.DoLoad(" Where [message_id] = " + m.Id, " Group by [message_id], [ip_address], [create_date]  Order by [create_date] ");
            // Style 111 renders yyyy/mm/dd, so the log date comes back as 2006/03/24 with the time
            // dropped.
            Assert.Equal("2006/03/24", logs.ListData.Cast<LogInfo>().Single().Create_date);

            // MessageDataList.DoLoadByYearMonth: TOP 1, convert(char(7), kizi_date, 111) as year_month
            MessageDataList months = new MessageDataList();
            months.MaxItems = 1;
            months.DoLoadByYearMonth();
            // With one item allowed, the single row must carry this month as yyyy/MM, the month of
            // the message inserted above.
            Assert.Equal(DateTime.Now.ToString("yyyy/MM"), months.ListData.Cast<MessageInfo>().Single().Kizi_date);
        }

        [Fact]
        public void FailingStatementInADalTransaction_ThrowsSqlException_AndLeavesNoRow()
        {
            // TemplateData.DoInsert with the id of the seeded template
            TemplateInfo t = new TemplateInfo();
            t.Id = "1"; t.Html_file = Tag + ".html"; t.Css_file = Tag + ".css";
            // Id 1 already belongs to the seeded template, so the insert fails and its transaction
            // is rolled back.
            Assert.Throws<SqlException>(() => new TemplateData().DoInsert(t));
            // An empty Id from DoLoad means no row with this html_file survived the failed
            // transaction.
            Assert.Equal("", new TemplateData().DoLoad(" where html_file=N'" + t.Html_file + "'", "").Id);
        }

        [Fact]
        public void TopPageQueriesOfAUser_TakeTheUserIdParameter()
        {
            UserInfo u = new UserInfo();
            // Skips the "si" prefix and takes 18 hex digits, giving a 19-character login unique
            // per run.
            u.User_id = "u" + Tag.Substring(2, 18); u.Password = "pw"; u.Authority_id = "1";
            new UserData().DoInsertUser(u);
            string userId = new UserData().DoLoad(" where user_id=N'" + u.User_id + "'", "").Id;
            string mine = "私の記事 " + Tag, admins = "管理者の記事 " + Tag;
            foreach (MessageInfo m in new[] { NewMessage(userId, mine, "本文"), NewMessage("1", admins, "本文") })
            {
                CommentInfo c = new CommentInfo();
                c.Message_id = m.Id; c.Actor = "読者"; c.Content = "コメント " + m.Title; c.Ip = "127.0.0.1"; c.Status = "1";
                new CommentData().DoInsert(c, true);
            }

            // Top.aspx.cs RepeaterNew for a general user
            SqlConnection dbConnection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC);
            // Each query joins entries to their comments or trackbacks and keeps the five latest
            // rows for the given user_id.
            SqlDataAdapter myCommand = new SqlDataAdapter("select TOP 5 a.id,a.title,a.update_date from  message as a, comment as b where a.id =b.message_id  and user_id=@user_id order by a.update_date DESC", dbConnection);
            SqlDataAdapter myCommand2 = new SqlDataAdapter("select TOP 5 b.message_id,b.content,b.update_date from message as a, comment as b where a.id = b.message_id and a.user_id=@user_id order by b.update_date DESC", dbConnection);
            SqlDataAdapter myCommand3 = new SqlDataAdapter("select TOP 5 b.message_id,b.title,b.update_date from message as a, track_back as b where a.id = b.message_id and a.user_id=@user_id order by b.update_date DESC", dbConnection);
            myCommand.SelectCommand.Parameters.AddWithValue("@user_id", userId);
            myCommand2.SelectCommand.Parameters.AddWithValue("@user_id", userId);
            myCommand3.SelectCommand.Parameters.AddWithValue("@user_id", userId);
            DataSet ds = new DataSet(), ds2 = new DataSet(), ds3 = new DataSet();
            myCommand.Fill(ds, "message");
            myCommand2.Fill(ds2, "comment");
            myCommand3.Fill(ds3, "track_back");

            // Only the user's own commented entry comes back, not admin's; no trackbacks were
            // added, so the third table is empty.
            Assert.Equal(mine, ds.Tables[0].Rows.Cast<DataRow>().Single()["title"]);
            Assert.Equal("コメント " + mine, ds2.Tables[0].Rows.Cast<DataRow>().Single()["content"]);
            Assert.Empty(ds3.Tables[0].Rows);
        }
    }
}
