// Stands in for the FCKeditor 2.x ASP.NET control (assembly FredCK.FCKeditorV2), which cannot be had:
// a plain textarea with the members the pages use (BasePath, ImageBrowserURL, Value).
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace FredCK.FCKeditorV2
{
	public class FCKeditor : Control, IPostBackDataHandler
	{
		public string BasePath
		{
			get { return ViewState["BasePath"] as string ?? string.Empty; }
			set { ViewState["BasePath"] = value; }
		}

		public string ImageBrowserURL
		{
			get { return ViewState["ImageBrowserURL"] as string ?? string.Empty; }
			set { ViewState["ImageBrowserURL"] = value; }
		}

		public string Value
		{
			get { return ViewState["Value"] as string ?? string.Empty; }
			set { ViewState["Value"] = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<textarea name=\"" + UniqueID + "\" id=\"" + ClientID + "\" rows=\"15\" cols=\"80\">\r\n");
			writer.Write(HttpUtility.HtmlEncode(Value));
			writer.Write("</textarea>");
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string posted = postCollection[postDataKey];
			if (posted == null || posted == Value) return false;
			Value = posted;
			return true;
		}

		public void RaisePostDataChangedEvent()
		{
		}
	}
}
