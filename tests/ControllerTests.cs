/*
 * Calls the Caltalor controllers directly with the where and order fragments each admin page
 * builds, then checks totals, page contents and the counters kept on message rows. Each test seeds
 * its own rows named with Tag and filters on that prefix, so other rows in the shared database
 * leave the counts alone. The comments record which offset convention each list call uses, 0-based
 * for some and 1-based for others. They also note which writes must be paired, such as a comment
 * status update with its counter update.
 */
using System;
using System.Collections;
using System.Linq;
using Caltalor.Controller;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
    // Caltalor.Controller as the pages call it, against the database stand-in (shared: unique values).
    public class ControllerTests
    {
        /// <summary>
        /// One prefix per run; each test adds its own suffix so its like-filters catch only its own
        /// rows.
        /// </summary>
        static readonly string Tag = "ct" + DateTime.Now.Ticks.ToString("x");

        /// <summary>
        /// Reloads the message and returns one counter, e.g. x =&gt; x.Comment_count.
        /// </summary>
        static string Count(string messageId, Func<MessageInfo, string> field)
        {
            return field(new MessageController().DoLoad(messageId, ""));
        }

        [Fact]
        public void Category_LoadsByKeyPagesAndProhibits()
        {
            CategoryController cc = new CategoryController();
            for (int i = 0; i < 3; i++)
            {
                CategoryInfo c = new CategoryInfo();
                c.Name = Tag + "c" + i; c.Parent_id = "1"; c.Sort_no = "0";
                cc.DoInsertParent(c);
            }
            // CategoryPrivilege: where first, 1-based offsets (0, then maxItem*page+1)
            long total;
            // N'...' makes the prefix a Unicode literal; the pattern matches only the three
            // categories Tag+"c0" to Tag+"c2".
            string mine = " where name like N'" + Tag + "c%'";
            // Offset 0 with two rows per page gives c0 and c1, while total still counts all three.
            ArrayList page = cc.DoLoadList(mine, " order by id", 0, 2, out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { Tag + "c0", Tag + "c1" }, page.Cast<CategoryInfo>().Select(c => c.Name));
            // Page 1 at maxItem 2 gives offset 2*1+1 = 3, the third row, c2.
            page = cc.DoLoadList(mine, " order by id", 2 * 1 + 1, 2, out total);
            Assert.Equal(Tag + "c2", page.Cast<CategoryInfo>().Single().Name);

            // p is c0, used below as the parent of a new subcategory.
            string p = ((CategoryInfo) cc.DoLoadList(mine, " order by id", 0, 1, out total)[0]).Id;
            CategoryInfo sub = new CategoryInfo();
            sub.Name = Tag + "sub"; sub.Parent_id = p;
            cc.DoInsertSub(sub);
            // The list starts with the parent's own id, followed by its subcategories.
            string[] ids = cc.GetListCategoryID(p).Split(',');
            Assert.Equal(p, ids[0]);
            string s = ids.Single(x => x != p);

            Assert.Equal(Tag + "sub", cc.DoLoad(s, "").Name);
            Assert.Equal(Tag + "sub", cc.DoLoad(s, p).Name);
            Assert.Equal(Tag + "sub", cc.DoLoad(s).Name);
            // When the given parent id does not match, the load returns an empty Id rather than
            // the row.
            Assert.Equal("", cc.DoLoad(s, "1").Id);

            // CategoryListAction: whole tree, 0-based offset, total = all categories
            ArrayList tree = cc.DoLoadListForMenu("", " order by message_count desc", 0, out total);
            // Offset 1 here is 0-based, so the admin list starts at the tree's second row.
            ArrayList admin = cc.DoLoadList(1L, out total);
            Assert.Equal(tree.Count, total);
            Assert.Equal(((CategoryInfo) tree[1]).Id, ((CategoryInfo) admin[0]).Id);

            string uid = Seed.User(Tag + "cu").Id;
            // A user with no privilege rows gets "-1", and DoLoadCategory("-1") still lists p.
            Assert.Equal("-1", cc.GetProhibitListCategory(uid));
            Assert.Contains(cc.DoLoadCategory("-1").Cast<CategoryInfo>(), c => c.Id == p);
            Category_privilegeInfo cp = new Category_privilegeInfo();
            cp.User_id = uid; cp.Category_id = p;
            // One privilege row marks p as prohibited for this user.
            new Caltalor.BLL.Category_privilege().DoInsert(cp);
            string prohibited = cc.GetProhibitListCategory(uid);
            Assert.Equal(p, prohibited);
            ArrayList allowed = cc.DoLoadCategory(prohibited);
            Assert.DoesNotContain(allowed.Cast<CategoryInfo>(), c => c.Id == p);
            // The exclusion goes by id alone: p is dropped while its subcategory s stays.
            Assert.Contains(allowed.Cast<CategoryInfo>(), c => c.Id == s);
        }

        [Fact]
        public void Comment_CountsOnlyPublicAndPages()
        {
            CommentController cc = new CommentController();
            string m = Seed.Entry(Tag + "cm", user: Seed.User(Tag + "cmu").Id);
            // The arguments here are entry, actor and content; the "0" on b seeds it hidden, so
            // only a and c count.
            Seed.Comment(m, "guest", Tag + "a");
            Seed.Comment(m, "guest", Tag + "b", "0");
            Seed.Comment(m, "guest", Tag + "c");
            Assert.Equal("2", Count(m, x => x.Comment_count));

            long total;
            // The status=1 filter leaves the two public comments.
            ArrayList shown = cc.DoLoadCommentList(" where status=1 and message_id=" + m, " order by create_date desc", 0, out total);
            Assert.Equal(2, total);
            Assert.Equal(2, shown.Count);
            // CommentListAction: join string after "from comment", 0-based offset
            ArrayList page = cc.DoLoadList(",[user],message where [user].id = message.user_id and message.id = comment.message_id and message.id=" + m,
                " order by comment.id", 1, out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { Tag + "b", Tag + "c" }, page.Cast<CommentInfo>().Select(c => c.Content));
            Assert.Contains(cc.DoLoadRecentComment().Cast<CommentInfo>(), c => c.Message_id == m);

            // CommentListChangeAction publishes, then hides, by bare id
            string hid = ((CommentInfo) page[0]).Id;
            CommentInfo ci = new CommentInfo();
            // The counter and the status are separate writes: DoUpdateMessagePublic raises the
            // entry's count from 2 to 3, and DoUpdateStatus sets the row public. DoUpdateMessage
            // then lowers the count back to 2.
            cc.DoUpdateMessagePublic(hid);
            ci.Status = "1"; cc.DoUpdateStatus(ci, hid);
            Assert.Equal("3", Count(m, x => x.Comment_count));
            cc.DoUpdateMessage(hid);
            ci.Status = "0"; cc.DoUpdateStatus(ci, hid);
            Assert.Equal("2", Count(m, x => x.Comment_count));
            // DoDeleteList takes a complete where clause.
            cc.DoDeleteList(" where id in (" + hid + ")");
            cc.DoLoadList(" where message_id=" + m, "", 0, out total);
            Assert.Equal(2, total);
        }

        [Fact]
        public void Configure_TemplateAndPing_Load()
        {
            ConfigureController cf = new ConfigureController();
            ConfigureInfo one = cf.DoLoad("1", "");
            Assert.Equal("1", one.Id);
            // An empty id still loads configure row 1.
            Assert.Equal("1", cf.DoLoad("", "").Id);
            Assert.True(cf.DoGetMaxItem() > 0);
            // DoGetMaxItem returns that row's Max_item as an int.
            Assert.Equal(Convert.ToInt32(one.Max_item), cf.DoGetMaxItem());
            long total;
            Assert.Equal("1", ((ConfigureInfo) cf.DoLoadList("", "", 0, out total)[0]).Id);
            Assert.True(total >= 1);
            TemplateInfo t = new TemplateController().DoLoad(one.Template_id, "");
            Assert.NotEqual("", t.Html_file);
            // An unknown ping id gives null, unlike UserController.DoLoad, which gives an empty
            // Id.
            Assert.Null(new PingController().DoLoad("-1", ""));
        }

        [Fact]
        public void Log_CountsReadersOncePerDayAndPages()
        {
            LogController lc = new LogController();
            string m = Seed.Entry(Tag + "lm", user: Seed.User(Tag + "lu").Id);
            for (int i = 0; i < 3; i++)
            {
                LogInfo li = new LogInfo();
                // Three readers from different addresses: today, yesterday and two days back.
                li.Message_id = m; li.Ip_address = "127.0.0." + i;
                li.Create_date = DateTime.Today.AddDays(-i).ToString("yyyy/MM/dd HH:mm:ss");
                // For each row, DoCheckExist is false before the insert and true after it.
                Assert.False(lc.DoCheckExist(li));
                lc.DoInsert(li);
                Assert.True(lc.DoCheckExist(li));
            }
            Assert.Equal("3", Count(m, x => x.Reader_count));
            // ReaderListAction: GROUP BY in the order string, ordered by day (one row a day), 1-based offsets
            string order = " Group by [message_id], [ip_address], [create_date]  Order by [create_date] ";
            long total;
            // Offset 0 with two rows a page gives the two oldest days; total counts all three
            // groups.
            Assert.Equal(2, lc.DoLoadList(" Where [message_id] = " + m, order, 0, 2, out total).Count);
            Assert.Equal(3, total);
            // Offset 2*1+1 = 3 is the third row in ascending date order, today's 127.0.0.0.
            ArrayList next = lc.DoLoadList(" Where [message_id] = " + m, order, 2 * 1 + 1, 2, out total);
            Assert.Equal("127.0.0.0", next.Cast<LogInfo>().Single().Ip_address);
        }

        [Fact]
        public void Message_LoadsPagesSearchesAndCalendar()
        {
            MessageController mc = new MessageController();
            string login = Tag + "mu";
            string uid = Seed.User(login).Id;
            string m0 = Seed.Entry(Tag + "m0", user: uid), m1 = Seed.Entry(Tag + "m1", user: uid), m2 = Seed.Entry(Tag + "m2", user: uid);
            // The draft's title also contains Tag+"m2", so the search below shows that drafts are
            // left out.
            string draft = Seed.Entry(Tag + "m2draft", draft: "1", user: uid);

            Assert.Equal(Tag + "m0", mc.DoLoad(m0, "").Title);
            Assert.Equal(Tag + "m0", mc.DoLoad(m0, uid).Title);
            // A user id that does not own the entry gives null.
            Assert.Null(mc.DoLoad(m0, "-1"));
            // DoLoadCommon joins the author's login into User_name.
            Assert.Equal(login, mc.DoLoadCommon(m0, "").User_name);

            // 0-based offsets in the admin list and the blog list
            long total;
            // Four titles match, the draft included; offset 1 is 0-based, so m1 comes first.
            ArrayList list = mc.DoLoadListByFormat(" where title like N'" + Tag + "m%'", " order by id", 1, out total);
            Assert.Equal(4, total);
            Assert.Equal(m1, ((MessageInfo) list[0]).Id);
            // Without the draft three remain, and offset 1 gives m1 and m2.
            list = mc.DoLoadMessageList(" where title like N'" + Tag + "m%' and draft_flag=0", " order by message.id", 1, out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { m1, m2 }, list.Cast<MessageInfo>().Select(x => x.Id));
            Assert.Equal(login, ((MessageInfo) list[0]).User_name);

            // search: the entry, a public comment and a trackback; no draft, no hidden comment
            Seed.Comment(m0, "guest", "re " + Tag + "m2");
            Seed.Comment(m1, "guest", "re " + Tag + "m2", "0");
            Seed.TrackBack(m1, "tb " + Tag + "m2");
            FullTextSearchInfo[] found = mc.DoLoadFullTextSearch(Tag + "m2").Cast<FullTextSearchInfo>().ToArray();
            // Results come ordered by type: 0 is the entry m2, 1 the public comment on m0, 2 the
            // trackback on m1. The hidden comment on m1 and the draft are absent.
            Assert.Equal(new[] { "0:" + m2, "1:" + m0, "2:" + m1 }, found.Select(f => f.Type + ":" + f.Message_id));

            ArrayList days = mc.GetDayInArrange(DateTime.Now.Year, DateTime.Now.Month);
            // Kizi_date here holds the day of the month as text.
            Assert.Contains(days.Cast<MessageInfo>(), d => d.Id == m0 && d.Kizi_date == DateTime.Now.Day.ToString());
            Assert.DoesNotContain(days.Cast<MessageInfo>(), d => d.Id == draft);
            Assert.NotEmpty(mc.DoLoadByYearMonth(0, out total));
        }

        [Fact]
        public void TrackBack_CountsPagesAndDeletes()
        {
            Track_backController tc = new Track_backController();
            string login = Tag + "tu";
            string m = Seed.Entry(Tag + "tm", user: Seed.User(login).Id);
            for (int i = 0; i < 3; i++) Seed.TrackBack(m, Tag + "t" + i);
            Assert.Equal("3", Count(m, x => x.Track_back_count));

            long total;
            // The where text is appended after the query's own condition, so it starts with " and"
            // and uses the t alias.
            Assert.Equal(3, tc.DoLoadTrackBackList(" and t.message_id=" + m, " order by create_date desc", 0, out total).Count);
            Assert.Equal(3, total);
            Assert.Contains(tc.DoLoadRecentTrackBack().Cast<Track_backInfo>(), t => t.Message_id == m);
            // TrackBackListAction: where without leading space, 1-based offsets
            string where = "where([user].user_id = '" + login + "')";
            // Offsets 0 and then 2 are 1-based, so offset 2 starts at the second row.
            ArrayList first = tc.DoLoadList(where, " order by track_back.id", 0, out total);
            Assert.Equal(3, total);
            ArrayList next = tc.DoLoadList(where, " order by track_back.id", 2, out total);
            Assert.Equal(((Track_backInfo) first[1]).Id, ((Track_backInfo) next[0]).Id);

            // An id list of the three trackbacks, used both to load the delete set and to delete
            // it.
            string sel = " where id in (" + string.Join(",", first.Cast<Track_backInfo>().Select(t => t.Id)) + ")";
            Assert.Equal(3, tc.DoLoadListDelete(sel).Count);
            tc.DoDeleteList(sel);
            // Deleting the trackbacks brings the entry's counter to 0.
            Assert.Equal("0", Count(m, x => x.Track_back_count));
        }

        [Fact]
        public void User_ChecksLoadsUpdatesPagesAndDeletes()
        {
            UserController uc = new UserController();
            string a = Seed.User(Tag + "ua").Id;
            string b = Seed.User(Tag + "ub").Id;
            UserInfo probe = new UserInfo();
            probe.User_id = Tag + "ua";
            // DoCheckExistUser matches on the login alone.
            Assert.True(uc.DoCheckExistUser(probe));
            // DoCheckExist skips the row with the given id: a's login is no clash for a itself,
            // but it is one for b.
            Assert.False(uc.DoCheckExist(probe, a));
            Assert.True(uc.DoCheckExist(probe, b));

            UserInfo ua = uc.DoLoad(a, string.Empty);
            Assert.Equal(Tag + "ua", ua.User_id);
            // An unknown id gives an empty Id rather than null.
            Assert.Equal("", uc.DoLoad("-1", "").Id);
            ua.Description = Tag + "d";
            uc.DoUpdate(ua, a);
            Assert.Equal(Tag + "d", uc.DoLoad(a, "").Description);

            // UserListAction: normal users only, 0-based offset
            long total, all;
            // all counts the users with authority_id '1', and DoLoadListUser's total must equal
            // it.
            uc.DoLoadList(" where authority_id='1'", "", 0, out all);
            ArrayList first = uc.DoLoadListUser("", " order by id", 0, out total);
            // Offset 1 is 0-based, so the next list starts at the first list's second row.
            ArrayList next = uc.DoLoadListUser("", " order by id", 1, out total);
            Assert.Equal(all, total);
            Assert.Equal(((UserInfo) first[1]).Id, ((UserInfo) next[0]).Id);
            ArrayList found = uc.DoLoadListUser(" where user_id=N'" + Tag + "ua'", "", 0, out total);
            Assert.Equal(a, ((UserInfo) Assert.Single(found)).Id);
            Assert.Equal(1, total);

            ArrayList del = uc.DoLoadListByFormat(" where id in (" + a + "," + b + ")", "", 0, out total);
            Assert.Equal(2, del.Count);
            // Each loaded user is deleted in turn; afterwards the login no longer exists.
            foreach (UserInfo u in del) uc.DoDeleteUser(u);
            Assert.False(uc.DoCheckExistUser(probe));
        }
    }
}
