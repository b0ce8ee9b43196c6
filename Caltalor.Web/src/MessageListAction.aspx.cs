using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using CaltalorNetLib;
using Caltalor.Controller;
using Caltalor.Model;

namespace Caltalor
{
	/// <summary>
	/// Summary description for MessageListAction.
	/// </summary>
	public class MessageListAction : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.TextBox txtSearch;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Label lblPage;
		protected System.Web.UI.WebControls.Label lblError;
		protected ResourceManager rsMan;
		protected System.Web.UI.WebControls.Literal literal2;

		protected int paged ;
		protected int maxItem = 0;
		private string selectedString = string.Empty;

		private void Page_Load(object sender, System.EventArgs e)
		{
			SystemAuthority.CheckAuthority(this.Page);
			ConfigureController configObj = new ConfigureController();
			string strCateID = string.Empty;
			string indexStr = string.Empty;
			string whereStr = string.Empty;
			int count= 0;
			CheckBox objCheck;
			long startFrom = 0;
			bool bExecute = false;
			bool searchChanged = false;
			bool categoryChanged = false; 

			Response.AddHeader("pragma","no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";
		
			rsMan = this.Application[Constant.APP_RESOURCE] as ResourceManager;

			lblError.Visible = false;
			lblError.Text = "";
			//get the info for the max number of the message per page
			maxItem = configObj.DoGetMaxItem();
			
			// ページ内の正常な最初のロードのみ、必要な情報をセッションに保存
			// after deleted st the confirmed page
			if (!this.Page.IsPostBack)
			{
				Session["PageIndex"] = 0;
				BindDataCategory();  // カテゴリーのドロップダウンを作る
				// A cate_id means the edit page sent the user back, so its category, saved page
				// and search are restored.
				strCateID = Request.QueryString["cate_id"];
				// when rendered from other pages,display as set stat;
				if (!string.Empty.Equals(strCateID) && strCateID != null)
				{
					DislaySelectedCategory();
					if (Session["MessageListActionPageIndex"] != null)
					{
						indexStr = Session["MessageListActionPageIndex"].ToString();
					}
					if (Session["MessageListActionSearch"] != null)
					{
						txtSearch.Text = Session["MessageListActionSearch"].ToString();
					}
					// if not empty
					if (!string.Empty.Equals(indexStr))
					{
						startFrom = Convert.ToInt64(indexStr);
						whereStr = GetWhereStr();
						// Page n starts at (n-1)*maxItem, e.g. page 3 with maxItem 10 passes 20.
						BindData((startFrom-1)*maxItem,whereStr);
					}
					else
					{
						BindData(0,GetWhereStr());
					}
					bExecute = true;
				}
				// otherwise by the function:confirm list action after pressing delete button
				else
				{
					// Without cate_id, a category carried over from the confirm page is reselected
					// once and then forgotten. Page and search are always dropped.
					if (Session["MessageConfirmListActionCategoryID"] != null)
					{
						Session["MessageListActionCategoryID"] = Session["MessageConfirmListActionCategoryID"];
						Session.Contents.Remove("MessageConfirmListActionCategoryID");
						DislaySelectedCategory();
					}
					else
					{
						Session.Contents.Remove("MessageListActionCategoryID");
					}
					Session.Contents.Remove("MessageListActionPageIndex");
					Session.Contents.Remove("MessageListActionSearch");
				}// if get the querystring

				// hdCategoryID is posted only when the confirm page transfers here. Its search
				// text comes back in hdSearchStr and the list restarts at the first page.
				strCateID = Request.Form["hdCategoryID"];
				if (!string.Empty.Equals(strCateID) && strCateID != null)
				{
					txtSearch.Text = Request.Form["hdSearchStr"];
					BindData(0,GetWhereStr());
					bExecute = true;
				}
				// With nothing bound yet, run the default search, which also records category,
				// search and page in the session.
				if (!bExecute)
				{
					btnSearch_Click(sender,e);
					bExecute = true;
				}
			}
			else  // when page is post back
			{
				// to get the list selected after triger the button with server controller event
				count = 0;
				// Page_Load runs before click handlers, so SelectedList reflects the boxes ticked
				// in this postback when btnDelete_Click reads it.
				foreach (RepeaterItem item in rptObj.Items)
				{
					// Every row must hold a chkId check box and an id label, or this throws.
					objCheck = item.FindControl("chkId") as CheckBox;
					if (objCheck.Checked)
					{
						// to deal with the first condition
						if (count == 0)
						{
							selectedString = (item.FindControl("id") as Label).Text.Trim();
							count = 1;
						}
						else
						{
							// Builds a comma list of row ids, e.g. "3,7,12". Nothing ticked leaves
							// it empty, and btnDelete_Click then shows message.notselect.
							selectedString = selectedString + "," + (item.FindControl("id") as Label).Text.Trim();
						}
					}
				}
				Session["SelectedList"] = selectedString;
			}
						
			//get index and set
			startFrom = 0;
			indexStr = Request.QueryString["index"];
			// IndexStr != null when click [back]/[n] button
			// if changed some values then when you click then,you'll get into the diffent condition
			if(indexStr != null)
			{
				Session["MessageListActionPageIndex"] = indexStr;
			}
			// A paging link stores the current search and category in the session before binding
			// the requested page.
			if (!string.Empty.Equals(indexStr) && indexStr != null && !bExecute)
			{
				if (Session["MessageListActionSearch"] != null)
				{
					searchChanged = !(txtSearch.Text.Equals(Session["MessageListActionSearch"].ToString()));
				}
				if (searchChanged)
				{
					Session["MessageListActionSearch"] = txtSearch.Text;
				}
				if (Session["MessageListActionCategoryID"] != null)
				{
					// Both category ids must parse as Int16 (-32768 to 32767), otherwise this
					// throws.
					categoryChanged = !(Convert.ToInt16(ddlCategory.SelectedValue) == Convert.ToInt16(Session["MessageListActionCategoryID"].ToString()));
				}
				if (categoryChanged)
				{
					Session["MessageListActionCategoryID"] = ddlCategory.SelectedValue;
				}
				startFrom = Convert.ToInt64(indexStr);
				DislaySelectedCategory();
				whereStr = GetWhereStr();
				BindData((startFrom-1)*maxItem,whereStr);
				bExecute = true;
			}

			// when order button be triggered
			if (Request.QueryString["order_by"] != null && !bExecute)
			{
				if (Session["MessageListActionSearch"] != null)
				{
					searchChanged = !(txtSearch.Text.Equals(Session["MessageListActionSearch"].ToString()));
				}
				if (searchChanged)
				{
					Session["MessageListActionSearch"] = txtSearch.Text;
				}
				if (Session["MessageListActionCategoryID"] != null)
				{
					categoryChanged = !(Convert.ToInt16(ddlCategory.SelectedValue) == Convert.ToInt16(Session["MessageListActionCategoryID"].ToString()));
				}
				if (categoryChanged)
				{
					Session["MessageListActionCategoryID"] = ddlCategory.SelectedValue;
				}
				
				startFrom = Convert.ToInt64(indexStr);
				DislaySelectedCategory();
				whereStr = GetWhereStr();  //look out
				BindData(0,whereStr);
				bExecute = true;
			}
			
		}

		#region Web Form デザイナから生成されたコード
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void BindDataCategory()
		{
			ArrayList objList = new ArrayList();
			CategoryController objController = new CategoryController();

			ddlCategory.Items.Clear();
			try 
			{
				objList = objController.DoLoadCategory("-1");
				// The "all" entry comes first, so index 0 means no category filter.
				ListItem item = new ListItem(Constant.CONDITION_ALL, Constant.CONDITION_ALL_VALUE.ToString());
				ddlCategory.Items.Add(item);

				foreach(CategoryInfo cate in objList)
				{
					if (cate.Parent_id.Equals("1"))
					{
						cate.Name = "-|" + cate.Name;
					}
					else if (!(cate.Parent_id.Equals("0")))
					{
						cate.Name = "---|" + cate.Name;
					}
					ddlCategory.Items.Add(new ListItem(
						HttpUtility.HtmlDecode(cate.Name),
						cate.Id)
						);
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}
		
		private void DislaySelectedCategory()
		{
			ddlCategory.SelectedIndex = 0;
			if (Session["MessageListActionCategoryID"] != null)
			{
				// Setting a value that is not among the items throws.
				ddlCategory.SelectedValue = Session["MessageListActionCategoryID"].ToString();
			}
		}

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			string whereStr = string.Empty;
			ArrayList objList = new ArrayList();
			MessageController objController = new MessageController();
			// Remembered so later paging, sorting and returns from other pages rebuild the same
			// query.
			Session["MessageListActionCategoryID"] = ddlCategory.SelectedValue;
			Session["MessageListActionSearch"] = txtSearch.Text;
			Session["MessageListActionPageIndex"] = Request.QueryString["index"];
			whereStr = GetWhereStr();
			//ページの総ページ数
			BindData(0,whereStr);
		}

		/// <summary>
		/// let the draft_flag be visual
		/// </summary>
		/// <param name="flag">translated</param>
		/// <returns></returns>
		public static string TranlateDraftFlag(string flag)
		{
			string resultStr = string.Empty;
			if (Constant.DRAFT_FLAG.Equals(flag))
			{
				resultStr = Constant.STR_DRAFT;
			}
			if (Constant.NO_DRAFT_FLAG.Equals(flag))
			{
				resultStr = Constant.STR_NO_DRAFT;
			}
			return resultStr;
		}

		/// <summary>
		/// to chieck out the content length and deal with
		/// </summary>
		/// <param name="inputStr">the ori content str</param>
		/// <returns>the result str</returns>
		public static string ReplaceTags(string inputStr)
		{
			string resultstr = string.Empty;
			if (inputStr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE) 
			{
				resultstr = inputStr.Substring(0, Constant.NUMBER_CHAR_CONTENT_MESSAGE);
			}
			else
			{
				resultstr = inputStr;
			}
			return resultstr;
		}

		/// <summary>
		/// to chieck out the content length and deal with
		/// </summary>
		/// <param name="inputStr">the ori content str</param>
		/// <returns>the result str</returns>
		public static string ReplaceDelTags(string inputStr)
		{
			string resultstr = string.Empty;
			resultstr = CaltalorNetLib.ConvertUtil.RemoveTagHTML(inputStr);
			resultstr = HttpUtility.HtmlDecode(resultstr);
			if (resultstr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE) 
			{
				resultstr = resultstr.Substring(0, Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			resultstr = HttpUtility.HtmlEncode(resultstr);
			return resultstr;
		}

		/// <summary>
		/// to display the link
		/// </summary>
		/// <param name="messageId">message.id</param>
		/// <param name="count">the reader number</param>
		/// <returns>if don't have then display the number as the ori</returns>
		public static string DislayReaderLink(string messageId,string count)
		{
			// count must parse as an integer. Zero or less is shown as plain text.
			long countNum = Convert.ToInt64(count);
			string returnStr = string.Empty;
			if (countNum > 0)
			{
				returnStr = "<A href='xxx.htm' onclick=\"window.open('ReaderListAction.aspx?id=" + messageId + "', '_blank', 'width=400,height=400'); return false;\">" + count + "</A>";
			}
			else
			{
				returnStr = count;
			}
			return returnStr;
		}

		/// <summary>
		/// result out the message list
		/// </summary>
		/// <param name="startFrom">the stat start instance</param>
		/// <param name="whereStr">the where sql string sent to stored procedure</param>
		private void BindData(long startFrom,string whereStr)
		{
			//ページの総ページ数
			int pageTotal = 0;
			long total = 0;
			long frontTotal = 0;
			long lastTotal = 0;
			string orderStr = string.Empty;
			ArrayList objList = new ArrayList();
			
			MessageController messageObj = new MessageController();
			
			// get order condition
			orderStr = GetOrderStr();
			try
			{
				// load the entries
				objList = messageObj.DoLoadListByFormat(whereStr,orderStr,startFrom,out total);
				// bind the repeater to the loaded entries
				rptObj.DataSource = objList; 
				rptObj.DataBind();

				// specifc the page number
				// get the total number of the page
				if ((total % maxItem) == 0)
				{
					pageTotal = (int)(total/maxItem);
				}
				else
				{
					pageTotal = (int)(total/maxItem) + 1;
				}
				//display the page info 
				FillPaging(pageTotal);
				// please refer to the sql for the calculating check
				// need front check
				frontTotal = startFrom * maxItem;
				// as the limition that the initial record is 0
				if (total == 0)
				{
					frontTotal = frontTotal -1;
				}
				// need front check
				lastTotal = startFrom * maxItem + maxItem;
				// need last check
				if (lastTotal > total)
				{
					lastTotal = total;
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}

		/// <summary>
		/// to build the where string
		/// </summary>
		/// <returns>the result string</returns>
		private string GetWhereStr()
		{
			string whereStr = string.Empty;
			string strCateID = string.Empty;
			//for the category
			string id = ddlCategory.SelectedValue;
			//for the search str
			string strSearch = txtSearch.Text;
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			UserInfo objUser = new UserInfo();
			CategoryController objController = new CategoryController();
			objUser = Session[Constant.LOGIN_USER] as UserInfo;
			// Plain users see only their own messages, admins see all.
			if(objUser.Authority_id == Constant.AUTHOR_USER)
			{
				sb.Append(" where user_id =" + objUser.Id);
			}
			else if(objUser.Authority_id == Constant.AUTHOR_ADMIN)
			{
				sb.Append(" where 1=1  ");
			}
			
			//when a single category is selected
			if (!(Constant.CONDITION_ALL_VALUE.ToString().Equals(id)))
			{
				strCateID = objController.GetListCategoryID(id);
				//if any one can be logged in,the first condition is true;
				sb.Append(" and category_id in(" + strCateID + ") ");
			}

			//make the where str applied inthe sql lib
			if (!(strSearch.Equals(string.Empty)))
			{
				// translate as process when writing to file
				strSearch = strSearch.Replace("&","&amp;");
				// The "&" step above must stay first, or the "&lt;" made here would become
				// "&amp;lt;".
				strSearch = strSearch.Replace("<","&lt;");
				strSearch = strSearch.Replace(">","&gt;");
				// Both terms pass through SqlLiteral before entering the quoted pattern.
				sb.Append("  and (title like '%" + ConvertUtil.SqlLiteral(strSearch) + "%'  " + "or content like '%" + ConvertUtil.SqlLiteral(strSearch) + "%' ) ");
			}
			
			return sb.ToString();
		}

		/// <summary>
		/// to get the order str
		/// </summary>
		/// <returns></returns>
		private string GetOrderStr()
		{
			string strOrder = Request.QueryString["order_by"];
			string strDirection = Request.QueryString["order"];
			string newOrderStr = string.Empty;
			string orderStr = string.Empty;
			// set the new one
			bool isNewItem = true ;
			bool isPropertyMatched = false;

			ArrayList propertyArr = new ArrayList();

			// only plain column names and sort directions reach the sql
			if (strOrder != null && !Regex.IsMatch(strOrder.Trim(), @"^[A-Za-z0-9_\.]+$"))
			{
				strOrder = null;
			}
			// An unknown direction becomes empty, leaving the column's default direction.
			if (strDirection != null && !("ASC".Equals(strDirection.Trim().ToUpper()) || "DESC".Equals(strDirection.Trim().ToUpper())))
			{
				strDirection = string.Empty;
			}

			// the dataclass's fild chanege
			if (strOrder != null)
			{
				strOrder = strOrder.Trim();
				// any column name ending in "content" sorts by the start of the content
				if (strOrder.Length >=7 && strOrder.Substring(strOrder.Length-7,7).ToLower().Equals("content"))
				{
					isPropertyMatched = true;
				}
				if (isPropertyMatched)
				{
					// thie is for the content as it is not standard and so change
					strOrder = "substring(Message.Content,1,10)";
					newOrderStr = strOrder + " " + strDirection;
				}
				else
				{
					newOrderStr = strOrder + " " + strDirection;
				}
			}

			// default or the selection wanted
			// only when pressed then isPropertyMatched = true and refresh order by list
			if (Session["MessageListActionOrderList"] == null)
			{
				if (newOrderStr.Equals(string.Empty))
				{
					return " order by kizi_date DESC";
				}
				else
				{
					propertyArr.Add(newOrderStr);
					Session["MessageListActionOrderList"] = propertyArr;
					return " order by " + newOrderStr;
				}
			}
			else
			{
				// The stored list runs newest first. The clicked column moves to the front and
				// earlier ones break ties. E.g. with "title ASC" stored, clicking kizi_date DESC
				// gives " order by kizi_date DESC,title ASC". Clicking title DESC next replaces
				// the old title entry, giving " order by title DESC,kizi_date DESC".
				propertyArr = (ArrayList)Session["MessageListActionOrderList"];
				// new trying if new field and set new order list
				if (!newOrderStr.Equals(string.Empty))
				{
					for (int i = 0;i < propertyArr.Count;i++)
					{
						// the propertyArr is updated by every time,means which first be put which is latest
						int blankPos = propertyArr[i].ToString().IndexOf(" ");
						string tempStr = propertyArr[i].ToString().Substring(0,blankPos);
						// if matched 
						if (tempStr.Equals(strOrder))
						{
							// remove the old and add the latest
							propertyArr.RemoveAt(i);
							propertyArr.Insert(0,newOrderStr);
							isNewItem = false;
							break;
						}
					}
					if (isNewItem)
					{
						propertyArr.Insert(0,newOrderStr);
					}
				}
				// Without a new sort the stored list is used as is, so paging keeps the order.
				orderStr = newOrderStr;
				//because the new order str has been added to the arraylist,continue to create the real order list
				for (int i = 0;i < propertyArr.Count;i++)
				{
					if (!(newOrderStr.Equals(propertyArr[i].ToString())))
					{
						if (string.Empty.Equals(orderStr))
						{
							orderStr = propertyArr[i].ToString();
						}
						else
						{
							orderStr = orderStr + "," + propertyArr[i].ToString();
						}
					}
				}
				Session["MessageListActionOrderList"] = propertyArr;
				return " order by " + orderStr;
			}
		}

		/// <summary>
		/// to create the page data
		/// </summary>
		/// <param name="total">the number of pages</param>
		private void FillPaging(long total)
		{
			lblPage.Text = string.Empty;
			string strPageResult = string.Empty;
			//save the number selected,pay attention to the type
			string strIndex =  Request.QueryString["index"] ;
			// a first load without index (back from the edit pages by cate_id) shows the page kept in the session
			if (strIndex == null && !this.Page.IsPostBack)
			{
				strIndex = Session["MessageListActionPageIndex"] as string;
			}
			// the str diplayed  before prepage
			string fronPageStr = "";
			int indexNum = 0;

			if (strIndex != null)
			{
				// A non-numeric index throws, and BindData's catch turns it into the error page.
				indexNum = int.Parse(strIndex);
			}
			// links only when there is more than one page
			if (total != 1)
			{
				// if no one page
				if (total == 0)
				{
					return;
				}
				else
				{
					//the condition with first display
					if ((indexNum == 0 && total != 0 ) || (total < indexNum))
					{
						for (int i = 1;i < (total + 1);i++)
						{
							//the max number can be displayed
							if (i == 1 || i == 11)
							{
								//to show the forward button
								if (i == 11)
								{
									strPageResult = strPageResult + " <a href='javascript:doPaging(" + 6 + ")'>次へ</a>";
									break;
								}
								strPageResult = strPageResult + "<font color=red>" + 1 + "</font>" + "&nbsp;";
							}
							else
							{
								strPageResult = strPageResult + " " + "<a href='javascript:doPaging(" + i + ")'>" + i + "</a>" + "&nbsp;" + "&nbsp;";
							}
						}
						lblPage.Text = "Page" + "　" + fronPageStr + strPageResult;
						return;
					}
					// the current page is past 4 and at least six pages before the end: ten pages around it
					else if(total > 1 && indexNum > 4 && indexNum <= total - 6)
					{
						for (int i = indexNum-4;i <= total;i++)
						{
							//if it is not the first page
							if (i > 1 && indexNum > 5)
							{
								int previousPage = indexNum-1;
								// the foreward button
								fronPageStr = " <a href='javascript:doPaging(" + previousPage + ")'>前へ</a>" + "&nbsp;" + "&nbsp;";
							}

							if (i == indexNum+6)
							{
								int nextPage = indexNum + 1;
								strPageResult = strPageResult + " <a href='javascript:doPaging(" + nextPage + ")'>次へ</a>";
								break;
							}

							if (indexNum == i)
							{
								strPageResult = strPageResult + "<font color=red>" + i + "</font>" + "&nbsp;";
							}
							else
							{
								strPageResult = strPageResult + " " + "<a href='javascript:doPaging(" + i + ")'>" + i + "</a>" + "&nbsp;" + "&nbsp;";
							}
						}
						lblPage.Text = "Page" + "　" + fronPageStr + strPageResult;
						return;
					}
						// fewer than eleven pages and the current page past 4: all pages
					else if(total > 1 && total < 11 && indexNum > 4 && indexNum < 11)
					{
						for (int i = 1;i <= total;i++)
						{
							//the current page in red
							if (indexNum == i)
							{
								strPageResult = strPageResult + "<font color=red>" + i + "</font>" + "&nbsp;";
							}
							else
							{
								strPageResult = strPageResult + " " + "<a href='javascript:doPaging(" + i + ")'>" + i + "</a>" + "&nbsp;" + "&nbsp;";
							}
						}
						lblPage.Text = "Page" + "　" + fronPageStr + strPageResult;
						return;
					}
						// the last condition
					else if(total > 1 && indexNum > 4 && indexNum > total - 6)
					{
						for (long i = total-9;i <= total;i++)
						{
							//if it is not the first page
							if (i > 1 && indexNum > 5)
							{
								int previousPage = indexNum-1;
								// the foreward button
								fronPageStr = " <a href='javascript:doPaging(" + previousPage + ")'>前へ</a>" + "&nbsp;" + "&nbsp;";
							}
							if (indexNum == i)
							{
								strPageResult = strPageResult + "<font color=red>" + i + "</font>" + "&nbsp;";
							}
							else
							{
								strPageResult = strPageResult + " " + "<a href='javascript:doPaging(" + i + ")'>" + i + "</a>" + "&nbsp;";
							}
						}
						lblPage.Text = "Page" + "　" + fronPageStr + strPageResult;
						return;
					}
					else
					{
						// For pages 1 to 4, show pages 1 to 10 with the current one in red, then
						// "次へ" to page 6 after page 10.
						for (int i = 1;i < (total + 1);i++)
						{
							//the max number can be displayed
							if (i != indexNum && i != 11)
							{
								strPageResult = strPageResult + " " + "<a href='javascript:doPaging(" + i + ")'>" + i + "</a>" + "&nbsp;" + "&nbsp;";
							}
							else
							{
								//to show the forward button
								if (i == 11)
								{
									strPageResult = strPageResult + " <a href='javascript:doPaging(" + 6 + ")'>次へ</a>";
									break;
								}
								strPageResult = strPageResult + "<font color=red>" + indexNum + "</font>" + "&nbsp;";
							}
						}
					lblPage.Text = "Page" + "　" + fronPageStr + strPageResult;
					}
				}
			}
		}


		/// <summary>
		/// to deal when push the button of delete
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (!string.Empty.Equals(Session["SelectedList"].ToString()))
				{
					// False keeps Redirect from aborting the thread inside the try, where the bare
					// catch would otherwise fire and redirect again.
					Response.Redirect("MessageConfirmListAction.aspx",false);
				}
				else
				{
					lblError.Visible = true;
					lblError.Text = rsMan.GetString("message.notselect");
				}
			}
			catch
			{
				Response.Redirect("MessageListAction.aspx",false);
			}
		}
	}
}
