/*
 * Admin-only page that creates or renames one category. On the first request, an id in the query
 * string selects UPDATE mode and loads the existing name. Without an id it selects INSERT mode,
 * and the parent comes from the query string. The hidden fields hAction, hValue and hParent carry
 * the mode, the id and the parent across the postback. btnSubmit_Click then validates the name,
 * calls the matching CategoryController method and returns to the category list.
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
	/// Summary description for CategroyEditAction.
	/// </summary>
	public class CategoryEditAction : System.Web.UI.Page
	{
		#region Constuctor

        protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hParent;
		protected System.Web.UI.HtmlControls.HtmlInputHidden HiddenId;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hValue;
		protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hAction;
		protected System.Web.UI.WebControls.Literal literal2;
        protected System.Resources.ResourceManager rsMan;
		private const string FORWARD_STR = "CategoryListAction.aspx";

		#endregion


		#region Event

		private void Page_Load(object sender, System.EventArgs e)
		{
			string id = String.Empty;
			string parentId = String.Empty;
			CategoryInfo objInfo = new CategoryInfo();
			CategoryController objController = new CategoryController();
			// The no-cache headers are sent on every load, postbacks included, so the browser
			// requests the form again instead of reusing a stored copy.
			Response.AddHeader("pragma", "no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";

			// rsMan is set on every load because CheckValidate reads it during the submit
			// postback.
			rsMan = this.Application[Constant.APP_RESOURCE] as ResourceManager;

			//check admin
			SystemAuthority.CheckAdmin(this.Page);

			try
			{
				//If this page is first request, show this screen.
				if (!Page.IsPostBack)
				{
					//get querystring of id
					id = Request.QueryString["id"];
					//only update time
					if (!String.Empty.Equals(id) && id != null)
					{
						parentId = String.Empty;

						//hidden
						hValue.Value = id;
						// The click handler reads the mode and id from these hidden fields, not
						// from the query string.
						hAction.Value = "UPDATE";
						//doLoad
						objInfo = objController.DoLoad(id, parentId);
						//show category
						txtName.Text = HttpUtility.HtmlDecode(objInfo.Name);
						// The stored parent is kept so that CheckValidate can choose between the
						// top-level and the subcategory message.
						hParent.Value = objInfo.Parent_id;
					}
						//only insert time
					else
					{
						// A parent of "0", as sent by the list page's new-category button, marks a
						// top-level insert. Any other value is the id of the category the new
						// subcategory goes under.
						hParent.Value = Request.QueryString["parent"];
						hAction.Value = "INSERT";
					}
				}
			}
			catch
			{
				// Any failure while loading, such as an id the controller cannot load, sends the
				// user back to the list. Passing false lets the current request finish instead of
				// ending it at once.
				Response.Redirect(FORWARD_STR, false);
			}
		}

		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			CategoryInfo objInfo = new CategoryInfo();
			CategoryController objController = new CategoryController();
			//get querystring of index
			string index = Request.QueryString["index"];
			try
			{
				//validate
				if (this.CheckValidate() == true)
				{
					if (index == null)
					{
						index = "1";
					}
					objInfo.Name = this.txtName.Text;

					//add new
					if (hAction.Value.Equals("INSERT"))
					{
						// The marker "0" is translated here: top-level categories are stored with
						// Parent_id "1" and Sort_no "0".
						if (hParent.Value.Equals("0"))
						{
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
						// Only the name changes; the row is identified by the id kept in hValue
						// since the first load.
						objController.DoUpdateName(objInfo, hValue.Value);
					}
					Response.Redirect(FORWARD_STR, false);
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
			}
		}

		#endregion


		#region Private method

		private bool CheckValidate()
		{
			try
			{
				// Only an exactly empty name fails, so whitespace passes. In UPDATE mode hParent
				// holds the stored parent, and "1" is what top-level inserts receive. In INSERT
				// mode "0" plays that role.
				if (String.Empty.Equals(this.txtName.Text))
				{
					if("INSERT".Equals(hAction.Value))
					{
						if (hParent.Value.Equals("0"))
						{
							lblError.Text = this.rsMan.GetString("category.name.input.empty");
							return false;
						}
						else
						{
							lblError.Text = this.rsMan.GetString("subcategory.name.input.empty");
							return false;
						}
					}
					else
					{
						if (hParent.Value.Equals("1"))
						{
							lblError.Text = this.rsMan.GetString("category.name.input.empty");
							return false;
						}
						else
						{
							lblError.Text = this.rsMan.GetString("subcategory.name.input.empty");
							return false;
						}
					}
				}
			}
			catch
			{
				// If showing the message fails, for example because rsMan is null, the name counts
				// as invalid and the click handler saves nothing.
				return false;
			}
			return true;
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
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
