/*
 * Lets a logged-in user edit an existing blog message and save it as published or as a draft. On
 * the first request it sets the FCKeditor paths, fills the category and ping lists, and loads the
 * message named by the "id" query parameter into the form, keeping that id in a hidden field. On
 * postback either button runs CheckInput, builds a MessageInfo with SetInfoProperty and hands it
 * to Update, which saves it and, for non-drafts, records the trackbacks typed into the trackback
 * box. Trackback targets are checked over HTTP through GetErrorStr, CheckValidTrackbackUrl and
 * Send_ping, and the chosen ping is sent by Update_ping inside SetInfoProperty before the save.
 * Problems are shown in lblError and keep the user on the page; a clean save redirects to the
 * message list.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using System.Collections;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CaltalorNetLib;
using Caltalor.Controller;
using Caltalor.Model;
using FredCK.FCKeditorV2;

namespace Caltalor
{
	/// <summary>
	/// Summary description for MessageUpdateAction.
	/// </summary>
	public class MessageUpdateAction : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList ddlCatagory;
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtTrackBack;
		protected System.Web.UI.WebControls.TextBox txtYear;
		protected System.Web.UI.WebControls.TextBox txtMonth;
		protected System.Web.UI.WebControls.TextBox txtDay;
		protected System.Web.UI.WebControls.TextBox txtHour;
		protected System.Web.UI.WebControls.TextBox txtMinute;
		protected System.Web.UI.WebControls.RadioButton rdbTrackBackPermission;
		protected System.Web.UI.WebControls.RadioButton rdbTrackBackNoPermission;
		protected System.Web.UI.WebControls.RadioButton rdbCommentPermission;
		protected System.Web.UI.WebControls.RadioButton rdbCommentNoPermission;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.RadioButtonList rdblPing;
		protected System.Web.UI.HtmlControls.HtmlInputHidden messageID;
		protected System.Resources.ResourceManager rsMan;
		protected FredCK.FCKeditorV2.FCKeditor fckMessage;
		protected System.Web.UI.WebControls.Button btnDraft;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Literal literal2;
		/// <summary>
		/// Holds validation messages for the current request; Page_Load clears it on every request
		/// and CheckInput clears it again before filling it.
		/// </summary>
		public System.Collections.ArrayList arrError = new System.Collections.ArrayList();

		/// <summary>
		/// Runs the authority check and resets the error state on every request, while the form
		/// setup inside the IsPostBack test runs only once so the user's edits and list selections
		/// survive postbacks.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Chekc authority
			SystemAuthority.CheckAuthority(Page);

			string id = String.Empty;
			string pingID = String.Empty;

			// Acquisition resource. 
			rsMan = Application[Constant.APP_RESOURCE] as System.Resources.ResourceManager;

			this.arrError.Clear();
			this.lblError.Text =  string.Empty;

			// These headers ask HTTP/1.0 and HTTP/1.1 clients not to cache the edit form, so going
			// back to it reloads the message from the server.
			Response.AddHeader("pragma", "no-cache");   // HTTP/1.0
			Response.AddHeader("cache-control", "private");   // HTTP/1.1 
			Response.CacheControl = "no-cache";  // HTTP/1.1

			if(!Page.IsPostBack)
			{
				// Decide form pass.
				string strBasePath = null;

				// This path is the path to FCKeditor.
				strBasePath = this.Request.Url.AbsolutePath;

				// Because path will be such directory, 
				// it deletes a part after the directory level.
				int lastIndex = strBasePath.LastIndexOf("/");
				// Cuts everything after the last slash but keeps the slash, e.g.
				// "/app/MessageUpdateAction.aspx" gives lastIndex 4 and "/app/".
				strBasePath = strBasePath.Remove(lastIndex + 1, strBasePath.Length - (lastIndex + 1));

				// It sets BasePath attribute.
				fckMessage.BasePath = strBasePath;

				// <page folder>/[UserFilesPath]/
				string userFolder = null;
				// AppSettings returns null for a missing key, which is why "Userfiles/" is used as
				// a fallback.
				userFolder = ConfigurationSettings.AppSettings["UserFilesPath"];
				if(userFolder == null)
				{
					userFolder = "Userfiles/";
				}
				// GetFolder turns the setting into a relative folder with a trailing slash, e.g.
				// "/files" becomes "files/", so joining it to "/app/" gives "/app/files/".
				userFolder = this.GetFolder(userFolder);
				userFolder = strBasePath + userFolder;

				// The same user folder is passed both as the browser's current folder and as its
				// server path.
				fckMessage.ImageBrowserURL 
					= strBasePath 
					+ "editor/filemanager/browser/default/browser.html?Type=Image&Connector=connectors/aspx/connector.aspx&currentfolder=" 
					+ userFolder 
					+ "&Command=GetFoldersAndFiles&serverpath=" 
					+ userFolder;

				// Bind category data.
				BindCategoryData();
				// Loads every ping entry from offset 0 with no filter, ordered by id.
				BindPingData(0, string.Empty);

				// Read the ID from the request parameters.
				if (Request.Params["id"] != null && !Request.Params["id"].Equals(string.Empty))
				{
					// The id goes into the hidden field because postbacks read it from there in
					// SetInfoProperty and TrackBack_send.
					id = Request.Params["id"];
					this.messageID.Value = id;
					DislayMessage(id);
				}
			}
		}
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent wires Page_Load and the button handlers before base.OnInit, so they
		/// are attached when the lifecycle raises those events.
		/// </summary>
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
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnDraft.Click += new System.EventHandler(this.btnDraft_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Fills ddlCategory with the categories that DoLoadCategory returns for the prohibit list
		/// of the session user; with no user in the session, userBean is null and reading Id
		/// throws, which the catch turns into a redirect to the error page.
		/// </summary>
		private void BindCategoryData()
		{
			// Return array List
			ArrayList arrResult = new ArrayList();
			CategoryController factory = new CategoryController();
			UserInfo userBean = new UserInfo();

			string CategoryIds = string.Empty;
			string user_id = string.Empty;

			userBean = this.Session[Constant.LOGIN_USER] as UserInfo;
			this.ddlCategory.Items.Clear();

			try
			{
				user_id = userBean.Id;
				// Get prohibit list.
				CategoryIds = factory.GetProhibitListCategory(user_id);

				// Output categoryList.
				arrResult = factory.DoLoadCategory(CategoryIds);

				foreach(CategoryInfo categoryBean in arrResult)
				{
					// Parent_id "0" shows the name unprefixed, "1" prefixes "-|" and any other
					// parent "---|", e.g. "News" under parent "1" shows as "-|News".
					if("1".Equals(categoryBean.Parent_id))
					{
						categoryBean.Name = "-|" + categoryBean.Name;
					}
					else if(!("0".Equals(categoryBean.Parent_id)))
					{
						categoryBean.Name = "---|" + categoryBean.Name;
					}
					// The display text is HTML-decoded and the value is the category Id, which
					// DislayMessage later finds with FindByValue.
					this.ddlCategory.Items.Add(new ListItem(HttpUtility.HtmlDecode(categoryBean.Name), categoryBean.Id));
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}

		// Binding Ping data.
		private void BindPingData(long startFrom, string whereStr)
		{
			string strOrder = string.Empty;
			long lngListCount = 0;
			
			// Return array List
			ArrayList arrResult = new ArrayList();
			PingController factory = new PingController();
			
			// This order text is handed to PingController.DoLoadList together with the empty
			// filter.
			strOrder = " order by id ";
			
			try
			{
				arrResult = factory.DoLoadList(whereStr, strOrder, startFrom, out lngListCount);
				this.rdblPing.DataSource = arrResult;
				// The list shows each item's name and uses its id as the value, so
				// rdblPing.SelectedValue later yields a ping id.
				this.rdblPing.DataTextField = "name";
				this.rdblPing.DataValueField = "id";
				this.rdblPing.DataBind();
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}

		/// <summary>
		/// Loads the message with an empty user id and copies its fields into the form; it relies
		/// on BindCategoryData having already filled ddlCategory.
		/// </summary>
		private void DislayMessage(string id)
		{
			// Instantiate MessageController class.
			MessageController factory = new MessageController();
			CategoryController cateFactory = new CategoryController();
			MessageInfo info;
			CategoryInfo bean;

			ListItem categoryItem;

			string user_id = string.Empty;
			int categoryIndex = 0;

			string hour = string.Empty;
			string minute = string.Empty;

			try
			{
				info= factory.DoLoad(id, user_id);
				txtTitle.Text = HttpUtility.HtmlDecode(info.Title);
				fckMessage.Value = info.Content;
				
				// Confirm category is contained in the category list.
				categoryItem = this.ddlCategory.Items.FindByValue(info.Category_id);
				categoryIndex = this.ddlCategory.Items.IndexOf(categoryItem);
				// When the message's category is not in the user's list, the list is replaced by
				// that one category so the dropdown still shows and posts back the message's
				// current category.
				if(categoryIndex == -1)
				{
					bean = cateFactory.DoLoad(info.Category_id, "");

					ddlCategory.Items.Clear();
					ddlCategory.Items.Add(new ListItem(bean.Name, bean.Id));
				}
				else
				{
					ddlCategory.SelectedIndex = categoryIndex;
				}

				// Write code to show created date.
				if(! string.Empty.Equals(info.Kizi_date) && info.Kizi_date != null)
				{
					// When hour and minute are both "0" the time boxes stay blank so midnight
					// shows as a date only; otherwise a zero part shows as "00", e.g. 14:00 gives
					// "14" and "00".
					hour = ConvertUtil.GetHour(info.Kizi_date);
					minute = ConvertUtil.GetMinute(info.Kizi_date);
					this.txtYear.Text = ConvertUtil.GetYear(info.Kizi_date);
					this.txtMonth.Text = ConvertUtil.GetMonth(info.Kizi_date);
					this.txtDay.Text = ConvertUtil.GetDay(info.Kizi_date);
					if("0".Equals(hour) && "0".Equals(minute))
					{
						this.txtHour.Text = string.Empty;
						this.txtMinute.Text = string.Empty;
					}
					else
					{
						this.txtHour.Text = hour == "0"? "00": hour;
						this.txtMinute.Text = minute == "0"? "00": minute;
					}
				}

				// Write code to show TrackFlag.
				if(!(string.Empty.Equals(info.Track_back_flag)) && info.Track_back_flag != null)
				{
					// A flag matching neither constant leaves both radio buttons as the markup set
					// them.
					if(info.Track_back_flag.Equals(Constant.TRACK_BACK_PERMISSION_FLAG))
					{
						this.rdbTrackBackPermission.Checked = true;
					}
						
					if(info.Track_back_flag.Equals(Constant.TRACK_BACK_NO_PERMISSION_FLAG))
					{
						this.rdbTrackBackNoPermission.Checked = true;
					}
				}

				// Write code to show CommentFlag.
				if(!(string.Empty.Equals(info.Comment_flag)) && info.Comment_flag != null)
				{
					if(info.Comment_flag.Equals(Constant.COMMENT_PERMISSION_FLAG))
					{
						this.rdbCommentPermission.Checked = true;
					}
						
					if(info.Comment_flag.Equals(Constant.COMMENT_NO_PERMISSION_FLAG))
					{
						this.rdbCommentNoPermission.Checked = true;
					}
				}
			}
			catch
			{
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
		}

		/// <summary>
		/// Splits the trackback box on "\n", skips empty lines and bare "\r", and numbers the
		/// remaining lines from 1 so error messages can name the line; each valid line inserts a
		/// Track_backInfo through Track_backController, and the collected messages are returned to
		/// Update.
		/// </summary>
		private ArrayList TrackBack_send()
		{
			int num = 0;
			int slashIndex = 0;
			int id = 0;

			string[] arrString;
			string strError = string.Empty;
			string content = string.Empty;
			string title = string.Empty;
			string url = string.Empty;
			string trackList = string.Empty;

			// Return array List
			ArrayList arrResult = new ArrayList();
			Track_backInfo info;
			ConfigureController cfController = new ConfigureController();
			ConfigureInfo configureInfo = new ConfigureInfo();
			// Instantiate Track_backController class.
			Track_backController factory = new Track_backController();

			try
			{
				// Get view
				content = this.fckMessage.Value;

				// Get title
				title = this.txtTitle.Text;

				// Get url
				url = this.Request.Url.ToString();
				slashIndex = url.LastIndexOf("/", url.Length - 1);
				url = url.Substring(0, slashIndex + 1) + "Home.aspx?eid=" + this.messageID.Value;

				// Get trackbackUrl
				trackList = this.txtTrackBack.Text;
				arrString = trackList.Split("\n".ToCharArray());

				foreach(string trackUrl in arrString)
				{
					if(!(trackUrl.Equals(string.Empty)) && !("\r".Equals(trackUrl)))
					{
						num ++;
						strError = string.Empty;
						// An empty result means the target passed every check; otherwise the
						// message is kept and the line is skipped without an insert.
						strError = this.GetErrorStr(trackUrl, num);
						if(!string.Empty.Equals(strError))
						{
							arrResult.Add(strError);
							continue;
						}

						// Acquire messageID from URL.
						slashIndex = 0;
						slashIndex = trackUrl.LastIndexOf("/", trackUrl.Length - 1);
						// The last path segment is the target message id, e.g. ".../tb.aspx/42"
						// gives 42, which GetErrorStr has already parsed.
						id = Convert.ToInt32((trackUrl.Substring(slashIndex + 1,trackUrl.Length-(slashIndex + 1))));
						
						info = new Track_backInfo();
						info.Message_id = id.ToString();
						info.Title = title;
						info.Excerpt = content;
						info.Create_date = DateTime.Now.ToString();
						info.Sent_ip = Request.UserHostAddress;
						info.Url = url;
						// The weblog name is read from the configuration for each inserted
						// trackback.
						configureInfo = cfController.DoLoad(string.Empty, string.Empty);
						info.Blog_name = configureInfo.Weblog_name;
						factory.DoInsert(info);
					}
				}
			}
			catch
			{
				// Any exception stops the remaining lines and adds one message numbered with the
				// line reached; inserts made for earlier lines stay.
				strError = string.Empty;
				strError = rsMan.GetString("message.update.trackback.error");
				strError = string.Format(strError, num) + "\n";
				arrResult.Add(strError);
			}
			return arrResult;
		}

		/// <summary>
		/// Returns an empty string for a usable trackback URL, or a localized message formatted
		/// with the line number and ending in "\n"; it checks the URL shape and reachability, then
		/// a non-zero id, then DoCheckExist, where -1 means the message was not found and a value
		/// equal to the no-permission flag means it refuses trackbacks.
		/// </summary>
		private string GetErrorStr(string url, int num)
		{
			int index = 0;
			int trackBackFlag = 0;
			int id = 0;
			string errStr = string.Empty;
			MessageController factory = new MessageController();
			MessageInfo info = new MessageInfo();

			index = url.LastIndexOf("/", url.Length - 1);

			if(this.CheckValidTrackbackUrl(url) == false)
			{
				errStr = rsMan.GetString("message.update.trackback.invalid");
				errStr = string.Format(errStr, num) + "\n";
			}
			else
			{
				if(index > 0)
				{
					// A non-numeric last segment makes Convert.ToInt32 throw here, which ends the
					// whole loop in TrackBack_send through its catch.
					id = Convert.ToInt32((url.Substring(index + 1,url.Length-(index + 1))));
				}

				if(id != 0)
				{
					info.Id = id.ToString();
					trackBackFlag = factory.DoCheckExist(info);
					if(trackBackFlag == -1)
					{
						errStr = rsMan.GetString("message.update.trackback.invalid");
						errStr = string.Format(errStr, num) + "\n";
					}
					// Permission confirm processing.
					else if(trackBackFlag.ToString().Equals(Constant.TRACK_BACK_NO_PERMISSION_FLAG))
					{
						errStr = rsMan.GetString("message.update.trackback.permission");
						errStr = string.Format(errStr, num) + "\n";
					}
				}
				else
				{
					errStr = rsMan.GetString("message.update.trackback.invalid");
					errStr = string.Format(errStr, num) + "\n";
				}
			}
			return errStr;
		}

		// It is used by method GetErrorStr.
		private bool CheckValidTrackbackUrl(string Url)
		{
			int index = 0;
			string body = string.Empty;

			try
			{
				index = Url.LastIndexOf("/", Url.Length - 1);
				Url = Url.Substring(0, index);

				index = Url.LastIndexOf("/", Url.Length - 1);
				body = Url.Substring(index + 1, Url.Length - (index + 1));

				Url = Url.Substring(0, (index + 1));
				if(!(body.Equals("tb.aspx")))
				{		
					return false;
				}
				if(this.Send_ping(Url + "Admin/Login.aspx", false) == false)
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Loads the ping record for the selected id and requests its URL through the configured
		/// proxy, returning true only when a response comes back.
		/// </summary>
		private bool Update_ping()
		{
			string url = string.Empty;
			string host = string.Empty;
			string id = this.rdblPing.SelectedValue;
			PingController factory = new PingController();
			PingInfo info = new PingInfo();

			try
			{
				// Get url
				info = factory.DoLoad(id, host);
				url = info.Url;
				// Check if the Url server exists
				if(this.Send_ping(url, true) == false)
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true when GetResponse returns within the 6000 ms timeout; a timeout, a lookup
		/// failure or an error status from the server throws a WebException, and any exception
		/// gives false.
		/// </summary>
		private bool Send_ping(string url, bool useProxy)
		{
			WebRequest request;
			WebProxy proxyObject;
			HttpWebResponse response;
			string port = string.Empty;
			string host = string.Empty;

			try
			{
				if(useProxy == false)
				{
					// Get url content
					request = WebRequest.Create(url);
					request.Timeout = 6000;
					response = (HttpWebResponse) request.GetResponse();
					response.Close();
				}
				else
				{
					// A proxy is set only when both Host and Port are present; a Port that is not
					// a number makes Convert.ToInt32 throw, so the ping counts as failed.
					port = ConfigurationSettings.AppSettings["Port"];
					host = ConfigurationSettings.AppSettings["Host"];

					request = WebRequest.Create(url);
					if(!(string.Empty.Equals(port)) 
						&& port != null 
						&& !(string.Empty.Equals(host)) 
						&& host != null)
					{
						proxyObject = new WebProxy(host, Convert.ToInt32(port));
						proxyObject.Credentials = new NetworkCredential();
						request.Proxy = proxyObject;
					}
					request.Timeout = 6000;
					response = (HttpWebResponse) request.GetResponse();
					response.Close();
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Publishes with NO_DRAFT_FLAG; btnDraft_Click runs the same steps with DRAFT_FLAG, which
		/// makes Update skip the trackbacks.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			MessageController factory = new MessageController();
			MessageInfo info = new MessageInfo();

			if(CheckInput())
			{
				info = this.SetInfoProperty(Constant.NO_DRAFT_FLAG);
				this.Update(info);
			}
		}

		private void btnDraft_Click(object sender, System.EventArgs e)
		{
			MessageController factory = new MessageController();
			MessageInfo info = new MessageInfo();

			if(CheckInput())
			{
				info = this.SetInfoProperty(Constant.DRAFT_FLAG);
				this.Update(info);
			}
		}

		// Check input data
		private bool CheckInput()
		{
			string errMsg = string.Empty;
			string date = string.Empty;
			string categoryId = string.Empty;
			bool ret = false;

			arrError.Clear();

			if(txtTitle.Text.Equals(string.Empty))
			{
				arrError.Add(rsMan.GetString("message.title.input.error") + "\n");
			}
			// Confirm the lenght of title.
			else if(txtTitle.Text.Length > 100)
			{
				arrError.Add(rsMan.GetString("message.title.input.lenght.error") + "\n");
			}

			if(fckMessage.Value.Equals(string.Empty))
			{
				arrError.Add(rsMan.GetString("message.content.input.error") + "\n");
			}

			categoryId = this.ddlCategory.SelectedValue;

			// Check input data
			ret = txtYear.Text != string.Empty 
				&& txtMonth.Text != string.Empty 
				&& txtDay.Text != string.Empty;

			if(!ret)
			{
				arrError.Add(rsMan.GetString("message.kizi_date.input.empty") + "\n");
			}
			else
			{
				date = ConvertUtil.GetDate(txtYear.Text, txtMonth.Text, txtDay.Text, txtHour.Text, txtMinute.Text);
				// The date checks form one else-if chain, so at most one date error is added: the
				// fields must be digits, the year four digits from 1900 to 2100, month and day not
				// "0", and the joined date must pass IsDate.
				if(!CheckUtil.IsWholeNumber(txtYear.Text) || !CheckUtil.IsWholeNumber(txtMonth.Text) || !CheckUtil.IsWholeNumber(txtDay.Text))
				{
					arrError.Add(rsMan.GetString("message.kizi_date.format.error") + "\n");
				}
				else if(txtYear.Text.Length != 4 || Convert.ToInt32(txtYear.Text) == 0 || Convert.ToInt32(txtYear.Text) < 1900 || Convert.ToInt32(txtYear.Text) > 2100)
				{
					arrError.Add(rsMan.GetString("message.kizi_date.format.error") + "\n");
				}
				else if(txtMonth.Text == "0" || txtDay.Text == "0")
				{
					arrError.Add(rsMan.GetString("message.kizi_date.format.error") + "\n");
				}
				else if(!CheckUtil.IsDate(date))
				{
					arrError.Add(rsMan.GetString("message.kizi_date.format.error") + "\n");
				}
			}

			// Confirm ArrayList
			if(this.arrError.Count > 0)
			{
				// To see error message on the eye.
				for(int i = 0;i < arrError.Count; i ++)
				{
					lblError.Text = lblError.Text + arrError[i].ToString();
				}
				return false;
			}
			return true;
		}

		// Into property by a field value.
		private MessageInfo SetInfoProperty(string draft)
		{
			MessageInfo info = new MessageInfo();
			UserInfo userBean = new UserInfo();
			string id = string.Empty;
			string date = string.Empty;
			bool ret = false;

			info.Id = this.messageID.Value;
			info.Category_id = this.ddlCategory.SelectedValue;
			info.Title = this.txtTitle.Text;
			info.Content = fckMessage.Value;
			if(rdbCommentPermission.Checked)
			{
				info.Comment_flag = Constant.COMMENT_PERMISSION_FLAG;
			}
			else if(rdbCommentNoPermission.Checked)
			{
				info.Comment_flag = Constant.COMMENT_NO_PERMISSION_FLAG;
			}

			if(rdbTrackBackPermission.Checked)
			{
				info.Track_back_flag = Constant.TRACK_BACK_PERMISSION_FLAG;
			}
			else if(rdbTrackBackNoPermission.Checked)
			{
				info.Track_back_flag = Constant.TRACK_BACK_NO_PERMISSION_FLAG;
			}

			id = this.rdblPing.SelectedValue;
			if((string.Empty.Equals(id)) == false)
			{
				// The ping is sent here, before DoUpdate, so it goes out even if the save later
				// fails; Ping_id is set only on success, which Update uses to report a failed
				// ping.
				if(Update_ping())
				{
					info.Ping_id = id;
				}
			}
			info.Draft_flag = draft;

			ret = txtYear.Text != string.Empty 
				|| txtMonth.Text != string.Empty 
				|| txtDay.Text != string.Empty 
				|| txtHour.Text != string.Empty 
				|| txtMinute.Text != string.Empty;
			if(ret)
			{
				// The date is stored only when it passes IsDate, otherwise Kizi_date keeps the
				// MessageInfo default.
				date = ConvertUtil.GetDate(txtYear.Text, txtMonth.Text, txtDay.Text, txtHour.Text, txtMinute.Text);
				if(CheckUtil.IsDate(date))
				{
					info.Kizi_date = date;
				}
			}

			// Update_date is the server's current local time in the default string format.
			info.Update_date = DateTime.Now.ToString();

			return info;
		}

		/// <summary>
		/// Saves the message first, then handles trackbacks only when the trackback box is not
		/// empty, with drafts getting a notice instead; any collected message keeps the user on the
		/// page although the message is already saved.
		/// </summary>
		private void Update(MessageInfo info)
		{
			// Return array List
			ArrayList arrResult = new ArrayList();
			// Instantiate MessageController class.
			MessageController factory = new MessageController();
			string id = string.Empty;

			try
			{
				factory.DoUpdate(info);

				if(!(string.Empty.Equals(txtTrackBack.Text)))
				{
					if(info.Draft_flag.Equals(Constant.DRAFT_FLAG))
					{
						arrResult.Add(rsMan.GetString("message.update.trackback.draft") + " \n");
					}
					else
					{
						arrResult = TrackBack_send();
					}
				}
				
				id = this.rdblPing.SelectedValue;
				// A ping was chosen but Ping_id equals the empty string, so the selection is
				// cleared and a ping error is added.
				if(!(string.Empty.Equals(id)) && string.Empty.Equals(info.Ping_id))
				{
					this.rdblPing.ClearSelection();
					arrResult.Add(rsMan.GetString("message.ping.error") + " \n");
				}
				
				if(arrResult.Count > 0)
				{
					// To see error message on the eye.
					for(int i = 0;i < arrResult.Count; i ++)
					{
						lblError.Text = lblError.Text + arrResult[i].ToString();
					}	
					return;
				}
			}
			catch
			{
				// A failure in DoUpdate or the trackback steps sends the user to the error page.
				Response.Redirect("Error.aspx?errKey=" + Server.UrlEncode("system.err.exception"));
			}
			// Reached only when no messages were collected, showing the list for the message's
			// category.
			Response.Redirect("MessageListAction.aspx?cate_id=" + info.Category_id);
		}

		// Message
		private void ShowMessage(string message, System.Web.UI.Page page)
		{
			// The startup script is registered under the key "Message", so only one alert of this
			// kind is added per page.
			string strStript = "<script>" + "alert('" + message + "')" + "</script>";
			page.RegisterStartupScript("Message", strStript);
		}

		/// <summary>
		/// Makes the folder relative with a trailing slash, e.g. "/Userfiles" becomes "Userfiles/".
		/// </summary>
		private string GetFolder(string folderStr)
		{
			if (!folderStr.EndsWith("/"))
			{
				folderStr += "/";
			}
			if (folderStr.StartsWith("/"))
			{
				folderStr = folderStr.Substring(1);
			}

			return folderStr;
		}

	}
}
