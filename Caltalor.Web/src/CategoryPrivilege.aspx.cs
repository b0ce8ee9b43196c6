/*
 * An admin page that lists the top-level categories (parent_id = 1) one page at a time in a
 * repeater. For each category it fills two list boxes: users who have a category_privilege row for
 * that category, and users who do not. On the first request Page_Load binds offset zero. On a
 * postback whose query string carries cateId and act, doInsert or doRemove writes or deletes
 * privilege rows for the users selected in that category's list box, and ShowPage then rebinds the
 * current page. The zero-based page index is kept in lblPageCurrent's text across postbacks. Ten
 * numbered links plus Previous and Next form the pager: the numbered links' text holds one-based
 * page numbers, which the Next and Previous handlers shift once the index passes ten.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

namespace Caltalor
{
	/// <summary>
	/// CategoryPrivilege 的摘要说明。
	/// </summary>
	public class CategoryPrivilege : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.ListBox lstUser1;
		protected System.Web.UI.WebControls.ListBox lstUser2;
		protected System.Web.UI.WebControls.Label lblCateName;
		protected System.Web.UI.WebControls.Label lblCate1;
		protected System.Web.UI.WebControls.Label lblPageCurrent;
		protected System.Web.UI.WebControls.LinkButton lblNext;
		protected System.Web.UI.WebControls.LinkButton lblPage2;
		protected System.Web.UI.WebControls.LinkButton lblPage1;
		protected System.Web.UI.WebControls.LinkButton lblPrevious;
		protected System.Web.UI.WebControls.Label lblPage;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.LinkButton lblPage3;
		protected System.Web.UI.WebControls.LinkButton lblPage4;
		protected System.Web.UI.WebControls.LinkButton lblPage5;
		protected System.Web.UI.WebControls.LinkButton lblPage6;
		protected System.Web.UI.WebControls.LinkButton lblPage7;
		protected System.Web.UI.WebControls.LinkButton lblPage8;
		protected System.Web.UI.WebControls.LinkButton lblPage9;
		protected System.Web.UI.WebControls.LinkButton lblPage10;
		protected System.Web.UI.WebControls.Literal literal2;
		/// <summary>
		/// Filled from application state only when the list turns out empty.
		/// </summary>
		protected System.Resources.ResourceManager rsMan;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Called before both the first-load and postback branches, so it runs on every request
			// to this page.
			SystemAuthority.CheckAdmin(this);

			// 在此处放置用户代码以初始化页面
			if(!Page.IsPostBack) 
			{
				try
				{
					// lblPageCurrent holds the zero-based page index. Starting it at "0" and
					// passing that value to BindData starts the list at offset zero.
					lblPageCurrent.Text="0";
					BindData(Convert.ToInt16(lblPageCurrent.Text));
				}
				catch
				{
					// Any exception during the first bind sends the user to the shared error page,
					// passing a URL-encoded resource key instead of the exception text.
					Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"));
				}
			}
			else
			{
				// A postback without cateId changes no data here. Pager clicks are handled by
				// their own click handlers, which ASP.NET raises after Load.
				if(Request.QueryString["cateId"]!=null)
				{
					string cateId = Request.QueryString["cateId"].Trim();
					try
					{
						// An empty cateId or a missing act leaves the data unchanged, and act
						// values other than the two tested below are ignored.
						if((cateId!=string.Empty)&&(Request.QueryString["act"]!=null))
						{
							string act = Request.QueryString["act"];
							if(act.Trim()=="insert")
							{
								doRemove(cateId);
								// doRemove and doInsert read selections from the repeater items
								// restored from the previous request, so they must run before
								// ShowPage rebinds and discards those selections.
								ShowPage(Convert.ToInt16(lblPageCurrent.Text));
							}
							else if(act.Trim()=="remove")
							{
								doInsert(cateId);
								ShowPage(Convert.ToInt16(lblPageCurrent.Text));
							}
						}
					}
					catch
					{
						Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"));
					}
				}
			}
		}

		#region 数据绑定
		/// <summary>
		/// 数据绑定
		/// </summary>
		private void BindData(long startFrom)
		{
			// TotalCount is used as a countdown by the pager loop below, so totalCountValue keeps
			// the original count for the Next check at the end.
			long TotalCount=0;
			long totalCountValue=0;

			//设置每页记录
			int maxItem=Convert.ToInt16(ConfigurationSettings.AppSettings["PRIVILEGE_MAXITEM"]);
			//查询条件与排序表达式
			string whereStr=" Where parent_id = 1 ";
			string orderStr=" Order by [sort_no] ";
			Caltalor.Controller.CategoryController myCtrl = new Caltalor.Controller.CategoryController();
			// The count that DoLoadList returns through TotalCount drives both the empty-list
			// message and the pager built below.
			rptObj.DataSource=myCtrl.DoLoadList(whereStr,orderStr,startFrom,maxItem,out TotalCount);

			if(TotalCount<6)
			{
				lblPage.Text = null; 
			}

			//如果没有数据信息，则显示相应提示信息
			if (TotalCount==0)
			{
				// The resource manager must already have been stored in application state under
				// Constant.APP_RESOURCE.
				rsMan  = (ResourceManager)Application[Constant.APP_RESOURCE];
				lblMessage.Text = rsMan.GetString("categoryprivilege.data.notexist");
				lblMessage.Visible = true;
				// With no rows, every pager link and the "Page" label are hidden.
				inVisibleGotoPage();
			}
			else
			{
				lblPage.Text = "Page　";
				// Binding must come before the loop, because the loop finds lblCate1 and the list
				// boxes inside rptObj.Items, which exist only after DataBind.
				rptObj.DataBind();
				
				totalCountValue = TotalCount;
				foreach(RepeaterItem thisItem in rptObj.Items) 
				{
					// These locals hide the page fields of the same names. Each item's lblCate1
					// text is the category id that the queries below and doInsert/doRemove match
					// against.
					Label lblCate1=(Label) thisItem.FindControl("lblCate1");
					string whereStr1 = "	where [id] in ( select [user_id] from [category_privilege] where [category_id]= "
						+lblCate1.Text+" ) and [authority_id] <> 0";
					string orderStr1=string.Empty;
					ListBox lstUser1=(ListBox) thisItem.FindControl("lstUser1");
					// lstUser1 gets users who have a privilege row for this category, and lstUser2
					// (bound below) gets the rest. Together the two boxes split every user whose
					// authority_id is not zero.
					lstUser1.DataSource = BindUser(whereStr1,orderStr1);
					//绑定Select里将要显示的值
					lstUser1.DataTextField = "user_id";
					//绑定Select里选定的值
					lstUser1.DataValueField = "id";
					// The text shows the user_id column, while the value carries id, which
					// doInsert and doRemove store as User_id.
					lstUser1.DataBind();

					whereStr1 = " where [id] not in ( select [user_id] from [category_privilege] where [category_id]= "
						+lblCate1.Text+" ) and [authority_id] <> 0";
					ListBox lstUser2=(ListBox) thisItem.FindControl("lstUser2");
					lstUser2.DataSource = BindUser(whereStr1,orderStr1);
					//绑定Select里将要显示的值
					lstUser2.DataTextField = "user_id";
					//绑定Select里选定的值
					lstUser2.DataValueField = "id";
					lstUser2.DataBind();
				}

				//构造分页导航
				lblPage.Visible=true;
				// One-based number of the page being shown, used only by the Next check at the end
				// of this method.
				int pageCurrent = Convert.ToInt16(lblPageCurrent.Text);
				pageCurrent ++;

				// Numbered links are made visible only when binding from offset zero. On later
				// pages they keep the visibility set by earlier requests. Example with maxItem 10
				// and 35 rows: after the subtraction below TotalCount is 25, then i=1 shows link 2
				// (15 left), i=2 shows link 3 (5 left), i=3 shows link 4 (-5 left), and i=4
				// breaks, leaving links 1 to 4 visible.
				if(startFrom == 0)
				{
					lblPage1.Visible = true;
					TotalCount -= maxItem;
					if (TotalCount <= 0)
					{
						inVisibleGotoPage();
					}
					else
					{
						// Case 10 is reached only if rows remain after ten pages' worth have been
						// subtracted, so Next becomes visible only when there are more than 10
						// times maxItem rows.
						for(int i=1 ; i <= 10 ; i ++)
						{
							if (TotalCount <= 0)
							{
								break;
							}
							else
							{
								switch(i)
								{
									case 1 :
										lblPage2.Visible = true;
										TotalCount -= maxItem;
										break;
									case 2 :
										lblPage3.Visible = true;
										TotalCount -= maxItem;
										break;
									case 3 :
										lblPage4.Visible = true;
										TotalCount -= maxItem;
										break;
									case 4 :
										lblPage5.Visible = true;
										TotalCount -= maxItem;
										break;
									case 5 :
										lblPage6.Visible = true;
										TotalCount -= maxItem;
										break;
									case 6 :
										lblPage7.Visible = true;
										TotalCount -= maxItem;
										break;
									case 7 :
										lblPage8.Visible = true;
										TotalCount -= maxItem;
										break;
									case 8 :
										lblPage9.Visible = true;
										TotalCount -= maxItem;
										break;
									case 9 :
										lblPage10.Visible = true;
										TotalCount -= maxItem;
										break;
									case 10 :
										lblNext.Visible = true;
										break;
									default :
										break;
								}
							}
						}
					}
				}
				else
				{
					// If link 1 was never shown, because the first bind found no second page, the
					// "Page" label stays hidden on later binds as well.
					if(!lblPage1.Visible)
					{
						lblPage.Visible = false;
					}
				}

				// Example with maxItem 10 and 35 rows: at index 3, pageCurrent is 4 and 35 <= 40,
				// so Next is disabled though it stays visible.
				if(totalCountValue<=maxItem*pageCurrent)
				{
					lblNext.Enabled=false;
				}
			}
		}
		#endregion

		#region invisibleGotoPage
		/// <summary>
		/// inVisibleGotoPage
		/// </summary>
		private void inVisibleGotoPage()
		{
			// Visibility set here is kept through view state until the offset-zero pass in
			// BindData or a click handler shows a control again.
			lblPage.Visible = false;
			lblPrevious.Visible = false;
			lblNext.Visible = false;
			lblPage1.Visible = false;
			lblPage2.Visible = false;
			lblPage3.Visible = false;
			lblPage4.Visible = false;
			lblPage5.Visible = false;
			lblPage6.Visible = false;
			lblPage7.Visible = false;
			lblPage8.Visible = false;
			lblPage9.Visible = false;
			lblPage10.Visible = false;
		}
		#endregion

		#region 插入选定的权限
		/// <summary>
		/// doInsert
		/// </summary>
		private void doInsert(string cateId)
		{
			// Finds the repeater item whose lblCate1 text equals cateId as an exact string match.
			// If no item on the current page matches, or nothing is selected, no rows are written.
			foreach(RepeaterItem thisItem in rptObj.Items) 
			{
				Label lblCate1=(Label) thisItem.FindControl("lblCate1");
				if(lblCate1.Text==cateId)
				{
					ListBox lstUser2=(ListBox) thisItem.FindControl("lstUser2");
					try
					{
						Caltalor.BLL.Category_privilege myCP = new Caltalor.BLL.Category_privilege();
						Caltalor.Model.Category_privilegeInfo myCPInfo ;
						foreach(ListItem li in lstUser2.Items)
						{
							if(li.Selected)
							{
								myCPInfo = new Caltalor.Model.Category_privilegeInfo();
								myCPInfo.Category_id =cateId;
								myCPInfo.User_id =li.Value;
								// One DoInsert call is made per selected user in the "without
								// privilege" box.
								myCP.DoInsert(myCPInfo);
							}
						}
					}
					catch(Exception e)
					{
						// The exception reaches Page_Load's catch, which redirects to the error
						// page.
						throw  e;
					}
				}
			}
		}
		#endregion

		#region 删除选定的权限
		/// <summary>
		/// doRemove
		/// </summary>
		private void doRemove(string cateId)
		{
			// Same item lookup as doInsert, but it works from lstUser1, the box of users who
			// already hold a privilege row.
			foreach(RepeaterItem thisItem in rptObj.Items) 
			{
				Label lblCate1=(Label) thisItem.FindControl("lblCate1");
				if(lblCate1.Text==cateId)
				{
					ListBox lstUser1=(ListBox) thisItem.FindControl("lstUser1");
					try
					{
						Caltalor.BLL.Category_privilege myCP = new Caltalor.BLL.Category_privilege();
						Caltalor.Model.Category_privilegeInfo myCPInfo ;
						foreach(ListItem li in lstUser1.Items)
						{
							if(li.Selected)
							{
								myCPInfo = new Caltalor.Model.Category_privilegeInfo();
								myCPInfo.Category_id =cateId;
								myCPInfo.User_id =li.Value;
								// One DoDelete call is made per selected user. Category and user
								// id are the only fields set on the info object.
								myCP.DoDelete(myCPInfo);
							}
						}
					}
					catch(Exception e)
					{
						throw  e;
					}
				}
			}
		}
		#endregion

		#region BindUser
		/// <summary>
		/// 绑定用户
		/// </summary>
		private IList BindUser(string whereStr,string orderStr)
		{
			Caltalor.BLL.UserList myUL = new Caltalor.BLL.UserList();
			try
			{
				// Returns whatever list UserList.DoLoad builds for the given where and order
				// clauses. BindData passes an empty order string.
				return myUL.DoLoad(whereStr,orderStr);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so Page_Load and the pager click
			// handlers are attached before Load and the postback events fire.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.lblPrevious.Click += new System.EventHandler(this.lblPrevious_Click);
			this.lblPage1.Click += new System.EventHandler(this.lblPage1_Click);
			this.lblPage2.Click += new System.EventHandler(this.lblPage2_Click);
			this.lblPage3.Click += new System.EventHandler(this.lblPage3_Click);
			this.lblPage4.Click += new System.EventHandler(this.lblPage4_Click);
			this.lblPage5.Click += new System.EventHandler(this.lblPage5_Click);
			this.lblPage6.Click += new System.EventHandler(this.lblPage6_Click);
			this.lblPage7.Click += new System.EventHandler(this.lblPage7_Click);
			this.lblPage8.Click += new System.EventHandler(this.lblPage8_Click);
			this.lblPage9.Click += new System.EventHandler(this.lblPage9_Click);
			this.lblPage10.Click += new System.EventHandler(this.lblPage10_Click);
			this.lblNext.Click += new System.EventHandler(this.lblNext_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Navigate To Page1
		/// <summary>
		/// lblPage1_Click
		/// </summary>
		private void lblPage1_Click(Object sender, System.EventArgs e)
		{
			// Link text is a one-based page number, and ShowPage takes a zero-based index. For
			// example, text "3" becomes ShowPage(2).
			int pageCurrent  = Convert.ToInt16(lblPage1.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page2
		/// <summary>
		/// Same conversion as lblPage1_Click, for the second link. The links after it follow the
		/// same pattern.
		/// </summary>
		private void lblPage2_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage2.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page3
		private void lblPage3_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage3.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page4
		private void lblPage4_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage4.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page5
		private void lblPage5_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage5.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page6
		private void lblPage6_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage6.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page7
		private void lblPage7_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage7.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page8
		private void lblPage8_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage8.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page9
		private void lblPage9_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage9.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Page10
		/// <summary>
		/// After Next or Previous has shifted the labels, this link's text may be well above 10,
		/// and the index is still its text minus one.
		/// </summary>
		private void lblPage10_Click(Object sender, System.EventArgs e)
		{
			int pageCurrent  = Convert.ToInt16(lblPage10.Text);
			pageCurrent --;
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Next Page
		private void lblNext_Click(Object sender, System.EventArgs e)
		{
			int pageTemp=0;
			// Advances the zero-based index stored in lblPageCurrent. ShowPage stores it again
			// when it rebinds.
			int pageCurrent  = Convert.ToInt16(lblPageCurrent.Text);
			pageCurrent ++;
			lblPageCurrent.Text = pageCurrent.ToString();
			// From index 10 (one-based page 11) on, the links are relabelled so that link 10 reads
			// pageCurrent+1 and each earlier link is one less. Example: index 10 gives links 2 to
			// 11, with the current page on link 10. Each label is parsed back from the one after
			// it.
			if(pageCurrent>=10)
			{
				pageTemp=pageCurrent+1;
				lblPage10.Text= pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage10.Text)-1;
				lblPage9.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage9.Text)-1;
				lblPage8.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage8.Text)-1;
				lblPage7.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage7.Text)-1;
				lblPage6.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage6.Text)-1;
				lblPage5.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage5.Text)-1;
				lblPage4.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage4.Text)-1;
				lblPage3.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage3.Text)-1;
				lblPage2.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage2.Text)-1;
				lblPage1.Text=pageTemp.ToString();
			}

			// The link whose text matches the new page turns red inside ShowPage.
			ShowPage(pageCurrent);
		}
		#endregion

		#region Navigate To Previous Page
		private void lblPrevious_Click(Object sender, System.EventArgs e)
		{
			int pageTemp=0;
			int pageCurrent  = Convert.ToInt16(lblPageCurrent.Text);
			// Moving back always leaves a later page, so Next is re-enabled even if BindData
			// disabled it.
			lblNext.Enabled = true;
			pageCurrent --;
			lblPageCurrent.Text = pageCurrent.ToString();
			// Same relabelling as lblNext_Click. Example: index 12 gives links 4 to 13.
			if(pageCurrent>=10)
			{
				pageTemp=pageCurrent+1;
				lblPage10.Text= pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage10.Text)-1;
				lblPage9.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage9.Text)-1;
				lblPage8.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage8.Text)-1;
				lblPage7.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage7.Text)-1;
				lblPage6.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage6.Text)-1;
				lblPage5.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage5.Text)-1;
				lblPage4.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage4.Text)-1;
				lblPage3.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage3.Text)-1;
				lblPage2.Text=pageTemp.ToString();
				pageTemp=Convert.ToInt16(lblPage2.Text)-1;
				lblPage1.Text=pageTemp.ToString();
				lblPrevious.Visible = true;
			}
			else
			{
				// Below index 10 the links reset to 1 to 10. Previous is hidden here, but ShowPage
				// shows it again for any index above zero, so it ends up hidden only at index 0.
				lblPrevious.Visible = false;
				lblPage1.Text="1";
				lblPage2.Text="2";
				lblPage3.Text="3";
				lblPage4.Text="4";
				lblPage5.Text="5";
				lblPage6.Text="6";
				lblPage7.Text="7";
				lblPage8.Text="8";
				lblPage9.Text="9";
				lblPage10.Text="10";
			}

			ShowPage(pageCurrent);
		}
		#endregion

		#region Show Page
		private void ShowPage(int pageNumber)
		{
			long startFrom=0;

			// Read the same way as in BindData, so both methods must use the same page size.
			long maxItem=Convert.ToInt16(ConfigurationSettings.AppSettings["PRIVILEGE_MAXITEM"]);

			int pageCurrent=0;

			// Stored before binding because BindData reads lblPageCurrent for its Next check.
			lblPageCurrent.Text =pageNumber.ToString();
			// Example: maxItem 10 and pageNumber 2 give startFrom 21.
			startFrom = maxItem*pageNumber+1;

			BindData(startFrom);

			if(pageNumber>0)
			{
				// Nothing here hides Previous. Only lblPrevious_Click and inVisibleGotoPage do.
				lblPrevious.Visible = true;
			}

			pageCurrent = Convert.ToInt16(lblPageCurrent.Text);
			pageCurrent ++;

			// The one-based page is compared with each link's text in order, and the first match
			// turns red while the others turn black. If none of links 1 to 9 match, link 10 turns
			// red whatever its text.
			if (pageCurrent == Convert.ToInt16(lblPage1.Text))
			{
				lblPage1.ForeColor = Color.Red;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Black;
			}
			else if (pageCurrent == Convert.ToInt16(lblPage2.Text))
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Red;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Black;
			}
			else if (pageCurrent == Convert.ToInt16(lblPage3.Text))
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Red;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Black;
			}
			else if (pageCurrent == Convert.ToInt16(lblPage4.Text))
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Red;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Black;
			}
			else if (pageCurrent == Convert.ToInt16(lblPage5.Text))
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Red;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Black;
			}
			else if (pageCurrent == Convert.ToInt16(lblPage6.Text))
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Red;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Black;
			}
			else if (pageCurrent == Convert.ToInt16(lblPage7.Text))
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Red;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Black;
			}
			else if (pageCurrent == Convert.ToInt16(lblPage8.Text))
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Red;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Black;
			}
			else if (pageCurrent == Convert.ToInt16(lblPage9.Text))
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Red;
				lblPage10.ForeColor = Color.Black;
			}
			else
			{
				lblPage1.ForeColor = Color.Black;
				lblPage2.ForeColor = Color.Black;
				lblPage3.ForeColor = Color.Black;
				lblPage4.ForeColor = Color.Black;
				lblPage5.ForeColor = Color.Black;
				lblPage6.ForeColor = Color.Black;
				lblPage7.ForeColor = Color.Black;
				lblPage8.ForeColor = Color.Black;
				lblPage9.ForeColor = Color.Black;
				lblPage10.ForeColor = Color.Red;
			}
		}
		#endregion
	}
}
