/*
 * Shows administrators a paged, sortable list of users, with checkboxes that feed the delete and
 * edit pages. On the first request it clears any saved sort order and binds page one. On a
 * postback it gathers the ids of the ticked rows into Session["SelectedList"], which
 * btnDelete_Click and btnEdit_Click then read. A numeric "index" query value rebinds the list at
 * that page. BindData joins the ORDER BY clause from GetOrderStr with DoLoadListUser, and
 * FillPaging writes the page links as HTML into lblPage.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using Caltalor.Controller;
using Caltalor.Model;
using CaltalorNetLib;

namespace Caltalor
{
	/// <summary>
	/// UserListAction の概要の説明です。
	/// </summary>
	public class UserListAction : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.WebControls.Label Label1;
		private System.Resources.ResourceManager rsMan;		//説明

		//ページングバーを表示するラベル
		protected System.Web.UI.WebControls.Label lblPage;							//ページのラベル
		private string selectedString = String.Empty;
		/// <summary>
		/// Page size, read again on every load before BindData divides by it.
		/// </summary>
		private int maxItem = 0;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnEdit;
		protected System.Web.UI.WebControls.Button btnNewUser;
		protected System.Web.UI.WebControls.Literal literal2;
		protected System.Web.UI.WebControls.Label lblGuide;


		#region Web フォーム デザイナで生成されたコード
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
			this.btnNewUser.Click += new System.EventHandler(this.btnNewUser_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			long start = 0;
			string index = string.Empty;
			UserInfo userInfo = new UserInfo();
			ConfigureController configureController = new ConfigureController();
			string selectedList = String.Empty;
			int selectedFlag = 0;

			// These settings mark the response as not cacheable.
			Response.AddHeader("pragma", "no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";
			
			SystemAuthority.CheckAdmin(this.Page);

			//session値
			userInfo = (UserInfo)Session[Constant.LOGIN_USER];

			//maxitemを設定用のクラスから取得
			maxItem = configureController.DoGetMaxItem();
			
			this.lblGuide.Text = Constant.GUIDE_OF_USER_DELETION;

			// A fresh visit drops the saved sort columns and starts at offset 0.
			if(!Page.IsPostBack)
			{
				Session.Contents.Remove("OrderList");
				this.BindData(0,String.Empty);
			}
			else
			{
				//Repeaterからcheckboxを取得
				selectedFlag = 0;
				CheckBox repeaterItemCheckbox;
				// Load runs before click handlers, so the selection is rebuilt on each postback
				// before the buttons read it. Example: ticked rows with ids 5 and 9 give "5,9",
				// and no ticked rows give "".
				foreach(RepeaterItem repeaterItem in rptObj.Items)
				{
					repeaterItemCheckbox = repeaterItem.FindControl("Checkbox1") as CheckBox;
					//checkboxの状態確認
					if(repeaterItemCheckbox.Checked)
					{
						if(selectedFlag == 0)
						{
							selectedList = ((Label)repeaterItem.FindControl("id")).Text.Trim();
							selectedFlag = 1;
						}
						else
						{
							selectedList = selectedList +","+((Label)repeaterItem.FindControl("id")).Text.Trim();
						}
					}
				}
				Session["SelectedList"] = selectedList;
			}

			index = Request.QueryString["index"];

			// Convert.ToInt64 throws on a non-numeric index. When index is present on a first
			// request, BindData runs twice: first at 0, then at this offset.
			if((!string.Empty.Equals(index)) && (index != null))
			{
				start = Convert.ToInt64(index);
				// The offset is (index-1)*maxItem. Example: index 3 with maxItem 10 gives 20.
				this.BindData((start -1) * maxItem,String.Empty);
			}
		}

		private string GetOrderStr()
		{
			string returnStr = String.Empty;
			string order = string.Empty;
			string orderName = string.Empty;
			string newOrder = string.Empty;
			string checkOrderStr = string.Empty;
			bool notExistOrderFlg	= true;
			ArrayList arrOrder = new ArrayList();
			int tokenIndex;
			string headOrder = string.Empty;

			orderName	= Request.QueryString["order_by"];
			order		= Request.QueryString["order"];
			//項目名と並び順の検証
			if(!IsSafeOrderName(orderName))
			{
				// A rejected column name means no new sort term. A direction other than asc or
				// desc is dropped, so the term is the column name alone.
				orderName = null;
			}
			if(!IsSafeOrderDirection(order))
			{
				order = string.Empty;
			}
			if(orderName != null)
			{
				// The term always contains a space, even when order is empty ("mail "). The head
				// lookup below depends on that space.
				newOrder		= orderName + " " + order;
			}
			// With no saved list, a request without a sort adds no ORDER BY. Otherwise the list is
			// started with this one term.
			if(Session["OrderList"] == null)
			{
				if(newOrder.Equals(String.Empty))
				{
					return returnStr;
				}
				arrOrder.Add(newOrder);
				Session["OrderList"] = arrOrder;
				return " order by " +newOrder;
			}

			arrOrder = (ArrayList)Session["OrderList"];

			if(!newOrder.Equals(String.Empty))
			{
				//キャッシュにorder条件有り
				for(int i = 0; i < arrOrder.Count; i++)
				{
					// Everything before the first space is the column name of the saved term.
					tokenIndex = arrOrder[i].ToString().IndexOf(" ");
					headOrder = arrOrder[i].ToString().Substring(0, tokenIndex);
					//頭の項目名が来た項目名と同じ
					if(headOrder.Equals(orderName))
					{
						// A repeated column moves to the end with its new direction. Example:
						// ["name asc","mail desc"] followed by a request for "name desc" gives "
						// order by mail desc,name desc".
						arrOrder.RemoveAt(i);
						arrOrder.Add(newOrder);
						notExistOrderFlg = false;
						break;
					}
				}	
				if(notExistOrderFlg)
				{
					arrOrder.Add(newOrder);
				}
			}
			// The list is never empty here, because it starts with one term and every RemoveAt is
			// followed by an Add.
			for(int i = 0; i < arrOrder.Count; i++)
			{
				if(i==0)
				{
					checkOrderStr = (string)arrOrder[i];
				}
				else
				{
					checkOrderStr = checkOrderStr + "," +(string)arrOrder[i];
				}
			}

			return " order by " +checkOrderStr;
		}

		/// <summary>
		/// Accepts only non-empty names made of ASCII letters, digits, underscore and dot. Example:
		/// "u.mail" passes, while "mail desc" and "id;x" fail.
		/// </summary>
		private bool IsSafeOrderName(string orderName)
		{
			if(orderName == null || orderName.Length == 0)
			{
				return false;
			}
			foreach(char c in orderName)
			{
				if(!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z')
					|| (c >= '0' && c <= '9') || c == '_' || c == '.'))
				{
					return false;
				}
			}
			return true;
		}

		private bool IsSafeOrderDirection(string order)
		{
			if(order == null)
			{
				return false;
			}
			// The test ignores case and surrounding spaces, but GetOrderStr keeps the original
			// string. So " DESC " passes and is used exactly as given.
			string direction = order.Trim().ToLower();
			return direction.Equals("asc") || direction.Equals("desc");
		}

		private void BindData(long startFrom, string whereStr)
		{
			int icountpage = 0;
			long start = 0;
			long end = 0;
			long itemCount = 0;
			string orderStr = String.Empty;
			ArrayList userList = new ArrayList();

			// ソート情報を含んでいるクエリストリング
			UserController userController = new UserController();

			// "reset=true" clears the saved columns before GetOrderStr runs, so only this
			// request's sort applies.
			if("true".Equals(Request.QueryString["reset"]))
			{
				Session.Contents.Remove("OrderList");
				orderStr = String.Empty;
			}
			orderStr = GetOrderStr();
			
			try
			{
				this.rptObj.DataSource = userController.DoLoadListUser(
					whereStr,
					orderStr, 
					startFrom, 
					out itemCount);
				this.rptObj.DataBind();

				// The page count is rounded up. Example: 25 items with maxItem 10 gives 3 pages,
				// 20 items give 2, and 0 items give 0.
				if(itemCount%maxItem == 0)
				{
					icountpage = (int)(itemCount / maxItem);
				}
				else
				{
					icountpage = (int)(itemCount / maxItem) + 1;
				}

				FillPaging(icountpage);

				//記録数
				start = startFrom * maxItem;
				if(itemCount == 0)
				{
					start = start - 1;
				}
				end = startFrom * maxItem + maxItem;
				if(end >= itemCount)
				{
					end = itemCount;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// Builds the HTML for lblPage. Each link calls javascript:doPaging(n), and the current
		/// page is shown in red. The current page i comes from "index", or is 0 when that value is
		/// absent. int.Parse throws on a non-numeric index. When total is 0 or 1, the label stays
		/// empty.
		/// </summary>
		private void FillPaging(long total)
		{
			lblPage.Text = string.Empty;
			string totalStr = string.Empty;
			string index = Request.QueryString["index"];
			string prePage = "";
			int i = 0;
			
			//前、次のページの制御追加
			if(index!=null)
			{
				i = int.Parse(index);
			}

			//ページング処理
			if(total == 1)
			{
				//何も表示できません。
			}
			else
			{
				if(total == 0)
				{
				}
				else
				{
					// With no index, or an index past the last page, page 1 is shown in red
					// followed by links to pages 2 to 10. When total is 11 or more, a "次へ" link to
					// page 6 follows. Example: total 3 gives a red 1 and links to 2 and 3.
					if((i == 0 && total != 0)|| total < i)
					{
						for(int j=1; j < total+1; j++)
						{
							if(j==1 || j==11)
							{}
							else
							{
								totalStr = totalStr+ " <a href='javascript:doPaging("+j+")'>"+j+"</a>&nbsp;&nbsp;";
							}
							if(j==11)
							{
								totalStr = totalStr+ " <a href='javascript:doPaging("+6+")'>次へ</a>";
								break;
							}
							if(j==1)
							{
								totalStr = totalStr+ "<font color=red>1</font>&nbsp;";
							}
						}
						lblPage.Text = "Page\u3000" +prePage +totalStr ;
					}
					else
					{
						if(total > 1 && i >4 && i <= (total - 6) )
						{
							// Middle case, where i is above 4 and at least 6 below total: the
							// window runs from i-4 to i+5, followed by "次へ" to i+1, with "前へ" to
							// i-1 when i is above 5. Example: total 20 and i 7 gives pages 3 to
							// 12, then next 8 and previous 6.
							for(int j =i-4; j <= total; j++)
							{
								if(j>1 && i > 5)
								{
									//前へ
									prePage = " <a href='javascript:doPaging("+(i -1)+")'>前へ</a>&nbsp;&nbsp;";
								}
								if(j==i+6)
								{
									totalStr = totalStr +" <a href='javascript:doPaging("+(i +1)+")'>次へ</a>";
									break;
								}
								if(i==j)
								{
									totalStr = totalStr+ "<font color=red>"+j+"</font>&nbsp;";
								}
								else
								{
									totalStr = totalStr+ " <a href='javascript:doPaging("+j+")'>"+j+"</a>&nbsp;&nbsp;";
								}
							}
							lblPage.Text = "Page\u3000" +prePage +totalStr ;
						}
						else if(total > 1 && total < 11 && i>4 && i < 11 )
						{
							// Reached when there are fewer than 11 pages and i is between 5 and
							// 10. Every page from 1 to total is listed, with no 前へ or 次へ link.
							// Example: total 8 and i 6 gives pages 1 to 8 with 6 in red.
							for(int j=1;j <= total;j++)
							{
								if(i==j)
								{
									totalStr = totalStr+ "<font color=red>"+j+"</font>&nbsp;";
								}
								else
								{
									totalStr = totalStr+ " <a href='javascript:doPaging("+j+")'>"+j+"</a>&nbsp;&nbsp;";
								}
							}
							lblPage.Text = "Page\u3000" +prePage +totalStr ;
						}
						else if(total > 1 && i > 4 && i > (total - 6) )
						{
							// Here total is at least 11, so the last ten pages, from total-9 to
							// total, are listed, with "前へ" when i is above 5. Example: total 15
							// and i 12 gives pages 6 to 15 and previous 11.
							for(long j = (total - 6 -3); j <= total; j++)
							{
								if(j > 1 && i > 5)
								{
									//前へ
									prePage = " <a href='javascript:doPaging("+(i -1)+")'>前へ</a>&nbsp;&nbsp;";
								}
								if(i==j)
								{
									totalStr = totalStr+ "<font color=red>"+j+"</font>&nbsp;";
								}
								else
								{
									totalStr = totalStr+ " <a href='javascript:doPaging("+j+")'>"+j+"</a>&nbsp;";
								}
							}
							lblPage.Text = "Page\u3000" +prePage +totalStr ;
						}
						else
						{
							// For i from 1 to 4, pages 1 to 10 are listed with i in red, plus "次へ"
							// to page 6 when there are 11 or more pages. Example: total 3 and i 2
							// gives a link to 1, a red 2 and a link to 3.
							for(int j=1; j < total+1; j++)
							{
								if(j != i && j != 11)
								{
									totalStr = totalStr+ " <a href='javascript:doPaging("+j+")'>"+j+"</a>&nbsp;&nbsp;";
								}
								else
								{
									if(j == 11)
									{
										totalStr = totalStr+ " <a href='javascript:doPaging("+6+")'>次へ</a>";
										break;
									}
									else
									{
										totalStr = totalStr+ "<font color=red>"+i+"</font>&nbsp;";
									}
								}
							}
							lblPage.Text = "Page\u3000" +prePage +totalStr ;
						}
					}
				}
			}
		}

		private void btnNewUser_Click(object sender, System.EventArgs e)
		{
			try
			{
				Response.Redirect("UserListInsertAction.aspx", false);
			}
			catch
			{
				Response.Redirect("UserListAction.aspx", false);
			}
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Page_Load rebuilt "SelectedList" earlier in this request. A null entry throws
				// and the catch reloads the list, while an empty entry shows the
				// "user.message.erro" text.
				if(!String.Empty.Equals(Session["SelectedList"].ToString()))
				{
					Response.Redirect("UserDelConfirmAction.aspx", false);
				}
				else
				{
					Label1.Visible = true;
					//多言語情報の取得
					rsMan = Application[Constant.APP_RESOURCE] as System.Resources.ResourceManager;
					Label1.Text = rsMan.GetString("user.message.erro");
				}
			}
			catch
			{
				Response.Redirect("UserListAction.aspx", false);
			}
		}
		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(!String.Empty.Equals(Session["SelectedList"].ToString()))
				{
					// Only the first ticked id is opened. Example: "5,9" opens
					// UserListEditAction.aspx?id=5.
					Response.Redirect("UserListEditAction.aspx?id=" + Session["SelectedList"].ToString().Split(',')[0], false);
				}
				else
				{
					Label1.Visible = true;
					rsMan = Application[Constant.APP_RESOURCE] as System.Resources.ResourceManager;
					Label1.Text = rsMan.GetString("user.message.erro");
				}
			}
			catch
			{
				Response.Redirect("UserListAction.aspx", false);
			}
		}

	}
}
