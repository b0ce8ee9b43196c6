/*
 * Lets a logged-in user write a message and save it either published or as a draft. On the first
 * load it points the FCKeditor at this page's folder, builds the editor's image-browser URL from
 * the UserFilesPath setting, and fills the category list. Both buttons go through DoInsertMessage:
 * it validates the input, builds a MessageInfo with the chosen draft flag and inserts it through
 * MessageController. It then resets the list page's session state and redirects there, filtered by
 * the category just used. Failures while loading categories or inserting redirect to the error
 * page.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Caltalor.Controller;
using Caltalor.Model;
using FredCK.FCKeditorV2;

namespace Caltalor
{
	/// <summary>
	/// Summary description for MessageEditAction.
	/// </summary>
	public class MessageEditAction : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.Button btnDraft;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.HtmlControls.HtmlInputHidden categoryID;
		protected FredCK.FCKeditorV2.FCKeditor fckMessage;
		protected System.Web.UI.WebControls.Literal literal2;

		/// <summary>
		/// Assigned in OnInit as well as Page_Load; CheckInput reads it for the error texts on
		/// button postbacks.
		/// </summary>
		protected ResourceManager rsMan;

		private void Page_Load(object sender, System.EventArgs e)
		{
			SystemAuthority.CheckAuthority(this.Page);
			rsMan = this.Application[Constant.APP_RESOURCE] as ResourceManager;
			lblError.Text = string.Empty;

			Response.AddHeader("pragma","no-cache");
			Response.AddHeader("cache-control", "private");
			Response.CacheControl = "no-cache";
			
			// if not post back second page
			if (!this.Page.IsPostBack)
			{
				//if not back
				string strBasePath = Request.Url.AbsolutePath;
				// Cuts the request path down to its folder: for "/app/MessageEditAction.aspx",
				// LastIndexOf gives 4 and Remove(5, …) leaves "/app/".
				int beginIndex = strBasePath.LastIndexOf("/");
				strBasePath = strBasePath.Remove(beginIndex+1,strBasePath.Length-(beginIndex+1));
				fckMessage.BasePath = strBasePath;

				// adding in this for user uploaded folder
				string path = ConfigurationSettings.AppSettings["UserFilesPath"];
				// Falls back to "Userfiles/" when the setting is absent.
				if (path == null)
				{
					path = @"Userfiles/";
				}
				// With base "/app/" and "Userfiles/", currentPath and the server path both become
				// "/app/Userfiles/".
				path = GetFolder(path);

				// currentPath
				string currentPath = string.Concat(strBasePath,path);

				// serverPath
				path =  string.Concat(strBasePath,path);

				// set value to FCKeditor
				fckMessage.ImageBrowserURL = string.Concat(
					strBasePath,
					"editor/filemanager/browser/default/browser.html?Type=Image&Connector=connectors/aspx/connector.aspx",
					"&currentfolder=",
					currentPath,
					"&Command=GetFoldersAndFiles",
					"&serverpath=",
					path
					);

				// Runs only on the first load, so on a postback the list is not rebuilt.
				BindDataCategory();
			}  // if !(back)

		}

		private void BindDataCategory()
		{
			ArrayList objList = new ArrayList();
			CategoryController objController = new CategoryController();
			UserInfo objUser = new UserInfo();
			string whereStr = string.Empty;

			objUser = Session[Constant.LOGIN_USER] as UserInfo;
			ddlCategory.Items.Clear();
			try
			{
				// The user's id yields a where string, which DoLoadCategory then uses to pick the
				// categories offered.
				whereStr = objController.GetProhibitListCategory(objUser.Id);
				objList = objController.DoLoadCategory(whereStr);
				foreach (CategoryInfo cate in objList)
				{
					// Marks nesting depth in the text: parent "1" gets "-|", parent "0" gets no
					// prefix, and any other parent gets "---|".
					if ("1".Equals(cate.Parent_id))
					{
						cate.Name = "-|" + cate.Name;
					}
					else if (!(cate.Parent_id.Equals("0")))
					{
						cate.Name = "---|" + cate.Name;
					}
					// The text is HTML-decoded so that entities stored in the name show as plain
					// characters; the value is the category id.
					ddlCategory.Items.Add(
						new ListItem(
						HttpUtility.HtmlDecode(cate.Name),cate.Id)
						);
				}
			}
			catch
			{
				// Leaves the page if the categories cannot be loaded.
				Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"));
			}
		}

		#region Web Form デザイナから生成されたコード
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
			//
			InitializeComponent();
			base.OnInit(e);
			// Loads the resource manager before any event handler runs.
			rsMan = this.Application[Constant.APP_RESOURCE] as ResourceManager;
		}
		
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnDraft.Click += new System.EventHandler(this.btnDraft_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The OK button saves a published message and Draft saves a draft; both paths are
			// otherwise identical.
			DoInsertMessage(Constant.NO_DRAFT_FLAG);
		}
		

		private void btnDraft_Click(object sender, System.EventArgs e)
		{
			DoInsertMessage(Constant.DRAFT_FLAG);
		}

		/// <summary>
		/// set the info.
		/// </summary>
		/// <returns></returns>
		private MessageInfo SetInfoProperty(string draft)
		{
			MessageInfo objInfo = new MessageInfo();
			UserInfo objUser = new UserInfo();
			// 本Session情報をユーザ情報に転送
			objUser = Session[Constant.LOGIN_USER] as UserInfo;

			// Category comes from the dropdown and the owner from the login user in session.
			// Counters start at "0" and the date fields stay empty.
			objInfo.Category_id = ddlCategory.SelectedValue;
			objInfo.User_id = objUser.Id;
			objInfo.Title = txtTitle.Text;
			objInfo.Content = fckMessage.Value;
			objInfo.Comment_flag = Constant.COMMENT_PERMISSION_FLAG;
			objInfo.Track_back_flag = Constant.TRACK_BACK_PERMISSION_FLAG;
			objInfo.Ping_id = string.Empty;
			objInfo.Draft_flag = draft;
			objInfo.Comment_count ="0";
			objInfo.Track_back_count ="0";
			objInfo.Reader_count = "0";
			objInfo.Expire_date = string.Empty;
			objInfo.Kizi_date = string.Empty;
			objInfo.Create_date = string.Empty;
			objInfo.Update_date = string.Empty;

			return objInfo;
		}

		/// <summary>
		/// to check out the input value
		/// </summary>
		/// <returns></returns>
		private bool CheckInput()
		{
			ArrayList objList = new ArrayList();
			string resultStr = string.Empty;
			// attent: the first result should be null,as need compare with empty string
			if (txtTitle.Text.Equals(string.Empty))
			{
				// Each message ends in "\n" and is appended to lblError. Page_Load empties
				// lblError first, so errors do not pile up across postbacks.
				objList.Add(rsMan.GetString("message.title.input.error") + "\n");
			}
			// An empty title and a title over 100 characters are checked separately.
			if(txtTitle.Text.Length > 100)
			{
				objList.Add(rsMan.GetString("message.title.input.lenght.error") + "\n");
			}
			if (fckMessage.Value.Equals(string.Empty))
			{
				objList.Add(rsMan.GetString("message.content.input.error") + "\n");
			}
			string cateID = ddlCategory.SelectedValue;
			//if error do return false else 
			if (objList.Count > 0)
			{
				for (int i = 0;i < objList.Count;i++)
				{
					lblError.Text = lblError.Text + objList[i].ToString(); 
				}
				return false;
			}
			else
			{
				return true;
			}
		}

		private void DoInsertMessage(string draftFlag)
		{
			MessageController objController = new MessageController();
			MessageInfo objInfo = new MessageInfo();
			// check if procceed
			if (CheckInput())
			{
				// do info properties seting
				objInfo = SetInfoProperty(draftFlag);
				// On an insert failure the redirect in the catch ends the request, so the session
				// updates below run only after a successful insert.
				try
				{
					objController.DoInsertMessage(objInfo);
				}
				catch
				{
					Response.Redirect("Error.aspx?errKey="+Server.UrlEncode("system.err.exception"));
				}

				// clear session value refered the relational and message list obj
				Session.Contents.Remove("MessageListActionSearch");
				// Clearing the page index and search makes the list page, opened with cate_id,
				// bind from the first row using only the category stored here.
				Session.Contents.Remove("MessageListActionPageIndex");
				Session["MessageListActionCategoryID"] = ddlCategory.SelectedValue;
				//cannot use transfer as the javascript op for retain the browser's back page operatoin
				Response.Redirect("MessageListAction.aspx?cate_id="+objInfo.Category_id);
			}
			
		}

		private string GetFolder(string folderStr)
		{
			// Normalises to a relative folder with a trailing slash: "Userfiles" becomes
			// "Userfiles/", and "/files/" becomes "files/".
			if (!folderStr.EndsWith("/"))
			{
				folderStr = folderStr + "/";
			}
			if (folderStr.StartsWith("/"))
			{
				folderStr = folderStr.Substring(1);
			}
			return folderStr;
		}
	}
}
