/*
 * Lists, uploads and deletes user files for users who pass the authority check. An upload is saved
 * under the folder named by the UserFilesPath setting and then recorded through the business
 * layer. Deletion walks the repeater rows and removes each checked record and its file. Both
 * handlers rebind the list afterwards, and an exception sends the browser to Error.aspx.
 */
using System;
using System.IO;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using Caltalor.Model;

namespace Caltalor
{
	/// <summary>
	/// ファイルアップロード：AppSettings の UserFilesPath に保存して登録、一覧、選択したファイルの削除
	/// </summary>
	public class FileUpLoadAction : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlInputFile filUpload;
		protected System.Web.UI.WebControls.Button btnUpload;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Repeater rptObj;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Literal literal2;
		protected System.Resources.ResourceManager rsMan;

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
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Loaded on every request because btnDelete_Click reads a message from it.
			rsMan = Application[Constant.APP_RESOURCE] as ResourceManager;

			SystemAuthority.CheckAuthority(this.Page);

			lblError.Text = string.Empty;
			if (!Page.IsPostBack)
			{
				BindData();
			}
		}

		/// <summary>
		/// 登録されたファイルの一覧
		/// </summary>
		private void BindData()
		{
			try
			{
				rptObj.DataSource = new Caltalor.BLL.File_uploadList().DoLoad(string.Empty, string.Empty);
				rptObj.DataBind();
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
			}
		}

		/// <summary>
		/// アップロード：フォルダに保存して、名前・サイズ・日付・パスを登録する
		/// </summary>
		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			HttpPostedFile postedFile = filUpload.PostedFile;
			// When no file is chosen, the handler returns without a message or a rebind.
			if (postedFile == null || postedFile.FileName == string.Empty)
			{
				return;
			}
			try
			{
				string folder = ConfigurationSettings.AppSettings["UserFilesPath"];
				File_uploadInfo info = new File_uploadInfo();
				info.File_name = Path.GetFileName(postedFile.FileName);
				info.File_size = postedFile.ContentLength.ToString();
				info.Upload_date = DateTime.Now.ToString();
				// The setting is joined to the bare file name with no separator added: with
				// UserFilesPath "~/up/" and a posted name "C:\tmp\a.txt", Path.GetFileName gives
				// "a.txt" and the path becomes "~/up/a.txt".
				info.Upload_path = folder + info.File_name;

				// Creates the folder when it is missing and does nothing when it already exists.
				Directory.CreateDirectory(Server.MapPath(folder));
				postedFile.SaveAs(Server.MapPath(info.Upload_path));
				// The record is inserted only after the file is saved, so a failed save leaves no
				// record.
				new Caltalor.BLL.File_upload().DoInsert(info);
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
				// Returning here skips BindData, which would otherwise run after the redirect has
				// been set.
				return;
			}
			BindData();
		}

		/// <summary>
		/// 選択したファイルを削除する（登録とファイル）
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			Caltalor.BLL.File_upload fileUpload = new Caltalor.BLL.File_upload();
			File_uploadInfo info;
			bool selected = false;
			try
			{
				foreach (RepeaterItem item in rptObj.Items)
				{
					if (((CheckBox)item.FindControl("chkId")).Checked)
					{
						selected = true;
						info = new File_uploadInfo();
						info.Id = ((Label)item.FindControl("id")).Text.Trim();
						// The record is deleted before the file, and rows handled before an
						// exception stay deleted.
						fileUpload.DoDelete(info);
						File.Delete(Server.MapPath(((Label)item.FindControl("path")).Text.Trim()));
					}
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"), false);
				return;
			}
			if (!selected)
			{
				lblError.Text = rsMan.GetString("message.notselect");
			}
			BindData();
		}
	}
}
