using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Caltalor.Tests
{
	/// <summary>
	/// A browser-like client of the started site (env CALTALOR_URL, default http://127.0.0.1:8080/):
	/// one session (cookies), GET, and the postback of the last page's form.
	/// </summary>
	public class WebSite
	{
		public static readonly string BaseUrl = Environment.GetEnvironmentVariable("CALTALOR_URL") ?? "http://127.0.0.1:8080/";
		readonly CookieContainer cookies = new CookieContainer();

		/// <summary>The last page's address (after redirects), status and body.</summary>
		public Uri Url;
		public int Status;
		public string Html;

		/// <summary>The User-Agent header sent; with none, ASP.NET renders its controls without client script.</summary>
		public string UserAgent;

		/// <summary>Opens a page; the path is relative to the web root (e.g. "Top.aspx").</summary>
		public string Get(string path)
		{
			return Send(new Uri(new Uri(BaseUrl), path), null);
		}

		/// <summary>
		/// Posts the last page's form back as a browser would (hidden fields such as __VIEWSTATE and
		/// __EVENTVALIDATION, the current values of its inputs, checked boxes, selected options and
		/// textareas), with the given name/value pairs put over them and the clicked button (its name; null for none).
		/// </summary>
		public string Post(string button, params string[] fields)
		{
			NameValueCollection form = Fields(Html);
			for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
			if (button != null)
			{
				Match b = Regex.Match(Html, "<input\\b[^>]*\\bname=\"" + Regex.Escape(button) + "\"[^>]*>");
				form[button] = b.Success ? Attr(b.Value, "value") ?? "" : "";
			}
			StringBuilder body = new StringBuilder();
			foreach (string name in form.AllKeys)
				foreach (string value in form.GetValues(name))
					body.Append(body.Length > 0 ? "&" : "").Append(WebUtility.UrlEncode(name)).Append('=').Append(WebUtility.UrlEncode(value));
			Match f = Regex.Match(Html, "<form\\b[^>]*>", RegexOptions.IgnoreCase);
			string action = f.Success ? Attr(f.Value, "action") : null;
			return Send(action == null ? Url : new Uri(Url, action), body.ToString());
		}

		/// <summary>
		/// Posts the last page's form back as multipart/form-data, as a browser does for a form with a
		/// file input: its fields, one file (input name, file name, text content) and the clicked button.
		/// </summary>
		public string PostFile(string button, string input, string fileName, string content)
		{
			NameValueCollection form = Fields(Html);
			form[button] = Attr(Regex.Match(Html, "<input\\b[^>]*\\bname=\"" + Regex.Escape(button) + "\"[^>]*>").Value, "value") ?? "";
			string boundary = "----caltalor" + DateTime.Now.Ticks.ToString("x"), part = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"";
			StringBuilder body = new StringBuilder();
			foreach (string name in form.AllKeys)
				foreach (string value in form.GetValues(name))
					body.Append(part + name + "\"\r\n\r\n" + value + "\r\n");
			body.Append(part + input + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n" + content + "\r\n--" + boundary + "--\r\n");
			return Send(new Uri(Url, Attr(Regex.Match(Html, "<form\\b[^>]*>").Value, "action") ?? ""), body.ToString(), "multipart/form-data; boundary=" + boundary);
		}

		/// <summary>Signs in through Admin/Login.aspx; the site then shows the dashboard.</summary>
		public string Login(string user = "admin", string password = "admin")
		{
			Get("Admin/Login.aspx");
			return Post("btnLogin", "txtUserId", user, "txtPassword", password);
		}

		/// <summary>The values a browser would submit with the page's form.</summary>
		public static NameValueCollection Fields(string html)
		{
			NameValueCollection form = new NameValueCollection();
			foreach (Match m in Regex.Matches(html, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
			{
				string name = Attr(m.Value, "name"), type = (Attr(m.Value, "type") ?? "text").ToLowerInvariant();
				if (name == null || Regex.IsMatch(type, "^(submit|button|image|reset|file)$")) continue;
				if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(m.Value, "\\schecked\\b", RegexOptions.IgnoreCase)) continue;
				form.Add(name, Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : ""));
			}
			foreach (Match m in Regex.Matches(html, "<textarea\\b([^>]*)>\\r?\\n?(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
				if (Attr(m.Groups[1].Value, "name") != null) form.Add(Attr(m.Groups[1].Value, "name"), WebUtility.HtmlDecode(m.Groups[2].Value));
			foreach (Match m in Regex.Matches(html, "<select\\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
			{
				MatchCollection options = Regex.Matches(m.Groups[2].Value, "<option\\b[^>]*>", RegexOptions.IgnoreCase);
				string first = null, selected = null;
				foreach (Match o in options)
				{
					first = first ?? Attr(o.Value, "value");
					if (selected == null && Regex.IsMatch(o.Value, "\\sselected\\b", RegexOptions.IgnoreCase)) selected = Attr(o.Value, "value");
				}
				if (Attr(m.Groups[1].Value, "name") != null && (selected ?? first) != null) form.Add(Attr(m.Groups[1].Value, "name"), selected ?? first);
			}
			return form;
		}

		/// <summary>An attribute's decoded value in a tag, or null.</summary>
		public static string Attr(string tag, string name)
		{
			Match m = Regex.Match(tag, "(?<![\\w-])" + name + "\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value) : null;
		}

		string Send(Uri url, string body, string type = "application/x-www-form-urlencoded")
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.CookieContainer = cookies;
			request.UserAgent = UserAgent;
			if (body != null)
			{
				request.Method = "POST";
				request.ContentType = type;
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
			}
			HttpWebResponse response;
			try { response = (HttpWebResponse)request.GetResponse(); }
			catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
			using (response)
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				Url = response.ResponseUri;
				Status = (int)response.StatusCode;
				return Html = reader.ReadToEnd();
			}
		}
	}
}
