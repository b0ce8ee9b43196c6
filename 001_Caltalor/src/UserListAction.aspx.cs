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
			long tagStart = 0;
			string index = string.Empty;
			UserInfo userInfoLang = new UserInfo();
			ConfigureController configureController = new ConfigureController();
			string selectedList = String.Empty;
			string aSlectedList = String.Empty;
			int isNull = 0;

			Response.AddHeader("pragma", "no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";
			
			SystemAuthority.CheckAdmin(this.Page);

			//session値
			userInfoLang = (UserInfo)Session[Constant.LOGIN_USER];

			//maxitemを設定用のクラスから取得
			maxItem = configureController.DoGetMaxItem();
			
			this.lblGuide.Text = Constant.GUIDE_OF_USER_DELETION;

			if(!Page.IsPostBack)
			{
				Session.Contents.Remove("OrderList");
				this.BindData(0,String.Empty);
			}
			else
			{
				//Repeaterからcheckboxを取得
				isNull = 0;
				CheckBox repeaterItemCheckbox;
				foreach(RepeaterItem repeaterItem in rptObj.Items)
				{
					repeaterItemCheckbox = repeaterItem.FindControl("Checkbox1") as CheckBox;
					//checkboxの状態確認
					if(repeaterItemCheckbox.Checked)
					{
						if(isNull == 0)
						{
							selectedList = ((Label)repeaterItem.FindControl("id")).Text.Trim();
							isNull = 1;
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

			if((!string.Empty.Equals(index)) && (index != null))
			{
				tagStart = Convert.ToInt64(index);
				this.BindData((tagStart -1) * maxItem,aSlectedList);
			}
		}

		private string GetOrderStr()
		{
			string returnStr = String.Empty;
			string orderby = string.Empty;
			string orderName = string.Empty;
			string getOrderStr = string.Empty;
			string checkOrderStr = string.Empty;
			bool notExistOrderFlg	= true;
			ArrayList arrOrder = new ArrayList();
			int tokenIndex;
			string headOrder = string.Empty;

			orderName	= Request.QueryString["order_by"];
			orderby		= Request.QueryString["order"];
			//項目名と並び順の検証
			if(!IsSafeOrderName(orderName))
			{
				orderName = null;
			}
			if(!IsSafeOrderDirection(orderby))
			{
				orderby = string.Empty;
			}
			if(orderName != null)
			{
				getOrderStr		= orderName + " " + orderby;
			}
			if(Session["OrderList"] == null)
			{
				if(getOrderStr.Equals(String.Empty))
				{
					return returnStr;
				}
				arrOrder.Add(getOrderStr);
				Session["OrderList"] = arrOrder;
				return " order by " +getOrderStr;
			}

			arrOrder = (ArrayList)Session["OrderList"];

			if(!getOrderStr.Equals(String.Empty))
			{
				//キャッシュにorder条件有り
				for(int i = 0; i < arrOrder.Count; i++)
				{
					tokenIndex = arrOrder[i].ToString().IndexOf(" ");
					headOrder = arrOrder[i].ToString().Substring(0, tokenIndex);
					//頭の項目名が来た項目名と同じ
					if(headOrder.Equals(orderName))
					{
						arrOrder.RemoveAt(i);
						arrOrder.Add(getOrderStr);
						notExistOrderFlg = false;
						break;
					}
				}	
				if(notExistOrderFlg)
				{
					arrOrder.Add(getOrderStr);
				}
			}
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

		private bool IsSafeOrderDirection(string orderby)
		{
			if(orderby == null)
			{
				return false;
			}
			string direction = orderby.Trim().ToLower();
			return direction.Equals("asc") || direction.Equals("desc");
		}

		private void BindData(long startFrom, string whereStr)
		{
			int icountpage = 0;
			long from1 = 0;
			long to1 = 0;
			long itemCount = 0;
			string orderStr = String.Empty;
			ArrayList listRetun = new ArrayList();

			// ソート情報を含んでいるクエリストリング
			UserController userController = new UserController();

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
				from1 = startFrom * maxItem;
				if(itemCount == 0)
				{
					from1 = from1 - 1;
				}
				to1 = startFrom * maxItem + maxItem;
				if(to1 >= itemCount)
				{
					to1 = itemCount;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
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
							for(int j =i-4; j <= total; j++)
							{
								if(j>1 && i > 5)
								{
									//前へ
									int	specialG = i -1;
									prePage = " <a href='javascript:doPaging("+specialG+")'>前へ</a>&nbsp;&nbsp;";
								}
								if(j==i+6)
								{
									int spec = i +1;
									totalStr = totalStr +" <a href='javascript:doPaging("+spec+")'>次へ</a>";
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
							for(long j = (total - 6 -3); j <= total; j++)
							{
								if(j > 1 && i > 5)
								{
									//前へ
									int	specialG = i -1;
									prePage = " <a href='javascript:doPaging("+specialG+")'>前へ</a>&nbsp;&nbsp;";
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
