/*
 * Shows a message to the user as a JavaScript alert registered as a startup script on the page.
 */
using System;
using System.Web;
using System.Web.UI;

namespace CaltalorNetLib
{
	/// <summary>
	/// クラス名  : CommonUtil
	/// 説明      : 画面共通の処理を行うクラス
	/// </summary>
	public class CommonUtil
	{
		private CommonUtil()
		{
		}

		/// <summary>
		/// メッセージをJavaScriptのalertで表示します。
		/// </summary>
		public static void ShowMessage(Page page, string message)
		{
			// The text is JavaScript-encoded so its quotes and line breaks stay inside the
			// single-quoted alert argument.
			string strScript = "<script>" + "alert('" + HttpUtility.JavaScriptStringEncode(message) + "')" + "</script>";
			page.ClientScript.RegisterStartupScript(page.GetType(), "Message", strScript);
		}
	}
}
