/*
 * Confirms and performs deletion of the categories chosen on the list page. The quoted id list
 * travels in the session entry "SelectedList". The first request shows those categories, and the
 * delete button passes the same string to the business layer, clears the entry and returns to
 * CategoryListAction.aspx.
 */
using System;
using System.Resources;

namespace Caltalor
{
	/// <summary>
	/// CategoryConfirmListAction の概要の説明です。
	/// 一覧で選択したカテゴリー（Session["SelectedList"] = "'4','7'"）の削除確認と削除。
	/// 削除したカテゴリーの記事はカテゴリー 1（サブカテゴリーの記事は親カテゴリー）へ移ります。
	/// </summary>
	public class CategoryConfirmListAction : System.Web.UI.Page
	{
		const string FORWARD_STR = "CategoryListAction.aspx";
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.Label lblMess;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Literal literal2;

		#region Web フォーム デザイナで生成されたコード
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			SystemAuthority.CheckAdmin(this.Page);
			lblMess.Text = (Application[Constant.APP_RESOURCE] as ResourceManager).GetString("common.list.deleteconfirm");
			try
			{
				if (!this.Page.IsPostBack)
				{
					//名前と記事数
					rptObj.DataSource = new Caltalor.BLL.CategoryList().DoLoadList((string)Session["SelectedList"]);
					rptObj.DataBind();
				}
			}
			catch
			{
				// A load failure returns to the category list page rather than to Error.aspx.
				Response.Redirect(FORWARD_STR, false);
			}
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				new Caltalor.BLL.CategoryList().DoDelete((string)Session["SelectedList"]);
				// The entry is removed only after a successful delete, so a failed delete leaves
				// the selection in session.
				Session.Contents.Remove("SelectedList");
				Response.Redirect(FORWARD_STR, false);
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
			}
		}
	}
}
