/*
 * Shows the fixed "system.err.exception" message from the application resource manager. The errKey
 * value that other pages put in the URL is not read.
 */
using System;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CaltalorNetLib;
using Caltalor.Model;
using Caltalor.Controller;

namespace Caltalor
{
	/// <summary>
	/// エラー画面
	/// </summary>
	public class Error : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		/// <summary>
		/// メッセージリソース
		/// </summary>
		protected ResourceManager rsMan = null;

		/// <summary>
		/// Page_Load
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//エラーメッセージ読み込み
			rsMan = Application[Constant.APP_RESOURCE] as ResourceManager;
			lblMessage.Text = rsMan.GetString("system.err.exception");		
		}

		/// <summary>
		/// Page_Load is attached here during Init, so it runs on the Load of every request.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{			
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{			
			this.Load += new EventHandler(this.Page_Load);
		}
	}
}
