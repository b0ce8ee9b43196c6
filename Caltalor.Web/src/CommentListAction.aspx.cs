/*
 * Lists blog comments page by page, with a checkbox on each row, and passes the checked ids to the
 * status-change and delete pages. Page_Load picks the all-users query for administrators or the
 * own-comments query for other users. BindDataAdmin or BindData runs that query, asks GetOrderStr
 * for the ORDER BY clause and asks FillPaging for the page links. Sort columns persist in
 * Session["CommentListActionOrderList"] across requests. On each postback the checked ids are
 * written as a comma-separated string to Session["SelectedList"] before any button handler runs,
 * and the change and delete buttons redirect only when that string is non-empty.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Caltalor.Controller;
using Caltalor.Model;
namespace Caltalor
{
	/// <summary>
	/// コメント一覧画面
	/// </summary>
	public class CommentListAction : System.Web.UI.Page
	{
		/// <summary>
		/// Each repeater row must hold a CheckBox "chkId" and a Label "id" with the comment id,
		/// because Page_Load and the select buttons look up those controls by id.
		/// </summary>
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.WebControls.Label lblMess;
		protected System.Web.UI.WebControls.Label lblPage;

		/// <summary>
		/// メッセージリソース
		/// </summary>
		private ResourceManager rsMan = null;

		/// <summary>
		/// 選択されたリスト
		/// </summary>
		private string selectedString = string.Empty;

		/// <summary>
		/// 最大表示回数
		/// </summary>
		private int maxItem = 0;

		/// <summary>
		/// Click handlers for these four buttons are attached in InitializeComponent.
		/// </summary>
		protected System.Web.UI.WebControls.Button btnChange;
		protected System.Web.UI.WebControls.Button btnCheckAll;
		protected System.Web.UI.WebControls.Button btnRemoveAll;
		protected System.Web.UI.WebControls.Button btnDeleteComment;
		protected Literal literal2;
		

		/// <summary>
		/// OnInit
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{			
			// Handlers, Page_Load included, are attached during Init so they are in place before
			// the Load and postback events are raised.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{			
			btnChange.Click += new EventHandler(this.btnChange_Click);
			btnCheckAll.Click += new EventHandler(this.btnCheckAll_Click);
			btnRemoveAll.Click += new EventHandler(this.btnRemoveAll_Click);
			btnDeleteComment.Click += new EventHandler(this.btnDeleteComment_Click);
			this.Load += new EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Page_Load
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigureController controller = new ConfigureController();
			UserInfo userInfo = new UserInfo(); //ログインしたユーザーId

			long start = 0;
			int selectedFlag = 0;
			string index = string.Empty;
			CheckBox chk = null;

			SystemAuthority.CheckAuthority(this.Page);

			// maxItem is the page size used for the page count and the row offsets. A value of 0
			// makes the modulo in the bind methods throw, and their catch turns that into the
			// error redirect.
			maxItem = controller.DoGetMaxItem();
			
			// Authority_id "0" selects the all-users query; any other value limits the list to
			// this user's own comments. If there is no session user, the Authority_id check throws
			// and the catch below sends the user to Error.aspx.
			userInfo = (UserInfo)Session[Constant.LOGIN_USER]; //ログインしたユーザーのId

			//メッセージ非表示
			lblMess.Visible = false;
			lblMess.Text = string.Empty;			

			//キャッシュの黙止
			Response.AddHeader("pragma", "no-cache");
			// Together these headers keep the browser from showing a cached copy, so the list is
			// fetched again on each visit.
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";

			try
			{
				// A first GET binds the first page. A postback instead collects the checked ids
				// from the rows restored to the repeater.
				if(this.Page.IsPostBack == false)
				{
					// A fresh GET without a sort or page link forgets earlier sort columns, so the
					// list starts in the default newest-first order; those links keep them.
					if(Request.QueryString["order_by"] == null && Request.QueryString["index"] == null)
					{
						Session.Contents.Remove("CommentListActionOrderList");
					}


					//システム管理者
					if ( userInfo.Authority_id == Constant.AUTHOR_ADMIN)
					{
						BindDataAdmin(0);
					}
					//一般の投稿者
					else
					{
						BindData(0, userInfo.Id);
					}

				}
				else
				{
					//チェックした情報を取る
					foreach(RepeaterItem item in this.rptObj.Items)
					{						
						//checkboxコントロール
						chk = item.FindControl("chkId") as CheckBox;
						// On postback the selection is rebuilt from the rows of the current page
						// only, e.g. "3,7,12". The selectedFlag stops a leading comma before the
						// first id.
						if(chk.Checked == true)
						{
							if(selectedFlag == 0)
							{
								//選択したコメントのId
								selectedString = (item.FindControl("id") as Label).Text.Trim();
								selectedFlag = 1;
							}
							else
							{
								selectedString = selectedString + "," + (item.FindControl("id") as Label).Text.Trim();
							}	  
						}
					}
					// This runs before any rebind below, because DataBind would replace the
					// repeater rows and lose their checked state. When nothing is checked the
					// value is an empty string, which btnChange_Click and btnDeleteComment_Click
					// treat as no selection.
					Session["SelectedList"] = selectedString;
				}
				 
				
				//onclickemeをチェックする
				index = Request.QueryString["index"];				
				// On a GET with index, the list was already bound at offset 0 above, and this
				// binds it again at the requested page. A postback whose URL still carries index
				// rebinds as well.
				if(string.Empty.Equals(index) == false && index != null)
				{
					// index is a 1-based page number. Page 3 with 10 per page gives startFrom 20.
					// A non-numeric index throws and the catch sends the user to Error.aspx.
					start = System.Convert.ToInt64(index);
					//システム管理者
					if ( userInfo.Authority_id == Constant.AUTHOR_ADMIN)
					{
						BindDataAdmin((start - 1) * maxItem);
					}
					//一般の投稿者
					else
					{
						BindData((start - 1) * maxItem, userInfo.Id);
					}
				}

				//onclickemeをチェックする
				if (Request.QueryString["order_by"] != null)
				{
					start = System.Convert.ToInt64(index);
					//システム管理者
					if ( userInfo.Authority_id == Constant.AUTHOR_ADMIN)
					{
						// A sort link restarts from the first row. If order_by and index are both
						// present, this bind runs last, so its first page replaces the paged one.
						BindDataAdmin(0);
					}
					//一般の投稿者
					else
					{
						BindData(0, userInfo.Id);
					}
				}
			}
			catch
			{
				// Also catches the abort of the error redirect in BindData and BindDataAdmin, so this
				// redirect goes to the same error page instead of replacing it.
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
			}

		}

		/// <summary>
		/// DB操作(システム管理者)
		/// </summary>
		/// <param name="startFrom">ページの開始番号</param>
		private void BindDataAdmin(long startFrom)
		{
			// The leading comma means this fragment continues a table list that already contains
			// comment. It joins each comment to its message and to that message's author, with no
			// user filter.
			string stable = ",[user],message where [user].id = message.user_id and message.id = comment.message_id ";
			int pageCount = 0;
			long cnt = 0;
			long start = 0;
			long end = 0;

			//コントローラ
			CommentController controller = new CommentController();
			string order_str = string.Empty;
			ArrayList list = new ArrayList();

			//[リセット]クリック
			if("true".Equals(Request.QueryString["reset"]))
			{
				// Clearing the stored order here means GetOrderStr, called next, returns either
				// the default newest-first order or only the column given in this request.
				Session.Contents.Remove("CommentListActionOrderList");
				order_str = string.Empty;
			}


			order_str = this.GetOrderStr();

			// DoLoadList returns the rows starting at startFrom and sets cnt to the total number
			// of matching rows, and cnt drives the page count.
			try
			{
				//コメントのList
				this.rptObj.DataSource = controller.DoLoadList(stable,order_str, startFrom , out cnt);
				this.rptObj.DataBind();

				//ページ数計算(データ総数 ÷ 一ページ表示データ数)
				if((cnt % maxItem) == 0)
				{
					// This is ceiling division. With maxItem 10, a cnt of 25 gives 3 pages, 20
					// gives 2, and 0 gives 0, for which FillPaging writes no links.
					pageCount = (int)(cnt / maxItem);
				}
				else
				{
					pageCount = (int)(cnt / maxItem) + 1;
				}

				//ページング表示
				FillPaging(pageCount);

				//表示データ数
				start = startFrom * maxItem;
				if(cnt == 0)
				{
					start = start - 1;
				}
				end = (startFrom) * maxItem + maxItem;
				if(end >= cnt)
				{
					end = cnt;
				}
			}
			catch(Exception ex)
			{				
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}


		/// <summary>
		/// DB操作(一般投稿者)
		/// </summary>
		/// <param name="startFrom"></param>
		/// <param name="userId"></param>
		private void BindData(long startFrom, string userId)
		{
			//コントローラ
			CommentController controller = new CommentController();
			string stable = string.Empty;
			string table = string.Empty;
			int pageCount = 0;
			long cnt = 0;
			long start = 0;
			long end = 0;

			string order_Str = string.Empty;
			ArrayList list = new ArrayList();
			//コメントのList

			stable = ",[user],message where [user].id = message.user_id and message.id = comment.message_id and [user].id =";
			// userId is the logged-in user's id, appended after "[user].id =", so only that
			// author's comments are listed.
			table = stable + userId;

			//[リセット]クリック
			if("true".Equals(Request.QueryString["reset"]))
			{
				// As in BindDataAdmin, reset clears the sort columns before GetOrderStr reads
				// them.
				Session.Contents.Remove("CommentListActionOrderList");
				order_Str = string.Empty;
			}


			order_Str = this.GetOrderStr();

			try
			{				

				// The query has the same shape as in BindDataAdmin, but the fragment ends with the
				// user filter, so cnt and the page count cover only this author's comments.
				this.rptObj.DataSource = controller.DoLoadList(table,order_Str, startFrom , out cnt);
				this.rptObj.DataBind();

				//ページ数計算(データ総数 ÷ 一ページ表示データ数)
				if((cnt % maxItem) == 0)
				{
					pageCount = (int)(cnt / maxItem);
				}
				else
				{
					pageCount = (int)(cnt / maxItem) + 1;
				}

				//ページング表示
				FillPaging(pageCount);

				//表示データ数
				start = startFrom * maxItem;
				if(cnt == 0)
				{
					start = start - 1;
				}
				end = (startFrom) * maxItem + maxItem;
				if(end >= cnt)
				{
					end = cnt;
				}
			}
			catch(Exception ex)
			{				
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}

		/// <summary>
		/// ソート ORDER基を生成
		/// </summary>
		/// <returns>order条件文</returns>
		private string GetOrderStr()
		{
			// order_by names the sort column and order gives its direction. Both come from the
			// query string and are null when absent.
			string orderby = Request.QueryString["order_by"];
			string order = Request.QueryString["order"];
			string newOrder = string.Empty;
			string newOrderStr = string.Empty;

			bool notExistOrderFlg = true;

			bool isContent = false;	//comment.contentか
			ArrayList orderList = new ArrayList();

			//列名と並び順は許可された形式のみ受け付ける
			if(orderby != null && Regex.IsMatch(orderby.Trim(), @"^[\w\.\[\]]+$") == false)
			{
				// Only letters, digits, underscores, dots and square brackets pass. So
				// "comment.create_date" is kept, while a value with a space or comma is dropped as
				// if no sort had been requested.
				orderby = null;
			}
			// A direction other than asc or desc becomes empty. Case is ignored and surrounding
			// spaces are allowed. An empty direction leaves the column in SQL's default ascending
			// order.
			if(order != null && Regex.IsMatch(order, @"^\s*(asc|desc)\s*$", RegexOptions.IgnoreCase) == false)
			{
				order = string.Empty;
			}

			if(orderby != null)
			{
				orderby = orderby.Trim();
				// A column ending in "content", in any case, is sorted by its first 10 characters
				// instead. So "comment.content" with "desc" becomes
				// "substring(comment.content,1,10) desc".
				if(orderby.Length >= 7 && orderby.Substring(orderby.Length - 7, 7).ToLower().Equals("content"))
				{
					isContent = true;
				}

				if(isContent == true )
				{
					orderby = "substring(comment.content,1,10)";
					newOrder = orderby + " " + order ;
				}
				else
				{
					// newOrder is always "column direction". With no direction it ends in a space,
					// so the IndexOf(" ") lookup below always finds a separator in stored entries.
					newOrder = orderby + " " + order ;
				}
			}

			//第一回アクセス
			if(Session["CommentListActionOrderList"] == null)
			{
				// With no stored list and no new column, the default newest-first order is
				// returned and nothing is stored. Otherwise the new column starts the list.
				if(newOrder.Equals(string.Empty))
				{
					return " order by comment.create_date DESC";
				}
				orderList.Add(newOrder);		
				Session["CommentListActionOrderList"] = orderList;
				return " order by " + newOrder;
			}

			//それ以外						
			orderList = (ArrayList)Session["CommentListActionOrderList"];
			// A column already in the list moves to the front with its new direction, and a new
			// column is inserted at the front, so the latest click is the primary sort key.
			// Example: ["comment.id asc","comment.create_date desc"] with comment.create_date asc
			// becomes ["comment.create_date asc","comment.id asc"].
			if(newOrder.Equals(string.Empty) == false)
			{
				for(int i = 0; i < orderList.Count; i++)
				{
					int idx = orderList[i].ToString().IndexOf(" ");
					string orderName = orderList[i].ToString().Substring(0, idx);

					if(orderName.Equals(orderby))
					{
						orderList.RemoveAt(i);
						orderList.Insert(0,newOrder);	
						notExistOrderFlg = false;
						break;
					}				
				}
				if(notExistOrderFlg)
				{
					orderList.Insert(0,newOrder);	
				}
			}

			// The new order leads and every other stored entry follows in list order. Because the
			// new order already sits at index 0, the Equals test keeps it from appearing twice.
			// With no new column the stored list is joined as it is, e.g. " order by
			// comment.create_date asc,comment.id asc".
			newOrderStr = newOrder;
			for(int i = 0; i < orderList.Count; i++)
			{
				if(newOrder.Equals(orderList[i].ToString()) == false)
				{
					if(string.Empty.Equals(newOrderStr) )
					{
						newOrderStr = orderList[i].ToString();
					}
					else
					{
						newOrderStr = newOrderStr + "," + orderList[i].ToString();
					}
				}
			}
	
			Session["CommentListActionOrderList"] = orderList;						
			return " order by " + newOrderStr;
		}
		
		/// <summary>
		/// 「クリックしたボタン状態を変更する」クリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnChange_Click(object sender, System.EventArgs e)
		{
			//メッセージを表示
			lblMess.Visible = true;

			//何を選択しない場合エラーメッセージを表示
			if(string.Empty.Equals(Session["SelectedList"].ToString()))
			{
				// Page_Load stores SelectedList on every postback before click events are raised,
				// so the key read above is already set by then.
				rsMan = Application[Constant.APP_RESOURCE] as ResourceManager;
				lblMess.Text = rsMan.GetString("message.notselect");
				return;
			}
			else
			{
				// CommentListChangeAction reads the same SelectedList to show and update the
				// chosen comments.
				Response.Redirect("CommentListChangeAction.aspx");
			}
		}

		/// <summary>
		/// 「クリックしたデーターを削除する」クリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDeleteComment_Click(object sender, System.EventArgs e)
		{
			//メッセージを表示
			lblMess.Visible = true;

			//何を選択しない場合エラーメッセージを表示
			if(string.Empty.Equals(Session["SelectedList"].ToString()))
			{
				rsMan = Application[Constant.APP_RESOURCE] as ResourceManager;
				lblMess.Text = rsMan.GetString("message.notselect");
				return;
			}
			else
			{
				// CommentListDelAction reads SelectedList to show and delete the chosen comments.
				Response.Redirect("CommentListDelAction.aspx");
			}
		}

		/// <summary>
		/// 「選択する」クリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCheckAll_Click(object sender, System.EventArgs e)
		{
			//メッセージを非表示
			lblMess.Visible = false;
			
			//チェックボックスをtrueにセットする
			CheckBox chk = null;
			// Only the rows of the current page are ticked. SelectedList was already built in
			// Page_Load from the earlier state, so the new ticks reach the session only on the
			// next postback.
			foreach(RepeaterItem item in this.rptObj.Items)
			{						
				//checkboxコントロール
				chk = item.FindControl("chkId") as CheckBox;
				chk.Checked = true;
			}
		}


		/// <summary>
		/// 「選択解除する」クリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRemoveAll_Click(object sender, System.EventArgs e)
		{
			//メッセージを非表示
			lblMess.Visible = false;
			
			//チェック解除する
			CheckBox chk = null;
			// As with btnCheckAll_Click, SelectedList keeps the ids collected before this click
			// until the next postback.
			foreach(RepeaterItem item in this.rptObj.Items)
			{						
				//checkboxコントロール
				chk = item.FindControl("chkId") as CheckBox;
				chk.Checked = false;
			}
		}
		
		/// <summary>
		/// ページング表示
		/// </summary>
		/// <param name="total">総ページ数</param>
		private void FillPaging(long total)
		{
			// The label is cleared first so that no links are shown when there are 0 or 1 pages,
			// where the method returns early.
			lblPage.Text = string.Empty;
			string PageStr = string.Empty;
			string ind = Request.QueryString["index"];
			string pre = "";
			int linkIndex = 0;
			
			if(ind != null)
			{
				// Without index, linkIndex stays 0, meaning the first load. A non-numeric value
				// throws into the caller's catch.
				linkIndex = int.Parse(ind);
			}

			if(total == 1)
			{
				return;
			}

			else if(total == 0)
			{
				return;
			}

			else if((linkIndex == 0 && total != 0) || (total < linkIndex))
			{
				// This case covers no index, or an index past the last page: pages 1 to 10 are
				// shown with 1 in red, and an 11th page turns into a 次へ link to page 6. Example:
				// total 15 gives red 1, links 2 to 10, then 次へ to 6.
				for(int i = 1; i < total + 1; i++)
				{
					if ( i == 1 || i == 11 )
					{
						if(i == 11)
						{
							PageStr = PageStr + " <a href='javascript:doPaging(" 
								+ 6


								+ ")'>次へ</a>";
							break;
						}
						PageStr = PageStr + "<font color=red>"
							+ i + "</font>&nbsp;";
					}
					else
					{
						PageStr = PageStr + " <a href='javascript:doPaging(" 
							+ i +
							")'>" + i + "</a>&nbsp;&nbsp;";
					}		
	
				}
				lblPage.Text = "Page　"  + pre + PageStr;
				return;
			}
			//前へ表示：リンク値　4〜「データ変数　ー　5」
			else if(( total > 1 ) && (linkIndex > 4) && (linkIndex <= total - (11 - 5)))
			{
				// This is the middle window, for index 5 up to total-6. It shows pages index-4 to
				// index+5, adds 前へ to index-1 when index is above 5, and ends with 次へ to index+1.
				// Example: total 30 and index 8 show pages 4 to 13 with 8 in red, 前へ to 7 and 次へ
				// to 9.
				for(int i = linkIndex - 4; i <= total; i++)
				{
					if(i > 1 && linkIndex > 5)
					{
						pre = " <a href='javascript:doPaging(" 
							+ (linkIndex - 1) + ")'>前へ</a>&nbsp;&nbsp;";
					}

					if ( i == linkIndex + 6 )
					{
						PageStr = PageStr + " <a href='javascript:doPaging(" 
							+ (linkIndex + 1)


							+ ")'>次へ</a>";
						break;
					}

					if ( linkIndex == i )
					{
						PageStr = PageStr + "<font color=red>"
							+ i + "</font>&nbsp;";
					}
					else
					{
						PageStr = PageStr + " <a href='javascript:doPaging(" 
							+ i + ")'>" + i + "</a>&nbsp;&nbsp;";
					}		
				}
				lblPage.Text = "Page　"  + pre + PageStr;
				return;
			}
			//リンク値　1〜１０しか表示しない場合
			else if(( total > 1 ) && (total < 11 ) && ( linkIndex > 4 ) && (linkIndex < 11 ))
			{
				// With at most 10 pages and index 5 to 10, every page is listed with the current
				// one in red, and there is no 前へ or 次へ.
				for(int i = 1; i <= total; i++)
				{
					if ( linkIndex == i )
					{
						PageStr = PageStr + "<font color=red>"
							+ i + "</font>&nbsp;";
					}
					else
					{
						PageStr = PageStr + " <a href='javascript:doPaging(" 
							+ i + ")'>" + i + "</a>&nbsp;&nbsp;"; 
					}		
				}
				lblPage.Text = "Page　"  + pre + PageStr;
				return;
			}
			//次へ
			else if(( total > 1 ) && (linkIndex > 4) && (linkIndex > total - (11 - 5)))
			{
				// Near the end, with index above total-6, the last ten pages are shown with no 次へ.
				// This case is reached only with more than 10 pages, since fewer are handled
				// above, so the window starts at page 2 or later. Example: total 30 and index 27
				// show pages 21 to 30 and 前へ to 26.
				for(long i = total - 9; i <= total; i++)
				{
					if(i > 1 && linkIndex > 5)
					{
						pre = " <a href='javascript:doPaging(" 
							+ (linkIndex - 1) + ")'>前へ</a>&nbsp;&nbsp;";
					}

					if ( linkIndex == i )
					{
						PageStr = PageStr + "<font color=red>"
							+ i + "</font>&nbsp;";
					}
					else
					{
						PageStr = PageStr + " <a href='javascript:doPaging(" 
							+ i + ")'>" + i + "</a>&nbsp;"; 
					}		
				}
				lblPage.Text = "Page　"  + pre + PageStr;
			}
			else		
			{
				//１１以後は表示しない
				for(int i = 1; i < total + 1; i++)
				{
					// The remaining case is an index below 5. Pages 1 to 10 are shown with the
					// current one in red, then 次へ to page 6 if an 11th page exists. Example: total
					// 15 and index 3 show links 1 and 2, red 3, links 4 to 10 and 次へ to 6.
					if ( i != linkIndex && i != 11)
					{
						PageStr = PageStr + " <a href='javascript:doPaging(" 
							+ i +
							")'>" + i + "</a>&nbsp;&nbsp;";
					}
					//次へリンクを表示する
					else
					{	
						if(i == 11)
						{
							PageStr = PageStr + " <a href='javascript:doPaging(" 
								+ 6 + ")'>次へ</a>" 
								;
							break;
						}
						PageStr = PageStr + "<font color=red>"
							+ linkIndex + "</font>&nbsp;";
					}						
				}
				lblPage.Text = "Page　"  + pre + PageStr;
			}
		}

		/// <summary>
		/// ステータスを判断する
		/// </summary>
		/// <param name="inputStr">ステータスの値</param>
		/// <returns></returns>
		public static string GetStatus(string inputStr)
		{
			//コメントが「公開」の場合
			if(inputStr.Trim() == Constant.COMMENT_STATUS_PUBLIC)
			{
				// Only a trimmed value equal to COMMENT_STATUS_PUBLIC shows as 公開. Every other
				// value, including an empty one, shows as 非公開, and a null input throws from Trim.
				return Constant.OPEN;
			}
			else
			{
				return Constant.NONOPEN;
			}

		}

		/// <summary>
		/// 内容を規定の文字数で省略する
		/// </summary>
		/// <param name="inputStr"></param>
		/// <returns></returns>
		public static string ReplaceTags(String inputStr)
		{
			string result = string.Empty;


			// Text longer than NUMBER_CHAR_CONTENT_MESSAGE (100) characters is cut to that length
			// plus "...", so 150 characters become 103. Shorter text is returned unchanged.
			if(inputStr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE)
			{
				result = inputStr.Substring(0,Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			else
			{
				result = inputStr;
			}
			return result;
		}
	}
}
