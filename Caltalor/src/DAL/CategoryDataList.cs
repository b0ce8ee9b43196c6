/*
 * Reads rows of the category table into an in-memory list of CategoryInfo objects, and deletes
 * categories together with their privilege rows. Every Do method appends to the one shared list
 * exposed by ListData and none clears it, so a separate result needs a new instance. Callers set
 * MaxItems and StartFrom before calling DoLoadCategory or DoLoadList(). Those two methods and
 * DoLoad(whereStr, orderStr) also store a total row count in Length. Comma-separated id arguments
 * pass through ToIdList before they enter SQL text, while whereStr and orderStr arguments are
 * appended exactly as given.
 */
namespace Caltalor.DAL
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Caltalor.DBAccess;
    using Caltalor.Model;

    public class CategoryDataList
    {
        /// <summary>
        /// The {0} placeholder receives the CSV file name, which serves as the table name in
        /// DoImport's query against the file's directory.
        /// </summary>
        private const string _SQL_CSV = "select id, name, parent_id, sort_no from  {0} ";
        /// <summary>
        /// Has no where clause of its own; DoDelete appends the id list, so this text must never
        /// run alone.
        /// </summary>
        private const string _SQL_DELETE = "delete from category ";
        private const string _SQL_SELECT = "select id, name, parent_id, sort_no from  category ";
        /// <summary>
        /// The result is aliased as count because the loaders read it back by that column name.
        /// </summary>
        private const string _SQL_COUNT = "select count(id) as count from category ";
        /// <summary>
        /// Shared accumulator filled by every Do method. ListData hands out this same instance, so
        /// results from successive calls pile up in it.
        /// </summary>
        private ArrayList _objList;
        /// <summary>
        /// Page size. DoLoadList() treats zero or less as "load every row". In DoLoadCategory, zero
        /// with StartFrom 0 yields no rows.
        /// </summary>
        private int _maxItems;
        /// <summary>
        /// Page start. It is a 1-based row number in DoLoadCategory, where 0 behaves like 1, but a
        /// 0-based row index in DoLoadList().
        /// </summary>
        private long _startFrom;
        /// <summary>
        /// Total from the count query. It keeps its previous value if that query returns no row.
        /// </summary>
        private long _length;
        private int _realLength;

        public CategoryDataList()
        {
            this._objList = new ArrayList();
        }

        /// <summary>
        /// Turns a comma-separated id string into a list of plain integers for an SQL in clause,
        /// e.g. " '3', 5 " becomes "3,5". Each part is trimmed of spaces, then of single quotes,
        /// then parsed as a long and re-formatted with the invariant culture. A blank or
        /// non-numeric part throws FormatException, a value beyond the long range throws
        /// OverflowException, and a null argument throws NullReferenceException.
        /// </summary>
        private static string ToIdList(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim().Trim('\'');
                parts[i] = long.Parse(part, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }

 
        /// <summary>
        /// Deletes the categories whose ids are listed in whereStr, a comma-separated id string.
        /// The matching rows are first read into the shared list. Then, in one transaction, each
        /// row is passed to MessageData.DoUpdate, and also to CategoryData.DoUpdate when its
        /// parent_id is "1". After that the category rows and their category_privilege rows are
        /// deleted. Any exception rolls the whole transaction back and is rethrown.
        /// </summary>
        public void DoDelete(string whereStr)
        {
            StringBuilder selectSql = new StringBuilder();
            StringBuilder deleteSql = new StringBuilder();
            StringBuilder privilegeDeleteSql = new StringBuilder();
            string whereClause = string.Empty;
            // The same normalized list is used for both the category and the category_privilege
            // where clauses.
            whereStr = ToIdList(whereStr);
            whereClause = " where id in(" + whereStr + ") ";
            selectSql.Append(_SQL_SELECT);
            selectSql.Append(whereClause);
            // This select runs before the transaction opens because the loop below needs every
            // row's values before those rows are deleted.
            using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, selectSql.ToString(), this.GetType().Name))
            {
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        CategoryInfo info = new CategoryInfo();
                        info.Id = reader["id"].ToString();
                        info.Name = reader["name"].ToString();
                        info.Parent_id = reader["parent_id"].ToString();
                        info.Sort_no = reader["sort_no"].ToString();
                        this._objList.Add(info);
                    }
                }
            }
            using (SqlConnection connection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // The loop covers the whole shared list, so any rows loaded into it by
                        // earlier calls on this instance are passed to the update calls as well.
                        for (int i = 0; i < this._objList.Count; i++)
                        {
                            CategoryInfo info = new CategoryInfo();
                            info = (CategoryInfo) this._objList[i];
                            new MessageData().DoUpdate(transaction, info);
                            if (info.Parent_id.Equals("1"))
                            {
                                new CategoryData().DoUpdate(transaction, info);
                            }
                        }
                        // The deletes run only after every per-row update has succeeded inside the
                        // same transaction.
                        deleteSql.Append(_SQL_DELETE);
                        deleteSql.Append(whereClause);
                        SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, deleteSql.ToString(), this.GetType().Name);
                        // The clause is rebuilt for category_privilege, which refers to categories
                        // through category_id rather than id.
                        whereClause = " where category_id in (" + whereStr + ") ";
                        privilegeDeleteSql.Append(" Delete from category_privilege ");
                        privilegeDeleteSql.Append(whereClause);
                        SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, privilegeDeleteSql.ToString(), this.GetType().Name);
                        transaction.Commit();
                    }
                    catch (Exception exception)
                    {
                        // A rollback here undoes the per-row updates and any delete already run,
                        // so no partial deletion is left behind.
                        transaction.Rollback();
                        throw exception;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a CSV file through SqlDbAccess.ExecuteCSVReader and appends its id, name,
        /// parent_id and sort_no columns to the shared list as CategoryInfo objects. It writes
        /// nothing to the category table itself.
        /// </summary>
        public void DoImport(string filepath)
        {
            FileInfo fileInfo = new FileInfo(filepath);
            try
            {
                // The connection string is pointed at the file's directory and the query names the
                // file, so the directory acts as the data source and the file acts as the table.
                string connectionString = string.Format(SqlDbAccess.CONN_STRING_CSV, fileInfo.DirectoryName);
                using (SqlDataReader reader = SqlDbAccess.ExecuteCSVReader(connectionString, CommandType.Text, string.Format(_SQL_CSV, fileInfo.Name), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            CategoryInfo info = new CategoryInfo();
                            info.Id = reader["id"].ToString();
                            info.Name = reader["name"].ToString();
                            info.Parent_id = reader["parent_id"].ToString();
                            info.Sort_no = reader["sort_no"].ToString();
                            this._objList.Add(info);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Loads every category matching whereStr in orderStr order, and stores the count of
        /// matching rows in Length. whereStr must be empty or begin with the where keyword, because
        /// it is appended straight after the table name in both queries. A blank orderStr becomes "
        /// order by id", and a null orderStr throws at Trim.
        /// </summary>
        public void DoLoad(string whereStr, string orderStr)
        {
            StringBuilder totalSql = new StringBuilder();
            StringBuilder selectSql = new StringBuilder();
            if (orderStr.Trim() == string.Empty)
            {
                orderStr = " order by id";
            }
            totalSql.Append(_SQL_COUNT);
            totalSql.Append(whereStr);
            selectSql.Append(_SQL_SELECT);
            selectSql.Append(whereStr);
            selectSql.Append(orderStr);
            try
            {
                // The count query runs first and uses the same filter, so Length matches the
                // number of rows the select returns.
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, totalSql.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        this._length = Convert.ToInt64(reader["count"]);
                    }
                }
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, selectSql.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            CategoryInfo info = new CategoryInfo();
                            info.Id = reader["id"].ToString();
                            info.Name = reader["name"].ToString();
                            info.Parent_id = reader["parent_id"].ToString();
                            info.Sort_no = reader["sort_no"].ToString();
                            this._objList.Add(info);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Loads all categories except the ids in prohibitCategory, ordered so that each top-level
        /// category (parent_id 1) is grouped with its children.
        /// </summary>
        public void DoLoad(string prohibitCategory)
        {
            prohibitCategory = ToIdList(prohibitCategory);
            StringBuilder builder = new StringBuilder();
            // Top-level rows get tmp = their own id and other rows get tmp = their parent_id.
            // Ordering by tmp then sort_no therefore groups them: with top-level id 5 (sort 1) and
            // children with sort 2 and 3, all three get tmp 5 and come out in sort order. Rows
            // whose parent_id is 0 get tmp 0.
            builder.Append("select  id, name, parent_id, sort_no, id as tmp  from category where parent_id=1 and id not in (" + prohibitCategory + ")");
            builder.Append(" UNION ");
            builder.Append(" select id,name,parent_id,sort_no,parent_id as tmp  from category where parent_id<>1  and id not in (" + prohibitCategory + ") order by  tmp,sort_no ");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            CategoryInfo info = new CategoryInfo();
                            info.Id = reader["id"].ToString();
                            info.Name = reader["name"].ToString();
                            info.Parent_id = reader["parent_id"].ToString();
                            info.Sort_no = reader["sort_no"].ToString();
                            this._objList.Add(info);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Loads one page of categories matching whereStr, and stores the count of all matching
        /// rows in Length. StartFrom is a 1-based row number and MaxItems is the page size. Every
        /// row up to the end of the page is read, and rows before the page are skipped on the
        /// client side.
        /// </summary>
        public void DoLoadCategory(string whereStr, string orderStr)
        {
            long index = 0L;
            long stopIndex = 0L;
            StringBuilder totalSql = new StringBuilder();
            StringBuilder selectSql = new StringBuilder();
            if (orderStr.Trim() == string.Empty)
            {
                orderStr = " order by id";
            }
            totalSql.Append(_SQL_COUNT);
            totalSql.Append(whereStr);
            selectSql.Append(_SQL_SELECT);
            selectSql.Append(whereStr);
            selectSql.Append(orderStr);
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, totalSql.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        this._length = Convert.ToInt64(reader["count"]);
                    }
                }
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, selectSql.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        // Example: StartFrom 11 and MaxItems 10 give stopIndex 20, so rows 11 to
                        // 20 are kept. StartFrom 0 gives stopIndex 10 with no subtraction, and
                        // rows 1 to 10 are kept because index >= 0 always holds.
                        stopIndex = this._startFrom + this._maxItems;
                        if (this._startFrom > 0L)
                        {
                            stopIndex -= 1L;
                        }
                        while (reader.Read())
                        {
                            // index is 1-based because it is incremented before the range test.
                            index += 1L;
                            if ((index >= this._startFrom) && (index <= stopIndex))
                            {
                                CategoryInfo info = new CategoryInfo();
                                info.Id = reader["id"].ToString();
                                info.Name = reader["name"].ToString();
                                info.Parent_id = reader["parent_id"].ToString();
                                info.Sort_no = reader["sort_no"].ToString();
                                this._objList.Add(info);
                            }
                            // The loop stops after reading the first row past the page. With
                            // MaxItems 0 and StartFrom 0, stopIndex is 0, so the first row ends
                            // the loop and nothing is kept.
                            if (index > stopIndex)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Loads every category in the parent-then-children order, each with the number of its
        /// messages whose draft_flag is '0'.
        /// </summary>
        public void DoLoadForMenu(string whereStr, string orderStr)
        {
            StringBuilder builder = new StringBuilder();
            if (orderStr.Trim() == string.Empty)
            {
                orderStr = " order by id";
            }
            // Columns are read by name, so message_count and name must keep these aliases. isnull
            // turns a missing count from the outer join into '0' for categories that have no
            // matching message.
            builder.Append("select a.id, A.parent_id, a.sort_no, a.tmp, isnull(b.count_category, '0') message_count, name");
            builder.Append(" from ");
            builder.Append(" (select  id, name, parent_id, sort_no, id as tmp  from category where parent_id=1");
            builder.Append(" UNION select id,name,parent_id,sort_no,parent_id as tmp  from category where parent_id<>1) A");
            builder.Append(" left outer join");
            // Counting is done per category_id in a subquery before the join, so each category row
            // appears once, however many messages it has.
            builder.Append(" (select category_id, count(1) as count_category from message where draft_flag='0' group by category_id) B");
            builder.Append(" on a.id=b.Category_id order by tmp, sort_no");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            CategoryInfo info = new CategoryInfo();
                            info.Id = reader["id"].ToString();
                            info.Name = reader["name"].ToString();
                            info.Parent_id = reader["parent_id"].ToString();
                            info.Sort_no = reader["sort_no"].ToString();
                            info.Message_count = reader["message_count"].ToString();
                            this._objList.Add(info);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Loads only the name and message count of the categories in list_id. Only Name and
        /// Message_count are set on each object.
        /// </summary>
        public void DoLoadList(string list_id)
        {
            list_id = ToIdList(list_id);
            StringBuilder builder = new StringBuilder();
            builder.Append("select name, isnull(B.count_category, '0') message_count");
            builder.Append(" from ");
            // Rows with parent_id 0 are excluded from the non-top-level branch, and the result is
            // ordered by tmp alone, which groups children after their top-level category's id.
            builder.Append(" (select id, name,parent_id,  id as tmp  from category where parent_id=1 and id in (" + list_id + ")");
            builder.Append(" UNION");
            builder.Append(" select id, name,parent_id, parent_id as tmp  from category where parent_id<>1 and parent_id<>0 and id in(" + list_id + ") ) A");
            builder.Append(" left outer join");
            // This count includes every message of the category, drafts too, unlike the menu and
            // paged list queries.
            builder.Append(" (select Category_id, count(1) as count_category from Message group by category_id) B");
            builder.Append(" on A.id=B.Category_id order by  tmp ");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            CategoryInfo info = new CategoryInfo();
                            info.Name = reader["name"].ToString();
                            info.Message_count = reader["message_count"].ToString();
                            this._objList.Add(info);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Loads the category list with message counts in the parent-then-children order. It pages
        /// the list when MaxItems is above zero, and otherwise loads every row. Length receives the
        /// count of all category rows, because the count query has no filter.
        /// </summary>
        public void DoLoadList()
        {
            long index = 0L;
            long stopIndex = 0L;
            StringBuilder totalSql = new StringBuilder();
            StringBuilder selectSql = new StringBuilder();
            totalSql.Append(_SQL_COUNT);
            selectSql.Append("select A.id, A.parent_id, A.sort_no, A.tmp, isnull(B.count_category, '0') message_count, name");
            selectSql.Append(" from ");
            selectSql.Append(" (select  id, name, parent_id, sort_no, id as tmp  from category where parent_id=1");
            selectSql.Append(" UNION select id,name,parent_id,sort_no,parent_id as tmp  from category where parent_id<>1) A");
            selectSql.Append(" left outer join");
            // Only messages whose draft_flag is 0 are counted.
            selectSql.Append(" (select Category_id, count(1) as count_category from Message where draft_flag=0 group by category_id) B");
            selectSql.Append(" on A.id=B.Category_id order by tmp, sort_no");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, totalSql.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        this._length = Convert.ToInt64(reader["count"]);
                    }
                }
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, selectSql.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        // Here StartFrom is a 0-based index. Example: StartFrom 10 and MaxItems 5
                        // give stopIndex 15, so indexes 10 to 14, the 11th to 15th rows, are kept.
                        stopIndex = this._startFrom + this._maxItems;
                        if (this._maxItems > 0)
                        {
                            while (reader.Read())
                            {
                                if ((index >= this._startFrom) && (index < stopIndex))
                                {
                                    CategoryInfo info = new CategoryInfo();
                                    info.Id = reader["id"].ToString();
                                    info.Name = reader["name"].ToString();
                                    info.Parent_id = reader["parent_id"].ToString();
                                    info.Sort_no = reader["sort_no"].ToString();
                                    info.Message_count = reader["message_count"].ToString();
                                    this._objList.Add(info);
                                }
                                // The loop stops on reading index stopIndex, before index is
                                // incremented, so that row itself is not kept.
                                if (index >= stopIndex)
                                {
                                    break;
                                }
                                index += 1L;
                            }
                        }
                        else
                        {
                            // With MaxItems zero or negative, StartFrom is ignored and every row
                            // is loaded.
                            while (reader.Read())
                            {
                                CategoryInfo info = new CategoryInfo();
                                info.Id = reader["id"].ToString();
                                info.Name = reader["name"].ToString();
                                info.Parent_id = reader["parent_id"].ToString();
                                info.Sort_no = reader["sort_no"].ToString();
                                info.Message_count = reader["message_count"].ToString();
                                this._objList.Add(info);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Loads the categories that share a parent with the category whose id is idStr, including
        /// that category itself. If idStr is a top-level category, every top-level category is
        /// returned.
        /// </summary>
        public void DoLoadListSubCategory(string idStr)
        {
            idStr = ToIdList(idStr);
            StringBuilder builder = new StringBuilder();
            builder.Append("select A.id, A.name, A.parent_id, A.sort_no, A.tmp");
            builder.Append(" from ");
            builder.Append(" (select  id, name, parent_id, sort_no, id as tmp  from category where parent_id=1");
            builder.Append(" UNION ");
            builder.Append(" select id,name,parent_id,sort_no,parent_id as tmp  from category where parent_id<>1) A");
            builder.Append(" where parent_id<>0 ");
            // idStr is compared with =, so it must hold a single id. Rows whose parent_id is 0 are
            // excluded by the line above.
            builder.Append(" and parent_id in (select parent_id from category where id=" + idStr + ")");
            builder.Append(" order by  tmp,sort_no ");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            CategoryInfo info = new CategoryInfo();
                            info.Id = reader["id"].ToString();
                            info.Name = reader["name"].ToString();
                            info.Parent_id = reader["parent_id"].ToString();
                            info.Sort_no = reader["sort_no"].ToString();
                            this._objList.Add(info);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Appends every top-level category, meaning parent_id 1, in whatever order the database
        /// returns them, because the query has no order by.
        /// </summary>
        public void DoLoadParent()
        {
            StringBuilder builder = new StringBuilder();
            // select * is used, but only the four columns read below are copied into each
            // CategoryInfo.
            builder.Append("select * from category where parent_id=1");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            CategoryInfo info = new CategoryInfo();
                            info.Id = reader["id"].ToString();
                            info.Name = reader["name"].ToString();
                            info.Parent_id = reader["parent_id"].ToString();
                            info.Sort_no = reader["sort_no"].ToString();
                            this._objList.Add(info);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

 
        /// <summary>
        /// Returns the internal list itself, so callers see every row appended by all calls on this
        /// instance, and changes they make affect it too.
        /// </summary>
        public IList ListData
        {
            get
            {
                return this._objList;
            }
        }

        public int MaxItems
        {
            get
            {
                return this._maxItems;
            }
            set
            {
                this._maxItems = value;
            }
        }

        public long StartFrom
        {
            get
            {
                return this._startFrom;
            }
            set
            {
                this._startFrom = value;
            }
        }

        /// <summary>
        /// Holds the total row count written by the count queries, not the number of rows in
        /// ListData.
        /// </summary>
        public long Length
        {
            get
            {
                return this._length;
            }
            set
            {
                this._length = value;
            }
        }

        public int RealLength
        {
            get
            {
                return this._realLength;
            }
            set
            {
                this._realLength = value;
            }
        }
    }
}
