using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Caltalor.DBAccess;
using Xunit;

namespace Caltalor.Tests
{
    // SqlDbAccess and Mono's SqlClient against the SQL Server stand-in, with statements shaped as the
    // DAL and top.aspx.cs build them. The database is shared: every row carries a unique tag.
    public class SqlServerStandInTests
    {
        static readonly string Tag = "si" + Guid.NewGuid().ToString("N");

        static string Lit(string s) { return s.Replace("'", "''"); } // ConvertUtil.SqlLiteral

        // As every DAL write: its own connection and one transaction.
        static void Write(params string[] sqls)
        {
            using (SqlConnection conn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (string sql in sqls) SqlDbAccess.ExecuteNonQuery(trans, CommandType.Text, sql, "Test");
                        trans.Commit();
                    }
                    catch
                    {
                        trans.Rollback();
                        throw;
                    }
                }
            }
        }

        static DataTable Read(string sql)
        {
            using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, sql, "Test"))
            {
                DataTable t = new DataTable();
                t.Load(rdr);
                return t;
            }
        }

        // MessageData.DoInsertMessage
        static string InsertMessage(string userId, string title, string content)
        {
            return "insert into message(user_id,category_id,title,content,comment_flag,track_back_flag,ping_id,draft_flag,comment_count,track_back_count,reader_count,expire_date,kizi_date,create_date,update_date)  values ("
                + "'" + userId + "','1', N'" + Lit(title) + "', N'" + Lit(content) + "', N'1', N'1',null, N'0',0,0,0,null,getdate(),getdate(),getdate())";
        }

        // MessageData.DoLoad(" where title=N'..'", "")
        static string MessageId(string title)
        {
            return Read("select id,category_id,user_id,title,content,comment_flag,track_back_flag,ping_id,draft_flag,comment_count,track_back_count,reader_count,expire_date,kizi_date,create_date,update_date from  message "
                + " where title=N'" + Lit(title) + "' order by id").Rows[0]["id"].ToString();
        }

        [Fact]
        public void TrackBackWrittenInATransaction_ReadsBackTheSameValues()
        {
            string title = "日本語の記事 " + Tag;
            string excerpt = string.Concat(Enumerable.Repeat("本文です 'quote' C:\\dir\\ a@b.jp ", 400)); // > 8 KB each way
            DateTime sent = new DateTime(2006, 3, 24, 9, 5, 12);
            Write(InsertMessage("1", title, excerpt));
            string id = MessageId(title);

            // Track_backData.DoInsert: the insert (date as DateTime.ToString() in ja-JP) and the count-up
            Write("insert into track_back(message_id,title,excerpt,url,blog_name,sent_ip,create_date,update_date)  values ("
                    + "'" + id + "', N'" + Lit(title) + "', N'" + Lit(excerpt) + "', N'http://example.com/', N'ブログ', N'127.0.0.1', '"
                    + sent.ToString(new CultureInfo("ja-JP")) + "',getdate())",
                "update message set track_back_count=track_back_count +1 where id ='" + id + "'");

            // Track_backDataList.DoLoadList(" and t.message_id=" + id, " order by create_date desc")
            DataRow t = Read("select t.id as id,u.user_id as user_id,t.message_id as message_id,t.title as title,t.excerpt as excerpt,t.url as url,t.blog_name as blog_name,t.sent_ip as sent_ip,t.create_date as create_date"
                + " from track_back t,message m,[user] u where t.message_id=m.id and m.user_id=u.id  and t.message_id=" + id + " order by create_date desc").Rows.Cast<DataRow>().Single();
            Assert.Equal("admin", t["user_id"]);
            Assert.Equal(title, t["title"]);
            Assert.Equal(excerpt, t["excerpt"]);
            Assert.Equal("ブログ", t["blog_name"]);
            Assert.Equal(sent, t["create_date"]);

            // MessageData.DoLoadCommon(" where message.id=" + id, "")
            DataRow m = Read("select message.id as id,message.category_id as category_id,category.name as category_name,message.user_id as user_id,[user].user_id as login_id,message.title as title,message.content as content,message.track_back_count as track_back_count,message.kizi_date as kizi_date"
                + " from message left join category on message.category_id=category.id left join [user] on message.user_id=[user].id where message.id=" + id + " order by id").Rows[0];
            Assert.Equal("未分類", m["category_name"]);
            Assert.Equal(excerpt, m["content"]);
            Assert.Equal(1, m["track_back_count"]);
        }

        [Fact]
        public void TSqlConstructs_GiveTheSqlServerResults()
        {
            string title = "集計 " + Tag;
            DateTime before = DateTime.Now.AddSeconds(-2);
            Write(InsertMessage("1", title, "本文"));
            string id = MessageId(title);

            // LogData.DoInsert: the insert and UPDATE ... FROM in one transaction
            Write("insert into log(message_id,ip_address,computer_name,description,create_date)  values ('" + id + "', N'127.0.0.1', N'', N'', '"
                    + new DateTime(2006, 3, 24, 9, 5, 12).ToString(new CultureInfo("ja-JP")) + "')",
                "update message set reader_count=reader_count+1 from message where id='" + id + "'");

            // LogDataList.DoLoad: select alias = convert(..., 111)
            DataRow log = Read("select message_id, ip_address,  create_date = convert(varchar, convert(datetime, create_date, 111), 111) from  log "
                + " Where [message_id] = " + id + " Group by [message_id], [ip_address], [create_date]  Order by [create_date] ").Rows.Cast<DataRow>().Single();
            Assert.Equal("2006/03/24", log["create_date"]);

            // getdate() and the UPDATE ... FROM count
            DataRow m = Read("select id,category_id,user_id,title,content,comment_flag,track_back_flag,ping_id,draft_flag,comment_count,track_back_count,reader_count,expire_date,kizi_date,create_date,update_date from  message  where id=" + id).Rows[0];
            Assert.Equal(1, m["reader_count"]);
            Assert.InRange((DateTime) m["kizi_date"], before, DateTime.Now.AddSeconds(2));
            Assert.Equal(DBNull.Value, m["expire_date"]);

            // MessageDataList.DoLoadByYearMonth with maxItems 1: TOP, convert(char(7), x, 111), alias year_month
            DataRow month = Read("select top 1 Convert(char(7),kizi_date,111) as year_month,count(Convert(char(7),kizi_date,111)) as month_count"
                + " from message where draft_flag='0' group by Convert(char(7),kizi_date,111) order by Convert(char(7),kizi_date,111) desc").Rows.Cast<DataRow>().Single();
            Assert.Equal(DateTime.Now.ToString("yyyy/MM"), month["year_month"]);
        }

        [Fact]
        public void FailingStatement_ThrowsSqlException_AndRollsBackItsTransaction()
        {
            string title = "取消 " + Tag;
            // a second statement that fails: TemplateData.DoInsert with the id of the seeded template
            Assert.Throws<SqlException>(() => Write(InsertMessage("1", title, "本文"),
                "insert into template(id,html_file,css_file)  values ('1', N'x.html', N'x.css')"));
            Assert.Equal(0L, Convert.ToInt64(Read("select count(id) as count from message  where title=N'" + title + "'").Rows[0]["count"]));
        }

        [Fact]
        public void TopPageQueriesOfAUser_TakeTheUserIdParameter()
        {
            string login = "u" + Tag.Substring(2, 18);
            // UserData.DoInsertUser, then UserData's select by user_id
            Write("insert into [user](user_id,password,mail,description,authority_id) values (N'" + login + "', N'pw', N'', N'', '1')");
            string userId = Read("select id,user_id,user_name,password,authority_id,mail,description from  [user]  where user_id='" + login + "' ").Rows[0]["id"].ToString();
            string mine = "私の記事 " + Tag, admins = "管理者の記事 " + Tag;
            Write(InsertMessage(userId, mine, "本文"));
            Write(InsertMessage("1", admins, "本文"));
            // CommentData.DoInsert on both
            foreach (string title in new[] { mine, admins })
                Write("insert into comment(message_id,actor,email,url,content,ip,browser_flatform,status,create_date,update_date)  values ('"
                    + MessageId(title) + "', N'読者', N'', N'', N'コメント " + title + "', N'127.0.0.1', N'', N'1',getdate(),getdate())");

            // top.aspx.cs RepeaterNew for a general user
            SqlConnection dbConnection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC);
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

            Assert.Equal(mine, ds.Tables[0].Rows.Cast<DataRow>().Single()["title"]);
            Assert.Equal("コメント " + mine, ds2.Tables[0].Rows.Cast<DataRow>().Single()["content"]);
            Assert.Empty(ds3.Tables[0].Rows);
        }
    }
}
