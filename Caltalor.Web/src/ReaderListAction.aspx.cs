/*
 * Shows a paged list of log rows filtered by the numeric message id in the query string, using
 * LogController for the page size, the rows and the total count. On first load Page_Load binds the
 * first page, and BindData decides which of the ten numbered page buttons and the Next button to
 * show. Later clicks go through the numbered-button handlers or the Next and Previous handlers,
 * which all end in ShowPage; it rebuilds the filter, binds the requested page and colours the
 * current button red. State between postbacks lives in control properties: lblPageCurrent holds
 * the zero-based page index as text, and each numbered button's text holds the one-based page
 * number it opens.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net;
using Caltalor.Controller;

namespace Caltalor
{
	public class ReaderListAction : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Repeater rptObj;
		/// <summary>
		/// Shown only when there are more than ten pages of rows; its Enabled flag is cleared on
		/// the last page and restored by lblPrevious_Click.
		/// </summary>
		protected System.Web.UI.WebControls.LinkButton lblNext;
		protected System.Web.UI.WebControls.LinkButton lblPage3;
		protected System.Web.UI.WebControls.LinkButton lblPage2;
		protected System.Web.UI.WebControls.LinkButton lblPrevious;
		protected System.Web.UI.WebControls.Literal literal2;
		protected System.Web.UI.WebControls.LinkButton lblPage10;
		protected System.Web.UI.WebControls.LinkButton lblPage4;
		/// <summary>
		/// Holds the zero-based index of the page on screen as text; BindData, ShowPage and the
		/// Next and Previous handlers read and write it, and it must parse as an integer or Convert
		/// throws.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblPageCurrent;
		protected System.Web.UI.WebControls.LinkButton lblPage5;
		protected System.Web.UI.WebControls.LinkButton lblPage6;
		protected System.Web.UI.WebControls.LinkButton lblPage7;
		protected System.Web.UI.WebControls.LinkButton lblPage8;
		protected System.Web.UI.WebControls.LinkButton lblPage9;
		protected System.Web.UI.WebControls.Label lblPage;
		/// <summary>
		/// Each of lblPage1 to lblPage10 carries a one-based page number in its text, which its
		/// click handler turns into the zero-based index ShowPage expects; lblPrevious_Click resets
		/// the texts to 1 to 10 below index 10, and both Next and Previous shift them from index 10
		/// on.
		/// </summary>
		protected System.Web.UI.WebControls.LinkButton lblPage1;
		

		/// <summary>
		/// Reads the message id, builds the filter and binds the first page; an absent or blank id
		/// leaves the page unbound with the pager as the markup defines it.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{	
			//讀取網頁資料
			string strKey = string.Empty;
			string strWhere = string.Empty;
			string strOrder = string.Empty;
			long messageId = 0;

			// Only the first request with an id binds here; on postbacks the repeater and buttons
			// keep their state through view state, and the click handlers rebind through ShowPage.
			if( !this.IsPostBack && Request.QueryString["id"] != null ) 
			{
				strKey = Request.QueryString["id"];
				
				if( strKey.Trim() != string.Empty ) 
				{
					// A non-numeric id sends the user to the error page and the return ends the
					// method; only the parsed long, not the raw query text, is concatenated into
					// the filter below.
					if( !long.TryParse(strKey.Trim(), out messageId))
					{
						Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
						return;
					}

					strWhere = " Where [message_id] = " +  messageId.ToString();
					// ShowPage rebuilds this same filter and grouping text; the two must stay
					// identical or later pages will come from a different query than the first
					// one.
					strOrder = " Group by [message_id], [ip_address], [create_date]  Order by [create_date] ";
					try 
					{
						//設定日誌頁次
						lblPageCurrent.Text = "0";

						// A start of 0 selects the first-load branch in BindData, the only place
						// the numbered buttons and Next are made visible.
						this.BindData(0, strWhere, strOrder);
										
					}
					catch
					{
						// Any exception from loading or binding, including an unparsable
						// lblPageCurrent, ends at the generic error page.
						Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
					}
				}
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are attached in InitializeComponent before base.OnInit, so Page_Load is
		/// subscribed before Load fires and postback clicks reach their handlers.
		/// </summary>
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

		#region SubFunction
		/// <summary>
		/// Binds one page of rows from startFrom and adjusts the pager. A startFrom of 0 means
		/// first load: buttons are revealed by counting the total down one page at a time. Any
		/// other value keeps the current visibility and only hides the caption when lblPage1 is not
		/// visible. In both cases Next is disabled once the current page reaches the last row.
		/// </summary>
		private void BindData(long startFrom, string whereStr, string order)
		{
			long totalCount = 0;
			long totalCountValue = 0;
			//每頁顯示筆數
			int maxItem = 0;
			//當前日誌頁次
			int iPageCurrent = Convert.ToInt32(lblPageCurrent.Text);
			Controller.LogController controller = new LogController();

			//每頁顯示筆數
			maxItem = controller.DoGetMaxItem();

			// totalCount, returned through the out parameter, is used below as the full row count
			// for the filter and drives every pager decision that follows.
			rptObj.DataSource = controller.DoLoadList(whereStr,order, startFrom, maxItem, out totalCount);
			rptObj.DataBind();

			if( totalCount < 6)
				lblPage.Text = null;
				
			// No rows: the caption and every pager button are hidden.
			if( totalCount == 0)
			{
				inVisibleGotoPage();
			}
			else
			{
				//設定分頁資訊
				lblPage.Text = "Page　";
				
				//如果頁數只有一頁就前後轉跳的頁碼都不會show
				totalCountValue = totalCount;
				lblPage.Visible = true;
			
				// Made one-based here so maxItem * iPageCurrent below counts the rows up to and
				// including the current page.
				iPageCurrent++;

				//判斷開始的起始的筆數，如果為0的表示是首次show的資料
				if( startFrom == 0)
				{
					//是首次show的頁碼時設定第一個頁碼為可見
					lblPage1.Visible = true;

					// Counts down the total by one page; what remains after page 1 decides whether
					// any further buttons are needed.
					totalCount = totalCount - maxItem;
				
					if( totalCount <= 0)
					{
						//判斷下面的for迴圈中若第一次就離開了，表示總筆數只有一頁
						//所以頁碼的那幾顆button要全部不顯示
						inVisibleGotoPage();
					}
					else
					{
						// Each pass reveals the next numbered button while rows remain. Example:
						// 45 rows at 20 per page leaves 25; i=1 shows page 2 and leaves 5, i=2
						// shows page 3 and leaves -15, and i=3 breaks, so buttons 1 to 3 are
						// shown. Next appears only if rows still remain at i=10, which means more
						// than ten pages.
						for( int i = 1; i <= 10; i++)
						{
							if( totalCount <= 0)
								break;

							switch( i)
							{
								case 1:
									lblPage2.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 2:
									lblPage3.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 3:
									lblPage4.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 4:
									lblPage5.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 5:
									lblPage6.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 6:
									lblPage7.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 7:
									lblPage8.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 8:
									lblPage9.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 9:
									lblPage10.Visible = true;
									totalCount = totalCount - maxItem;
									break;
								case 10:	//show下一頁
									lblNext.Visible = true;
									break;

								default:
									break;
							}
						}
					}
				}
				else
				{
					//如果lblPage1的Text為可見狀態時，表示轉跳的下一頁或前一頁的頁次區間，
					//但不包含在第一個區間的時候，不須在show出lblPage字樣。
					if( !lblPage1.Visible)
						lblPage.Visible = false;
				}

				// Uses the count saved before the first-load loop reduced totalCount. Example: 45
				// items at 20 per page on page 3 gives 45 <= 60, so Next is disabled.
				if( totalCountValue <= maxItem * iPageCurrent)
					lblNext.Enabled = false;
			}
		}


		/// <summary>
		/// Fills each row's computer-name and description labels with the DNS host name of its IP
		/// address. Lookup failures are ignored, so those labels keep their existing text.
		/// </summary>
		private void SetData()
		{
			Label lbIp_address = null, lbComputer_nm = null, lbDesc = null;
			string sIpAddress = string.Empty;

			//IP對應Computer Name
			foreach(RepeaterItem item in rptObj.Items)
			{
				lbIp_address = item.FindControl("lblIp_address") as Label;
				lbComputer_nm = item.FindControl("lblComputer_nm") as Label;
				lbDesc = item.FindControl("lblDesc") as Label;

				// The IP comes from the bound row's label text, so this only has data after
				// DataBind has filled the repeater.
				sIpAddress = lbIp_address.Text;
					
				try
				{
					// Both labels get the same host name, each from its own reverse lookup of the
					// IP text; if the first lookup throws, neither label changes, and if the
					// second throws, only lbComputer_nm has changed.
					lbComputer_nm.Text = Dns.GetHostByAddress(sIpAddress).HostName;
					lbDesc.Text = Dns.GetHostByAddress(sIpAddress).HostName;
				}
				catch 
				{
				}
			}

		}

		/// <summary>
		/// 當總日誌筆數不滿一頁(或為0)時，show出來的顯示下一頁或前一頁的按鈕全部設定
		/// 為不可見。
		/// </summary>
		private void inVisibleGotoPage()
		{
			// Only visibility changes here; button texts, colours and lblNext.Enabled are left as
			// they are.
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

		#region Page1~10 Events
		private void lblPage1_Click(object sender, System.EventArgs e)
		{
			// The button text is the one-based page number and must fit an Int16; subtracting 1
			// gives the zero-based index ShowPage takes. The other nine handlers do the same with
			// their own button.
			int iCurPage = Convert.ToInt16(lblPage1.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage2_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage2.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage3_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage3.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage4_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage4.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage5_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage5.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage6_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage6.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage7_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage7.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage8_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage8.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage9_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage9.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}

		private void lblPage10_Click(object sender, System.EventArgs e)
		{
			int iCurPage = Convert.ToInt16(lblPage10.Text);
			
			iCurPage = iCurPage - 1;

			ShowPage(iCurPage);
		}
		#endregion
		
		/// <summary>
		/// Moves forward one page. From index 10 on, the ten buttons are relabelled so the last one
		/// shows the new current page: going from index 9 to 10 labels lblPage10 as 11 and,
		/// counting down, lblPage1 as 2. Below 10, the labels stay as they are and only the index
		/// changes.
		/// </summary>
		private void lblNext_Click(object sender, System.EventArgs e)
		{
			int pageNumber = 0;
			//顯示目前第幾頁
			int iPageCurrent = Convert.ToInt16(lblPageCurrent.Text);

			iPageCurrent++;
			lblPageCurrent.Text = iPageCurrent.ToString();

			//當目前顯示第幾頁大於(等於)10的時候，之後的頁數顯示要重新按規則排
			if( iPageCurrent >= 10)
			{
				//取得第十個的頁次
				pageNumber = iPageCurrent + 1;
				lblPage10.Text = pageNumber.ToString();

				//取得第九個的頁次
				pageNumber = Convert.ToInt16(lblPage10.Text) - 1;
				lblPage9.Text = pageNumber.ToString();
				
				//取得第八個的頁次
				pageNumber = Convert.ToInt16(lblPage9.Text) - 1;
				lblPage8.Text = pageNumber.ToString();
				
				//取得第七個的頁次
				pageNumber = Convert.ToInt16(lblPage8.Text) - 1;
				lblPage7.Text = pageNumber.ToString();
				
				//取得第六個的頁次
				pageNumber = Convert.ToInt16(lblPage7.Text) - 1;
				lblPage6.Text = pageNumber.ToString();
				
				//取得第五個的頁次
				pageNumber = Convert.ToInt16(lblPage6.Text) - 1;
				lblPage5.Text = pageNumber.ToString();
				
				//取得第四個的頁次
				pageNumber = Convert.ToInt16(lblPage5.Text) - 1;
				lblPage4.Text = pageNumber.ToString();
				
				//取得第三個的頁次
				pageNumber = Convert.ToInt16(lblPage4.Text) - 1;
				lblPage3.Text = pageNumber.ToString();
				
				//取得第二個的頁次
				pageNumber = Convert.ToInt16(lblPage3.Text) - 1;
				lblPage2.Text = pageNumber.ToString();
				
				//取得第一個的頁次
				pageNumber = Convert.ToInt16(lblPage2.Text) - 1;
				lblPage1.Text = pageNumber.ToString();

				// ShowPage sets Previous visibility again from the index, so this line does not
				// decide its final state.
				lblPrevious.Visible = true;
			}

			//目前顯示的頁次
			ShowPage(iPageCurrent);
		}

		/// <summary>
		/// Moves back one page. While the new index is still 10 or more, the same sliding labels as
		/// Next are rebuilt; for example, going from index 12 to 11 labels the buttons 3 to 12.
		/// Below 10, the labels return to 1 to 10.
		/// </summary>
		private void lblPrevious_Click(object sender, System.EventArgs e)
		{
			//轉跳上一頁時為了要將下一頁的按鈕恢復原本狀態;為可見，所以有將lblNext的Enabled
			//設定為true。

			int pageNumber = 0;
			//顯示目前第幾頁
			int iPageCurrent = Convert.ToInt16(lblPageCurrent.Text);

			//恢復下一頁button可用
			lblNext.Enabled = true;

			// ShowPage hides Previous at index 0, so this handler is not reachable from the first
			// page.
			iPageCurrent--;
			lblPageCurrent.Text = iPageCurrent.ToString();

			//當目前顯示第幾頁大於(等於)10的時候，之後的頁數顯示要重新按規則排
			if( iPageCurrent >= 10)
			{
				//取得第十個的頁次
				pageNumber = iPageCurrent + 1;
				lblPage10.Text = pageNumber.ToString();

				//取得第九個的頁次
				pageNumber = Convert.ToInt16(lblPage10.Text) - 1;
				lblPage9.Text = pageNumber.ToString();
				
				//取得第八個的頁次
				pageNumber = Convert.ToInt16(lblPage9.Text) - 1;
				lblPage8.Text = pageNumber.ToString();
				
				//取得第七個的頁次
				pageNumber = Convert.ToInt16(lblPage8.Text) - 1;
				lblPage7.Text = pageNumber.ToString();
				
				//取得第六個的頁次
				pageNumber = Convert.ToInt16(lblPage7.Text) - 1;
				lblPage6.Text = pageNumber.ToString();
				
				//取得第五個的頁次
				pageNumber = Convert.ToInt16(lblPage6.Text) - 1;
				lblPage5.Text = pageNumber.ToString();
				
				//取得第四個的頁次
				pageNumber = Convert.ToInt16(lblPage5.Text) - 1;
				lblPage4.Text = pageNumber.ToString();
				
				//取得第三個的頁次
				pageNumber = Convert.ToInt16(lblPage4.Text) - 1;
				lblPage3.Text = pageNumber.ToString();
				
				//取得第二個的頁次
				pageNumber = Convert.ToInt16(lblPage3.Text) - 1;
				lblPage2.Text = pageNumber.ToString();
				
				//取得第一個的頁次
				pageNumber = Convert.ToInt16(lblPage2.Text) - 1;
				lblPage1.Text = pageNumber.ToString();

				lblPrevious.Visible = true;
			}
			else
			{
				//當目前頁數小於10的時候，就對Previous Button和1~10的pageNumber做
				//重新設定

				lblPrevious.Visible = false;

				// Going from index 10 to 9 lands here; page 10 is then matched by lblPage10 in
				// ShowPage's colouring.
				lblPage1.Text = "1";
				lblPage2.Text = "2";
				lblPage3.Text = "3";
				lblPage4.Text = "4";
				lblPage5.Text = "5";
				lblPage6.Text = "6";
				lblPage7.Text = "7";
				lblPage8.Text = "8";
				lblPage9.Text = "9";
				lblPage10.Text = "10";
			}

			//目前顯示的頁次
			ShowPage(iPageCurrent);
		}

		/// <summary>
		/// Binds the page with zero-based index pageNumber, then updates Previous and the button
		/// colours. It re-reads the id from the query string on every call and does nothing if the
		/// id is missing or not a number.
		/// </summary>
		private void ShowPage(int pageNumber)
		{
			Controller.LogController controller = new LogController();
			long startFrom = 0;

			//每頁顯示資料筆數
			long maxItem = controller.DoGetMaxItem();
			string strWhere = string.Empty;
			string strOrder = string.Empty;
			//讀取網頁資料
			string strKey = string.Empty;
			int iPageCurrent = 0;
			long messageId = 0;

			if( Request.QueryString["id"] != null ) 
			{
				strKey = Request.QueryString["id"];
				
				if( strKey.Trim() != string.Empty && long.TryParse(strKey.Trim(), out messageId)) 
				{
					strWhere = " Where [message_id] = " +  messageId.ToString();

					strOrder = " Group by [message_id], [ip_address], [create_date]  Order by [create_date] ";

					// BindData reads this label to decide whether Next is disabled, so it must be
					// written before that call.
					lblPageCurrent.Text = pageNumber.ToString();
					//取得目前查詢起始筆數的參數
					startFrom = maxItem * pageNumber + 1;

					// Example: 20 rows per page at index 2 gives a start of 41. Index 0 gives 1,
					// not 0, so BindData keeps the current button visibility instead of recounting
					// it.
					BindData(startFrom, strWhere, strOrder);

					//判斷前後Previous、Next 顯不顯示
					if( pageNumber > 0)
					{
						lblPrevious.Visible = true;
					}
					else
					{
						lblPrevious.Visible = false;
					}

					//判斷分頁顏色
					iPageCurrent = Convert.ToInt16(lblPageCurrent.Text);

					// The one-based page is matched against each button's text; the first match
					// turns red and the rest black. Any page matching none of buttons 1 to 9 falls
					// through to lblPage10; for example, index 10 in the window labelled 2 to 11
					// gives 11, which is lblPage10.
					iPageCurrent++;

					if( iPageCurrent == Convert.ToInt16(lblPage1.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Red;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else if( iPageCurrent == Convert.ToInt16(lblPage2.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Red;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else if( iPageCurrent == Convert.ToInt16(lblPage3.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Red;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else if( iPageCurrent == Convert.ToInt16(lblPage4.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Red;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else if( iPageCurrent == Convert.ToInt16(lblPage5.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Red;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else if( iPageCurrent == Convert.ToInt16(lblPage6.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Red;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else if( iPageCurrent == Convert.ToInt16(lblPage7.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Red;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else if( iPageCurrent == Convert.ToInt16(lblPage8.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Red;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else if( iPageCurrent == Convert.ToInt16(lblPage9.Text))
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Red;
						lblPage10.ForeColor = System.Drawing.Color.Black;
					}
					else
					{
						lblPage1.ForeColor = System.Drawing.Color.Black;
						lblPage2.ForeColor = System.Drawing.Color.Black;
						lblPage3.ForeColor = System.Drawing.Color.Black;
						lblPage4.ForeColor = System.Drawing.Color.Black;
						lblPage5.ForeColor = System.Drawing.Color.Black;
						lblPage6.ForeColor = System.Drawing.Color.Black;
						lblPage7.ForeColor = System.Drawing.Color.Black;
						lblPage8.ForeColor = System.Drawing.Color.Black;
						lblPage9.ForeColor = System.Drawing.Color.Black;
						lblPage10.ForeColor = System.Drawing.Color.Red;
					}
				
				}
			}
		}
	}
}
