/*
 * Exercises the category business classes directly against the database, without the site. It
 * creates two top-level categories and three subcategories under unique names, then renames, moves
 * and reorders one, checking each step by reading it back. Deleting one top-level category checks
 * that its posting prohibition goes with it and that its subcategories rise to the top level. The
 * remaining categories are deleted at the end.
 */
using System;
using System.Collections;
using System.Linq;
using Caltalor.BLL;
using Caltalor.Model;
using Xunit;

namespace Caltalor.Tests
{
    // The category data path as the admin pages reach it (CategoryController → BLL → DAL), on the
    // SQL Server stand-in: top-level and sub categories, rename, move, reorder, delete.
    public class CategoryDataTests
    {
        /// <summary>
        /// Eight hex characters of a new GUID, appended to every name so that this run's rows can
        /// be told apart in the shared database.
        /// </summary>
        static readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        static CategoryInfo Info(string name, string parentId)
        {
            CategoryInfo info = new CategoryInfo();
            info.Name = name;
            info.Parent_id = parentId;
            return info;
        }

        static CategoryInfo ByName(IList list, string name)
        {
            // Single throws when the name matches no row or more than one, so a duplicate name
            // fails the test here.
            return list.Cast<CategoryInfo>().Single(c => c.Name == name);
        }

        [Fact]
        public void Categories_InsertRenameMoveReorderDelete_ReadBack()
        {
            Category category = new Category();
            // CategoryEditAction: a top level category is parent "1", sort "0"; names are stored escaped
            foreach (string name in new[] { "親A<" + Tag, "親B" + Tag })
            {
                CategoryInfo top = Info(name, "1");
                top.Sort_no = "0";
                category.DoInsertParent(top);
            }
            IList parents = new CategoryList().DoLoadParent();
            // The name inserted with "<" reads back as "&lt;", so the lookup has to use the
            // escaped form.
            string a = ByName(parents, "親A&lt;" + Tag).Id, b = ByName(parents, "親B" + Tag).Id;
            category.DoInsertSub(Info("子1" + Tag, a));
            category.DoInsertSub(Info("子2" + Tag, b));
            category.DoInsertSub(Info("子3" + Tag, b));
            // DoLoad takes a raw where clause, and the parent id is pasted into it.
            string s1 = ByName(new CategoryList().DoLoad(" where parent_id=" + a, ""), "子1" + Tag).Id;

            category.DoUpdateName(Info("改名&" + Tag, ""), s1);
            CategoryInfo moved = new CategoryInfo();
            moved.Id = s1;
            moved.Parent_id = b;
            category.DoUpdate(moved); // SubCategoryEditConfirmAction: goes last under its new parent
            CategoryInfo loaded = category.DoLoad(s1);
            // Parent b already held 子2 and 子3, so the moved subcategory comes third and gets sort
            // number 3; the ampersand in its new name is stored as &amp;.
            Assert.Equal(new[] { "改名&amp;" + Tag, b, "3" }, new[] { loaded.Name, loaded.Parent_id, loaded.Sort_no });

            // CategoryListAction.Move: swap the sort numbers of two neighbours
            IList siblings = new CategoryList().DoLoadListSubCategory(s1);
            // Passing s1 yields every subcategory under s1's current parent in sort order, s1
            // included.
            Assert.Equal(new[] { "子2" + Tag, "子3" + Tag, "改名&amp;" + Tag }, siblings.Cast<CategoryInfo>().Select(c => c.Name).ToArray());
            // The last two siblings swap sort numbers in memory, and DoUpdate with two arguments
            // writes both, which reverses their order in the next listing.
            CategoryInfo up = (CategoryInfo) siblings[2], down = (CategoryInfo) siblings[1];
            string swap = up.Sort_no; up.Sort_no = down.Sort_no; down.Sort_no = swap;
            category.DoUpdate(up, down);
            Assert.Equal(new[] { "子2" + Tag, "改名&amp;" + Tag, "子3" + Tag }, new CategoryList().DoLoadListSubCategory(s1).Cast<CategoryInfo>().Select(c => c.Name).ToArray());

            // deleting a top level category (with a posting prohibition) lifts its subcategories to top level
            Category_privilegeInfo prohibition = new Category_privilegeInfo();
            // User "1" is barred from posting in b, and the next assertion confirms that the row
            // exists before the delete.
            prohibition.User_id = "1";
            prohibition.Category_id = b;
            new Category_privilege().DoInsert(prohibition);
            Assert.Contains(new Category_privilegeList().DoLoad(" where user_id='1'", "").Cast<Category_privilegeInfo>(), p => p.Category_id == b);
            // CategoryList.DoDelete takes ids as a string: one id here, and a comma-separated list
            // of three at the end.
            new CategoryList().DoDelete(b);
            Assert.Null(category.DoLoad(b));
            Assert.Equal("1", category.DoLoad(s1).Parent_id);
            Assert.DoesNotContain(new Category_privilegeList().DoLoad(" where user_id='1'", "").Cast<Category_privilegeInfo>(), p => p.Category_id == b);

            category.DoDelete(category.DoLoad(s1));
            Assert.Null(category.DoLoad(s1));
            // Removes a, 子2 and 子3 in one call: siblings[0] is 子2, and down is 子3.
            new CategoryList().DoDelete(a + "," + ((CategoryInfo) siblings[0]).Id + "," + down.Id);
        }
    }
}
