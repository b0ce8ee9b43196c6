/*
 * Receives TrackBack pings on POST and answers with a small XML status document. The target
 * message id comes from the path after the page, such as "/42", or otherwise from the message_id
 * form field. Unless the id is "0", the message is first checked through
 * MessageController.DoCheckExist. The ping is then stored through Track_backController, tagged
 * with the blog name from configuration. It is also prepended to an XML file under the application
 * root. The result of the file write alone decides between error code 0 and 1 in the reply.
 * Requests other than POST skip all of this processing.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.IO;
using Caltalor.Controller;
using Caltalor.Model;

namespace Caltalor
{
	/// <summary>
	/// TrackBackHandler の概要の説明です。
	/// </summary>
	public class TrackBackHandler : System.Web.UI.Page
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
			// TrackBackを受け取る側のページを作成
			// MapするURLを変えることで、IDを取得

			string strPathInfo = this.Request.PathInfo;
			// "/42/" or "/42" gives "42" in group 1. "" or "/" leave group 1 empty because the
			// digits are optional. A non-matching path also yields an empty group value.
			Match m = Regex.Match(strPathInfo, @"^/(?:(\d+)/?)?");
			bool isMatch = m.Success;
			string strId = m.Groups[1].Value;
			
			Response.ContentType = "application/xml";
			if (Request.HttpMethod.ToUpper() == "POST")
			{
				string strTitle = Request.Form["Title"];
				string strExcerpt = Request.Form["excerpt"];
				string strClientUrl = Request.Form["client_url"];
				string strMsgId = strId != "" ? strId : Request.Form["message_id"];																										

				Track_backInfo track_backInfo = new Track_backInfo();
				Track_backController track_back_controller = new Track_backController();
				ConfigureController controller = new ConfigureController();
				ConfigureInfo info = new ConfigureInfo();
				MessageController message_controller = new MessageController();

				MessageInfo messageInfo = new MessageInfo();

				// CRLF pairs are removed from the id before it is used for the existence check and
				// in the stored record.
				strMsgId = strMsgId.Replace("\r\n", "");

				if(strMsgId != "0")
				{
					messageInfo.Id = strMsgId;
					message_controller.DoCheckExist(messageInfo);
				}
				// The database insert runs before the file write, so a failed file write still
				// leaves the stored ping.
				track_backInfo.Message_id = strMsgId;
				track_backInfo.Title = strTitle;
				track_backInfo.Excerpt = strExcerpt;
				track_backInfo.Create_date = System.DateTime.Now.ToString();
				track_backInfo.Sent_ip = Request.UserHostAddress;
				track_backInfo.Url = strClientUrl;
				// The configuration record is loaded with two empty arguments, and its Weblog_name
				// becomes the stored ping's blog name.
				info = controller.DoLoad(string.Empty, string.Empty);

				track_backInfo.Blog_name = info.Weblog_name;
				track_back_controller.DoInsert(track_backInfo);
				if (WriteToFile(strMsgId ,strTitle, strExcerpt, strClientUrl, track_backInfo.Blog_name))
				{
					MakeResultString(0, "Success");
				}
				else
				{
					MakeResultString(1, "Internal Error");
				}
				// Ending here sends only the XML status document as the body.
				Response.End();				

			}
		}



		private void MakeResultString(int code, string message)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement response = doc.CreateElement("response");
			doc.AppendChild(response);

			XmlElement error = doc.CreateElement("error");
			error.AppendChild(doc.CreateTextNode(code.ToString()));
			response.AppendChild(error);

			XmlElement messageNode = doc.CreateElement("message");
			messageNode.AppendChild(doc.CreateTextNode(message));
			response.AppendChild(messageNode);
			// For success, the body is
			// <response><error>0</error><message>Success</message></response>.
			doc.Save(this.Response.Output);
		}

		/// <summary>
		/// The lock object is static, so every request in the application domain shares it and file
		/// updates happen one at a time.
		/// </summary>
		private static object fileLock = new object();

		private bool WriteToFile(string messageId, string title, string excerpt, string url, string blog_name)
		{
			//同時に届いたトラックバックが同じファイルを書き換えないように
			lock (fileLock)
			{
				try
				{
					//書き込み用のファイルパス
					string filepath = this.Request.PhysicalApplicationPath + "aaa.xml";

					//読み込み用のXMLDocumentオブジェクト
					XmlDocument xmlLoadDoc = new XmlDocument();
					// With no resolver, external references in the loaded file are not fetched.
					xmlLoadDoc.XmlResolver = null;

					//最上位ノード
					XmlElement xmlRoot;

					if (System.IO.File.Exists(filepath))
					{
						//ファイルがあれば読み込む
						xmlLoadDoc.Load(filepath);
						xmlRoot = xmlLoadDoc.DocumentElement;
					}
					else
					{
						//ファイルがなければ作る
						xmlRoot = xmlLoadDoc.CreateElement("root");
						xmlLoadDoc.AppendChild(xmlRoot);
					}
					//エレメントを作る
					XmlElement xmlNewItem = xmlLoadDoc.CreateElement("item");
					XmlElement xmlNewTitle = xmlLoadDoc.CreateElement("title");
					xmlNewTitle.AppendChild(xmlLoadDoc.CreateTextNode(title));

					XmlElement xmlNewExcerpt = xmlLoadDoc.CreateElement("excerpt");
					xmlNewExcerpt.AppendChild(xmlLoadDoc.CreateTextNode(excerpt));

					XmlElement xmlNewUrl = xmlLoadDoc.CreateElement("url");
					xmlNewUrl.AppendChild(xmlLoadDoc.CreateTextNode(url));

					XmlElement xmlNewBlogname = xmlLoadDoc.CreateElement("blog_name");
					xmlNewBlogname.AppendChild(xmlLoadDoc.CreateTextNode(blog_name));
		
					//最上位ノードに追加する。
					xmlNewItem.AppendChild(xmlNewTitle);
					xmlNewItem.AppendChild(xmlNewExcerpt);
					xmlNewItem.AppendChild(xmlNewUrl);
					xmlNewItem.AppendChild(xmlNewBlogname);
					// PrependChild places the newest ping first under the root.
					xmlRoot.PrependChild(xmlNewItem);

					//保存する
					xmlLoadDoc.Save(filepath);
				}
				catch (Exception)
				{
					// Any failure while loading, building or saving returns false, and the caller
					// reports this as code 1, "Internal Error".
					return false;
				}
			}
			return true;
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}
}
