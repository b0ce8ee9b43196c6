/*
 * Builds RSS 1.0 or RSS 2.0 feeds of the blog's non-draft messages and writes them straight into
 * the page response. WriteFeed loads the messages newest first, then hands them to Rss10 or Rss20
 * according to the "mode" query value. Each of those writes a header and the items, and then
 * closes the writer and ends the response. The writer methods share one XmlTextWriter and must be
 * called in order: header, then channel, then items. Each one leaves its enclosing elements open
 * for the next. GetHomeLink builds the item URLs from the request URL, and GetTimeZone10 and
 * GetTimeZone20 supply the local UTC offset for item dates.
 */
namespace Caltalor{
	using System;
	using System.IO;
	using System.Collections;
	using System.Configuration;
	using System.Security.Cryptography;
	using System.Text;
	using System.Web;
	using System.Web.Mail;
	using System.Web.Security;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.Design;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Xml;
	using System.Xml.XPath;
	using System.Xml.Xsl;
	using Caltalor.Model;
	using Caltalor.Controller;
	using System.Data.SqlClient;
	using Caltalor.BLL;
	using System.Resources;
	using CaltalorNetLib;

	/// <summary>
	/// Caltalor 共通RSS処理
	/// </summary>
	public class RssUtil 
	{
		public void WriteFeed( Page page, UserInfo info, ConfigureInfo configInfo)
		{
			//ユーザのXMLを生成
			ArrayList listMessage = new ArrayList();
			// The condition keeps only messages whose draft_flag is 0, and the order clause puts
			// the newest create_date first.
			string strWhere = string.Empty;
			MessageController messageController = new MessageController();
			// The writer targets the response stream directly, so whatever the chosen format
			// method writes becomes the HTTP body.
			XmlTextWriter writer = new XmlTextWriter(page.Response.OutputStream, Encoding.UTF8);

			strWhere = " where draft_flag=0 ";//下書きでない記事

			// The 0 argument and the recordCount out value are passed to the controller's paging
			// interface, and recordCount is not used here.
			listMessage = messageController.DoLoadMessageList(strWhere, " order by create_date desc",0 ,out long recordCount);

			//RSS1.0とRSS2.0別にXMLを出力する
			if ("rss1.0".Equals(page.Request.QueryString["mode"]))
			{
				// A mode of exactly "rss1.0" or "rss2.0" selects a format, matched
				// case-sensitively. Any other or missing mode calls neither method, so no feed is
				// written.
				Rss10(page, writer, listMessage, configInfo, info);
			}
			else if ("rss2.0".Equals(page.Request.QueryString["mode"]))
			{
				Rss20(page, writer, listMessage, configInfo);
			}
		}

		/// <summary>
		/// RSS 1.0出力
		/// </summary>
		/// <param name="writer">XmlTextWriter</param>
		/// <param name="list">list of MessageInfo</param>
		private void Rss10(Page page, XmlTextWriter writer, ArrayList list,
			ConfigureInfo configInfo, UserInfo UsInfo)
		{
			string ret = string.Empty;
			MessageInfo messageInfo = new MessageInfo();
			try 
			{
				// WriteRSS10 opens rdf:RDF. WriteRSS10Channel writes and closes channel. Each
				// AddRSS10Item then adds an item as a sibling of channel inside rdf:RDF, as RSS
				// 1.0 requires.
				WriteRSS10(writer);
				WriteRSS10Channel(page, writer, list, configInfo);
				for (int i = 0; i < list.Count; i++)
				{
					messageInfo = (MessageInfo)list[i];
					AddRSS10Item(page, writer, messageInfo, configInfo, UsInfo);
				}
				writer.Flush();
				// Close also completes the still-open rdf:RDF root before the underlying stream is
				// closed.
				writer.Close();
				page.Response.ContentEncoding = Encoding.UTF8;
				page.Response.ContentType = "text/xml";
				page.Response.Cache.SetCacheability(HttpCacheability.Private);
				// Response.End stops the request here, so no page markup follows the feed in the
				// body.
				page.Response.End();

			}
			catch (Exception e) 
			{
				throw e;
			}
		}

		/// <summary>
		/// RSSヘッダ部出力
		/// </summary>
		/// <param name="writer">XmlTextWriter</param>
		/// <returns>XmlTextWriter</returns>
		public XmlTextWriter WriteRSS10(XmlTextWriter writer) 
		{
			//base
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			// The unprefixed elements written later (channel, item, title, link) fall into the RSS
			// 1.0 default namespace declared just below.
			writer.WriteStartElement("rdf", "RDF", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			writer.WriteAttributeString("xmlns", "rdf", null, "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			writer.WriteAttributeString("xmlns", null, "http://purl.org/rss/1.0/");
			writer.WriteAttributeString("xmlns", "dc", null, "http://purl.org/dc/elements/1.1/");
			writer.WriteAttributeString("xmlns", "content", null, "http://purl.org/rss/1.0/modules/content/");
			writer.WriteAttributeString("xmlns", "cc", null, "http://web.resource.org/cc/");
			writer.WriteAttributeString("xml", "lang", null, "ja");
			return writer;
		}

		/// <summary>
		/// RSSチャンネル部出力
		/// </summary>
		/// <param name="writer">XmlTextWriter</param>
		/// <param name="listMessage">ブログ一覧</param>
		/// <returns>XmlTextWriter</returns>
		public XmlTextWriter WriteRSS10Channel(Page page, XmlTextWriter writer, ArrayList listMessage,
												ConfigureInfo configInfo )
		{
			MessageInfo messageInfo = new MessageInfo();
			string url = GetHomeLink(page.Request.Url.ToString(), "/");

			//channel
			writer.Formatting = Formatting.Indented;
			// Items are not nested in channel. Channel carries an ordered rdf:Seq of item URIs,
			// and the items themselves follow after channel closes.
			writer.WriteStartElement("channel");
			// rdf:about is the full request URL, including its query string.
			writer.WriteAttributeString("rdf", "about", null, page.Request.Url.ToString());

			writer.WriteElementString("title", ConvertUtil.TagsReplaceStr(configInfo.Weblog_name)); //ブログの名前

			writer.WriteElementString("link", url);
			writer.WriteElementString("description", configInfo.Description);

			//dc:language //言語

			writer.WriteStartElement("dc", "language", null);
			writer.WriteString("ja");
			writer.WriteEndElement();

			//items
			writer.WriteStartElement("items");
			writer.WriteStartElement("rdf", "Seq", null);
			// The Seq order matches the list order, which is newest first, and AddRSS10Item later
			// uses the same URI for each item's rdf:about.
			for (int i = 0; i < listMessage.Count; i++)
			{
				messageInfo = (MessageInfo)listMessage[i];

				writer.WriteStartElement("rdf", "li", null);
				writer.WriteAttributeString("rdf", "resource", null,
					GetHomeLink(page.Request.Url.ToString(), "?") + "eid=" + messageInfo.Id);
				writer.WriteEndElement();

			}
			// These three end tags close rdf:Seq, items and channel in that order.
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();

			return writer;
		}

		/// <summary>
		/// RSS 1.0 個別エントリ部出力
		/// </summary>
		/// <param name="writer">XmlTextWriter</param>
		/// <param name="info">MessageInfo</param>
		/// <returns>XmlTextWriter</returns>
		public XmlTextWriter AddRSS10Item(Page page, XmlTextWriter writer, MessageInfo info,
												ConfigureInfo configInfo, UserInfo UsInfo)
		{
			string targetUri = GetHomeLink(page.Request.Url.ToString(),"?") + "eid=" + info.Id;
			string dateRss = string.Empty;
			string content = string.Empty;
			string description = string.Empty;
			// The publisher text comes from the "publisher" key of appSettings.
			string publisher = System.Configuration.ConfigurationSettings.AppSettings["publisher"];

			//item

			writer.WriteStartElement("item");
			writer.WriteAttributeString("rdf", "about", null, targetUri);

			//link
			writer.WriteElementString("link", targetUri);
			//title
			writer.WriteElementString("title", ConvertUtil.TagsReplaceStr(info.Title));

			// The description is the raw message content passed through ReplaceChar, and
			// WriteElementString escapes any markup in it as text.
			description = info.Content;
			description = this.ReplaceChar(description);

			writer.WriteElementString("description", description);

			content = ConvertUtil.TagsReplaceStr(ConvertUtil.RemoveTagHTML(info.Content));
			// WriteCData rejects text containing "]]>", so that sequence is replaced before the
			// CDATA section is written.
			content = content.Replace("]]>", "]]&gt;");
			content = this.ReplaceChar(content);
			writer.WriteStartElement("content", "encoded", null);
			writer.WriteCData(content);
			writer.WriteEndElement();

			//dc:subject
			writer.WriteStartElement("dc", "subject", null);
			// dc:subject is always written as an empty element.
			writer.WriteEndElement();

			//dc:date
			writer.WriteStartElement("dc", "date", null);
			dateRss = ConvertUtil.GetDateRss(info.Create_date,"Rss1.0");
			// The offset from GetTimeZone10, such as "+09:00", is appended to the date text from
			// GetDateRss.
			dateRss = dateRss + GetTimeZone10(info.Create_date);
			writer.WriteString(dateRss);
			writer.WriteEndElement();

			//dc:creator
			writer.WriteStartElement("dc", "creator", null);
			writer.WriteString(info.User_name);
			writer.WriteEndElement();

			//dc:publisher
			writer.WriteStartElement("dc", "publisher", null);
			writer.WriteString(publisher);
			writer.WriteEndElement();

			//dc:rights
			writer.WriteStartElement("dc", "rights", null);
			// dc:rights reuses the author name written in dc:creator.
			writer.WriteString(info.User_name);
			writer.WriteEndElement();
			
			// This closes item, which leaves the writer back inside rdf:RDF for the next item.
			writer.WriteEndElement();
			return writer;
		}
		
		
		/// <summary>
		/// RSS 2.0出力
		/// </summary>
		/// <param name="writer">XmlTextWriter</param>
		/// <param name="list">list of MessageInfo</param>
		private void Rss20(Page page, XmlTextWriter writer, ArrayList list, ConfigureInfo configInfo )
		{
			//ユーザのRSSを出力
			MessageInfo messageInfo = new MessageInfo();
			// WriteRSS20 leaves rss and channel open, so every item is written inside channel, and
			// Close completes both.
			WriteRSS20(page, writer,configInfo);
			for (int i = 0; i < list.Count; i++)
			{
				messageInfo = (MessageInfo)list[i];
				AddRSS20Item(page, writer, messageInfo);
			}
			writer.Flush();
			writer.Close();
			page.Response.ContentEncoding = Encoding.UTF8;
			page.Response.ContentType = "text/xml";
			page.Response.Cache.SetCacheability(HttpCacheability.Private);
			page.Response.End();
		}
		
		/// <summary>
		/// RSS2.0ヘッダー部出力
		/// </summary>
		/// <param name="writer">XmlTextWriter</param>
		/// <returns>XmlTextWriter</returns>
		public XmlTextWriter WriteRSS20(Page page, XmlTextWriter writer, ConfigureInfo configInfo )
		{
			writer.WriteStartDocument();
			writer.WriteStartElement("rss");
			writer.WriteAttributeString("version", "2.0");
			writer.WriteStartElement("channel");
			writer.WriteElementString("title", ConvertUtil.TagsReplaceStr(configInfo.Weblog_name));
			// Unlike RSS 1.0, the channel link here is the full request URL rather than the part
			// up to the last "/".
			writer.WriteElementString("link", page.Request.Url.ToString());
			writer.WriteElementString("description", configInfo.Description);
			writer.WriteElementString("language", "Ja");
				return writer;
		}

		/// <summary>
		/// RSS 2.0 個別エントリ部出力
		/// </summary>
		/// <param name="writer">XmlTextWriter</param>
		/// <param name="info">MessageInfo</param>
		/// <returns>XmlTextWriter</returns>
		public XmlTextWriter AddRSS20Item(Page page, XmlTextWriter writer, MessageInfo info)
		{
			string targetUri = GetHomeLink(page.Request.Url.ToString(), "?") + "eid=" + info.Id;
			string dateRss = string.Empty;
			string description = string.Empty;

			writer.WriteStartElement("item");
			writer.WriteElementString("title", ConvertUtil.TagsReplaceStr(info.Title));

			writer.WriteStartElement("description");
			description = info.Content;
			// The content goes into CDATA unstripped, so its HTML reaches readers as markup. "]]>"
			// is replaced because WriteCData would reject it.
			description = description.Replace("]]>", "]]&gt;");
			description = this.ReplaceChar(description);
			writer.WriteCData(description);
			writer.WriteEndElement();

			writer.WriteElementString("link", targetUri);

			dateRss = ConvertUtil.GetDateRss(info.Create_date,"Rss2.0");
			// GetTimeZone20 adds an offset such as " +0900", giving the space-separated form used
			// in pubDate.
			dateRss = dateRss + GetTimeZone20(info.Create_date);
			writer.WriteElementString("pubDate", dateRss);
			
			writer.WriteEndElement();
			return writer;
		}
		/// <summary>
		/// RSS 2.0 終了部出力
		/// </summary>
		/// <param name="streamWriter">XmlTextWriter</param>
		/// <param name="count">終了タグを出力する回数</param>
		/// <returns>StringWriter</returns>
		public XmlTextWriter WriteRSS20Closing(XmlTextWriter writer, int count) 
		{
			//終了タグを出力
			for( int i = 0; i < count; i++ ) {
				// The end tags close the innermost open elements first. After WriteRSS20, a count
				// of 2 would close channel and then rss.
				writer.WriteEndElement();
			}
			return writer;
		}

		/// <summary>
		/// URLの、最後の目印（value）までを取得する
		/// </summary>
		/// <param name="url">対象文字列</param>
		/// <param name="value">目印</param>
		/// <returns name="url">変換後文字列</returns>
		/// 
		private string GetHomeLink(string url, string value)
		{
			int cutTarget;

			try
			{
				// The search starts from the last character and runs backwards, so it finds the
				// last occurrence of the marker.
				cutTarget = url.LastIndexOf(value, url.Length - 1);
				return url.Substring(0, cutTarget + 1);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// TimeZone取得メソッド(RSS1.0用)
		/// </summary>
		/// <param name="createdate">時分秒一括文字列</param>
		/// <returns name="ret">TimeZone込時分秒文字列</returns>
		/// 
		private string GetTimeZone10(string createdate)
		{
			string ret = string.Empty;
			TimeZone timeZone = TimeZone.CurrentTimeZone;
			DateTime dt = Convert.ToDateTime(createdate);
			// The offset is taken for the post's own date, so it follows the local rules in force
			// at that date.
			TimeSpan ts = timeZone.GetUtcOffset(dt);
		
			// The blank is padded to 30 columns and the TimeSpan text is appended. Trim then
			// leaves only the TimeSpan text, such as "09:00:00" or "-05:00:00".
			ret = string.Format("{0,-30}{1}", " ",ts);
			
			ret = ret.Trim();

			if (ts >= TimeSpan.Zero)
			{
				// A non-negative offset has no sign in its text, so "+" is prepended and the first
				// five characters kept, turning "09:00:00" into "+09:00".
				ret = "+" + ret.Substring(0,5);
			}
			else
			{
				// A negative offset's text already starts with "-", so six characters are kept,
				// turning "-05:00:00" into "-05:00".
				ret = "" + ret.Substring(0,6);
			}
			return ret;
		}
		/// <summary>
		/// TimeZone取得メソッド(RSS2.0用)
		/// </summary>
		/// <param name="createdate">時分秒一括文字列</param>
		/// <returns name="ret">TimeZone込時分秒文字列</returns>
		/// 
		private string GetTimeZone20(string createdate)
		{
			string ret = string.Empty;
			TimeZone timeZone = TimeZone.CurrentTimeZone;
			DateTime dt = Convert.ToDateTime(createdate);
			TimeSpan ts = timeZone.GetUtcOffset(dt);
		
			ret = string.Format("{0,-30}{1}", " ",ts);
			
			ret = ret.Trim();

			if (ts >= TimeSpan.Zero)
			{
				// Same as GetTimeZone10, but with a leading space and without the colon:
				// "09:00:00" becomes " +0900" and "-05:00:00" becomes " -0500".
				ret = " +" + ret.Substring(0,5).Replace(":","");
			}
			else
			{
				ret = " " + ret.Substring(0,6).Replace(":","");
			}
			return ret;
		}
		/// <summary>
		/// 対象文字列をそのまま返す（置き換えは行わない）
		/// </summary>
		/// <param name="inputStr">対象文字列</param>
		/// <returns name="ret">置き換え後文字列</returns>
		private string ReplaceChar(string inputStr)
		{
			return inputStr;
			
		}
	}
}
