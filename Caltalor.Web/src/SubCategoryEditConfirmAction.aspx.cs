/*
 * Admin confirmation page for moving a subcategory under another parent. The first load rebuilds
 * the choice from the form posted by SubCategoryEditAction, or from the query string when the
 * category name field is empty. The drop-down gets one fixed item, the chosen parent. Submitting
 * sends only the subcategory id and the new parent id to CategoryController.DoUpdate and then
 * returns to the category list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Resources;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Caltalor.Model;
using Caltalor.Controller;

namespace Caltalor
{
	/// <summary>
	/// SubCategoryEditConfirmAction1 の概要の説明です。
	/// </summary>
	public class SubCategoryEditConfirmAction1 : System.Web.UI.Page
	{
		const string FORWARD_STR = "CategoryListAction.aspx";

		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.Label lbSubcategory_name;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hSubcategory_id;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
		protected System.Web.UI.WebControls.Literal literal2;
		protected System.Resources.ResourceManager MessageResources;

		#region Construct

		#endregion

		#region Web フォーム デザイナで生成されたコード 
		
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは ASP.NET Web フォーム デザイナで必要です。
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
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			SystemAuthority.CheckAdmin(this.Page);
			string strCategory = string.Empty;
			string strParentId = string.Empty;

			//レジリソース生成
			this.MessageResources = this.Application[Constant.APP_RESOURCE] as ResourceManager;
			// The confirmation message is set on every request, postbacks included, from the
			// resource manager stored in application state under Constant.APP_RESOURCE.
			lblMessage.Text = MessageResources.GetString("category.confirm.edit.value");

			if (!this.Page.IsPostBack)
			{
				//初期処理
				this.hSubcategory_id.Value = Request.QueryString["id"];
				// These values come from the form kept by Server.Transfer. The drop-down's posted
				// value is the parent id.
				strParentId = Request.Form["ddlCategory"];
				strCategory = Request.Form["hCategory_name"];
				lbSubcategory_name.Text = Request.Form["hSubcategory_name"];

				// Only an empty name falls back to the query string. A null name, from an absent
				// field, does not match string.Empty here.
				if(string.Empty.Equals(strCategory))
				{
					strCategory = Request.QueryString["category"];
					string strSubcategory = Request.QueryString["subcategory"];
					// "&" is replaced first so the entities added next are not escaped twice:
					// "a<b&c" becomes "a&lt;b&amp;c".
					strSubcategory = strSubcategory.Replace("&", "&amp;");
					strSubcategory = strSubcategory.Replace("<", "&lt;");
					strSubcategory = strSubcategory.Replace(">", "&gt;");
					lbSubcategory_name.Text = strSubcategory;
				}

				// The single item's value carries the parent id, so SelectedValue in
				// btnSubmit_Click returns it.
				ddlCategory.Items.Add(new ListItem(strCategory, strParentId));
				ddlCategory.SelectedIndex = 0;
			}
		}
		#endregion

		#region btnSubmit_Click
		/// <summary>
		/// サブカテゴリ更新処理

		/// </summary>
		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			CategoryInfo info = new CategoryInfo();
			CategoryController controller = new CategoryController();

			try
			{
				// The id kept in the hidden field survives the postback, while the query string of
				// this request may no longer carry it.
				info.Id = this.hSubcategory_id.Value;
				info.Parent_id = this.ddlCategory.SelectedValue;
				controller.DoUpdate(info);
				// The false argument avoids ending the request with an exception inside the try,
				// which the catch below would otherwise turn into a redirect to the error page.
				Response.Redirect(FORWARD_STR, false);
			}
			catch
			{
				this.Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}	

		#endregion
	}
}
