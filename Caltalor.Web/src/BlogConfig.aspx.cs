/*
 * Edits the single weblog settings row, for administrators. The first request binds the template
 * list and then fills the form from configuration row "1". Saving reloads that row, overwrites the
 * five edited fields, writes the row back and refills the form. Any exception in either path sends
 * the browser to Error.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Caltalor.Model;
using Caltalor.Controller;
using CaltalorNetLib;

namespace Caltalor
{
	/// <summary>
	/// ウェブログ設定（システム管理者のみ）：ブログ名、説明、コメントの公開、表示件数、テンプレート
	/// </summary>
	public class BlogConfig : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.RadioButtonList rblComment;
		protected System.Web.UI.WebControls.TextBox txtMaxItem;
		protected System.Web.UI.WebControls.DropDownList ddlTemplate;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.Literal literal2;

		#region Web フォーム デザイナで生成されたコード
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			//check admin
			SystemAuthority.CheckAdmin(this.Page);

			if (!Page.IsPostBack)
			{
				try
				{
					//テンプレート一覧
					ddlTemplate.DataSource = new Caltalor.BLL.TemplateList().DoLoad(string.Empty, string.Empty);
					ddlTemplate.DataTextField = "Name";
					ddlTemplate.DataValueField = "Id";
					ddlTemplate.DataBind();
					// Runs after the template DataBind, so the items already exist when the stored
					// Template_id is set as SelectedValue.
					BindData();
				}
				catch
				{
					// Passing false skips ending the response, so the current request finishes
					// normally while the browser is sent to the error page.
					Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
				}
			}
		}

		/// <summary>
		/// 設定を画面に表示する
		/// </summary>
		private void BindData()
		{
			ConfigureInfo info = new ConfigureController().DoLoad("1", string.Empty);
			// Stored text escaped by TagsReplaceStr2, for example "&lt;b&gt;", is turned back into
			// "<b>" before it goes into the text box.
			txtName.Text = ConvertUtil.TagsReplaceStr(info.Weblog_name);
			txtDesc.Text = ConvertUtil.TagsReplaceStr(info.Description);
			rblComment.SelectedValue = info.Comment_flag;
			txtMaxItem.Text = info.Max_item;
			ddlTemplate.SelectedValue = info.Template_id;
		}

		/// <summary>
		/// 保存
		/// </summary>
		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The row is reloaded rather than built new, so any column this form does not edit
				// keeps its stored value on update.
				ConfigureInfo info = new ConfigureController().DoLoad("1", string.Empty);
				info.Weblog_name = txtName.Text.Trim();
				info.Description = txtDesc.Text.Trim();
				info.Comment_flag = rblComment.SelectedValue;
				info.Max_item = txtMaxItem.Text.Trim();
				info.Template_id = ddlTemplate.SelectedValue;
				new Caltalor.BLL.Configure().DoUpdate(info, string.Empty);
				BindData();
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
			}
		}
	}
}
