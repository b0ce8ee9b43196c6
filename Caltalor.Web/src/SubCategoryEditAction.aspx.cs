/*
 * Admin page that chooses a new parent category for one subcategory. The first load fills the
 * drop-down with parent categories. It then selects the current parent of the subcategory named by
 * the "id" query value and shows that subcategory's name. On postback, Page_Load copies the
 * selected category's text and the subcategory name into hidden fields before the click handler
 * runs. btnSubmit_Click then transfers to the confirm page with the form kept, so that page can
 * read these fields.
 */
using System;
using System.Collections;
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
	/// SubCategoryEditAction の概要の説明です。
	/// </summary>
	public class SubCategoryEditAction : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hCategory_name;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hSubcategory_name;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Literal literal2;
		protected System.Web.UI.WebControls.Label lbSubcategory_name;
	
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
			// CheckAdmin redirects non-admins to the login page. It also hooks the menu rendering
			// into PreRender.
			SystemAuthority.CheckAdmin(this.Page);
			CategoryInfo info = new CategoryInfo();
			CategoryController controller = new CategoryController();
			int intCategory = 0;
			ListItem item;
			string strId = string.Empty;

			if (!this.Page.IsPostBack)
			{
				//初期表示
				strId = Request.QueryString["id"];

				// The drop-down is filled before selecting a parent, because selecting needs the
				// items to be present.
				BindDataCategory();


				// An edit is loaded only when "id" is present and non-empty. Without it, the page
				// shows the list with no selection and an empty name.
				if (!string.Empty.Equals(strId) && strId != null)
				{
					info = controller.DoLoad(strId);
					// FindByValue returns null when the parent id matches no item, and IndexOf
					// then gives -1.
					item = this.ddlCategory.Items.FindByValue(info.Parent_id);
					intCategory = this.ddlCategory.Items.IndexOf(item);
					this.ddlCategory.SelectedIndex = intCategory;
					this.lbSubcategory_name.Text = info.Name;
				}
			}
			else
			{
				//ポストバック対応
				item = ddlCategory.Items.FindByValue(this.ddlCategory.SelectedValue);
				intCategory = this.ddlCategory.Items.IndexOf(item);
				// Page_Load runs before btnSubmit_Click, so the hidden fields already hold the
				// selected category text and the subcategory name when the handler reads them.
				hCategory_name.Value = ddlCategory.Items[intCategory].Text;
				hSubcategory_name.Value = lbSubcategory_name.Text;
			}
				
		}

		#endregion

		#region BindDataCategory
		/// <summary>
		/// カテゴリ情報を取得し、ドロップダウンにバインド
		/// </summary>
		private void BindDataCategory()
		{
			ArrayList list = new ArrayList();
			CategoryController cc = new CategoryController();

			try
			{
				list =  cc.DoLoadParent();
				foreach (Caltalor.Model.CategoryInfo info in list)
				{
					// Names are HTML-decoded for display text, while the category Id becomes the
					// item value posted as ddlCategory.
					this.ddlCategory.Items.Add(new ListItem(HttpUtility.HtmlDecode(info.Name), info.Id));
				}
			}
			catch   
			{
				// Any failure while loading parents sends the user to the error page with the
				// "system.err.exception" key.
				this.Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}	
	
		#endregion		

		#region btnSubmit_Click
		private void btnSubmit_Click(object sender, System.EventArgs e)  
		{
			//src移送設定
			string id = string.Empty;
			string strCategory = hCategory_name.Value;
			string strSubcategory = lbSubcategory_name.Text;

			//1.入力チェック
			if (this.Page.IsValid)
			{
				id = Request.QueryString["id"]; 

				// Passing true keeps the posted form, so the confirm page can read ddlCategory,
				// hCategory_name and hSubcategory_name from Request.Form. The values are also put
				// into the query string, without URL encoding.
				Server.Transfer("SubCategoryEditConfirmAction.aspx?id=" + id + "&subcategory=" + strSubcategory + "&category=" + strCategory, true);
			}
		}	
	
		#endregion
		

	}
}
