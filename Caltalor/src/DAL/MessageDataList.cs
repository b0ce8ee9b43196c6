/*
 * Reads, pages, summarizes, imports and deletes rows of the SQL Server message table. A caller
 * configures one MessageDataList and then calls one of its Do methods. Each load builds a SQL
 * string by appending caller-supplied WHERE and ORDER fragments to a fixed select, runs it through
 * SqlDbAccess.ExecuteReader, and adds one model object per row to objList, which ListData exposes.
 * MaxItems and StartFrom must be set before the paging loads, and most loads fill in Length as a
 * side effect. Deletes run in a local transaction that is committed on success and rolled back
 * before the exception is rethrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Text;

using Caltalor.DBAccess;
using Caltalor.Model;

namespace  Caltalor.DAL {
	#region List
	/// <summary>
	/// List 用データデータ DAL である MessageDataList の概要の説明です。
	/// </summary>
	public class MessageDataList{
		#region SQL文定義域
		/// <summary>
		/// The loads read fields back by these column names, so renaming a column means changing
		/// both this list and the matching rdr[...] lookups.
		/// </summary>
		private string sqlSelect ="select id, category_id, user_id, title, content, comment_flag, track_back_flag, ping_id, draft_flag, comment_count, track_back_count, reader_count, expire_date, kizi_date, create_date, update_date from  message ";
		private string sqlDelete ="delete from message ";
		/// <summary>
		/// DoImport replaces {0} with the CSV file name, so the file itself is queried as the
		/// table.
		/// </summary>
		private string sqlCSV ="select id, category_id, user_id, title, content, comment_flag, track_back_flag, ping_id, draft_flag, comment_count, track_back_count, reader_count, expire_date, kizi_date, create_date, update_date from  {0} ";
		/// <summary>
		/// The loads read the alias count back with rdr["count"]; each load appends its own
		/// whereStr after the table name, so the total is taken over the same filter as the select.
		/// </summary>
		private string sqlCount ="select count(id) as count from message ";
		#endregion

		#region プロパティ

		//リスト取得用
		private System.Collections.ArrayList objList;

		//最大アイテム数
		private int maxItems;

		//取得開始番号
		private long startFrom;

		//検索結果数
		private long length=0;

        //検索結果(実)
		private long realLength=0;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// objList is created only here and no method clears it, so every load call appends to
		/// whatever earlier calls left. One instance per query keeps results apart;
		/// DoLoadFullTextSearch even adds FullTextSearchInfo objects rather than MessageInfo.
		/// </summary>
		public MessageDataList() {
			objList = new System.Collections.ArrayList();
		}
		#endregion

		#region Access方法リスト取得用プロパティ
		public System.Collections.IList ListData {
			get{ return objList; }
		}
		/// <summary>
		/// Page size for DoLoadByFormat and DoLoadMessageList, where zero or less means no paging;
		/// DoLoadByYearMonth inserts it into the SQL as the TOP count.
		/// </summary>
		public int MaxItems {
			get{ return maxItems; }
			set{ maxItems = value; }
		}
		/// <summary>
		/// Zero-based index of the first row kept when paging.
		/// </summary>
		public long StartFrom {
			get{ return startFrom; }
			set{ startFrom = value; }
		}
		/// <summary>
		/// DoLoad, DoLoadByFormat and DoLoadForRss set this from a count query. DoLoadMessageList
		/// sets it by counting rows read and leaves it unchanged when no rows match.
		/// </summary>
		public long Length {
			get{ return length; }
			set{ length = value; }
		}

		public long RealLength {
			get{ return realLength; }
			set{ realLength = value; }
		}

		#endregion

		#region データベース読込メソッド
		/// <summary>
		/// 渡されたWHERE条件式とORDER条件式をセットし、
		/// データベースからMessageInfoリストを読み込みます。
		/// </summary>
		/// <param name="whereStr">WHERE条件式</param>
		/// <param name="orderStr">ORDER条件式</param>
		public void DoLoad(string whereStr, string orderStr) {

			// whereStr is pasted in verbatim, so it must be empty or start with a space and
			// "where", for example " where draft_flag='0'". orderStr must also start with a space,
			// and a null orderStr throws NullReferenceException at Trim before any query runs.
			StringBuilder totalSql= new StringBuilder();
			StringBuilder selectSql = new StringBuilder();
			Caltalor.Model.MessageInfo obj = new Caltalor.Model.MessageInfo();

			//order指定されていなければorder by id
			if (orderStr.Trim() == string.Empty) {
				orderStr=" order by id";
			}
			totalSql.Append(sqlCount);
			totalSql.Append(whereStr);

			selectSql.Append(sqlSelect);
			selectSql.Append(whereStr+orderStr);

			try {
				//Count取得
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,totalSql.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						rdr.Read();
						length = Convert.ToInt64(rdr["count"]);
					}
				}
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,selectSql.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						//１件ずつListにセット
						while (rdr.Read()){
                            // Every column is stored as text via ToString. A NULL column arrives
                            // as DBNull, whose ToString is an empty string, and dates take the
                            // current culture's format.
                            obj = new Caltalor.Model.MessageInfo();
 		                    obj.Id = rdr["id"].ToString();
 		                    obj.Category_id = rdr["category_id"].ToString();
 		                    obj.User_id = rdr["user_id"].ToString();
                            obj.Title = rdr["title"].ToString();
                            obj.Content = rdr["content"].ToString();
 		                    obj.Comment_flag = rdr["comment_flag"].ToString();
 		                    obj.Track_back_flag = rdr["track_back_flag"].ToString();
 		                    obj.Ping_id = rdr["ping_id"].ToString();
 		                    obj.Draft_flag = rdr["draft_flag"].ToString();
 		                    obj.Comment_count = rdr["comment_count"].ToString();
 		                    obj.Track_back_count = rdr["track_back_count"].ToString();
 		                    obj.Reader_count = rdr["reader_count"].ToString();
                            obj.Expire_date = rdr["expire_date"].ToString();
                            obj.Kizi_date = rdr["kizi_date"].ToString();
 		                    obj.Create_date = rdr["create_date"].ToString();
 		                    obj.Update_date = rdr["update_date"].ToString();
							objList.Add(obj);
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// Uses the same count query as DoLoad, but the select adds create_date_format, the date as
		/// text in SQL Server style 111 (yyyy/mm/dd). Rows pass through SetObjectValues, so title
		/// and content are cleaned there.
		/// </summary>
		public void DoLoadByFormat(string whereStr, string orderStr) {

			long skipCount=0;
			long readCount =0;
			//最大量
			StringBuilder totalSql= new StringBuilder();
			//検索用
			StringBuilder selectSql = new StringBuilder();
			string	column="";
			Caltalor.Model.MessageInfo obj = new Caltalor.Model.MessageInfo();

			//order指定されていなければorder by id
			if (orderStr.Trim() == string.Empty) {
				orderStr=" order by id";
			}
			totalSql.Append(sqlCount);
			totalSql.Append(whereStr);

			column="select convert(char(10),create_date,111) as create_date_format ,";
			column+="id, category_id, user_id, title,content,comment_flag, track_back_flag, ping_id, draft_flag, comment_count, track_back_count, reader_count, expire_date, kizi_date, create_date, update_date from  message  ";
			selectSql.Append(column);
			selectSql.Append(whereStr+orderStr);

			try {
				//Count取得
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,totalSql.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						rdr.Read();
						length = Convert.ToInt64(rdr["count"]);
					}
				}
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,selectSql.ToString(), this.GetType().Name)){
					if (rdr.HasRows){

						//maxItemsをどこまで
						readCount   = this.startFrom + this.maxItems;
						// A MaxItems of zero or less takes the else branch and loads every row
						// without paging.
						if (maxItems > 0){
							while (rdr.Read()){
								if ((startFrom <= skipCount)&&(skipCount < readCount)){
									obj = new Caltalor.Model.MessageInfo();
									obj=SetObjectValues(rdr);
									objList.Add(obj);
								}
								if (skipCount >= readCount){
									break;
								}
								skipCount++;
							}
						} else {
							while (rdr.Read()){
								obj = new Caltalor.Model.MessageInfo();
								obj=SetObjectValues(rdr);
								objList.Add(obj);
							}
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// Loads every message with no filter and no ORDER BY, so row order is whatever the
		/// database returns. Length gets the unfiltered total.
		/// </summary>
		public void DoLoadForRss() {

			StringBuilder totalSql= new StringBuilder();
			StringBuilder selectSql = new StringBuilder();
			string	column="";
			Caltalor.Model.MessageInfo obj = new Caltalor.Model.MessageInfo();

			totalSql.Append(sqlCount);

			column="select * from Message";
			
			selectSql.Append(column);

			try {
				//Count取得
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,totalSql.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						rdr.Read();
						length = Convert.ToInt64(rdr["count"]);
					}

				}
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,selectSql.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						//１件ずつListにセット
						while (rdr.Read()){
							obj = new Caltalor.Model.MessageInfo();
							obj.Id = rdr["id"].ToString();
							obj.Category_id = rdr["category_id"].ToString();
							obj.User_id = rdr["user_id"].ToString();
							obj.Title = rdr["title"].ToString();
							obj.Content = rdr["content"].ToString();
							obj.Comment_flag = rdr["comment_flag"].ToString();
							obj.Track_back_flag = rdr["track_back_flag"].ToString();
							obj.Ping_id = rdr["ping_id"].ToString();
							obj.Draft_flag = rdr["draft_flag"].ToString();
							obj.Comment_count = rdr["comment_count"].ToString();
							obj.Track_back_count = rdr["track_back_count"].ToString();
							obj.Reader_count = rdr["reader_count"].ToString();
							obj.Expire_date = rdr["expire_date"].ToString();
							obj.Kizi_date = rdr["kizi_date"].ToString();
							// Create_date and Update_date are not copied here, so they keep
							// whatever MessageInfo initializes them to.
							objList.Add(obj);
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// 渡されたWHERE条件式をセットし、
		/// データベースの該当レコードをDeleteします。
		/// </summary>
		/// <param name="whereStr">WHERE条件式</param>
		public void DoDelete(string whereStr) {

			// An empty whereStr leaves a bare "delete from message", which removes every row, so
			// callers must pass their own " where ..." clause.
			StringBuilder sqlTotal= new StringBuilder();
			sqlTotal.Append(sqlDelete);
			sqlTotal.Append(whereStr);

			using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)){
				myConn.Open();
				using (SqlTransaction myTrans = myConn.BeginTransaction()) {
						try {
							SqlDbAccess.ExecuteNonQuery(myTrans, CommandType.Text,sqlTotal.ToString(), this.GetType().Name);
							myTrans.Commit();
						}catch(Exception ex){
							// Rolling back before the rethrow leaves the table as it was when the
							// delete fails; the using blocks then dispose the transaction and
							// close the connection.
							myTrans.Rollback();
							throw ex;
						}
				}
			}
		}

		/// <summary>
		/// 渡されたWHERE条件式をセットし、
		/// データベースをDeleteしたり、関連テーブルの該当レコードをDelteします。
		/// </summary>
		/// <param name="whereStr">WHERE条件式</param>
		public void DoDeleteMessage(string whereStr) {

			// Here whereStr is not a WHERE clause but a parenthesized id list such as "('3','7')".
			// It is appended directly after "in" in all three statements.
			StringBuilder sqlTotal= new StringBuilder();

			string commentDelete = string.Empty;
			string track_backDelete = string.Empty;


			sqlTotal.Append(sqlDelete);
			sqlTotal.Append(" where id in");
			sqlTotal.Append(whereStr);

			commentDelete=  " delete from comment where message_id in " + whereStr;
			track_backDelete= " delete from track_back where message_id in " + whereStr;


			using (SqlConnection myConn = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC)){
				myConn.Open();
				using (SqlTransaction myTrans = myConn.BeginTransaction()) {
					try {
						// Comment and track_back rows that reference the ids are deleted before
						// the messages. All three statements share myTrans, so any failure rolls
						// all of them back.
						SqlDbAccess.ExecuteNonQuery(myTrans, CommandType.Text,commentDelete, this.GetType().Name);
						SqlDbAccess.ExecuteNonQuery(myTrans, CommandType.Text,track_backDelete, this.GetType().Name);
						SqlDbAccess.ExecuteNonQuery(myTrans, CommandType.Text,sqlTotal.ToString(), this.GetType().Name);
						myTrans.Commit();
					}catch(Exception ex){
						myTrans.Rollback();
						throw ex;
					}
				}
			}
		}

		/// <summary>
		/// 渡されたCSVデータをインポートする
		/// </summary>
		/// <param name="filepath">CSVファイルのパス</param>
		public void DoImport(string filepath) {
			// Builds a connection string from the file's directory and queries the file by name
			// through sqlCSV. Each row becomes a MessageInfo in objList; nothing is written to the
			// message table and Length is not updated.
			FileInfo info = new FileInfo(filepath);
			string connectionString = string.Empty;

			Caltalor.Model.MessageInfo obj = new Caltalor.Model.MessageInfo();

			connectionString = string.Format(SqlDbAccess.CONN_STRING_CSV, info.DirectoryName);

			string SQL= string.Format(sqlCSV,info.Name);
			try {
				using (SqlDataReader rdr = SqlDbAccess.ExecuteCSVReader(connectionString ,CommandType.Text , SQL, this.GetType().Name)){
					if (rdr.HasRows){
						while (rdr.Read()){
							obj = new Caltalor.Model.MessageInfo();
                            obj.Id = rdr["id"].ToString();
                            obj.Category_id = rdr["category_id"].ToString();
                            obj.User_id = rdr["user_id"].ToString();
                            obj.Title = rdr["title"].ToString();
                            obj.Content = rdr["content"].ToString();
                            obj.Comment_flag = rdr["comment_flag"].ToString();
                            obj.Track_back_flag = rdr["track_back_flag"].ToString();
                            obj.Ping_id = rdr["ping_id"].ToString();
                            obj.Draft_flag = rdr["draft_flag"].ToString();
                            obj.Comment_count = rdr["comment_count"].ToString();
                            obj.Track_back_count = rdr["track_back_count"].ToString();
                            obj.Reader_count = rdr["reader_count"].ToString();
                            obj.Expire_date = rdr["expire_date"].ToString();
                            obj.Kizi_date = rdr["kizi_date"].ToString();
                            obj.Create_date = rdr["create_date"].ToString();
                            obj.Update_date = rdr["update_date"].ToString();
                            objList.Add(obj);
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}
		/// <summary>
		/// カテゴリ表示用のSQL文を渡し、
		/// データ取得メソッド
		/// </summary>
		/// <param name="whereStr">WHERE条件式</param>
		public void DoLoadMessageList(string whereStr, string orderStr) {

			// There is no count query here. Objects also carry Category_name and User_name, but
			// expire_date and update_date are not selected.
			long readCount =0;
			StringBuilder sqlBuf = new StringBuilder();
			Caltalor.Model.MessageInfo obj = new Caltalor.Model.MessageInfo();

			//order指定されていなければorder by id
			if (orderStr.Trim() == string.Empty) {
				orderStr=" order by id";
			}
			sqlBuf.Append("select message.id as id");
			sqlBuf.Append(",message.category_id as category_id");
			sqlBuf.Append(",category.name as category_name");
			sqlBuf.Append(",message.user_id as user_id");
			// user is bracketed because it is a reserved word in SQL Server. Its user_id column is
			// aliased login_id and stored in User_name, while message.user_id goes to User_id.
			sqlBuf.Append(",[user].user_id as login_id");
			sqlBuf.Append(",message.title as title");
			sqlBuf.Append(",message.content as content");
			sqlBuf.Append(",message.ping_id as ping_id");
			sqlBuf.Append(",message.comment_flag as comment_flag");
			sqlBuf.Append(",message.track_back_flag as track_back_flag");
			sqlBuf.Append(",message.draft_flag as draft_flag");
			sqlBuf.Append(",message.comment_count as comment_count");
			sqlBuf.Append(",message.track_back_count as track_back_count");
			sqlBuf.Append(",message.reader_count as reader_count");
			sqlBuf.Append(",message.create_date as create_date");
			sqlBuf.Append(",message.kizi_date as kizi_date");
			// Left joins keep messages whose category or user row is missing; category_name and
			// login_id then come back as DBNull and become empty strings.
			sqlBuf.Append(" from message left join category on message.category_id=category.id");
			sqlBuf.Append(" left join [user] on message.user_id=[user].id");
			// whereStr follows the joins directly, so it must start with a space. Because all
			// three tables have an id column, filters on it need a prefix such as message.id.
			sqlBuf.Append(whereStr);
			sqlBuf.Append(orderStr);

			try {
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,sqlBuf.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						//startFromのどこまでスキップするか
						if (maxItems > 0){
							while (rdr.Read()){
								// Example: StartFrom 20 and MaxItems 10 keep rows 20 to 29 of the
								// ordered result. The loop still reads to the end and counts every
								// row, so Length ends as the full match count rather than the page
								// size.
								if ((startFrom <= readCount)&&(readCount < startFrom + maxItems)){
									obj = new Caltalor.Model.MessageInfo();
									obj.Id = rdr["id"].ToString();
									obj.Category_id = rdr["category_id"].ToString();
									obj.Category_name = rdr["category_name"].ToString();
									obj.User_id = rdr["user_id"].ToString();
									obj.User_name = rdr["login_id"].ToString();
									obj.Title = rdr["title"].ToString();
									obj.Content = rdr["content"].ToString();
									obj.Comment_flag = rdr["comment_flag"].ToString();
									obj.Track_back_flag = rdr["track_back_flag"].ToString();
									obj.Ping_id = rdr["ping_id"].ToString();
									obj.Draft_flag = rdr["draft_flag"].ToString();
									obj.Comment_count = rdr["comment_count"].ToString();
									obj.Track_back_count = rdr["track_back_count"].ToString();
									obj.Reader_count = rdr["reader_count"].ToString();
									obj.Create_date = rdr["create_date"].ToString();
									obj.Kizi_date = rdr["kizi_date"].ToString();
									objList.Add(obj);
								}
								readCount++;
								length = readCount;
							}
						} else {
							// Without paging, every row is added and Length equals the number of
							// objects added by this call.
							while (rdr.Read()){
								obj = new Caltalor.Model.MessageInfo();
								obj.Id = rdr["id"].ToString();
								obj.Category_id = rdr["category_id"].ToString();
								obj.Category_name = rdr["category_name"].ToString();
								obj.User_id = rdr["user_id"].ToString();
								obj.User_name = rdr["login_id"].ToString();
								obj.Title = rdr["title"].ToString();
								obj.Content = rdr["content"].ToString();
								obj.Comment_flag = rdr["comment_flag"].ToString();
								obj.Track_back_flag = rdr["track_back_flag"].ToString();
								obj.Ping_id = rdr["ping_id"].ToString();
								obj.Draft_flag = rdr["draft_flag"].ToString();
								obj.Comment_count = rdr["comment_count"].ToString();
								obj.Track_back_count = rdr["track_back_count"].ToString();
								obj.Reader_count = rdr["reader_count"].ToString();
								obj.Create_date = rdr["create_date"].ToString();
								obj.Kizi_date = rdr["kizi_date"].ToString();
								objList.Add(obj);
								readCount++;
								length=readCount;
							}
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// フルテキスト検索
		/// </summary>
		/// <param name="whereStr">WHERE条件式</param>
		public void DoLoadFullTextSearch(string whereStr,string type) {

			// Nothing separates whereStr from the following "order by", so a non-empty whereStr
			// must end in a space; results come newest kizi_date first. Each row becomes a
			// FullTextSearchInfo with kizi_date stored as Create_date and type copied into every
			// item unchanged.
			StringBuilder sqlBuf = new StringBuilder();
			Caltalor.Model.FullTextSearchInfo obj = new Caltalor.Model.FullTextSearchInfo();

			sqlBuf.Append(" select id,title,kizi_date  from message  ");
			sqlBuf.Append(whereStr);
			sqlBuf.Append("order by kizi_date desc");

			try {
				//kizi取得
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,sqlBuf.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						while (rdr.Read()){
							obj = new Caltalor.Model.FullTextSearchInfo();
							obj.Message_id = rdr["id"].ToString();
							obj.Message_title = rdr["title"].ToString();
							obj.Create_date = rdr["kizi_date"].ToString();
							// Weblog_name and Actor_comment are set to empty strings rather than
							// left at their defaults.
							obj.Weblog_name = string.Empty;
							obj.Actor_comment = string.Empty;
							obj.Type = type;
							objList.Add(obj);
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// 記事作成年月取得
		/// </summary>
		public void DoLoadByYearMonth() {

			// maxItems is concatenated as TOP n, so it limits how many months come back, and 0
			// returns no rows. Style 111 cut to char(7) gives "yyyy/mm", so messages are grouped
			// by month, newest month first, and only rows with draft_flag '0' are counted.
			StringBuilder sqlBuf = new StringBuilder();
			Caltalor.Model.MessageInfo obj = new Caltalor.Model.MessageInfo();

			sqlBuf.Append("select top " + this.maxItems + " Convert(char(7),kizi_date,111) as year_month,count(Convert(char(7),kizi_date,111)) as month_count");
			sqlBuf.Append(" from message where draft_flag='0'");
			sqlBuf.Append(" group by Convert(char(7),kizi_date,111)");
			sqlBuf.Append(" order by Convert(char(7),kizi_date,111) desc");

			try {
				//kizi取得
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,sqlBuf.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						while (rdr.Read()){
							obj = new Caltalor.Model.MessageInfo();
							// The fields are reused: Reader_count holds the number of messages in
							// the month and Kizi_date holds the "yyyy/mm" text. For example, three
							// messages in one month give Reader_count "3".
							obj.Reader_count = rdr["month_count"].ToString();
							obj.Kizi_date = rdr["year_month"].ToString();

							objList.Add(obj);
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}

		#endregion

		#region AccessClass

		/// <summary>
		/// DoLoadByFormat uses this to fill one MessageInfo from the current reader row. Title and
		/// content have every "&amp;nbsp;" removed before being passed to
		/// CaltalorNetLib.ConvertUtil.RemoveTagHTML2.
		/// </summary>
		private Caltalor.Model.MessageInfo SetObjectValues(SqlDataReader rdr){

			Caltalor.Model.MessageInfo obj = new Caltalor.Model.MessageInfo();

			try{
				obj.Id = rdr["id"].ToString();
				obj.Category_id = rdr["category_id"].ToString();
				obj.User_id = rdr["user_id"].ToString();
				obj.Title = CaltalorNetLib.ConvertUtil.RemoveTagHTML2(rdr["title"].ToString().Replace("&nbsp;",""));
				obj.Content = CaltalorNetLib.ConvertUtil.RemoveTagHTML2(rdr["content"].ToString().Replace("&nbsp;",""));
				obj.Comment_flag = rdr["comment_flag"].ToString();
				obj.Track_back_flag = rdr["track_back_flag"].ToString();
				obj.Ping_id = rdr["ping_id"].ToString();
				obj.Draft_flag = rdr["draft_flag"].ToString();
				obj.Comment_count = rdr["comment_count"].ToString();
				obj.Track_back_count = rdr["track_back_count"].ToString();
				obj.Reader_count = rdr["reader_count"].ToString();
				obj.Expire_date = rdr["expire_date"].ToString();
				obj.Kizi_date = rdr["kizi_date"].ToString();
				obj.Create_date = rdr["create_date"].ToString();
				obj.Update_date = rdr["update_date"].ToString();
			}catch{

			}
			return obj;
		}

		/// <summary>
		/// 月の何日投稿しているか
		/// </summary>
		/// <param name="whereStr">WHERE条件式</param>
		public void DoLoadDayInArrange(string whereStr){
			// DAY() yields the day of the month, 1 to 31, which is stored as text in Kizi_date.
			// distinct applies to the (id, day) pair, so each message appears once. whereStr is
			// appended right after " from message" and must start with a space.
			StringBuilder sqlBuf = new StringBuilder();
			Caltalor.Model.MessageInfo obj = new Caltalor.Model.MessageInfo();

			sqlBuf.Append("select distinct id,DAY(kizi_date) as kizi_date");
			sqlBuf.Append(" from message");
			sqlBuf.Append(whereStr);

			try {
				//kizi取得
				using (SqlDataReader rdr = SqlDbAccess.ExecuteReader(SqlDbAccess.CONN_STRING_NON_DTC,CommandType.Text,sqlBuf.ToString(), this.GetType().Name)){
					if (rdr.HasRows){
						while (rdr.Read()){
							obj = new Caltalor.Model.MessageInfo();
							obj.Id = rdr["id"].ToString();
							obj.Kizi_date = rdr["kizi_date"].ToString();

							objList.Add(obj);
						}
					}
				}
			}catch (Exception ex) {
				throw ex;
			}
		}

		#endregion
	}
	#endregion
}
