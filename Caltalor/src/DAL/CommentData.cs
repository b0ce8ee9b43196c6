/*
 * Writes, reads and checks rows of the comment table, and on insert can also raise the owning
 * message's comment_count. Each write method opens its own connection and transaction, runs its
 * statements, and commits. On any exception it rolls back and rethrows, so the changes made by one
 * call are applied together or not at all. Values from CommentInfo pass through
 * ConvertUtil.SqlLiteral and are placed in quoted literals, text columns with the N prefix for
 * Unicode. whereStr and orderStr arguments are appended to the SQL as given.
 */
namespace Caltalor.DAL
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using Caltalor.DBAccess;
    using Caltalor.Model;
    using CaltalorNetLib;

    public class CommentData
    {
        /// <summary>
        /// The column order here must match the order in which DoInsert appends its values, ending
        /// with the two getdate() calls for create_date and update_date.
        /// </summary>
        private const string _SQL_INSERT = "insert into comment(message_id,actor,email,url,content,ip,browser_flatform,status,create_date,update_date)  values (";
        /// <summary>
        /// Column names are read back by name in DoLoad, so renaming one here requires the same
        /// change there.
        /// </summary>
        private const string _SQL_SELECT = "select id,message_id,actor,email,url,content,ip,browser_flatform,status,create_date from  comment ";
        private const string _SQL_UPDATE = "update comment set ";
        private const string _SQL_DELETE = "delete from comment ";

        public CommentData()
        {
        }

        
        /// <summary>
        /// Deletes the single comment whose id equals info.Id. Only Id is read from info.
        /// </summary>
        public void DoDelete(CommentInfo info)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(_SQL_DELETE);
            sql.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
            try
            {
                using (SqlConnection connection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
                {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, sql.ToString(), this.GetType().Name);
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
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns true when a comment row with info.Id exists, and false when none does. Database
        /// errors are rethrown rather than reported as false.
        /// </summary>
        public bool DoCheckExist(CommentInfo info)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(_SQL_SELECT);
            builder.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), this.GetType().Name))
                {
                    if (!reader.HasRows)
                    {
                        return false;
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            // This is reached only when the reader had at least one row.
            return true;
        }

        /// <summary>
        /// Returns the first comment matching whereStr in orderStr order, or null when nothing
        /// matches. whereStr must be empty or begin with the where keyword, because it follows the
        /// table name directly. A blank orderStr becomes " order by id", so that the first row
        /// chosen is the one with the lowest id.
        /// </summary>
        public CommentInfo DoLoad(string whereStr, string orderStr)
        {
            CommentInfo info = null;
            StringBuilder builder = new StringBuilder();
            builder.Append(_SQL_SELECT);
            builder.Append(whereStr);
            if (orderStr.Trim() == string.Empty)
            {
                orderStr = " order by id";
            }
            builder.Append(orderStr);
            try
            {
                using (SqlDataReader reader = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC, CommandType.Text, builder.ToString(), this.GetType().Name))
                {
                    if (reader.HasRows)
                    {
                        // Only the first row is read. Any further matches are ignored.
                        reader.Read();
                        info = new CommentInfo();
                        info.Id = reader["id"].ToString();
                        info.Message_id = reader["message_id"].ToString();
                        info.Actor = reader["actor"].ToString();
                        info.Email = reader["email"].ToString();
                        info.Url = reader["url"].ToString();
                        info.Content = reader["content"].ToString();
                        info.Ip = reader["ip"].ToString();
                        info.Browser_flatform = reader["browser_flatform"].ToString();
                        info.Status = reader["status"].ToString();
                        info.Create_date = reader["create_date"].ToString();
                    }
                    reader.Close();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            return info;
        }

        /// <summary>
        /// Inserts a new comment. When permited is true, it also adds one to comment_count on the
        /// message whose id is info.Message_id. Both statements share one transaction, so the
        /// counter never changes without the insert.
        /// </summary>
        public void DoInsert(CommentInfo info, bool permited)
        {
            StringBuilder countUpSql = new StringBuilder();
            StringBuilder insertSql = new StringBuilder();
            insertSql.Append(_SQL_INSERT);
            insertSql.Append("'" + ConvertUtil.SqlLiteral(info.Message_id) + "'");
            // The converted value is written back into info, so the caller's object holds the
            // transformed Actor after the call, and likewise Content below.
            info.Actor = ConvertUtil.TagsReplaceStr2(info.Actor);
            insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Actor) + "'");
            insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Email) + "'");
            insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Url) + "'");
            info.Content = ConvertUtil.TagsReplaceStr2(info.Content);
            insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Content) + "'");
            insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Ip) + "'");
            insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Browser_flatform) + "'");
            insertSql.Append(", N'" + ConvertUtil.SqlLiteral(info.Status) + "'");
            // Both dates come from the database server clock, not from info.Create_date.
            insertSql.Append(",getdate()");
            insertSql.Append(",getdate()");
            insertSql.Append(")");
            countUpSql.Append("update message set comment_count=comment_count+1");
            countUpSql.Append(" where id='" + ConvertUtil.SqlLiteral(info.Message_id) + "'");
            try
            {
                using (SqlConnection connection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
                {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, insertSql.ToString(), this.GetType().Name);
                            // The counter update runs after the insert. If it fails, the rollback
                            // also removes the new comment.
                            if (permited)
                            {
                                SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, countUpSql.ToString(), this.GetType().Name);
                            }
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
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Overwrites every column except update_date with the values from info, including id
        /// itself. A blank whereStr targets the row whose id is info.Id, and a null whereStr throws
        /// at Trim.
        /// </summary>
        public void DoUpdate(CommentInfo info, string whereStr)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(_SQL_UPDATE);
            // Setting id to info.Id leaves the key unchanged under the default where clause. Under
            // a custom whereStr, it gives every matched row that id.
            builder.Append(" id = '" + ConvertUtil.SqlLiteral(info.Id) + "' ");
            builder.Append(", message_id = '" + ConvertUtil.SqlLiteral(info.Message_id) + "' ");
            builder.Append(", actor = N'" + ConvertUtil.SqlLiteral(info.Actor) + "' ");
            builder.Append(", email = N'" + ConvertUtil.SqlLiteral(info.Email) + "' ");
            builder.Append(", url = N'" + ConvertUtil.SqlLiteral(info.Url) + "' ");
            builder.Append(", content = N'" + ConvertUtil.SqlLiteral(info.Content) + "' ");
            builder.Append(", ip = N'" + ConvertUtil.SqlLiteral(info.Ip) + "' ");
            builder.Append(", browser_flatform = N'" + ConvertUtil.SqlLiteral(info.Browser_flatform) + "' ");
            builder.Append(", status = N'" + ConvertUtil.SqlLiteral(info.Status) + "' ");
            builder.Append(", create_date = '" + ConvertUtil.SqlLiteral(info.Create_date) + "' ");
            if (whereStr.Trim() == string.Empty)
            {
                builder.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
            }
            else
            {
                builder.Append(whereStr);
            }
            try
            {
                using (SqlConnection connection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
                {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, builder.ToString(), this.GetType().Name);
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
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Changes only the status column. It selects rows by info.Id unless whereStr is non-blank,
        /// in which case whereStr must supply its own where keyword.
        /// </summary>
        public void DoUpdateStatus(CommentInfo info, string whereStr)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(_SQL_UPDATE);
            builder.Append("status = N'" + ConvertUtil.SqlLiteral(info.Status) + "' ");
            if (whereStr.Trim() == string.Empty)
            {
                builder.Append(" where id='" + ConvertUtil.SqlLiteral(info.Id) + "' ");
            }
            else
            {
                builder.Append(whereStr);
            }
            try
            {
                using (SqlConnection connection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC))
                {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            SqlDbAccess.ExecuteNonQuery(transaction, CommandType.Text, builder.ToString(), this.GetType().Name);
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
            catch (Exception exception)
            {
                throw exception;
            }
        }

    }
}
