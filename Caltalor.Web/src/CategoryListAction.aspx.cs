/*
 * Admin-only paged list of categories, showing top-level rows, their children and subcategories in
 * one repeater. BindData loads one page of rows from an item offset, and FillPaging builds page
 * links from the total. VisibleControl then hides each row's actions according to its parent id.
 * On postbacks, Page_Load collects the checked rows into Session["SelectedList"] before any click
 * handler runs, so the delete button can check it. Row commands and the up/down links redirect to
 * the edit pages or swap sort numbers with a sibling, then reload the list on the same page index.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Resources;
using System.Configuration;
using Caltalor.Model;
using Caltalor.Controller;

namespace Caltalor
{
	/// <summary>
	/// Summary description for CategroyListAction.
	/// </summary>
	public class CategoryListAction : System.Web.UI.Page
	{	
		#region Constructor

		protected System.Web.UI.WebControls.Repeater rptObj;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Label lblPage;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hindex;
        protected System.Web.UI.WebControls.Label lblError;
		protected System.Resources.ResourceManager rsMan;
		/// <summary>
		/// This holds the quoted, comma-separated ids of the checked rows. For example, checking
		/// rows 5 and 9 gives '5','9'.
		/// </summary>
		private string selectedString = String.Empty;
        protected System.Web.UI.WebControls.Button btnAddNew_category;
        protected System.Web.UI.WebControls.LinkButton btnAddnew_subcategory;
        protected System.Web.UI.WebControls.LinkButton btnMove_subcategory;		
		protected System.Web.UI.WebControls.Literal literal2;
		private const string FORWARD_STR = "CategoryListAction.aspx";

		#endregion

		#region Event
		
		private void Page_Load(object sender, System.EventArgs e)
		{			
			//check admin
			SystemAuthority.CheckAdmin(this.Page);
			
			int j = 0;
			long startfrom = 0;
			string index = String.Empty;
			string whereStr = String.Empty;
			// This is read from the configuration on every load; BindData reads it again for
			// itself.
			int maxItem = this.GetMaxItem();

			//initialize label
			lblError.Visible = false;

			//After the first screen.
			//get the check box when it is post back
			if (!Page.IsPostBack)
			{
				// A first request binds from offset 0 and then hides the row controls by level.
				BindData(0,whereStr);
				VisibleControl();
			}
			else
			{
				// The rows here are the ones restored from the previous render. Page_Load runs
				// before click handlers, so the session value is current when btnDelete_Click
				// reads it.
				foreach(RepeaterItem item in this.rptObj.Items)
				{
					CheckBox cb = item.FindControl("chkId") as CheckBox;
					Label id = item.FindControl("id") as Label;

					if(cb.Checked)
					{
						if(j == 0)
						{
							selectedString = "'" + id.Text.Trim() + "'";
							j = 1;
						}
						else
						{
							selectedString = selectedString + ",'" + id.Text.Trim() + "'";
						}						
					}
				}
				// With nothing checked this stores the empty string, which btnDelete_Click treats
				// as no selection.
				Session["SelectedList"] = selectedString;
			}
						
			//decide to empty whereString or specify by using tables column
			whereStr = String.Empty;
			
			//get querystring of Index
			//if you take the different page,
			index = Request.QueryString["index"];
			// hindex remembers the last page index bound, so the list is rebound only when the
			// query string asks for a different page. Postbacks on the same page keep the existing
			// rows and their check boxes. A first request with an index binds twice: first at
			// offset 0, then on the requested page.
			if ((!String.Empty.Equals(index) && index != null) && !index.Equals(hindex.Value))
			{
				//To change the page data.
				//startFrom = 0 is page 1.
				startfrom = 0;
				whereStr = String.Empty;
				startfrom = System.Convert.ToInt64(index);
				
				// The index is 1-based. With maxItem 10, index "3" binds from offset 20. A
				// non-numeric index makes Convert.ToInt64 throw.
				BindData((startfrom - 1) * maxItem, whereStr);
				VisibleControl();
				hindex.Value = index;
			}
		}

		/// <summary>
		/// btnAddNew_category_Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAddNew_category_Click(object sender, System.EventArgs e)
		{
			//get querystring of index
			string index = Request.QueryString["index"];
			if (index == null)
			{
				index = "1";
			}
			// parent=0 asks the edit page for a top-level category, and the empty id selects
			// insert mode.
			Response.Redirect("CategoryEditAction.aspx?parent=0&id=&index=" + index);
		}

		/// <summary>
		/// btnDelete_Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// Page_Load has already filled Session["SelectedList"] in this same postback.
			if (String.Empty.Equals(Session["SelectedList"]))
			{
				lblError.Visible = true;
				rsMan = this.Application[Constant.APP_RESOURCE] as ResourceManager;
				lblError.Text = this.rsMan.GetString("category.delete.notselected");

			}
			else
			{
				// The confirmation page takes the ids from the session, not from the query string.
				Response.Redirect("CategoryConfirmListAction.aspx");
			}
		}

		#endregion


		#region Private method

		/// <summary>
		/// startFrom is an item offset passed to DoLoadList. DoLoadList also returns the total row
		/// count through its out parameter.
		/// </summary>
		private void BindData(long startFrom,String whereStr)
		{
			//initialize
			int maxItem = 0;
			int pageTotal = 0;
			long total = 0;
			long frompage = 0;
			long topage = 0;
			string index = String.Empty;

			CategoryController objController = new CategoryController();
			try
			{
				//get maximum item from server
				maxItem = this.GetMaxItem();
				
				//get arraylist from object
				rptObj.DataSource = objController.DoLoadList(startFrom, out total);
				rptObj.DataBind();

				//total items / maxItem
				if ((total % maxItem) == 0 )
				{
					pageTotal = (int)(total /maxItem);
				}
				else
				{
					pageTotal =(int) (total / maxItem) + 1;
				}

				this.FillPaging(pageTotal);

				//It is start total number on the real page.
				frompage = (startFrom * maxItem);
				if (total == 0)
				{
					frompage = frompage - 1;
				}
				 
				//It is finish total number on the real page.
				topage = (startFrom * maxItem) + maxItem;
				if (topage  > total)
				{
					topage = total;
				}
			}
			catch
			{
				// Any failure while loading or building the links sends the user to the generic
				// error page.
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}
		
		/// <summary>
		/// To make page link require total.
		/// When it's less than one page, Hide into link.
		/// </summary>
		/// <param name="total"></param>
		private void FillPaging(long total)
		{
			// Here total is a page count, not a row count. The current page comes from the query
			// index and is 0 when there is none. Every link calls the client-side doPaging with a
			// page number.
			lblPage.Text = String.Empty;
			string s = String.Empty;
			string sAppPath = String.Empty;
			string str_value = Request.QueryString["index"];
			string pageStr ="";
			int page = 0;
			if (str_value != null)
			{
				page = int.Parse(str_value);
			}
			
			// With a single page, or with none, the label stays empty.
			if (total != 1)
			{
				if (total == 0)
				{
					return;
				}
				//Paging display processing
				//if this page is 1 page.
				if (page == 0 && total != 0 || total < page)
				{
					for (int i=1 ; i < (total+1) ; i++)
					{
						if (i == 11)
						{
							s = s + " <a href='javascript:doPaging(" + 6 + ")'>次へ</a>";
							break;
						}
						else if (i == 1)
						{
							s = s + "<font color=red>1</font>&nbsp;";
						}
						else
						{
							s = s + " <a href='javascript:doPaging(" + i + ")'>"+ i + "</a>&nbsp;&nbsp;" ;
						}
					}
					lblPage.Text = "Page　" + pageStr + s;
					return;
				}
				//When the current page is past 4 and not near the end, show ten pages around it
				if (total > 1 && page > 4 && page <= (total-6))
				{
					for (int i=(page-4) ; i <=total ; i++)
					{
						if (i>1 && page > 5)
						{
							int previousPage = page - 1;
							pageStr = " <a href='javascript:doPaging(" + previousPage + ")'>前へ</a>&nbsp;&nbsp;";
						}
						if (i == page + 6)
						{
							int nextPage = page + 1;
							s = s + " <a href='javascript:doPaging(" + nextPage + ")'>次へ</a>";
							break;
						}
						else 
						{
							if (page == i)
							{
								s = s + "<font color=red>" + i + "</font>&nbsp;";
							}
							else
							{
								s = s + " <a href='javascript:doPaging(" + i + ")'>"+ i + "</a>&nbsp;&nbsp;" ;
							}
						}
					}
					lblPage.Text = "Page　" + pageStr + s;
					return;
				}

				//When there are fewer than eleven pages and the current page is past 4, show all pages
				if (total > 1 && total < 11 && page > 4 && page < 11)
				{
					for (int i=1 ; i <= total ; i++)
					{
						if (page == i)
						{
							s = s + "<font color=red>" + i + "</font>&nbsp;";
						}
						else
						{
							s = s + " <a href='javascript:doPaging(" + i + ")'>"+ i + "</a>&nbsp;&nbsp;" ;
						}
					}
					lblPage.Text = "Page　" + pageStr + s;
					return;
				}

				//When the current page is near the end, show the last ten pages
				if (total > 1 && page > 4 &&  page > (total-6))
				{
					for (long i=(total-9) ; i <=total ; i++)
					{
						if (i>1 && page > 5)
						{
							int previousPage = page - 1;
							pageStr = " <a href='javascript:doPaging(" + previousPage + ")'>前へ</a>&nbsp;&nbsp;";
						}
						if (page == i)
						{
							s = s + "<font color=red>" + i + "</font>&nbsp;";
						}
						else 
						{
							s = s + " <a href='javascript:doPaging(" + i + ")'>"+ i + "</a>&nbsp;";
						}
					}
					lblPage.Text = "Page　" + pageStr + s;
					return;
				}
				// This is the remaining case, an index between 1 and 4. Pages 1 to 10 are listed
				// with the current one highlighted, and at i = 11 a link to page 6 ends the loop.
				for (int i=1 ; i < (total+1) ; i++)
				{
					if (i != page && i != 11)
					{
						s = s + " <a href='javascript:doPaging(" + i + ")'>"+ i + "</a>&nbsp;&nbsp;" ;		
					}
					else 
					{
						if (i == 11)
						{
							s = s + " <a href='javascript:doPaging(" + 6 + ")'>次へ</a>";
							break;						
						}

						s = s + "<font color=red>" + page + "</font>&nbsp;";
					}
				}
				lblPage.Text = "Page　" + pageStr + s;
			}
		}

		/// <summary>
		/// This must follow every BindData call, because each bind recreates the row controls it
		/// hides.
		/// </summary>
		private void VisibleControl()
		{
			try
			{
				// set invisible
				foreach (RepeaterItem ri in this.rptObj.Items)
				{
					Label lbId = ri.FindControl("id") as Label;
					Label lbParentId = ri.FindControl("parent_id") as Label;

					//if this item is parent category
					if (lbParentId.Text.Equals("0"))
					{
						CheckBox chkid = ri.FindControl("chkId") as CheckBox;
						chkid.Visible = false;
						
						LinkButton btn_addnew = ri.FindControl("btnAddnew_subcategory") as LinkButton;
						btn_addnew.Visible = false;

						LinkButton btn_move = ri.FindControl("btnMove_subcategory") as LinkButton;
						btn_move.Visible = false;
						
						LinkButton btn_moveUp = ri.FindControl("lbMove_up") as LinkButton;
						btn_moveUp.Visible = false;
						
						LinkButton btn_moveDown = ri.FindControl("lbMove_down") as LinkButton;
						btn_moveDown.Visible = false;
						
						Label lb_space = ri.FindControl("lbSpace") as Label;
						lb_space.Visible = false;
					}
						//if this item is child category
					else if (lbParentId.Text.Equals("1"))
					{
						LinkButton btn_move = ri.FindControl("btnMove_subcategory") as LinkButton;
						btn_move.Visible = false;
						
						LinkButton btn_moveUp = ri.FindControl("lbMove_up") as LinkButton;
						btn_moveUp.Visible = false;
						
						LinkButton btn_moveDown = ri.FindControl("lbMove_down") as LinkButton;
						btn_moveDown.Visible = false;
						
						Label lb_space = ri.FindControl("lbSpace") as Label;
						lb_space.Visible = false;
					}
					else 
					{
						// Any other parent marks a subcategory, which keeps the move and ordering
						// links but has its add-subcategory link hidden.
						LinkButton btn_addnew = ri.FindControl("btnAddnew_subcategory") as LinkButton;
						btn_addnew.Visible = false;
					}
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}
		#endregion


		#region Event

		/// <summary>
		/// Event of repeater's new, move button
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="e"></param>
		public void R1_ItemCommand(object Sender, RepeaterCommandEventArgs  e) 
		{   
			string boardId = String.Empty;
			string categoryId = String.Empty;
			//get querystring of index
			string index = Request.QueryString["index"];
			//get category id from screen
			categoryId = ((Label)(e.Item.FindControl("id"))).Text;
			
			try
			{
				if (index == null)
				{
					index = "1";
				}
				//move to add new screen
				if (e.CommandName.Equals("New_subcategory"))
				{
					// Passing parent set to this id with an empty id makes the edit page insert a
					// subcategory under this category.
					Response.Redirect("CategoryEditAction.aspx?parent=" + categoryId + "&id=&index=" + index, false);
				}
					//move to move screen
				else if (e.CommandName.Equals("Move_subcategory"))
				{
					Response.Redirect("SubCategoryEditAction.aspx?id=" + categoryId + "&index=" + index, false);
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}

		protected void Move_up_click(object sender, EventArgs e)
		{
			try
			{
				string id = String.Empty;
				string index = Request.QueryString["index"];
				if (index == null)
				{
					index = "1";
				}

				LinkButton MoveButtonUp = sender as LinkButton;
				// CommandArgument carries the id of the row's category.
				id = MoveButtonUp.CommandArgument;
				Move(id, "up");
				// The redirect reloads the list on the same page so the new order is shown.
				Response.Redirect(FORWARD_STR + "?index=" + index, false);
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}

		protected void Move_down_click(object sender, EventArgs e)
		{
			string id = String.Empty;
			LinkButton MoveButtonDown = sender as LinkButton;
			//get querystring of index
			string index = Request.QueryString["index"];
			try
			{
				if (index == null)
				{
					index = "1";
				}
				id = MoveButtonDown.CommandArgument;
				Move(id, "down");
				Response.Redirect(FORWARD_STR + "?index=" + index, false);
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}
		#endregion


		#region private method

		private void Move(string id, string mode )
		{
			ArrayList list = new ArrayList();
			CategoryInfo current = new CategoryInfo ();
            CategoryInfo neighbour = new CategoryInfo();
			CategoryController objController = new CategoryController ();
			String swap = String.Empty;

			// This loads the siblings of the given id. The neighbour is taken by position in the
			// list the controller returns.
			list = objController.DoLoadListSubCategory (id);
			for ( int i = 0;  i < list.Count;  i++ ) 
			{
				current = (CategoryInfo)list[i];
				if (id.Equals(current.Id)) 
				{
					neighbour = new CategoryInfo();
					if (mode.Equals("up")) 
					{
						// Moving the first item up wraps around, so it trades sort numbers with
						// the last item. Moving the last item down likewise trades with the first.
						if (i==0) 
						{
							neighbour = (CategoryInfo)list[list.Count-1];
						} 
						else
						{
							neighbour = (CategoryInfo)list[i-1];
						}

						// For example, with siblings sorted 1, 2, 3, moving the second one up
						// gives it 1 and the first one 2. DoUpdate receives both rows. If the id
						// is not in the list, nothing is updated.
						swap = String.Empty;
						swap = current.Sort_no;
						current.Sort_no = neighbour.Sort_no;
						neighbour.Sort_no = swap;
						objController.DoUpdate(current, neighbour);
						break;
					}
					else if (mode.Equals("down"))
					{
						
						if (i== (list.Count-1)) 
						{
							neighbour = (CategoryInfo)list[0];
						} 
						else
						{
							neighbour = (CategoryInfo)list[i+1];
						}

						swap = String.Empty;
						swap = current.Sort_no;
						current.Sort_no = neighbour.Sort_no;
						neighbour.Sort_no = swap;
						objController.DoUpdate(current, neighbour);
						break;
                    }
                    else
                    {
                        break;
                    }
                }
            }
		}

		private int GetMaxItem()
		{
			int maxItem = 0;
			string id = String.Empty;
			string description = String.Empty;
			ConfigureInfo objInfo = new ConfigureInfo();
			ConfigureController objController = new ConfigureController();
			try
			{
				// This loads the configuration with an empty id and description. Only an empty
				// Max_item falls back to the maxItems application setting.
				objInfo = objController.DoLoad(id, description);
				
				if (String.Empty.Equals(objInfo.Max_item))
				{
					maxItem = System.Convert.ToInt32(ConfigurationSettings.AppSettings["maxItems"]);
				}
				else
				{
					maxItem = System.Convert.ToInt32(objInfo.Max_item);
				}
			}
			catch
			{
				// On failure the user is redirected and 0 is returned.
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
			return maxItem;
        }

        #endregion
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnAddNew_category.Click += new System.EventHandler(this.btnAddNew_category_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
