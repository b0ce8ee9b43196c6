/*
 * Code-behind for a user-creation form. When the confirm button is clicked, it checks the posted
 * user id against existing users. A new id, together with the trimmed and length-capped form
 * values and the ordinary user authority, goes into session for UserConfirmInsertAction.aspx. A
 * taken id shows a localized message and clears the name box instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using Caltalor.Model;
using Caltalor.Controller;
using System.Resources;

namespace Caltalor
{
    public class UserListInsertAction : System.Web.UI.Page
    {

        #region  field and property

        /// <summary>
        /// Fallback page that btnConfirm_Click redirects to when anything inside its try block
        /// throws.
        /// </summary>
        private const string FORWARD_STR = "UserListAction.aspx";

        #region Controlss declared

        protected System.Web.UI.WebControls.Button Back;
        protected System.Web.UI.WebControls.Button Update;		
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected System.Web.UI.WebControls.CustomValidator EmailUniqueCustomValidator;

        // The controls declared by user
        protected System.Web.UI.WebControls.Label lbMesssError;

        /// <summary>
        /// Only assigned in the duplicate-user branch, from application state, just before the
        /// message lookup.
        /// </summary>
        private System.Resources.ResourceManager rsMan;

        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.TextBox txtPassWord;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.TextBox txtDesc;
        protected System.Web.UI.WebControls.Button btnConfirm;
        protected System.Web.UI.WebControls.Literal literal2;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        #endregion

        #endregion

        #region Event Handler

        
        private void Page_Load(object sender, System.EventArgs e)
        {
	       
        }

        /// <summary>
        /// The session key "UserInfo" is the hand-off to the confirm page, so both pages must agree
        /// on it.
        /// </summary>
        private void btnConfirm_Click(object sender, System.EventArgs e)
        {
            UserInfo userInfo = new UserInfo();
            UserInfo userInfoForm = new UserInfo();
            bool bExist = false;
            UserController controller = new UserController();
            // Called outside the try block, so any exception it raises is not turned into the
            // fallback redirect.
            SystemAuthority.CheckAdmin(this.Page);
            try
            {
                this.lbMesssError.Visible = false;
                // 验证UserId是否已经存在
                userInfo.User_id = this.GetString(Request.Form["txtUserName"].ToString(), 20);
                bExist = controller.DoCheckExistUser(userInfo);

                if (bExist == false)
                {
                    this.lbMesssError.Visible = false;
                    userInfoForm.User_id = this.GetString(this.txtUserName.Text, 20);
                    userInfoForm.Password = this.GetString(this.txtPassWord.Text, 20);
                    userInfoForm.Mail = this.GetString(this.txtEmail.Text, 100);
                    userInfoForm.Description = this.GetString(this.txtDesc.Text, 100);
                    // The role is fixed here rather than taken from the form, so this page only
                    // ever creates ordinary users.
                    userInfoForm.Authority_id = Constant.AUTHOR_USER;

                    Session["UserInfo"] = userInfoForm;
                    // Passing false keeps Redirect from aborting the thread, which the catch-all
                    // below would otherwise intercept as an error.
                    Response.Redirect("UserConfirmInsertAction.aspx",false);
                }
                else
                {
                    this.lbMesssError.Visible = true;
                    rsMan = Application[Constant.APP_RESOURCE] as System.Resources.ResourceManager;
                    this.lbMesssError.Text = rsMan.GetString("userlist.action");
                    // Clearing the box forces a new id on the next post.
                    this.txtUserName.Text = string.Empty;
                }
            }
            catch
            {
                Response.Redirect(FORWARD_STR,false);
            }
        }

        #endregion

        #region Method

        #region  Web Form Designer generated code
        /// <summary>
        /// Click wiring happens in InitializeComponent before base.OnInit runs, so the handler is
        /// attached before postback events fire.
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
            
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
           
        }
        
        #endregion

        /// <summary>
        /// Null and empty input come back unchanged. Other input is trimmed, then cut to maxLength,
        /// so "  alice " with 3 yields "ali". Whitespace-only input becomes empty after the trim.
        /// </summary>
        public string GetString(string inputString, int maxLength)
        {
            StringBuilder mSb = new StringBuilder();

            if ((inputString != null) && (inputString != String.Empty))
            {
                inputString = inputString.Trim();
                if (inputString.Length > maxLength)
                {
                    inputString = inputString.Substring(0, maxLength);
                }
            }

            return inputString;
        }


        #endregion

    }
}
