/*
 * Tests the admin category pages over HTTP with a logged-in WebSite client, and uses the
 * controller directly to set up categories and to check what the pages saved. Helpers find a
 * category on the paged list, pick out the control-name prefix of its row, and send the ASP.NET
 * postbacks of link buttons. Every name carries a per-run tag so that runs sharing the database do
 * not collide. The tests cover empty-name messages, renaming, reordering and moving subcategories,
 * deleting with entries reassigned, posting prohibitions, a refusal by the database and the
 * redirect of non-admin users.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Caltalor.Controller;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
    // Issue 8: the category screens and posting prohibitions over HTTP, as the admin goes from the
    // menu (shared database: unique names; new categories are listed last, so the page is searched).
    public class CategoryPagesTests
    {
        /// <summary>
        /// Hex of the current ticks, computed once and prefixed to every name that the tests of
        /// this class create.
        /// </summary>
        static readonly string Tag = "cp" + DateTime.Now.Ticks.ToString("x");
        static readonly CategoryController Cc = new CategoryController();

        static WebSite Admin()
        {
            WebSite site = new WebSite();
            site.Login();
            return site;
        }

        static string NewCategory(string name, string parentId)
        {
            CategoryInfo c = new CategoryInfo();
            c.Name = name; c.Parent_id = parentId; c.Sort_no = "0";
            // Parent "1" marks a top-level category; any other parent makes a subcategory.
            if (parentId == "1") Cc.DoInsertParent(c); else Cc.DoInsertSub(c);
            long n;
            // The new id is read back by name, so names must be unique, and the name goes into the
            // SQL unescaped inside an N'' literal.
            return ((CategoryInfo) Cc.DoLoadList(" where name=N'" + name + "'", "", 0, 1, out n)[0]).Id;
        }

        // Opens the category list at the page that shows the name.
        static void List(WebSite site, string name)
        {
            // Tries pages 1 to 29 and throws if none of them shows the name; the "'>" prefix ties
            // the match to the text of a link with a single-quoted href.
            for (int i = 1; i < 30; i++)
                if (site.Get("CategoryListAction.aspx?index=" + i).Contains("'>" + name + "</a>")) return;
            throw new Exception(name + " is not listed");
        }

        // The prefix of a list row's control names (rptObj$ctlNN$), found by the category's name.
        static string Row(string html, string name)
        {
            // Rows are split at "<tr>", and Single fails if the name is on no row or on several; a
            // row without a chkId checkbox gives an empty prefix.
            string row = html.Split(new[] { "<tr>" }, StringSplitOptions.None).Single(r => r.Contains("'>" + name + "</a>"));
            return Regex.Match(row, "name=\"(rptObj\\$ctl\\d+\\$)chkId\"").Groups[1].Value;
        }

        static void Click(WebSite site, string linkButton)
        {
            // A link button posts back through __EVENTTARGET, so the click is imitated by sending
            // its control name without any submit button.
            site.Post(null, "__EVENTTARGET", linkButton, "__EVENTARGUMENT", "");
        }

        static string Error(string html)
        {
            // Gives an empty string when the page has no lblError span.
            return Regex.Match(html, "<span id=\"lblError\"[^>]*>(.*?)</span>").Groups[1].Value;
        }

        [Fact]
        public void AddTopLevelAndSubcategory_EmptyNameRefusedWithItsMessage()
        {
            WebSite site = Admin();
            site.Get("CategoryListAction.aspx");
            site.Post("btnAddNew_category");
            // The top-level form refuses an empty name with the category message; the subcategory
            // form below uses a different one.
            site.Post("btnSubmit", "txtName", "");
            Assert.Equal("カテゴリー名を入力してください。", Error(site.Html));
            // A name with "<" is saved and the page returns to the list, where the name appears
            // escaped as &lt;.
            site.Post("btnSubmit", "txtName", Tag + "親<");
            Assert.Equal("/CategoryListAction.aspx", site.Url.AbsolutePath);

            List(site, Tag + "親&lt;");
            // The row's add-subcategory link button opens the subcategory form for that parent.
            Click(site, Row(site.Html, Tag + "親&lt;") + "btnAddnew_subcategory");
            site.Post("btnSubmit", "txtName", "");
            Assert.Equal("サブカテゴリー名を入力してください。", Error(site.Html));
            site.Post("btnSubmit", "txtName", Tag + "子");
            List(site, Tag + "子");
            long n;
            CategoryInfo sub = (CategoryInfo) Cc.DoLoadList(" where name=N'" + Tag + "子'", "", 0, 1, out n)[0];
            // The subcategory's parent is the category just made, and that parent's own parent is
            // "1", the top level.
            Assert.Equal("1", Cc.DoLoad(sub.Parent_id).Parent_id);
            Assert.Equal(Tag + "親&lt;", Cc.DoLoad(sub.Parent_id).Name);
            site.Get("CategoryEditConfirmAction.aspx"); // linked from nowhere, but it opens
            Assert.Contains("以下の内容で登録します。", site.Html);
        }

        [Fact]
        public void RenameReorderAndMoveSubcategory()
        {
            string p = NewCategory(Tag + "P", "1"), q = NewCategory(Tag + "Q", "1");
            string a = NewCategory(Tag + "a", p), b = NewCategory(Tag + "b", p);
            WebSite site = Admin();

            // rename through the name's link; an empty name of a subcategory gets the subcategory message
            List(site, Tag + "P");
            // Follows the href of the category name's link to its edit form, which comes filled
            // with the current name.
            site.Get(WebSite.Attr(Regex.Match(site.Html, "<a href='[^']*'>" + Tag + "P</a>").Value, "href"));
            Assert.Equal(Tag + "P", WebSite.Fields(site.Html)["txtName"]);
            site.Post("btnSubmit", "txtName", Tag + "P2");
            Assert.Equal(Tag + "P2", Cc.DoLoad(p).Name);
            // Opening a subcategory by id and saving an empty name shows the subcategory message,
            // not the top-level one.
            site.Get("CategoryEditAction.aspx?id=" + a);
            site.Post("btnSubmit", "txtName", "");
            Assert.Equal("サブカテゴリー名を入力してください。", Error(site.Html));

            // the list offers up/down among subcategories only (not on top-level rows)
            List(site, Tag + "P2");
            // A top-level row has no move-down button.
            Assert.DoesNotContain(Row(site.Html, Tag + "P2") + "lbMove_down", site.Html);
            List(site, Tag + "a");
            Click(site, Row(site.Html, Tag + "a") + "lbMove_down");
            // After a moves down, P's subcategories read b, a; moving it up again restores a, b.
            Assert.Equal(new[] { b, a }, Cc.DoLoadListSubCategory(a).Cast<CategoryInfo>().Select(x => x.Id));
            List(site, Tag + "a");
            Click(site, Row(site.Html, Tag + "a") + "lbMove_up");
            Assert.Equal(new[] { a, b }, Cc.DoLoadListSubCategory(a).Cast<CategoryInfo>().Select(x => x.Id));

            // move: the current parent is preselected, the confirm page saves the new one
            List(site, Tag + "b");
            Click(site, Row(site.Html, Tag + "b") + "btnMove_subcategory");
            // The move form preselects the current parent, P.
            Assert.Contains("<option selected=\"selected\" value=\"" + p + "\">", site.Html);
            site.Post("btnSubmit", "ddlCategory", q);
            // The confirm page shows the subcategory's name with Q selected, and only its submit
            // saves the move.
            Assert.Contains("<span id=\"lbSubcategory_name\">" + Tag + "b</span>", site.Html);
            Assert.Contains("<option selected=\"selected\" value=\"" + q + "\">" + Tag + "Q</option>", site.Html);
            site.Post("btnSubmit");
            Assert.Equal("/CategoryListAction.aspx", site.Url.AbsolutePath);
            // b now sits under Q and has kept its name.
            Assert.Equal(q, Cc.DoLoad(b).Parent_id);
            Assert.Equal(Tag + "b", Cc.DoLoad(b).Name);
        }

        [Fact]
        public void DeleteSelected_AfterConfirm_EntriesGoToCategory1OrTheParent_NothingSelectedShowsMessage()
        {
            string d = NewCategory(Tag + "D", "1");
            MessageController mc = new MessageController();
            Seed.Entry(Tag + "entry", "body", category: d);
            WebSite site = Admin();

            site.Get("CategoryListAction.aspx");
            // Delete with no box ticked stays on the list and shows a message.
            site.Post("btnDelete");
            Assert.Equal("削除するカテゴリーを選択してください。", Error(site.Html));

            List(site, Tag + "D");
            // Ticking the row's checkbox and deleting leads to a confirm page instead of deleting
            // at once.
            site.Post("btnDelete", Row(site.Html, Tag + "D") + "chkId", "on");
            Assert.Equal("/CategoryConfirmListAction.aspx", site.Url.AbsolutePath);
            // The confirm row has the category name followed by a cell holding 1, and the category
            // has one seeded entry; the tag is used here as a regex pattern.
            Assert.Matches(Tag + "D</td><td>1</td>", site.Html);
            site.Post("btnDelete");
            Assert.Equal("/CategoryListAction.aspx", site.Url.AbsolutePath);
            // After the delete, the controller's DoLoad returns an object whose Id is empty rather
            // than null.
            Assert.Equal("", Cc.DoLoad(d).Id);
            long n;
            // The deleted top-level category's entry now belongs to category "1".
            Assert.Equal("1", ((MessageInfo) mc.DoLoadListByFormat(" where title=N'" + Tag + "entry'", "", 0, out n)[0]).Category_id);

            // a subcategory's entries go to its parent
            string p = NewCategory(Tag + "DP", "1"), s = NewCategory(Tag + "DS", p);
            Seed.Entry(Tag + "subentry", "body", category: s);
            List(site, Tag + "DS");
            site.Post("btnDelete", Row(site.Html, Tag + "DS") + "chkId", "on");
            site.Post("btnDelete");
            Assert.Equal("/CategoryListAction.aspx", site.Url.AbsolutePath);
            Assert.Equal("", Cc.DoLoad(s).Id);
            Assert.Equal(p, ((MessageInfo) mc.DoLoadListByFormat(" where title=N'" + Tag + "subentry'", "", 0, out n)[0]).Category_id);
        }

        [Fact]
        public void ProhibitUserFromCategory_ThenAllowAgain()
        {
            string c = NewCategory(Tag + "PR", "1");
            string uid = Seed.User(Tag + "u").Id;
            WebSite site = Admin();
            site.Get("CategoryPrivilege.aspx");
            // The privilege list is paged, so lblPage links from 2 up to 10 are clicked until the
            // row with this category's doAction call shows up.
            for (int i = 2; !site.Html.Contains("doAction('" + c + "'") && i <= 10; i++) Click(site, "lblPage" + i);

            foreach (string act in new[] { "remove", "insert" })
            {
                // the row's button: doAction(id, act) posts the form to ?cateId=<id>&act=<act>
                string list = act == "remove" ? "lstUser2" : "lstUser1";
                string row = site.Html.Split(new[] { "<tr>" }, StringSplitOptions.None).Single(r => r.Contains("doAction('" + c + "'"));
                string select = Regex.Match(row, "name=\"(rptObj\\$ctl\\d+\\$" + list + ")\"").Groups[1].Value;
                // Every form tag is rewritten to post where doAction would send it, because no
                // script runs in this client.
                site.Html = Regex.Replace(site.Html, "<form\\b[^>]*>", "<form method=\"post\" action=\"CategoryPrivilege.aspx?cateId=" + c + "&amp;act=" + act + "\">");
                // Only the chosen select is posted, with the user's id as its value.
                site.Post(null, select, uid);
                // the new-entry page offers the categories of these two controller calls (MessageEditAction.aspx.cs:100-101)
                bool offered = Cc.DoLoadCategory(Cc.GetProhibitListCategory(uid)).Cast<CategoryInfo>().Any(x => x.Id == c);
                // After remove the category is no longer offered to the user, and after insert it
                // is offered again.
                Assert.Equal(act == "insert", offered);
            }
        }

        [Fact]
        public void Save_RefusedByTheDatabase_ShowsTheErrorPage()
        {
            WebSite site = Admin();
            site.Get("CategoryEditAction.aspx?parent=0");
            // A check constraint added to the table makes the database reject this one name.
            Seed.Sql("alter table category add constraint ck_" + Tag + " check (name <> N'" + Tag + "X')");
            // The constraint is dropped even if the post throws, so the other tests see the table
            // unchanged.
            try { site.Post("btnSubmit", "txtName", Tag + "X"); }
            finally { Seed.Sql("alter table category drop constraint ck_" + Tag); }
            // A save the database refuses ends on the error page.
            Assert.Equal("/Error.aspx", site.Url.AbsolutePath);
        }

        [Fact]
        public void NonAdmin_IsSentToLogin()
        {
            WebSite site = new WebSite();
            site.Login(Seed.User(Tag + "na").User_id, "pw");
            // Each admin page, including the confirm pages opened directly, redirects a non-admin
            // user to the admin login.
            foreach (string page in new[] { "CategoryListAction", "CategoryEditAction", "CategoryEditConfirmAction", "SubCategoryEditAction",
                "SubCategoryEditConfirmAction", "CategoryConfirmListAction", "CategoryPrivilege" })
            {
                site.Get(page + ".aspx");
                Assert.Equal("/Admin/Login.aspx", site.Url.AbsolutePath);
            }
        }
    }
}
