/*
 * Admin-only confirmation step for a category insert or rename. On its first load it copies the
 * mode, id, parent and name from the fields posted by the preceding edit form. Save then repeats
 * the edit page's dispatch: a top-level insert, a subcategory insert or a name update. Afterwards
 * it returns to the list on the same page index.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using Caltalor.Model;
using Caltalor.Controller;

namespace Caltalor
{
	/// <summary>
	/// Summary description for CategoryEditConfirmAction.
	/// </summary>
	public class CategoryEditConfirmAction : System.Web.UI.Page
	{
		#region Constructor

        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hParent;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hAction;
		protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hValue;
		protected System.Web.UI.WebControls.Literal literal2;
        protected System.Resources.ResourceManager rsMan;
		private const string FORWARD_STR = "CategoryListAction.aspx";

		#endregion


		#region Event

		private void Page_Load(object sender, System.EventArgs e)
		{
			//check admin
			SystemAuthority.CheckAdmin(this.Page);

			try
			{
				rsMan = this.Application[Constant.APP_RESOURCE] as ResourceManager;

				// The confirmation text is set on every load, postbacks included.
				this.lblMessage.Text = this.rsMan.GetString("category.confirm.edit.value");

				//from edit screen, only displaying the first time
				if (!Page.IsPostBack)
				{
					//get category value from before screen
					hValue.Value = Request.Form["hValue"];
					// The values come from Request.Form under the edit form's field names. On the
					// save postback the controls keep these values themselves.
					hParent.Value = Request.Form["hParent"];
					hAction.Value = Request.Form["hAction"];
					txtName.Text = Request.Form["txtName"];
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				CategoryInfo objInfo = new CategoryInfo();
				CategoryController objController = new CategoryController();
				//get querystring of index
				string index = Request.QueryString["index"];
				if (index == null)
				{
					index = "1";
				}
				objInfo.Name = this.txtName.Text;

				//add new
				if (hAction.Value.Equals("INSERT"))
				{
					if (hParent.Value.Equals("0"))
					{
						// This is the same mapping as the edit page: a "0" parent is stored as
						// Parent_id "1" with Sort_no "0".
						objInfo.Parent_id = "1";
						objInfo.Sort_no = "0";
						objController.DoInsertParent(objInfo);
						
					}
					else
					{
						objInfo.Parent_id = hParent.Value;
						objController.DoInsertSub(objInfo);
					}
				}
					//update
				else if (hAction.Value.Equals("UPDATE"))
				{
					objInfo.Name = this.txtName.Text;
					objController.DoUpdateName(objInfo, hValue.Value);
				}
				// The index, "1" when absent, is passed on so the list reopens on the page the
				// user came from.
				Response.Redirect(FORWARD_STR + "?index=" + index, false);
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
