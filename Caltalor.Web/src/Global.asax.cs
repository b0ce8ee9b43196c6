/*
 * Builds one ResourceManager for the "Caltalor.Messages" resources at application start and keeps
 * it in application state for the pages.
 */
using System;
using System.Resources;

namespace Caltalor
{
	/// <summary>
	/// Global の概要の説明です。
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// メッセージリソースをアプリケーションに格納する
		/// </summary>
		protected void Application_Start(Object sender, EventArgs e)
		{
			Application[Constant.APP_RESOURCE] = new ResourceManager("Caltalor.Messages", typeof(Global).Assembly);
		}
	}
}
