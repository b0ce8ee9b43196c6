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
        private const string _SQL_CSV = "select id, name, parent_id, sort_no from  {0} ";
        private const string _SQL_DELETE = "delete from category ";
        private const string _SQL_SELECT = "select id, name, parent_id, sort_no from  category ";
        private const string _SQL_COUNT = "select count(id) as count from category ";
        private ArrayList _objList;
        private int _maxItems;
        private long _startFrom;
        private long _length;
        private int _realLength;

        public CategoryDataList()
        {
            this._objList = new ArrayList();
        }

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

 
        public void DoDelete(string whereStr)
        {
            StringBuilder builder = new StringBuilder();
            StringBuilder builder2 = new StringBuilder();
            StringBuilder builder3 = new StringBuilder();
            string str = string.Empty;
            whereStr = ToIdList(whereStr);
            str = " where id in(" + whereStr + ") ";
            builder.Append("select id, name, parent_id, sort_no from  category ");
            builder.Append(str);
            using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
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
                        for (int i = 0; i < this._objList.Count; i++)
                        {
                            CategoryInfo info2 = new CategoryInfo();
                            MessageData data = new MessageData();
                            info2 = (CategoryInfo) this._objList[i];
                            data.DoUpdate(transaction, info2);
                            if (info2.Parent_id.Equals("1"))
                            {
                                new CategoryData().DoUpdate(transaction, info2);
                            }
                        }
                        builder2.Append("delete from category ");
                        builder2.Append(str);
                        SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, builder2.ToString(), base.GetType().Name);
                        str = " where category_id in (" + whereStr + ") ";
                        builder3.Append(" Delete from category_privilege ");
                        builder3.Append(str);
                        SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, builder3.ToString(), base.GetType().Name);
                        transaction.Commit();
                    }
                    catch (Exception exception)
                    {
                        transaction.Rollback();
                        throw exception;
                    }
                }
            }
        }

        public void DoImport(string filepath)
        {
            FileInfo info = new FileInfo(filepath);
            try
            {
                string connectionString = string.Format(SqlDbAccess.CONN_STRING_CSV, info.DirectoryName);
                using (SqlDataReader reader = SqlDbAccess.ExecuteCSVReader(connectionString, CommandType.Text, string.Format("select id, name, parent_id, sort_no from  {0} ", info.Name), base.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            CategoryInfo info2 = new CategoryInfo();
                            info2.Id = reader["id"].ToString();
                            info2.Name = reader["name"].ToString();
                            info2.Parent_id = reader["parent_id"].ToString();
                            info2.Sort_no = reader["sort_no"].ToString();
                            this._objList.Add(info2);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public void DoLoad(string whereStr, string orderStr)
        {
            StringBuilder builder = new StringBuilder();
            StringBuilder builder2 = new StringBuilder();
            if (orderStr.Trim() == string.Empty)
            {
                orderStr = " order by id";
            }
            builder.Append("select count(id) as count from category ");
            builder.Append(whereStr);
            builder2.Append("select id, name, parent_id, sort_no from  category ");
            builder2.Append(whereStr);
            builder2.Append(orderStr);
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        this._length = Convert.ToInt64(reader["count"]);
                    }
                }
                using (SqlDataReader reader2 = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder2.ToString(), base.GetType().Name))
                {
                    if (reader2.HasRows)
                    {
                        while (reader2.Read())
                        {
                            CategoryInfo info = new CategoryInfo();
                            info.Id = reader2["id"].ToString();
                            info.Name = reader2["name"].ToString();
                            info.Parent_id = reader2["parent_id"].ToString();
                            info.Sort_no = reader2["sort_no"].ToString();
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

        public void DoLoad(string prohibitCategory)
        {
            prohibitCategory = ToIdList(prohibitCategory);
            StringBuilder builder = new StringBuilder();
            builder.Append("select  id, name, parent_id, sort_no, id as tmp  from category where parent_id=1 and id not in (" + prohibitCategory + ")");
            builder.Append(" UNION ");
            builder.Append(" select id,name,parent_id,sort_no,parent_id as tmp  from category where parent_id<>1  and id not in (" + prohibitCategory + ") order by  tmp,sort_no ");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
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

        public void DoLoadCategory(string whereStr, string orderStr)
        {
            long num = 0L;
            long num2 = 0L;
            StringBuilder builder = new StringBuilder();
            StringBuilder builder2 = new StringBuilder();
            if (orderStr.Trim() == string.Empty)
            {
                orderStr = " order by id";
            }
            builder.Append("select count(id) as count from category ");
            builder.Append(whereStr);
            builder2.Append("select id, name, parent_id, sort_no from  category ");
            builder2.Append(whereStr);
            builder2.Append(orderStr);
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        this._length = Convert.ToInt64(reader["count"]);
                    }
                }
                using (SqlDataReader reader2 = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder2.ToString(), base.GetType().Name))
                {
                    if (reader2.HasRows)
                    {
                        num2 = this._startFrom + this._maxItems;
                        if (this._startFrom > 0L)
                        {
                            num2 -= 1L;
                        }
                        while (reader2.Read())
                        {
                            num += 1L;
                            if ((num >= this._startFrom) && (num <= num2))
                            {
                                CategoryInfo info = new CategoryInfo();
                                info.Id = reader2["id"].ToString();
                                info.Name = reader2["name"].ToString();
                                info.Parent_id = reader2["parent_id"].ToString();
                                info.Sort_no = reader2["sort_no"].ToString();
                                this._objList.Add(info);
                            }
                            if (num > num2)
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

        public void DoLoadForMenu(string whereStr, string orderStr)
        {
            StringBuilder builder = new StringBuilder();
            if (orderStr.Trim() == string.Empty)
            {
                orderStr = " order by id";
            }
            builder.Append("select a.id, A.parent_id, a.sort_no, a.tmp, isnull(b.count_category, '0') message_count, name");
            builder.Append(" from ");
            builder.Append(" (select  id, name, parent_id, sort_no, id as tmp  from category where parent_id=1");
            builder.Append(" UNION select id,name,parent_id,sort_no,parent_id as tmp  from category where parent_id<>1) A");
            builder.Append(" left outer join");
            builder.Append(" (select category_id, count(1) as count_category from message where draft_flag='0' group by category_id) B");
            builder.Append(" on a.id=b.Category_id order by tmp, sort_no");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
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

        public void DoLoadList(string list_id)
        {
            list_id = ToIdList(list_id);
            StringBuilder builder = new StringBuilder();
            builder.Append("select name, isnull(B.count_category, '0') message_count");
            builder.Append(" from ");
            builder.Append(" (select id, name,parent_id,  id as tmp  from category where parent_id=1 and id in (" + list_id + ")");
            builder.Append(" UNION");
            builder.Append(" select id, name,parent_id, parent_id as tmp  from category where parent_id<>1 and parent_id<>0 and id in(" + list_id + ") ) A");
            builder.Append(" left outer join");
            builder.Append(" (select Category_id, count(1) as count_category from Message group by category_id) B");
            builder.Append(" on A.id=B.Category_id order by  tmp ");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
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

        public void DoLoadList()
        {
            long num = 0L;
            long num2 = 0L;
            StringBuilder builder = new StringBuilder();
            StringBuilder builder2 = new StringBuilder();
            builder.Append("select count(id) as count from category ");
            builder2.Append("select A.id, A.parent_id, A.sort_no, A.tmp, isnull(B.count_category, '0') message_count, name");
            builder2.Append(" from ");
            builder2.Append(" (select  id, name, parent_id, sort_no, id as tmp  from category where parent_id=1");
            builder2.Append(" UNION select id,name,parent_id,sort_no,parent_id as tmp  from category where parent_id<>1) A");
            builder2.Append(" left outer join");
            builder2.Append(" (select Category_id, count(1) as count_category from Message where draft_flag=0 group by category_id) B");
            builder2.Append(" on A.id=B.Category_id order by tmp, sort_no");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        this._length = Convert.ToInt64(reader["count"]);
                    }
                }
                using (SqlDataReader reader2 = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder2.ToString(), base.GetType().Name))
                {
                    if (reader2.HasRows)
                    {
                        num2 = this._startFrom + this._maxItems;
                        if (this._maxItems > 0)
                        {
                            while (reader2.Read())
                            {
                                if ((num >= this._startFrom) && (num < num2))
                                {
                                    CategoryInfo info = new CategoryInfo();
                                    info.Id = reader2["id"].ToString();
                                    info.Name = reader2["name"].ToString();
                                    info.Parent_id = reader2["parent_id"].ToString();
                                    info.Sort_no = reader2["sort_no"].ToString();
                                    info.Message_count = reader2["message_count"].ToString();
                                    this._objList.Add(info);
                                }
                                if (num >= num2)
                                {
                                    break;
                                }
                                num += 1L;
                            }
                        }
                        else
                        {
                            while (reader2.Read())
                            {
                                CategoryInfo info2 = new CategoryInfo();
                                info2.Id = reader2["id"].ToString();
                                info2.Name = reader2["name"].ToString();
                                info2.Parent_id = reader2["parent_id"].ToString();
                                info2.Sort_no = reader2["sort_no"].ToString();
                                info2.Message_count = reader2["message_count"].ToString();
                                this._objList.Add(info2);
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
            builder.Append(" and parent_id in (select parent_id from category where id=" + idStr + ")");
            builder.Append(" order by  tmp,sort_no ");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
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

        public void DoLoadParent()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select * from category where parent_id=1");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), base.GetType().Name))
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
