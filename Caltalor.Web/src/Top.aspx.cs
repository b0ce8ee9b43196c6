/*
 * Builds the top page of the weblog, showing the five most recent messages, comments and track
 * backs plus the configured weblog name. Page_Load checks authority and turns off caching, then
 * fills the data only on the first request. RepeaterNew picks its queries by the session user's
 * authority: a general user sees only activity on their own messages, an admin sees everything. It
 * shortens and HTML-encodes each value, then builds table-cell markup linking to Home.aspx and
 * binds one table to each repeater. BindData reads the first configuration record and writes its
 * escaped weblog name into the literal.
 */
namespace Caltalor
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Web; 
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;	
	using System.Resources;
	using System.Data.SqlClient;
	using Caltalor.Model;
	using Caltalor.Controller;
	using Caltalor.DBAccess;
	
	/// <summary>
	/// Top の概要の説明です。
	/// </summary>
	public class Top : System.Web.UI.Page
	{	
		/// <summary>
		/// Receives the recent-message rows built in RepeaterNew; repeater2 receives the comment
		/// rows and repeater3 the track back rows.
		/// </summary>
		protected System.Web.UI.WebControls.Repeater repeater;
		protected System.Web.UI.WebControls.Repeater repeater2;
		protected System.Web.UI.WebControls.Repeater repeater3;
		/// <summary>
		/// Created anew on each RepeaterNew call; SqlDataAdapter.Fill opens a closed connection
		/// itself and closes it again after filling.
		/// </summary>
		protected System.Data.SqlClient.SqlConnection dbConnection;	
		/// <summary>
		/// Receives the HTML-escaped weblog name set in BindData.
		/// </summary>
		protected System.Web.UI.WebControls.Literal literal;
		protected System.Web.UI.WebControls.Literal literal2;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// システム権限のチェックを行います。
			SystemAuthority.CheckAuthority(this.Page);
			// These three headers stop browsers and proxies from storing the page, so a return
			// visit runs the queries again instead of showing old lists.
			Response.AddHeader("pragma","no-cache");
			Response.AddHeader("cache-control","private");
			Response.CacheControl="no-cache";
			// 一番最初のアクセスのみ処理を行う
			if(!IsPostBack)
			{
				// 最新の記事のリピータの処理
				RepeaterNew();
				// 環境設定からTop画面に受け渡す処理
				BindData();
			}
		}
		/// <summary>
		/// Runs three TOP 5 queries, newest update_date first, and turns each result into a
		/// two-column table of ready-made cell markup. The tables are bound to repeater, repeater2
		/// and repeater3 in that order.
		/// </summary>
		private void RepeaterNew()
		{
			string SQLstrMessage = string.Empty;
			string SQLstrComment = string.Empty;
			string SQLstrTrackBack = string.Empty;
			UserInfo objUser = new UserInfo();
			CategoryController categoryController  = new CategoryController();
			// ユーザー情報の取得
			objUser = Session[Constant.LOGIN_USER] as UserInfo;
			
			// 一般ユーザーの時
			if(objUser.Authority_id == Constant.AUTHOR_USER)
			{	SQLstrMessage = "select TOP 5 id,title,update_date from  message where user_id=@user_id order by update_date DESC";
				// The join keeps only comments whose message belongs to the user. The track back
				// query below uses the same join.
				SQLstrComment = "select TOP 5 b.message_id,b.content,b.update_date from message as a, comment as b where a.id = b.message_id and a.user_id=@user_id order by b.update_date DESC";
				SQLstrTrackBack = "select TOP 5 b.message_id,b.title,b.update_date from message as a, track_back as b where a.id = b.message_id and a.user_id=@user_id order by b.update_date DESC";
			}
			// 管理者ユーザの時
			else if(objUser.Authority_id == Constant.AUTHOR_ADMIN)
			{	SQLstrMessage = "select TOP 5 id,title,update_date from  message order by update_date DESC";
				// The admin queries have no @user_id placeholder, so they read every row of each
				// table.
				SQLstrComment = "select TOP 5 message_id,content,update_date from  comment order by update_date DESC";
				SQLstrTrackBack = "select TOP 5 message_id,title,update_date from  track_back order by update_date DESC";
			}

			dbConnection = new SqlConnection(SqlDbAccess.CONN_STRING_NON_DTC);				
			SqlDataAdapter myCommand = new SqlDataAdapter(SQLstrMessage,dbConnection);	//messageをロード
			SqlDataAdapter myCommand2 = new SqlDataAdapter(SQLstrComment,dbConnection);//commentをロード
			SqlDataAdapter myCommand3 = new SqlDataAdapter(SQLstrTrackBack,dbConnection);//track_backをロード
			// Only the general-user SQL contains @user_id, so the parameter is added only in that
			// case. It must be added before the Fill calls below run the commands.
			if(objUser.Authority_id == Constant.AUTHOR_USER)
			{
				myCommand.SelectCommand.Parameters.AddWithValue("@user_id", objUser.Id);
				myCommand2.SelectCommand.Parameters.AddWithValue("@user_id", objUser.Id);
				myCommand3.SelectCommand.Parameters.AddWithValue("@user_id", objUser.Id);
			}
			DataSet ds = new DataSet();
			DataSet ds2 = new DataSet();
            DataSet ds3 = new DataSet();

			// Each query fills its own DataSet, so Tables[0] below is always that query's result.
			myCommand.Fill(ds,"message");
			myCommand2.Fill(ds2,"comment");
			myCommand3.Fill(ds3,"track_back");
			
			DataTable dt   = ds.Tables[0];
			DataTable dt2  = ds2.Tables[0];
            DataTable dt3  = ds3.Tables[0];
    
			DataRowCollection dRows  = dt.Rows;
			DataRowCollection dRows2 = dt2.Rows;
            DataRowCollection dRows3 = dt3.Rows;

			// These are parallel arrays indexed by row position, so entry count of each array
			// lines up with row count of the matching table built further down.
			string[] ReplIdMessage = new string[dRows.Count];
			string[] ReplTitleMessage =new string[dRows.Count];	//件名 = message.title
			string[] ReplUpdateDateMessage = new string[dRows.Count];

			string[] ReplIdComment = new string[dRows2.Count];
			string[] ReplContentComment = new string[dRows2.Count];	//内容 = comment.content
			string[] ReplUpdateDateComment = new string[dRows2.Count];			
			string[] ReplIdTrackBack = new string[dRows3.Count];
			string[] ReplTitleTrackBack = new string[dRows3.Count];    //件名 = trackback.title(MessageのDetail画面ではContext)
			string[] ReplUpdateDateTrackBack = new string[dRows3.Count];

			for(int count = 0; count < dRows.Count; count++  )
			{	// 記事ID
				ReplIdMessage[count] = (dRows[count][0].ToString());
				// Values of ten or more characters are cut to their first ten; a value of exactly
				// ten is left unchanged. For example, "123456789012" becomes "1234567890".
				if(ReplIdMessage[count].Length >=10)
				{
					ReplIdMessage[count] = ReplIdMessage[count].Substring(0,10);
				}
				
				ReplTitleMessage[count] = (dRows[count][1].ToString());
				if(ReplTitleMessage[count].Length >=10)
				{
					ReplTitleMessage[count] = ReplTitleMessage[count].Substring(0,10);
				}
				// Encoding runs after the cut, so a title like "a&b" comes out as "a&amp;b". The
				// visible text is at most ten characters, but the markup can be longer.
				ReplTitleMessage[count] = HttpUtility.HtmlEncode(ReplTitleMessage[count]);
				
				// The date keeps only the first ten characters of the value's string form.
				ReplUpdateDateMessage[count] = (dRows[count][2].ToString());
				if(ReplUpdateDateMessage[count].Length >=10)
				{
					ReplUpdateDateMessage[count] = ReplUpdateDateMessage[count].Substring(0,10);
				}
			}
			
			// Comments get the same treatment as messages: the id, content and date are cut to ten
			// characters, and only the content is encoded.
			for(int count = 0; count < dRows2.Count; count++  )
			{
				ReplIdComment[count] = (dRows2[count][0].ToString());
				if(ReplIdComment[count].Length >=10)
				{
					ReplIdComment[count] = ReplIdComment[count].Substring(0,10);
				}
				
				ReplContentComment[count] =(dRows2[count][1].ToString());
				if(ReplContentComment[count].Length >=10)
				{
					ReplContentComment[count] = ReplContentComment[count].Substring(0,10);
				}
				ReplContentComment[count] = HttpUtility.HtmlEncode(ReplContentComment[count]);
				
				ReplUpdateDateComment[count] = (dRows2[count][2].ToString());
				if(ReplUpdateDateComment[count].Length >=10)
				{
					ReplUpdateDateComment[count] = ReplUpdateDateComment[count].Substring(0,10);
				}
			}
            
            // Track backs follow the same pattern, with the title as the text column.
            for(int count = 0; count < dRows3.Count; count++  )
			{
				ReplIdTrackBack[count] = (dRows3[count][0].ToString());
				if(ReplIdTrackBack[count].Length >=10)
				{
					ReplIdTrackBack[count] = ReplIdTrackBack[count].Substring(0,10);
				}
				
				ReplTitleTrackBack[count] =(dRows3[count][1].ToString());
				if(ReplTitleTrackBack[count].Length >=10)
				{
					ReplTitleTrackBack[count] = ReplTitleTrackBack[count].Substring(0,10);
				}
				ReplTitleTrackBack[count] = HttpUtility.HtmlEncode(ReplTitleTrackBack[count]);
				
				ReplUpdateDateTrackBack[count] = (dRows3[count][2].ToString());
				if(ReplUpdateDateTrackBack[count].Length >=10)
				{
					ReplUpdateDateTrackBack[count] = ReplUpdateDateTrackBack[count].Substring(0,10);
				}
			}

			DataTable messageTable = new DataTable();
			DataRow messageRow;

			DataTable commentTable = new DataTable();
			DataRow commentRow;

            DataTable trackBackTable = new DataTable();

			// Despite the column names, "id" holds the finished link cell and "update_date" holds
			// the date cell.
			messageTable.Columns.Add(new DataColumn("id",typeof(String)));
			messageTable.Columns.Add(new DataColumn("update_date",typeof(String)));

			commentTable.Columns.Add(new DataColumn("id",typeof(String)));
			commentTable.Columns.Add(new DataColumn("update_date",typeof(String)));	

            trackBackTable.Columns.Add(new DataColumn("id",typeof(String)));
			trackBackTable.Columns.Add(new DataColumn("update_date",typeof(String)));	

			DataRow trackBackRow;
            String pageUrl = Request.Url.GetLeftPart(UriPartial.Path);
            // GetLeftPart(UriPartial.Path) drops any query string. The text after the last slash
            // is replaced, so a path ending in /app/Top.aspx becomes one ending in /app/Home.aspx.
            String homeUrl    = pageUrl.Substring(0, pageUrl.LastIndexOf("/") + 1) + "Home.aspx";
			for(int count = 0; count < dRows.Count; count ++)
			{
				messageRow = messageTable.NewRow();

                // Rows at even positions (0, 2, 4) get the gray background, so shading alternates
                // down the list.
                if (count % 2 ==0)
					{
						// The link passes the message id as eid to Home.aspx.
						messageRow[0]="<td align=left  bgcolor=#e9e9e9 width=50%><font size=3><a href=\""+ homeUrl +"?eid=" + ReplIdMessage[count] +"\" target=blank>"+ReplTitleMessage[count]+"</font></td>";
						messageRow[1]="<td  align=right bgcolor=#e9e9e9 width=50%><font size=3>"+ReplUpdateDateMessage[count]+"</font></td>";
					}
					else
					{
						messageRow[0]="<td align=left width=50%><font size=3><a href=\""+ homeUrl+"?eid=" + ReplIdMessage[count] +"\" target=blank>"+ReplTitleMessage[count]+"</font></td>";
						messageRow[1]="<td  align=right width=50%><font size=3>"+ReplUpdateDateMessage[count]+"</font></td>";
					}
				

				messageTable.Rows.Add(messageRow);
			}

			for(int count = 0; count < dRows2.Count; count ++)
			{
				commentRow = commentTable.NewRow();
                    
                if (count % 2 ==0)
					{
						// Comment links add the #comments fragment, so the browser jumps to the
						// comment section of the message.
						commentRow[0]="<td align=left  bgcolor=#e9e9e9 width=50%><font size=3><a href=\"" +homeUrl+"?eid=" + ReplIdComment[count] +"#comments\" target=blank>"+ReplContentComment[count]+"</td>";
						commentRow[1]="<td align=right  bgcolor=#e9e9e9 width=50%><font size=3>"+ReplUpdateDateComment[count] + "</td>";
					}
					else
					{
						commentRow[0]="<td align=left width=50%><font size=3><a href=\""+homeUrl+"?eid=" + ReplIdComment[count] +"#comments\" target=blank>"+ReplContentComment[count]+"</td>";
						commentRow[1]="<td align=right width=50%><font size=3>"+ReplUpdateDateComment[count] + "</td>";
					}
				

				commentTable.Rows.Add(commentRow);
			}
            
            for(int count = 0; count < dRows3.Count; count ++)
			{
				trackBackRow = trackBackTable.NewRow();

				if (count % 2 ==0)
					{
						// Track back links add the #trackback fragment in the same way.
						trackBackRow[0]="<td align=left  bgcolor=#e9e9e9 width=50%><font size=3><a href=\""+homeUrl+"?eid=" + ReplIdTrackBack[count] +"#trackback\" target=blank>"+ReplTitleTrackBack[count]+"</td>";
						trackBackRow[1]="<td align=right  bgcolor=#e9e9e9 width=50%><font size=3>"+ReplUpdateDateTrackBack[count] + "</td>";
					}
					else
					{
						trackBackRow[0]="<td align=left width=50%><font size=3><a href=\""+ homeUrl+"?eid=" + ReplIdTrackBack[count] +"#trackback\" target=blank>"+ReplTitleTrackBack[count]+"</td>";
						trackBackRow[1]="<td align=right width=50%><font size=3>"+ReplUpdateDateTrackBack[count] + "</td>";
					}

				trackBackTable.Rows.Add(trackBackRow);
			}
			
			// Each table is wrapped in a DataView before binding. With zero rows, the repeater
			// simply renders no items.
			DataView myDataView  = new DataView(messageTable);
			this.repeater.DataSource	= myDataView;
			this.repeater.DataBind();
			DataView myDataView2 = new DataView(commentTable);
			this.repeater2.DataSource	= myDataView2;
			this.repeater2.DataBind();
            DataView myDataView3 = new DataView(trackBackTable);
			this.repeater3.DataSource	= myDataView3;
			this.repeater3.DataBind();
		}
		/// <summary>
		/// Reads the first configuration record and shows its weblog name, escaped for HTML.
		/// </summary>
		private void BindData()
		{
			long totalRec = 0;
			string sort = "id";
			string whereSql = string.Empty;
			ArrayList arrL = new ArrayList();
			TemplateController templateController  = new TemplateController();
			ConfigureInfo configureInfo = new ConfigureInfo();
			ConfigureController configureController = new ConfigureController();

			arrL = templateController.DoLoadList(whereSql, sort, 0, out totalRec);
			totalRec = 0;

			arrL = new ArrayList();
			// DoLoadList reports the record count through totalRec, which decides below whether a
			// record is used.
			arrL = configureController.DoLoadList(whereSql,sort, 0, out totalRec);
	
			// With no configuration record, the freshly constructed ConfigureInfo stays in use.
			if(totalRec > 0)
			{
				configureInfo = arrL[0] as ConfigureInfo;
			}
            // The ampersand is replaced first; otherwise the "&" inside "&lt;" and "&gt;" would be
            // escaped again. For example, "A&B<C>" becomes "A&amp;B&lt;C&gt;".
            configureInfo.Weblog_name = configureInfo.Weblog_name.Replace("&","&amp;");
            configureInfo.Weblog_name = configureInfo.Weblog_name.Replace("<","&lt;");
            configureInfo.Weblog_name = configureInfo.Weblog_name.Replace(">","&gt;");
			this.literal.Text = configureInfo.Weblog_name;
		}
		#region Web フォーム デザイナで生成されたコード
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that the Load and ItemCommand handlers
		/// are attached before those events fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.repeater.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.repeater_ItemCommand);
			this.repeater2.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.repeater2_ItemCommand);
			this.repeater3.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.repeater3_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		private void repeater_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
		}

		private void repeater3_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
		}

		private void repeater2_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
		}
	}
}
