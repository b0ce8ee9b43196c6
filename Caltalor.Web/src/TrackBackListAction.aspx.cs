/*
 * Lists trackbacks in a repeater, lets the user tick rows, and hands the ticked ids on to a
 * confirmation page. Page_Load runs on every request. It clears the stored selection and, on
 * postback, rebuilds it from the ticked checkboxes as a SQL where clause kept in Session["selID"].
 * It then works out the first row to show from the page index and keeps non-admin users to their
 * own rows. BindData loads the rows with the sort order from GetOrderStr and draws the page links
 * through FillPaging. Button click handlers run after Page_Load, so btnDelete_Click sees the
 * selection made in that same postback.
 */
namespace Caltalor
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Resources;
	using System.Collections;

	/// <summary>
	/// Code-behind for the trackback list page; its controls are bound from the markup and its
	/// handlers are attached in InitializeComponent.
	/// </summary>
	public class TrackBackListAction : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Repeater rptObj;
        protected System.Resources.ResourceManager ResourceStrings;
		protected System.Web.UI.WebControls.Button btnSelect;
		protected System.Web.UI.WebControls.Button btnDeselect;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Literal literal2;
		protected System.Web.UI.WebControls.Label lblPage1;
		protected System.Web.UI.WebControls.Label lblPage;
		protected System.Web.UI.WebControls.Label lblMessage;
		//ログ処理
		private log4net.ILog log;

		#region ページロード
		private void Page_Load(object sender, System.EventArgs e)
		{
			string strWhere = string.Empty;
			string strIndex = string.Empty;
			string strWhereItems = string.Empty;
			long intIndex = 0;
			int intPaging = 0;
			

			// userInfo is dereferenced inside the try below, so a missing login user ends in the
			// error redirect rather than an unhandled exception.
			Caltalor.Model.UserInfo userInfo = Session[Constant.LOGIN_USER] as Caltalor.Model.UserInfo;
			Caltalor.Controller.Track_backController controller = new Caltalor.Controller.Track_backController();

			//キャッシュ保存させませんSetting
			Response.AddHeader("pragma", "no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";

			//ログオブジェクト
			this.log = log4net.LogManager.GetLogger(this.GetType().Name);

			//リソースオブジェクト
			this.ResourceStrings = Application[Constant.APP_RESOURCE] as ResourceManager;
			SystemAuthority.CheckAuthority(this.Page);
			
			// selID is removed on every request, so a selection lives only as long as the postback
			// that builds it; a plain GET or an empty selection leaves no selID.
			try
			{
                //ＴｒａｃｋＢａｃｋをＣｌｅｒａｒしまｓ		
				Session.Contents.Remove("selID");

                //メッセージパネルを隠す。
				lblMessage.Visible = false;
				// On postback the repeater items are restored from view state, so each checkbox
				// holds the state the user submitted.
				if(IsPostBack)
				{
					Label lblID;
					CheckBox chkDelete;
					foreach(RepeaterItem item in rptObj.Items)
					{
						chkDelete = item.FindControl("chkDeleteItem") as CheckBox;
						lblID = item.FindControl("track_back_id") as Label;
						if(chkDelete.Checked==true)
						{
							string strID = lblID.Text.Trim();
							// Only all-digit ids are kept, so nothing but numbers reaches the IN
							// list; for example, ticked ids 12 and 40 give " where id in (12,
							// 40)".
							if(!System.Text.RegularExpressions.Regex.IsMatch(strID, @"^[0-9]+$"))
							{
								continue;
							}
							if(strWhereItems==string.Empty)
							{
								strWhereItems = strID;
							}
							else
							{
								strWhereItems = strWhereItems + ", " + strID ;
							}
						}
					}
					if(!String.Empty.Equals(strWhereItems))
					{			
						strWhereItems = " where id in (" +strWhereItems+ ")";
						Session["selID"] = strWhereItems;
					}	
				}

				//hrefによって送られたパラメータを得る	
				if(Request.QueryString["index"] != null)
				{
					strIndex = Request.QueryString["index"];
					intPaging = controller.DoGetMaxItem();
					// The index is 1-based and becomes a 1-based start row: index=3 with 20 items
					// per page gives (3-1)*20+1 = 41. A non-numeric index or one outside the Int16
					// range throws and leads to the error redirect. Without an index, the start
					// row stays 0.
					intIndex = System.Convert.ToInt16(strIndex) - 1;
					intIndex = (intIndex * intPaging) + 1;
				}

				// Non-admins see only their own rows; single quotes in the user id are doubled so
				// the value stays inside the SQL string literal.
				if(!Constant.AUTHOR_ADMIN.Equals(userInfo.Authority_id))//admin以外は自分の記事のみ
				{
					strWhere = "where([user].user_id = '" + userInfo.User_id.Replace("'", "''") + "')";
				}

				//Repeater
				BindData(intIndex,strWhere);
			}
			catch
			{
				// Any exception in loading, parsing or binding sends the user to the error page
				// with a fixed message key.
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}

		}
		#endregion
 
        /// <summary>
        /// Handlers must be attached before base.OnInit so that Load and the button clicks reach
        /// this class.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {

            // 設計サポート用。
            InitializeComponent();
            base.OnInit(e);

        }

        private void InitializeComponent()
        {

            this.btnSelect.Click += new EventHandler(this.btnSelect_Click);
            this.btnDeselect.Click += new EventHandler(this.btnDeselect_Click);
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.Load += new EventHandler(this.Page_Load);
        }

        #region バインドデータ
        /// <summary>
		/// トラックバック一覧表示
		/// </summary>
		private void BindData(long startFrom, string whereStr)
		{
			long totalCount = 0;
			int maxPage = 0;
			int intMaxItem = 0;
			string orderStr = GetOrderStr();
			//■トラックバック一覧
			ArrayList list = new ArrayList();
			//■バインドデータオブジェクト
			Caltalor.Controller.Track_backController controller = new Caltalor.Controller.Track_backController();

			// DoLoadList returns one page of rows starting at startFrom and reports the count of
			// all matching rows through totalCount.
			list = controller.DoLoadList(whereStr,orderStr,startFrom,out totalCount);
			//バインド処理
			rptObj.DataSource = list;
			rptObj.DataBind();

			//Paging処理
			intMaxItem = controller.DoGetMaxItem();
			// The page count is rounded up: 45 rows at 20 per page gives 45/20 = 2, remainder 5,
			// so 3 pages; 40 rows gives exactly 2. A page size of 0 would throw here and reach the
			// catch in Page_Load.
			if(totalCount % intMaxItem==0)
			{
				maxPage = (int)(totalCount/intMaxItem);
			}
			else
			{
				maxPage = (int)(totalCount/intMaxItem)+1;
			}
			FillPaging(maxPage);
		}
		#endregion

		#region オーダリストさ取得
		/// <summary>
		/// Builds the ORDER BY clause from the order_by and order query values. A list of earlier
		/// sort keys, newest first, is kept in the session, so a new sort refines the previous ones
		/// rather than replacing them.
		/// </summary>
		private string GetOrderStr()
		{
			//■ＯｒｄｅｒＰａｒａｍｅｔｅｒ
			string pOrderBy = Request.QueryString["order_by"];
			string pOrder = Request.QueryString["order"];
			//■属性
			string tmpOrderStr = string.Empty;
			string newOrderStr = string.Empty;
			bool notExistOrderFlg = true;
			bool isSubstringOrder = false;
			//■オーダ代入使っている
			ArrayList orderList = new ArrayList();

			// order_by may hold only letters, digits, underscore, dot and brackets, or it is
			// dropped. Any order other than ASC or DESC becomes empty, which leaves the direction
			// to the database default.
			if(pOrderBy!=null && !System.Text.RegularExpressions.Regex.IsMatch(pOrderBy.Trim(), @"^[A-Za-z0-9_\.\[\]]+$"))
			{
				pOrderBy = null;
			}
			if(pOrder!=null && !"ASC".Equals(pOrder.Trim().ToUpper()) && !"DESC".Equals(pOrder.Trim().ToUpper()))
			{
				pOrder = string.Empty;
			}

			if(pOrderBy!=null)
			{
				pOrderBy = pOrderBy.Trim();
				//先確認ａｎｙｔｈｉｎｇがＥｘｃｅｒｐｔすかあ		
				if(pOrderBy.Length>=7 && pOrderBy.Substring(pOrderBy.Length-7,7).ToLower().Equals("excerpt"))
				{
					isSubstringOrder = true;
					pOrderBy = "substring(Track_back.Excerpt,1,30)";
					tmpOrderStr = pOrderBy + " " + pOrder;
				}
				if(isSubstringOrder==false && pOrderBy.Length>=5 && pOrderBy.Substring(pOrderBy.Length-5,5).ToLower().Equals("title"))
				{
					isSubstringOrder = true;
					pOrderBy = "substring(Track_back.Title,1,30)";
					tmpOrderStr = pOrderBy + " " + pOrder;
				}
				if(isSubstringOrder==false)
				{
					tmpOrderStr = pOrderBy + " "+pOrder;
				}
			}

			// Each stored entry is "column direction" and is matched on the text before its first
			// space. A repeated column is moved to the front with its new direction: stored ["a
			// ASC","b DESC"] and a request for b ASC give ["b ASC","a ASC"].
			if(Session["TrackBackListActionOrderList"]!=null)
			{
				orderList=(ArrayList)Session["TrackBackListActionOrderList"];
				if( !tmpOrderStr.Equals(string.Empty) )
				{
					for(int i=0; i < orderList.Count; i++)
					{
						int pos = orderList[i].ToString().IndexOf(" ");
						string orderName = (orderList[i].ToString()).Substring(0,pos);
						if( orderName.Equals(pOrderBy) )
						{	
							orderList.RemoveAt(i);
							orderList.Insert(0,tmpOrderStr);
							notExistOrderFlg = false;
							break;
						}
					}
					if(notExistOrderFlg)
					{
						orderList.Insert(0,tmpOrderStr);
					}
				}

				//■Order文字列さ
				newOrderStr =tmpOrderStr;
				// The newest key comes first and the others follow in stored order, skipping an
				// exact copy of it. With no order_by given, the stored list is reused unchanged.
				for(int i=0; i < orderList.Count; i++)
				{
					if(!tmpOrderStr.Equals(orderList[i].ToString()))
					{
						if(string.Empty.Equals(newOrderStr))
						{
							newOrderStr = orderList[i].ToString();
						}
						else
						{
							newOrderStr = newOrderStr + "," + orderList[i].ToString();
						}
					}
				}
				Session["TrackBackListActionOrderList"] = orderList;
				return " order by " + newOrderStr;
			}
			else
			{
				//■Default
				if(tmpOrderStr.Equals(string.Empty))
				{
					return " order by track_back.create_date DESC";
				}
				else
				{
					orderList.Add(tmpOrderStr);
					Session["TrackBackListActionOrderList"] = orderList;
					return " order by " + tmpOrderStr ;
				}
			}
			
		}
		#endregion

		#region Select OnClick 
		/// <summary>
		/// Ticks every row on screen. selID is not touched here, since Page_Load already built it
		/// from the states submitted before this click.
		/// </summary>
		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			CheckBox chkDelete;
			lblMessage.Visible = false;
			foreach(RepeaterItem item in rptObj.Items)
			{
				chkDelete = item.FindControl("chkDeleteItem") as CheckBox;
				chkDelete.Checked = true;
			}
		}
		#endregion

		#region Deselect OnClick 
		/// <summary>
		/// Clears every tick on screen; like the select button, it leaves the selection already
		/// stored by Page_Load unchanged.
		/// </summary>
		private void btnDeselect_Click(object sender, System.EventArgs e)
		{
			CheckBox chkDelete;
			lblMessage.Visible = false;
			foreach(RepeaterItem item in rptObj.Items)
			{
				chkDelete = item.FindControl("chkDeleteItem") as CheckBox;
				chkDelete.Checked = false;
			}
		}
		#endregion

		#region Remove OnClick 
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// A missing selID means no valid id was ticked in this postback, so a message from the
			// resources is shown in its place.
			if(Session["selID"]==null)
			{
				ResourceStrings = Application[Constant.APP_RESOURCE] as ResourceManager;
				lblMessage.Text = ResourceStrings.GetString("trackback.assign.notselect");
				lblMessage.Visible = true;
				return;
			}

			// Passing false lets the current request finish instead of being aborted; the
			// confirmation page reads the where clause from Session["selID"].
			Response.Redirect("TrackBackConfirmListAction.aspx", false);
		}
		#endregion

		#region GetTitleLink
		/// <summary>
		/// GetTitleLink
		/// </summary>
		public static string GetTitleLink(string message_id)
		{
			// Cuts the current URL after ".aspx", which drops the query string, then removes the
			// page name to keep only its folder. The configured HomePages page is added to that
			// folder, with eid and a #trackback anchor.
			int endPos = HttpContext.Current.Request.Url.ToString().LastIndexOf(".aspx");
			string tmpStr = HttpContext.Current.Request.Url.ToString().Substring(0,endPos+5);
			string actualStr = tmpStr.Substring(0,tmpStr.LastIndexOf("/"));

			//■ＨｏｍｅＰａｇｅ
			string strHomePage = System.Configuration.ConfigurationSettings.AppSettings["HomePages"].Trim();

			return actualStr + "/" + strHomePage +"?eid="+ message_id + "#trackback";

		}
		#endregion
 
		#region FillPaging
		/// <summary>
		/// total is the page count and the current page comes from the index query value, 0 when
		/// absent. With 0 or 1 pages the label stays empty; each branch otherwise writes links that
		/// call doPaging with a page number.
		/// </summary>
		private void FillPaging(long total)
		{
			lblPage.Text  = string.Empty;
			
			//■ページング処理
			string strPaging = string.Empty;
			string strPaging1 = string.Empty;
            string pageIndex = Request.QueryString["index"];
			string preStr = "";
			int intIndex = 0;

			if(pageIndex!=null)
			{
				intIndex= Int32.Parse( pageIndex );
			}

			if(total != 1)
			{
				if(total != 0)
				{
					// No index, or one past the last page: pages 1–10 are listed with 1 in red,
					// and an 11th page turns into a 次へ link to page 6.
					if((intIndex==0 && total!=0) || total < intIndex)
					{
						for(int intTotalIndex=1; intTotalIndex<total+1; intTotalIndex++)
						{
							switch(intTotalIndex)
							{
								case 1:
								case 11:
								{
									if(intTotalIndex == 11)
									{
										strPaging = strPaging + " <a href='javascript:doPaging(" + 6 + ")'>次へ</a>";
										break;
									}
									else
									{
										strPaging = strPaging + "<font color=red>1</font>&nbsp;";
										break;
									}
								}
								default :
								{
									strPaging = strPaging + " <a href='javascript:doPaging(" + intTotalIndex + ")'>" + intTotalIndex + "</a>&nbsp;&nbsp;";
									break;
								}
							}
							if(intTotalIndex == 11)
							{
								break;
							}
						}
						lblPage.Text  = "Page　" +preStr+ strPaging;
					}
					else if(total > 1 && intIndex > 4 && intIndex <= (total-6))
					{
						// Middle window: for total 30 and index 8, pages 4–13 are listed, 次へ
						// points to 9 at slot 14, and 前へ points to 7 because the index is above 5.
						for(int intTotalIndex=intIndex-4; intTotalIndex<=total; intTotalIndex++)
						{
							if(intTotalIndex > 1 && intIndex > 5)
							{
								preStr = " <a href='javascript:doPaging(" + (intIndex-1) + ")'>前へ</a>&nbsp;&nbsp;";
							}
							if(intTotalIndex ==(intIndex+6))
							{
								strPaging = strPaging + " <a href='javascript:doPaging(" + (intIndex+1) + ")'>次へ</a>";
								break;
							}
							if(intIndex == intTotalIndex)
							{
								strPaging = strPaging + "<font color=red>" + intTotalIndex + "</font>&nbsp;";
							}
							else
							{
								strPaging = strPaging + " <a href='javascript:doPaging(" + intTotalIndex + ")'>" + intTotalIndex + "</a>&nbsp;&nbsp;";
							}
						}
						lblPage.Text  = "Page　" +preStr+ strPaging;
					}
					else if(total > 1 && total < 11 && intIndex > 4 && intIndex < 11)
					{
						// With fewer than 11 pages and an index of 5–10, every page is listed.
						for(int intTotalIndex=1; intTotalIndex<=total; intTotalIndex++)
						{
							if(intIndex == intTotalIndex)
							{
								strPaging = strPaging + "<font color=red>" + intTotalIndex + "</font>&nbsp;";
							}
							else
							{
								strPaging = strPaging + " <a href='javascript:doPaging(" + intTotalIndex + ")'>" + intTotalIndex + "</a>&nbsp;&nbsp;";
							}
						}
						lblPage.Text  = "Page　" +preStr+ strPaging;
					}
					else if(total > 1 && intIndex > 4 && intIndex > (total-6))
					{
						// Near the end, the last ten pages are listed: for total 20 and index 16
						// (above 20-6), pages 11–20 are shown with 前へ pointing to 15.
						for(long intTotalIndex=(total-9); intTotalIndex<=total; intTotalIndex++)
						{
							if(intTotalIndex > 1 && intIndex > 5)
							{
								preStr = " <a href='javascript:doPaging(" + (intIndex-1) + ")'>前へ</a>&nbsp;&nbsp;";
							}
							
							if(intIndex == intTotalIndex)
							{
								strPaging = strPaging + "<font color=red>" + intTotalIndex + "</font>&nbsp;";
							}
							else
							{
								strPaging = strPaging + " <a href='javascript:doPaging(" + intTotalIndex + ")'>" + intTotalIndex + "</a>&nbsp;";
							}
						}
						lblPage.Text  = "Page　" +preStr+ strPaging;
					}
					else
					{
						// Index 1–4: up to ten pages are listed with the current one in red, and
						// an 11th page turns into a 次へ link to page 6.
						for(int intTotalIndex=1; intTotalIndex< total+1; intTotalIndex++)
						{
							if(intTotalIndex != intIndex && intTotalIndex != 11)
							{
								strPaging = strPaging + " <a href='javascript:doPaging(" + intTotalIndex + ")'>" + intTotalIndex + "</a>&nbsp;&nbsp;";
							}
							else
							{
								if(intTotalIndex == 11)
								{
									strPaging = strPaging + " <a href='javascript:doPaging(" + 6 + ")'>次へ</a>";
									break;
								}
								else
								{
									strPaging = strPaging + "<font color=red>" + intIndex + "</font>&nbsp;";
								}
							}
						}
						lblPage.Text  = "Page　" +preStr+ strPaging;
					}

				}
			}
		}
		#endregion

		#region ReplaceTags
		public static string ReplaceTags(string inputStr)
		{
			string strRep = string.Empty;
			
			// Text longer than NUMBER_CHAR_CONTENT_MESSAGE characters is cut to that length and
			// "..." is added; shorter text is returned as is.
			if(inputStr.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE)
			{
				strRep = inputStr.Substring(0, Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			else
			{
				strRep = inputStr;
			}

			return strRep;

		}
		#endregion

		#region ReplaceDelTags(2005/03/04 upd)
		public static string ReplaceDelTags(string inputStr)
		{
			string strRep = string.Empty;
			
			// Tags are removed and entities decoded first, so "&amp;" counts as one character when
			// truncating. The result is HTML-encoded again so it is displayed as literal text.
			strRep = CaltalorNetLib.ConvertUtil.RemoveTagHTML(inputStr);
			strRep = HttpUtility.HtmlDecode(strRep);
			
			if(strRep.Length > Constant.NUMBER_CHAR_CONTENT_MESSAGE)
			{
				strRep = strRep.Substring(0, Constant.NUMBER_CHAR_CONTENT_MESSAGE) + "...";
			}
			strRep = HttpUtility.HtmlEncode(strRep);
			return strRep;
		}
		#endregion

	}
}
