/*
 * Builds the blog's public page by loading an HTML skin file and replacing its curly-brace
 * placeholders with data, then writing the result as the whole response in Render. Render reads
 * the query string (month, eid, pid, cid, day, uid, mode, search, page) and the session, handles
 * an RSS request or a posted comment, then passes one StringBuilder through a fixed chain of
 * Render* steps: calendar, side menus, profile, search, article list, comments, trackbacks and
 * pager. Each step finds marker pairs such as {NELOOP}…{/NELOOP}, repeats the inner text once per
 * record, and removes the block or wraps it in an HTML comment. The shared fields ASPX_SELF and
 * rsMan are set at the start of Render, and every later step relies on them. Page_Load runs first
 * and sends requests for a draft or a non-numeric article id back to Home.aspx.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CaltalorNetLib;
using Caltalor.Model;
using Caltalor.Controller;
using System.Resources;

namespace Caltalor
{
	/// <summary>
	/// Homeのコードビハインド
	/// </summary>
	public class Home : System.Web.UI.Page
	{
		#region メンバ変数
        /// <summary>
        /// Absolute URL of this page with the query string cut off. Render sets it before any other
        /// step, and every link produced by the render helpers starts with it.
        /// </summary>
        private string ASPX_SELF;
		/// <summary>
		/// Holds the logged-in user from session, or a guest built in Render with Id "0" and the
		/// guest authority. It is handed to the RSS writer.
		/// </summary>
		private UserInfo userInfo;

		/// <summary>
		/// Taken from application state at the start of Render. CheckValidate, RenderMessage,
		/// RenderComment, RenderTrackBack and ShowMessageCommentPrivate read message texts through
		/// it, so they can only run after Render has set it.
		/// </summary>
		protected System.Resources.ResourceManager rsMan;
		#endregion

        #region Render
        /// <summary>
        /// Renderイベント
        /// </summary>
        protected override void Render(System.Web.UI.HtmlTextWriter writer) 
		{
			// 現在のURL取得
			string url = Request.Url.ToString();

			bool insFlag = false;

			// URLから自画面情報取得
			int pos = url.LastIndexOf(".aspx");
			// pos + 5 keeps the five characters of ".aspx" and drops everything after them. For
			// example, ".../blog/Home.aspx?eid=3&page=1" becomes ".../blog/Home.aspx".
			ASPX_SELF = url.Substring(0, pos + 5);

			string commentEid = string.Empty;
			string eId = string.Empty;
			string cId = string.Empty;
			string pId = string.Empty;
			string month = string.Empty;
			string uId = string.Empty;
			string mode = string.Empty;
			string day = string.Empty;
			string messageError = string.Empty;

			// The full template text travels through this builder. Each Render* step returns the
			// builder to use next, and some steps return a new instance instead of editing the old
			// one, so every call must be assigned back to skin.
			StringBuilder skin = new StringBuilder();

			// skinのロード
			TemplateController tc = new TemplateController();
			ConfigureController cc = new ConfigureController();
            
			// キャッシュの無効化
			Response.AddHeader("pragma","no-cache");
			Response.AddHeader("cache-control","private");
			Response.CacheControl = "no-cache";

			// リソース
			rsMan = Application[Constant.APP_RESOURCE] as ResourceManager;

			if(Session[Constant.LOGIN_USER] != null) 
			{
				// A logged-in visitor's UserInfo comes from session. Otherwise a guest record is
				// built from the GUEST_NAME app setting.
				userInfo = Session[Constant.LOGIN_USER] as UserInfo;
			} 
			else 
			{
				// ゲストユーザー
				userInfo = new UserInfo();
				userInfo.Id = "0";
				userInfo.User_id = System.Configuration.ConfigurationSettings.AppSettings["GUEST_NAME"];
				userInfo.Authority_id = Constant.AUTHOR_GUEST;
			}

			string query = string.Empty;

			// 一時的に初期値を入れる
			ConfigureInfo conf_info = cc.DoLoad("1", query);
			// The configuration record picks the template. The template's Html_file and Css_file
			// are both resolved under the SkinFolder app setting.
			TemplateInfo tmpl_info = tc.DoLoad(conf_info.Template_id, query);

			// skinのロード
			skin = GetSkin(System.Configuration.ConfigurationSettings.AppSettings["SkinFolder"] + "/" + tmpl_info.Html_file);

			// ブログ名
			skin = skin.Replace("{BLOGTITLE}", ConvertUtil.RemoveTagHTML2(conf_info.Weblog_name));
			// {BLOGTITLE} and {BLOGNAME} get the same weblog name, filtered through
			// RemoveTagHTML2.
			skin = skin.Replace("{BLOGNAME}", ConvertUtil.RemoveTagHTML2(conf_info.Weblog_name));
			// CSS
			skin = skin.Replace("{CSSNAME}", System.Configuration.ConfigurationSettings.AppSettings["SkinFolder"] + "/" + tmpl_info.Css_file);
			// Charset
			skin = skin.Replace("{CHARSET}", System.Configuration.ConfigurationSettings.AppSettings["CHARSET"]);
			// Home画面遷移
			skin = skin.Replace("{HOMELINK}", ASPX_SELF);
			// ブログ説明
			skin = skin.Replace("{BLOGDESC}", ConvertUtil.RemoveTagHTML2(conf_info.Description));

            // 入力された検索条件(年月日)の取得
            if (Request.QueryString["month"] == null) 
            {
                month = string.Empty;
            } 
            else if (string.Empty.Equals(Request.QueryString["month"])) {
                month = string.Empty;
            }
            else 
            {
                // A missing month and an empty month both end up as an empty string, which
                // RenderCalendar reads as "show the current month".
                month = Request.QueryString["month"].Trim();
            }

            // 入力された検索条件(記事ID)の取得
            if (Request.QueryString["eid"] == null) 
            {
                eId = string.Empty;
            }
            else 
            {
                // eid, pid, cid, day and uid are read the same way: missing gives an empty string,
                // present gives the trimmed value. Whether they are numeric is checked further
                // down, after the menus are built.
                eId = Request.QueryString["eid"].Trim();
            }

            // 入力された検索条件(PID)の取得
            if (Request.QueryString["pid"] == null) 
            {
                pId = string.Empty;
            }
            else 
            {
                pId = Request.QueryString["pid"].Trim();
            }

            // 入力された検索条件(カテゴリID)の取得
            if (Request.QueryString["cid"] == null) 
            {
                cId = string.Empty;
            }
            else 
            {
                cId = Request.QueryString["cid"].Trim();
            }

			// 入力された検索条件(日付)の取得
			if (Request.QueryString["day"] == null)
			{
				day = string.Empty;
			}
			else
			{
				day = Request.QueryString["day"].Trim();
			}

            // 入力された検索条件(User)の取得
            if (Request.QueryString["uid"] == null) 
            {
                uId = string.Empty;
            }
            else 
            {
                uId = Request.QueryString["uid"].Trim();
            }

			// mode指定で表示エリア切替え
			if (Request.QueryString["mode"] != null) 
			{
				// Any mode value is read, but only "rss1.0", "rss2.0" and "comment" trigger an
				// action. Other values fall through to normal page rendering.
				mode = Request.QueryString["mode"].Trim();

				// RSS1.0
				if ("rss1.0".Equals(mode) || "rss2.0".Equals(mode)) 
				{
					// Both RSS modes call the same writer with a freshly loaded configuration. The
					// mode string is not passed on.
					ConfigureController cRSSC = new ConfigureController();
					ConfigureInfo cRSSI = cRSSC.DoLoad("1", "");
					
					RssUtil rss = new RssUtil();
					rss.WriteFeed(this.Page, userInfo, cRSSI);
				}

				// Comment登録
				if ("comment".Equals(mode)) 
				{
					// The posted hidden field c_eid names the article the comment belongs to. It
					// is used both for the insert and for the redirect back to that article.
					commentEid = Request.Form["c_eid"];
					// CheckValidate runs every rule and joins the text of each failure into
					// messageError, so several errors can be shown together.
					insFlag = CheckValidate(out messageError);
					if(insFlag) 
					{
						// セッション初期化
						Session.Contents.Remove("HomeError");
						Session.Contents.Remove("HomeName");
						Session.Contents.Remove("HomeEmail");
						Session.Contents.Remove("HomeURL");
						Session.Contents.Remove("HomeComment");
						// The notice is stored before the insert so that RenderComment shows it
						// once, in {ERROR}, when the article is next rendered.
						Session["HomePrivateMessage"] = ShowMessageCommentPrivate();
						// DoInsertComment redirects with endResponse false, so the rest of Render
						// still runs in this request.
						DoInsertComment();
					} 
					else  
					{
						// On failure, the error text and the visitor's raw input are kept in
						// session across the redirect. RenderComment refills the form from them
						// and then clears them.
						Session["HomeError"] = messageError;
						Session["HomeName"] = Request.Form["c_name"];
						Session["HomeEmail"] = Request.Form["c_email"];
						Session["HomeURL"] = Request.Form["c_url"];
						Session["HomeComment"] = Request.Form["c_mes"];
						Session.Contents.Remove("HomePrivateMessage");
						// Response.Redirect without the endResponse argument ends the response at
						// this point, so none of the rendering below runs for a failed comment.
						Response.Redirect(ASPX_SELF + "?eid=" + commentEid);
					}
				}
			}

			// Calendar部分の作成
			skin = RenderCalendar(skin, month);

			// Menu（最新記事）の作成
			skin = RenderMenuMessage(skin);

			// Menu（最新コメント）の作成
			skin = RenderMenuComment(skin); 

			// Menu（最新トラックバック）の作成
			skin = RenderMenuTrackBack(skin);

			// Menu（カテゴリ）の作成
			skin = RenderMenuCategory(skin);

			// Menu（アーカイブ）の作成
			skin = RenderMenuArchive(skin);

			// LINK Menuの作成
			skin = RenderMenuLink(skin);

			// Menu（プロフィール）の作成
			skin = RenderMenuProfile(skin);

			// プロフィールの作成
			skin = RenderProfile(skin, pId);

            // 検索窓部品生成
            skin = RenderSearch(skin);

			// Month指定の場合は日付条件として使用する
			if (!month.Equals(string.Empty)) 
			{
				// A month filter replaces any day filter. RenderMessage tells the two formats
				// apart by length: YYYYMM has six characters and YYYYMMDD has eight.
				day = month;
			}

			// 入力チェック（数値かどうかのチェック）
			if (!CheckUtil.IsNaturalNumber(eId) && !string.Empty.Equals(eId)) 
			{
				// A non-empty value that is not a natural number becomes "-1", so it stays
				// numeric. An empty value stays empty and means "no filter". The same rule applies
				// to cid, pid and uid below.
				eId = "-1";
			}

            // 入力チェック（数値かどうかのチェック）
            if (!CheckUtil.IsNaturalNumber(cId) && !string.Empty.Equals(cId)) 
            {
                cId = "-1";
            }

            // 入力チェック（数値かどうかのチェック）
            if (!CheckUtil.IsNaturalNumber(pId) && !string.Empty.Equals(pId)) 
            {
                pId = "-1";
            }

            // 入力チェック（数値かどうかのチェック）
            if (!CheckUtil.IsNaturalNumber(uId) && !string.Empty.Equals(uId)) 
            {
                uId = "-1";
            }

			// Message部分の作成  
			skin = RenderMessage(skin, eId, cId, uId, day);

			// Commentリスト部分の作成  
			MessageController mc = new MessageController();
			MessageInfo mObj = new MessageInfo();

			// mObj starts as a blank MessageInfo and is replaced only when an article id is
			// present. RenderComment and RenderTrackBack decide from it whether to show their
			// sections.
			try 
			{
				// Messageの情報を取得する
				if(!string.Empty.Equals(eId)) 
				{
					query = string.Empty;
					mObj = mc.DoLoad(eId, query);
				}
			} 
			catch 
			{
				// endResponse false lets rendering continue after a failed load, using the blank
				// mObj.
				Response.Redirect("Error.aspx", false);
			}

			// Comments and trackbacks are filled in after RenderMessage so that their placeholders
			// inside the article area are already in the skin.
			skin = RenderComment(skin, mObj);

			// Trackbackリスト部分の作成  
			skin = RenderTrackBack(skin, mObj);

			// ページャ用テキスト作成  
			skin = RenderMessagePaging(skin);

			// スキンの書き換え
			writer.Write(skin);
		}

		#endregion

		#region カレンダー処理
		/// <summary>
		/// カレンダーの生成
		/// </summary>
		/// <returns></returns>
		private StringBuilder RenderCalendar(StringBuilder skin, string month) 
		{
			// The table markup is built separately and placed at {CALENDAR} in one replacement at
			// the end of the try block.
			StringBuilder calendar = new StringBuilder();

			// Starts as the current time and is reset to the first day of the month being shown.
			DateTime dt = System.DateTime.Now;

            // 各月の最大日付
            int[] MaxDate = 
                { 
                    31, 28, 31, 30, 31, 30,
                    31, 31, 30, 31, 30, 31 
                };

            // Holds the yyyyMMdd strings of days that have articles, filled by GetDateInArange and
            // searched by InArray for each cell.
            string[] arrDate = new string[]{};

			// Year and month start as the current date and are overwritten by a requested month.
			// today_date keeps the current day of the month and is used only for the highlight.
			int today_year  = dt.Year;
			int today_month = dt.Month;
			int today_date  = dt.Day;

			try 
			{
				// Messageの表示用
				if(month == "")
				{
					// 引数が空だったら本日の年月
					dt = new DateTime(today_year, today_month, 1);
				}
				else 
				{
					// 引数が指定された
					dt = new DateTime(Convert.ToInt16(month.Substring(0, month.Length - 2)), Convert.ToInt16(month.Substring(4)) , 1);

					// カレンダーで表示月の年月
					today_year = dt.Year;
					// For a six-character value, Substring(0, Length - 2) gives the four-digit
					// year and Substring(4) the two-digit month. Non-numeric text or a month
					// outside 1–12 throws into the catch, which empties {CALENDAR}.
					today_month = dt.Month;
				}

                // 表示年月の、テーブルに行がある日付を配列化する
                arrDate = GetDateInArange(dt.Year, dt.Month);

				// 指定された年月の配列
				DayOfWeek[] week_array = {
											 DayOfWeek.Sunday,
											 DayOfWeek.Monday,
											 DayOfWeek.Tuesday,
											 DayOfWeek.Wednesday,
											 DayOfWeek.Thursday,
											 DayOfWeek.Friday,
											 DayOfWeek.Saturday
										 };

				// 表示月の１日がなにかの配列インデックスを取得
				int start_index = 0;
				// start_index ends as the column of the first day: 0 for Sunday through 6 for
				// Saturday. This matches the td loop, which starts each row on Sunday.
				for(int day_of_week_index = 0 ; day_of_week_index < week_array.Length ; day_of_week_index++) 
				{
					if(dt.DayOfWeek.Equals(week_array[day_of_week_index])) 
					{
						// The break stops at the first match. Exactly one entry of week_array can
						// equal the weekday.
						start_index = day_of_week_index;
						break;
					}
				}

				// テーブルの作成開始
				calendar.Append("<table class=\"calendar\">");

				// 1日のカウンタ
				int start_day = 1;

				// 行のカウンタ
				int rows = 0;

				// カレンダーに表示する、月の日付
				int maxdate_of_month = MaxDate[today_month - 1];

				// うるう年かどうか
				if (DateTime.IsLeapYear(today_year) && today_month == 2) 
				{
					// February of a leap year gets 29 days instead of the table's 28.
					maxdate_of_month += 1;
				}

				// 表示月の週数を判別する
				int tr_line_count = (maxdate_of_month/7)+1;

				// 表示月の１日が金曜日以降のときは、表示行数を１つ増やす
				if(start_index > 4) 
				{
					// maxdate/7 + 1 gives 5 rows for any month of 28–31 days. A first day on
					// Friday (5) or Saturday (6) adds a sixth row: 31 days from Saturday fill 6 +
					// 31 = 37 cells, more than 35. A 28-day month starting Sunday gets 5 rows, the
					// last one blank.
					tr_line_count += 1;
				}

				// テーブルの主制作ループ
				for(;rows < tr_line_count ; rows++) 
				{
					// 行生成
					calendar.Append("<tr align=center>");

					// 列デザインループ
					for(int td = 0 ; td < 7 ; td++) 
					{
						// class指定
					    string class_name = " class=cell";

						// 日曜日
						if(td == 0) 
						{
							// Later assignments win, so the today class overrides the Sunday or
							// Saturday class.
							class_name = " class=cell_sunday";
						}
						// 土曜日
						if(td == 6) 
						{
							class_name = " class=cell_saturday";
						}
						// 当日
						if(start_day == today_date && today_date == DateTime.Now.Day && today_month == DateTime.Now.Month && today_year == DateTime.Now.Year)
						{
							// Only the calendar for the current year and month gets a highlight,
							// because today_year and today_month are compared against
							// DateTime.Now.
							class_name = " class=cell_today";
						}

						// start_day is the next number to print. Once it passes the last day of
						// the month, the remaining cells in the final rows are blank.
						if(start_day <= maxdate_of_month) 
						{
                            // 最初の日付まで空白を生成
							if(rows == 0) 
							{
								// In the first row, columns before start_index stay blank. For
								// example, with start_index 3, columns 0–2 are spaces and day 1
								// falls on column 3.
								if(td > (start_index - 1)) 
								{
									// DBに保存されているかどうか
									if(InArray(start_day, today_month, today_year, arrDate)) 
									{
										// A day with at least one article links to ?day=YYYYMMDD.
										// For example, day 5 of month 3 gives the year followed by
										// "0305". RenderMessage reads this value as a date filter.
										calendar.Append("<td" + class_name + "><a href=\"" + ASPX_SELF + "?day=" + today_year.ToString() + fillMonthDay(today_month) + fillMonthDay(start_day) + "\">" + start_day + "</a></td>\n");
									} 
									else 
									{
										calendar.Append("<td" + class_name + ">" + start_day + "</td>\n");
									}
									// start_day only advances when a real day is printed, not for
									// leading blanks.
									start_day++;
								} 
								else 
								{
									calendar.Append("<td" + class_name + "> &nbsp;</td>\n");
								}
							} 
							else 
							{
								if(InArray(start_day, today_month, today_year, arrDate)) 
								{
									// Rows after the first need no leading-blank check, since
									// start_index affects only the first row.
									calendar.Append("<td" + class_name + "><a href=\"" + ASPX_SELF + "?day=" + today_year.ToString() + fillMonthDay(today_month) + fillMonthDay(start_day) + "\">" + start_day + "</a></td>\n");
								} 
								else 
								{
									calendar.Append("<td" + class_name + ">" + start_day + "</td>\n");
								}
								start_day++;
							}
						} 
							// 後半の空白を生成
						else 
						{
							calendar.Append("<td" + class_name + ">&nbsp;</td>\n");
						}
					}
					// 行を閉じる
					calendar.Append("</tr>\n");   
				}

                // テーブルを閉じる
                calendar.Append("</table>");

                // テーブルスキンに内容を与える
                skin = skin.Replace("{CALENDAR}", calendar.ToString());
			}
			catch 
			{
				// After a failure the calendar is empty, but the navigation links and the
				// year/month text below are still filled in from today_year and today_month.
				skin = skin.Replace("{CALENDAR}", "");
			}
            
			#region コントローラ文字列の置換え
			// コントローラ文字列の作成
			if(Request.QueryString["month"] == null) 
			{
				// Previous and next months are computed from the displayed month, whether it came
				// from the query or the current date. CDCTRLBACK and CDCTRLNEXT handle the year
				// boundaries.
				skin = skin.Replace("{CDBACK}", "<a href=\"" + ASPX_SELF + "?month=" + CDCTRLBACK(today_month - 1, today_year) + "\">");
				skin = skin.Replace("{CDNEXT}", "<a href=\"" + ASPX_SELF + "?month=" + CDCTRLNEXT(today_month + 1, today_year) + "\">");
			} 
			else 
			{
				skin = skin.Replace("{CDBACK}", "<a href=\"" + ASPX_SELF + "?month=" + CDCTRLBACK(today_month - 1, today_year) + "\">");
				skin = skin.Replace("{CDNEXT}", "<a href=\"" + ASPX_SELF + "?month=" + CDCTRLNEXT(today_month + 1, today_year) + "\">");
			}

			// The opening markers {CDBACK} and {CDNEXT} became anchors above. Their closing
			// markers become </a> here.
			skin = skin.Replace("{/CDCTRLBACK}", "</a>");
			skin = skin.Replace("{/CDCTRLNEXT}", "</a>");
			#endregion

			#region 年月の置換え
			// 年月の取得
			string dymLoop = TagValue(skin.ToString(), "{CDYM}", "{/CDYM}");
		
			// 年月の挿入位置を探す
			int dymIndex = skin.ToString().IndexOf("{CDYM}");
		
			// 表示した年月部分は削除
			skin = RemoveTag(skin.ToString(), "{CDYM}", "{/CDYM}");

			// Inside the {CDYM} block, every "Y" becomes the four-digit year and every "m" the
			// two-digit month. The result is inserted where the block started. For example, "Y.m"
			// for month 3 becomes the year followed by ".03".
			dymLoop = dymLoop.Replace("Y", today_year.ToString());
			dymLoop = dymLoop.Replace("m", fillMonthDay(today_month));

			// 年月を挿入する
			skin.Insert(dymIndex, dymLoop);
			#endregion

			return skin;
		}
        #endregion

        #region 記事のある日付の取得


        /// <summary>
		/// 指定された年、月の記事がある日付の配列を返す
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <returns></returns>
		private string[] GetDateInArange(int year, int month) 
		{
			MessageController mc = new MessageController();
			// Each returned MessageInfo carries a day-of-month number in Kizi_date, as parsed
			// below.
			ArrayList list = mc.GetDayInArrange(year, month);
			string[] array = new string[list.Count];
			int index = 0;

			foreach (MessageInfo info in list) 
			{
				// Each day is turned into the same yyyyMMdd form that InArray builds for
				// comparison. A day outside the month throws, which ends in RenderCalendar's
				// catch.
				DateTime dt = new DateTime(year, month, int.Parse(info.Kizi_date));
				array[index] = dt.ToString("yyyyMMdd");
				index++;
			}

			return array;
		}

		#endregion
        #region メニュー部分の処理
        /// <summary>
		/// Menu（最新記事）の生成
		/// </summary>
		/// <returns></returns>
		private StringBuilder RenderMenuMessage(StringBuilder skin) 
		{
            // 最新記事のスキンを空にする
            skin = skin.Replace("{NEWENTRY}", "");

            // The index is taken after {NEWENTRY} is removed and before the loop block is deleted,
            // so the generated list is inserted exactly where the block began. The text between
            // {NELOOP} and {NELINK}, trimmed, is taken out of the loop and put back in front of
            // each item. For example, "{NELOOP}<li>{NELINK}…{/NELOOP}" gives the prefix "<li>".
            int neLoopIndex = skin.ToString().IndexOf("{NELOOP}");

			// ループ部分の抽出
			string neLoop = TagValue(skin.ToString(), "{NELOOP}", "{/NELOOP}");

			// 置き換え用文字列の抽出
			string prefix = TagValue(skin.ToString(), "{NELOOP}", "{NELINK}");

			// ループ文字列から置き換え用文字列の削除を行い、純粋なループ文字列を取得する
			neLoop = neLoop.Replace(prefix.Trim(), "");

			// 最新記事のスキンを作る
			string neStr = GetRecentMessage(prefix.Trim(), neLoop).ToString();

			// ログのループ部分を削除する
			skin = RemoveTag(skin.ToString(), "{NELOOP}", "{/NELOOP}");

			// 最新記事のスキンを出力
			skin.Insert(neLoopIndex, neStr);

			// NEというタグの削除
            skin = skin.Replace("{/NE}", "");

			return skin;
		}

        /// <summary>
        /// Menu（最新コメント）の作成
        /// </summary>
        /// <returns></returns>
        private StringBuilder RenderMenuComment(StringBuilder skin) 
        {
            // 最新コメントを空にする
            skin = skin.Replace("{RECENTCOMMENT}", "");
            // skinBuf is a snapshot taken after {RECENTCOMMENT} is removed. The RCLOOP1 indices
            // found in it stay valid for the insertion at the end.
            string skinBuf = "";
			string loopStr = "";

			CommentController cc = new CommentController();

			skinBuf = skin.ToString();

            // ループの抽出
            int rcLoop1Index = skinBuf.IndexOf("{RCLOOP1}");
			int rcLoop1EndIndex = skinBuf.IndexOf("{/RCLOOP1}");
			loopStr = TagValue(skinBuf, rcLoop1Index, rcLoop1EndIndex, "{RCLOOP1}", "{/RCLOOP1}");

			// 抽出したコメントリスト取得
			ArrayList list = cc.DoLoadRecentComment();

			// 重複を避ける処理
			ArrayList recentComment = new ArrayList();
			// Keeps only the first comment seen for each Message_id, in the controller's order.
			// For comments on articles A, B, A, the outer list is A, B.
			for(int i=0; i<list.Count; i++) 
			{
				CommentInfo info = list[i] as CommentInfo;
				if(!IsCommentExist(info.Message_id, recentComment)) 
				{
					recentComment.Add(info);
				}
			}

            // Gathers one rendered outer block per distinct article.
            StringBuilder rcLoop1Buffer = new StringBuilder();

            // 外側のループ処理
            for (int loop1 = 0; loop1 < recentComment.Count; loop1++)
            {
                // それぞれの表示用コメント
                string recComStr = loopStr;

                // それぞれのコメント
                CommentInfo mainInfo = recentComment[loop1] as CommentInfo;

                // Loop1の置換え
                // Message_title
                recComStr = recComStr.Replace("{RCTITLE}", mainInfo.Message_title);

                // Loop2検索
                int rcLoop2Index = recComStr.IndexOf("{RCLOOP2}");
                // The RCLOOP2 block inside the article template is repeated once per comment. Its
                // start index is kept so the repeated text can be inserted in its place.
                int rcLoop2EndIndex = recComStr.IndexOf("{/RCLOOP2}");
                string loop2 = TagValue(recComStr, rcLoop2Index, rcLoop2EndIndex, "{RCLOOP2}", "{/RCLOOP2}");

                StringBuilder rcLoop2Buffer = new StringBuilder();

                // 内側のループ文字列
                for (int loop2Count = 0; loop2Count < list.Count; loop2Count++)
                {

                    // The inner loop scans the full, undeduplicated list. In the A, B, A example,
                    // article A's block lists two comments.
                    string rcLoop = loop2;
                    CommentInfo info = list[loop2Count] as CommentInfo;
                    if (info.Message_id.Equals(mainInfo.Message_id))
                    {
                        // 日付
                        try {
                            DateTime dt = DateTime.Parse(info.Create_date);
                            // Date letters are replaced before the name and link are inserted, so
                            // an "m" or "d" in a commenter's name is not turned into digits. A
                            // date that will not parse leaves the letters as they are.
                            rcLoop = rcLoop.Replace("m", dt.ToString("MM"));
                            rcLoop = rcLoop.Replace("d", dt.ToString("dd"));
                        } 
                        catch {
                        }
                        // Only the {RCYMD} markers are dropped; the formatted text between them
                        // stays.
                        rcLoop = rcLoop.Replace("{RCYMD}", "");
                        rcLoop = rcLoop.Replace("{/RCYMD}", "");

                        // The link opens the article page at its #comments anchor.
                        rcLoop = rcLoop.Replace("{RCLINK}", "<a href=\"" + ASPX_SELF + "?eid=" + mainInfo.Message_id + "#comments" + "\">");
                        rcLoop = rcLoop.Replace("{RCNAME}", info.Actor);
                        rcLoop = rcLoop.Replace("{/RCLINK}", "</a>");
                        rcLoop2Buffer.Append(rcLoop);
                    }
                }
                // The inner block is removed and the generated comment lines are inserted at its
                // old start.
                recComStr = RemoveTag(recComStr, "{RCLOOP2}", "{/RCLOOP2}").ToString();
                recComStr = recComStr.Insert(rcLoop2Index, rcLoop2Buffer.ToString());
                rcLoop1Buffer.Append(recComStr);
            }

            // The same removal and insertion happen on the whole skin, at the index found in the
            // snapshot.
            skin = RemoveTag(skin.ToString(), "{RCLOOP1}", "{/RCLOOP1}");
            skin.Insert(rcLoop1Index, rcLoop1Buffer.ToString());

            // Menu（最新コメント）タグを削除
            skin = skin.Replace("{/RECENTCOMMENT}", "");

            // 最新コメントのスキンを返す
            return skin;
        }

        /// <summary>
		/// Menu（カテゴリ）の生成
		/// </summary>
		/// <returns></returns>
		private StringBuilder RenderMenuCategory(StringBuilder skin) 
		{
			// Menu（カテゴリ）を空にする
            skin = skin.Replace("{CATEGORY}", "");

			string skinBuf = skin.ToString();

			// Loopの作成
			int loopIndex = skinBuf.IndexOf("{CALOOP}");
			int loopEndIndex = skinBuf.IndexOf("{/CALOOP}");
            string caTagString = TagValue(skinBuf, loopIndex, loopEndIndex, "{CALOOP}", "{/CALOOP}");

			CategoryController cc = new CategoryController();

            string where = "";
            // Sorting by message_count descending means both parent and child entries appear with
            // the most-used categories first.
            string sort = " order by message_count desc";
            long to_record_count = 0;
            ArrayList list = cc.DoLoadListForMenu(where, sort, 0, out to_record_count);

            ArrayList parentList = new ArrayList();
            ArrayList childList = new ArrayList();

            // 親カテゴリと子カテゴリの要素分岐
            foreach (CategoryInfo info in list) 
            {
                // A Parent_id of "1" or "0" makes a category top-level. Every other category is a
                // child.
                if (info.Parent_id.Equals("1") || info.Parent_id.Equals("0")) 
                {
                    parentList.Add(info);
                } 
                else 
                {
                    childList.Add(info);
                }
            }

			StringBuilder sb = new StringBuilder();

            // 親カテゴリを親ループに渡す
            for(int parentIndex = 0 ; parentIndex < parentList.Count ; parentIndex ++) 
            {
                // カテゴリのループ
				CategoryInfo category = parentList[parentIndex] as CategoryInfo;

				// Each parent fills its own copy of the {CALOOP} template.
				string caStr = caTagString;

				// カテゴリ記事数
				caStr = caStr.Replace("{CACOUNT}", category.Message_count);

				// カテゴリ名称
				caStr = caStr.Replace("{CATITLE}", category.Name);

				// カテゴリリンク
                caStr = caStr.Replace("{CALINK}", "<a href=\"" + ASPX_SELF + "?cid=" + category.Id + "\">");
				caStr = caStr.Replace("{/CALINK}", "</a>");                       
    
				// The {SUBLOOP} block inside the filled parent template is repeated for that
				// parent's children.
				int subloopIndex = caStr.IndexOf("{SUBLOOP}");
				int subloopEndIndex = caStr.IndexOf("{/SUBLOOP}");
				string subloopStr = TagValue(caStr, subloopIndex, subloopEndIndex, "{SUBLOOP}", "{/SUBLOOP}");

				StringBuilder subloopSb = new StringBuilder();

                // サブカテゴリに渡す
				for(int subIndex = 0 ; subIndex < childList.Count ; subIndex ++) 
				{
                    // The whole child list is scanned for each parent, and only children whose
                    // Parent_id equals this parent's Id are printed. A category whose parent is
                    // itself a child is printed under no entry.
                    string subStr = subloopStr;

					// カテゴリのループ
					CategoryInfo subCategory = childList[subIndex] as CategoryInfo;

                    // 親カテゴリに属するサブカテゴリか？
                    if(subCategory.Parent_id.Equals(category.Id)) 
                    {
                        // カテゴリ記事数
                        subStr = subStr.Replace("{SUBCOUNT}", subCategory.Message_count);

                        // カテゴリ名称
                        subStr = subStr.Replace("{SUBTITLE}", subCategory.Name);

                        // サブカテゴリリンク
                        subStr = subStr.Replace("{SUBLINK}", "<a href=\"" + ASPX_SELF + "?cid=" + subCategory.Id + "\">");
                        subStr = subStr.Replace("{/SUBLINK}", "</a>");

                        subloopSb.Append(subStr);
                    }
                }
                // サブカテゴリループを削除する
                caStr = RemoveTag(caStr, "{SUBLOOP}", "{/SUBLOOP}").ToString();

                // サブカテゴリループを挿入する
                caStr = caStr.Insert(subloopIndex, subloopSb.ToString());

                // 親カテゴリループ文字列に親カテゴリ文字列を追加する
                sb.Append(caStr);
            }

            // カテゴリループを削除する
            skin = RemoveTag(skin.ToString(), "{CALOOP}", "{/CALOOP}");

			// カテゴリループを挿入する
			skin.Insert(loopIndex, sb.ToString());

			// CATEGORYというタグを削除する
            skin = skin.Replace("{/CATEGORY}", "");

			return skin;
		}

        /// <summary>
        /// Menu（トラックバック）の作成
        /// </summary>
        /// <returns></returns>
        private StringBuilder RenderMenuTrackBack(StringBuilder skin) {
			// 最新トラックバックを空にする
			skin = skin.Replace("{RECENTTRACKBACK}", "");
			string skinBuf = "";
			string loopStr = "";

			// Works like RenderMenuComment, but for trackbacks, using the {RTLOOP1}/{RTLOOP2}
			// markers and the #trackback anchor.
			Track_backController rtc = new Track_backController();

			skinBuf = skin.ToString();

			// ループの抽出
			int rtLoop1Index = skinBuf.IndexOf("{RTLOOP1}");
			int rtLoop1EndIndex = skinBuf.IndexOf("{/RTLOOP1}");
			loopStr = TagValue(skinBuf, rtLoop1Index, rtLoop1EndIndex, "{RTLOOP1}", "{/RTLOOP1}");

			// 抽出したトラックバックリスト取得
			ArrayList list = rtc.DoLoadRecentTrackBack();

			// 重複を避ける処理
			ArrayList tbList = new ArrayList();
			for(int i=0; i<list.Count; i++) 
			{
				Track_backInfo info = list[i] as Track_backInfo;
				// Keeps the first trackback for each Message_id, so each article appears once in
				// the outer list.
				if(!IsTrack_backExist(info.Message_id, tbList)) 
				{
					tbList.Add(info);
				}
			}

			StringBuilder rtLoop1Buffer = new StringBuilder();

			// 外側のループ処理
			for(int loop1 = 0 ; loop1 < tbList.Count ; loop1++ ) 
			{
				// それぞれの表示用トラックバック
				string recTbStr = loopStr;

				// それぞれのトラックバック
				Track_backInfo mainInfo = tbList[loop1] as Track_backInfo;

				// Loop1の置換え
				// Message_title
				recTbStr = recTbStr.Replace("{RTTITLE}",ConvertUtil.RemoveTagHTML2(mainInfo.Message_title));
			
				// Loop2検索
				int rtLoop2Index = recTbStr.IndexOf("{RTLOOP2}");
				int rtLoop2EndIndex = recTbStr.IndexOf("{/RTLOOP2}");
				string loop2 = TagValue(recTbStr, rtLoop2Index, rtLoop2EndIndex, "{RTLOOP2}", "{/RTLOOP2}");

				StringBuilder rtLoop2Buffer = new StringBuilder();

				// 内側のループ文字列
				for(int loop2Count = 0 ; loop2Count < list.Count ; loop2Count++) 
				{
					string rtLoop = loop2;
					Track_backInfo info = list[loop2Count] as Track_backInfo;
					// The full list is scanned, so every recent trackback for this article is
					// placed in its inner block.
					if(info.Message_id.Equals(mainInfo.Message_id)) 
					{
						// 日付
						try 
						{
							DateTime dt = DateTime.Parse(info.Create_date);
							// Date letters are substituted before the link and sender are
							// inserted, so inserted values are not changed by the letter swaps.
							rtLoop = rtLoop.Replace("m", dt.ToString("MM"));
							rtLoop = rtLoop.Replace("d", dt.ToString("dd"));
						}
						catch 
						{
						}
						rtLoop = rtLoop.Replace("{RTYMD}", "");
						rtLoop = rtLoop.Replace("{/RTYMD}", "");

						// リンク  
						rtLoop = rtLoop.Replace("{RTLINK}", "<a href=\"" + ASPX_SELF + "?eid=" + mainInfo.Message_id + "#trackback" + "\">");
                        // The inner entry shows the sender's IP address, HTML-encoded, as the
                        // name.
                        rtLoop = rtLoop.Replace("{RTNAME}", HttpUtility.HtmlEncode(info.Sent_ip));

						// リンク終了
						rtLoop = rtLoop.Replace("{/RTLINK}", "</a>");

						rtLoop2Buffer.Append(rtLoop);
					}
				}
				// The inner template is replaced by the collected entries at its original
				// position.
				recTbStr = RemoveTag(recTbStr, "{RTLOOP2}", "{/RTLOOP2}").ToString();
				recTbStr = recTbStr.Insert(rtLoop2Index, rtLoop2Buffer.ToString());
			
				rtLoop1Buffer.Append(recTbStr);
			}

			skin = RemoveTag(skin.ToString(), "{RTLOOP1}", "{/RTLOOP1}");
			skin.Insert(rtLoop1Index, rtLoop1Buffer.ToString());

			// Menu（最新トラックバック）タグを削除
			skin = skin.Replace("{/RECENTTRACKBACK}", "");

            return skin;
        }

		#region Menu（アーカイブ）

        /// <summary>
        /// Menu（アーカイブ）の作成
        /// </summary>
        /// <returns></returns>
		private StringBuilder RenderMenuArchive(StringBuilder skin) 
		{
			// アーカイブのスキンを空にする
			skin = skin.Replace("{ARCHIVE}", "");
            // The index is taken before the block is removed, and the archive list goes back at
            // that spot. As in the recent-entries menu, the trimmed text between {ARLOOP} and
            // {ARLINK} is moved in front of each item.
            int arLoopIndex = skin.ToString().IndexOf("{ARLOOP}");

			// ループ部分の抽出
			string arLoop = TagValue(skin.ToString(), "{ARLOOP}", "{/ARLOOP}");

			// 置き換え用文字列の抽出
			string prefix = TagValue(skin.ToString(), "{ARLOOP}", "{ARLINK}");

			// ループ文字列から置き換え用文字列の削除を行い、純粋なループ文字列を取得する
			arLoop = arLoop.Replace(prefix.Trim(), "");

			// アーカイブのスキンを作る
			string arStr = GetMenuArchive(prefix.Trim(), arLoop).ToString();

            // ログのループ部分を削除する
			skin = RemoveTag(skin.ToString(), "{ARLOOP}", "{/ARLOOP}");

			// アーカイブのスキンを出力
			skin.Insert(arLoopIndex, arStr);

            // ARCHIVEというタグの削除
            skin = skin.Replace("{/ARCHIVE}", "");

            return skin;
		}

        /// <summary>
        /// アーカイブの取得処理
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="loopStr"></param>
        /// <returns></returns>
		private StringBuilder GetMenuArchive(string prefix, string loopStr) 
		{
			StringBuilder ret = new StringBuilder();

			MessageController mc = new MessageController();

			long to_record_count = 0;

			// アーカイブ年月の取得
			ArrayList arr = mc.DoLoadByYearMonth(0, out to_record_count);
			// One entry per year/month row from DoLoadByYearMonth.
			foreach (MessageInfo mess in arr) 
			{
				string loop = loopStr;

				loop = loop.Replace("{ARYM}", "");
				loop = loop.Replace("{/ARYM}", "");

				// Kizi_date holds a year and month separated by "/", so adding "/01" makes a
				// parsable date. Letters are substituted before the link is inserted.
				DateTime dt = DateTime.Parse(mess.Kizi_date + "/01");
				loop = loop.Replace("m", dt.ToString("MM"));
				loop = loop.Replace("Y", dt.ToString("yyyy"));

				// Removing the slash gives YYYYMM, the format RenderCalendar and RenderMessage
				// expect for the month parameter.
				loop = loop.Replace("{ARLINK}", "<a href=\"" + ASPX_SELF + "?month=" + mess.Kizi_date.Replace("/","") + "\">");
				// {ARCOUNT} shows the row's Reader_count value.
				loop = loop.Replace("{ARCOUNT}", mess.Reader_count);

				loop = loop.Replace("{/ARLINK}", "</a>");

				ret.Append((prefix) + loop);
			}
			return ret;
		}

		#endregion

        /// <summary>
        /// LINK Menuの生成
        /// </summary>
        /// <returns></returns>
		private StringBuilder RenderMenuLink(StringBuilder skin) 
		{
			// LINK部分をコメントアウトする
			skin = skin.Replace("{LINK}", "<!--{LINK}");
			// The menu is hidden by wrapping the whole {LINK}…{/LINK} block in an HTML comment;
			// the markers themselves stay inside the comment.
			skin = skin.Replace("{/LINK}", "{/LINK}!-->");

			return skin;
		}

		#region Menu（プロフィール）
        /// <summary>
        /// RenderMenuProfile
        /// </summary>
        private StringBuilder RenderMenuProfile(StringBuilder skin) 
		{
			// Menu（プロフィール）を空にする
            skin = skin.Replace("{PROFILE}", "");

			// Loopの作成
			int loopIndex = skin.ToString().IndexOf("{PRLOOP}");
			// Unlike the other menus, the text between {PRLOOP} and {PRLINK} is removed untrimmed
			// and put back inside the {PRNAME} value, so it ends up inside the link, before the
			// user name.
			string loopStr = TagValue(skin.ToString(), "{PRLOOP}", "{/PRLOOP}");

			// Loop置き換え用文字列の作成
			string prefix = TagValue(skin.ToString(), "{PRLOOP}", "{PRLINK}");
			loopStr = loopStr.Replace(prefix, "");

			UserController uc = new UserController();
			string where = "";
			// Users are listed in authority_id order.
			string sort = " order by authority_id";
			long to_record_count = 0;
			ArrayList list = uc.DoLoadList(where, sort, 0, out to_record_count);

			StringBuilder sb = new StringBuilder();

			foreach (UserInfo info in list) 
			{
				string loop = loopStr;

				// Each user links to ?pid=Id, which makes RenderProfile show that user's profile
				// and RenderMessage drop the article list.
				loop = loop.Replace("{PRLINK}", "<a href=\"" + ASPX_SELF + "?pid=" + info.Id + "\">");
				loop = loop.Replace("{PRNAME}", (prefix) + info.User_id);

				loop = loop.Replace("{/PRLINK}", "</a>");

				sb.Append(loop);
			}

			skin = RemoveTag(skin.ToString(), "{PRLOOP}", "{/PRLOOP}");
			skin.Insert(loopIndex, sb.ToString());

			skin = skin.Replace("{/PROFILE}", "");

			return skin;
		}
		#endregion

		#region 最新記事の取得処理
		/// <summary>
		/// 最新記事の取得
		/// </summary>
		/// <returns></returns>
		private StringBuilder GetRecentMessage(string prefix, string loopStr) 
		{
			MessageController mc = new MessageController();
			// Only non-draft articles, newest kizi_date first, starting at offset 0. The number of
			// rows is decided by the controller.
			string where = " where draft_flag=" + Constant.NO_DRAFT_FLAG;
			string sort = " order by kizi_date desc";
			long to_record_count = 0;
			ArrayList list = mc.DoLoadMessageList(where, sort, 0, out to_record_count);

			StringBuilder ret = new StringBuilder();

			foreach (MessageInfo info in list) 
			{
				// A failure on one article, such as an unparsable Kizi_date, skips only that
				// article.
				try 
				{
					string loop = loopStr;

					DateTime dt = DateTime.Parse(info.Kizi_date);
					// "m" and "d" are swapped for the date digits before the title is inserted, so
					// letters in titles are kept.
					loop = loop.Replace("m", dt.ToString("MM"));
					loop = loop.Replace("d", dt.ToString("dd"));

					loop = loop.Replace("{NELINK}", "<a href=\"" + ASPX_SELF + "?eid=" + info.Id + "\">");
					loop = loop.Replace("{NETITLE}", info.Title);
					loop = loop.Replace("{NEYMD}", "");
					loop = loop.Replace("{/NEYMD}", "");
					loop = loop.Replace("{/NELINK}", "</a>");

					ret.Append((prefix) + loop);
				}
				catch 
				{
				}
			}
			return ret;
		}
		#endregion

        #region CDLoop用メソッド

        /// <summary>
		/// 与えられた配列の中に指定した日→yyyyMMddの文字列があるかどうかの判定を行う
		/// </summary>
		/// <returns></returns>
		private bool InArray(int d_date, int d_month, int d_year, string[] arrdata) 
		{
			foreach(string date in arrdata) 
			{
				// Builds yyyyMMdd from the parts and compares it with each entry. For year Y,
				// month 3, day 5, the string is Y + "0305".
				if(d_year.ToString() + fillMonthDay(d_month) + fillMonthDay(d_date) == date) 
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
		/// 前月リンク取得
		/// </summary>
		/// <param name="d_month">月</param>
		/// <returns>前月のリンク</returns>
		private string CDCTRLBACK(int d_month, int d_year) 
		{
			string ret = "";
			// Render passes the month minus one. A value of 0 (coming from January) turns into
			// December of the previous year, so the result is (year − 1) + "12".
			if(d_month >= 1) 
			{
				ret = d_year.ToString() + fillMonthDay(d_month);
			} 
			else 
			{
				ret = System.Convert.ToString(d_year - 1) + "12";
			}
			return ret;
		}

		/// <summary>
		/// 次月リンク取得
		/// </summary>
		/// <param name="d_month">月</param>
		/// <returns>次月のリンク</returns>
		private string CDCTRLNEXT(int d_month, int d_year) 
		{
			string ret = "";
			// Render passes the month plus one. A value of 13 (coming from December) turns into
			// January of the next year, so the result is (year + 1) + "01".
			if(d_month <= 12) 
			{
				ret = d_year.ToString() + fillMonthDay(d_month);
			} 
			else 
			{
				ret = System.Convert.ToString(d_year + 1) + "01";
			}
			return ret;
		}

		/// <summary>
		///  数値を２桁にゼロ埋めする
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		private string fillMonthDay(int val) 
		{
			// Pads single digits to two characters: 7 gives "07" and 12 gives "12".
			if(val < 10) 
			{
				return "0" + val.ToString();
			} 
			else 
			{
				return val.ToString();
			}
		}

		#endregion
        #region IsExist処理
        /// <summary>
        /// コメントリスト存在判定
        /// </summary>
		private bool IsCommentExist(string id, ArrayList objList) 
		{
			bool ret = false;
			// Linear search for an entry with the same Message_id. Used to keep one entry per
			// article in the recent-comments menu.
			foreach(CommentInfo info in objList) 
			{
				if(id.Equals(info.Message_id)) 
				{
					ret = true;
					break;
				}
			}
			return ret;
		}

        /// <summary>
        /// トラックバックリスト存在判定
        /// </summary>
		private bool IsTrack_backExist(string id, ArrayList objList) 
		{
			bool ret = false;
			// Same search as IsCommentExist, for trackback entries.
			foreach(Track_backInfo info in objList) 
			{
				if(id.Equals(info.Message_id)) 
				{
					ret = true;
					break;
				}
			}
			return ret;
		}
        #endregion
        #region プロフィールの置き換え
        /// <summary>
        /// プロフィール部分の作成
        /// </summary>
        /// <returns></returns>
        private StringBuilder RenderProfile(StringBuilder skin, string profile_id) 
		{
            // プロフィールを空にする
            skin = skin.Replace("{PROFILEAVATAR}", "");
            // With no pid, the whole {PROFILES} block is wrapped in an HTML comment and hidden.
            if("".Equals(profile_id)) 
			{
                skin = skin.Replace("{PROFILES}", "<!--{PROFILES}");
                skin = skin.Replace("{/PROFILES}", "{/PROFILES}!-->");
            } 
			else 
			{
                UserController uc = new UserController();
                UserInfo uinfo = uc.DoLoad(profile_id, "");
                skin = skin.Replace("{PROFILES}", "");
            
                // The name links to a mailto: address made from the encoded mail value.
                // {PROFILEMES} receives the description as stored.
                skin = skin.Replace("{PROFILENAME}", "<a href=\"mailto:" + HttpUtility.HtmlEncode(uinfo.Mail) + "\">" + uinfo.User_id + "</a>");
                skin = skin.Replace("{PROFILEMES}", uinfo.Description);
            
                skin = skin.Replace("{/PROFILES}", "");
            }

            return skin;
        }
        #endregion

        #region 検索窓部品生成処理
        /// <summary>
        /// 検索窓の作成
        /// </summary>
        /// <returns></returns>
        private StringBuilder RenderSearch(StringBuilder skin) 
        {
            // The search area is shown whenever a search parameter exists, even an empty one.
            // Without the parameter it is hidden at the end of this method.
            if(Request.QueryString["search"] != null) 
            {
                string search = Request.QueryString["search"].Trim();
            
                skin = skin.Replace("{SEARCH}", "");
                skin = skin.Replace("{/SEARCH}", "");

                // 該当記事リスト作成
                MessageController mc = new MessageController();
                // The full-text search returns rows of three kinds, told apart by Type: article,
                // comment and trackback.
                ArrayList list = mc.DoLoadFullTextSearch(search);

                if (list.Count > 0) 
                {
                    StringBuilder sb = new StringBuilder();

                    foreach (FullTextSearchInfo info in list) 
                    {
                        DateTime dcd = System.Convert.ToDateTime(info.Create_date);
                    
                        // 記事部分
                        if(Constant.TYPE_SEARCH_MESSAGE.Equals(info.Type)) 
                        {
                            // Article hits link to the article. Comment hits link to its #comments
                            // anchor and trackback hits to #trackback. Titles and excerpts are
                            // HTML-encoded.
                            sb.Append("<li>" + MakeHyperLink(ASPX_SELF + "?eid=" + info.Message_id, HttpUtility.HtmlEncode(info.Message_title) + "(" + info.Create_date + ")") + "</li>");
                        }
                        // コメント部分（登録者は掲示しない仕様）
                        if(Constant.TYPE_SEARCH_COMMENT.Equals(info.Type)) 
                        {
                            string link = ASPX_SELF + "?eid=" + info.Message_id + "#comments";
                            sb.Append("<li>" + MakeHyperLink(link, HttpUtility.HtmlEncode(info.Message_title) + "=>" + HttpUtility.HtmlEncode(info.Actor_comment) + "(" + info.Create_date + ")") + "</li>");
                        }
                        // TrackBack部分
                        if(Constant.TYPE_SEARCH_TRACKBACK.Equals(info.Type)) 
                        {
                            string link = ASPX_SELF + "?eid=" + info.Message_id + "#trackback";
                            sb.Append("<li>" + MakeHyperLink(link, HttpUtility.HtmlEncode(info.Message_title) + "=>" + HttpUtility.HtmlEncode(info.Weblog_name) + "(" + info.Create_date + ")") + "</li>");
                        }
                    }

                    // The finished list goes through TagsReplaceStr before it replaces
                    // {SEARCHLIST}, and the loop markers are then removed.
                    skin = skin.Replace("{SEARCHLIST}", ConvertUtil.TagsReplaceStr(sb.ToString()));
                    skin = skin.Replace("{SEARCHLOOP}", "");
                    skin = skin.Replace("{/SEARCHLOOP}", "");
                    
                }
                else 
                {
                    // With no hits, the whole {SEARCHLOOP} block is removed, while the {SEARCH}
                    // section stays visible.
                    skin = RemoveTag(skin.ToString(), "{SEARCHLOOP}", "{/SEARCHLOOP}");
            }
            }
            else 
            {
                // Without a search parameter, the section is kept but wrapped in an HTML comment.
                skin = skin.Replace("{SEARCH}", "<!--{SEARCH}");
                skin = skin.Replace("{/SEARCH}", "{/SEARCH}!-->");
            }
            return skin;
        }
		#endregion

        #region メッセージ部分の生成
        /// <summary>
		/// メッセージ部分の作成
		/// </summary>
		/// <returns></returns>
		private StringBuilder RenderMessage(StringBuilder skin, string message_id, string category_id, string user_id, string dateStr) 
		{
			string skinBuf = "";
			string loopStr = "";

			MessageController mc = new MessageController();

			string comment   = System.Configuration.ConfigurationSettings.AppSettings["COMMENT_STRING"];
			string trackback = System.Configuration.ConfigurationSettings.AppSettings["TRACKBACK_STRING"];
			// COMMENT_STRING and TRACKBACK_STRING are the labels for the counts, and
			// MESSAGE_CONTENT_LENGTH is the number of characters shown in the list before
			// truncating.
			string content_len = System.Configuration.ConfigurationSettings.AppSettings["MESSAGE_CONTENT_LENGTH"];

			#region 検索ワードの表示
            // 検索ワードの表示
            if (Request.QueryString["search"] == "" || Request.QueryString["search"] == null) 
            {
                skin = skin.Replace("{SEARCHWORD}", "");
                skin = skin.Replace("{SEARCHTITLE}", "");
            } 
            else
            {
				skin = skin.Replace("{SEARCHTITLE}", "検索ワード：");
                string wordTag = Request.QueryString["search"];
				wordTag = ConvertUtil.TagsReplaceStr2(wordTag);
				// The search word is passed through TagsReplaceStr2 before it is shown after the
				// label.
				skin = skin.Replace("{SEARCHWORD}", wordTag);
            }
			#endregion

			#region LOGデータの取得
            // LogLoopの取得
            if (Request.QueryString["search"] == null && Request.QueryString["pid"] == null) 
            {
                // メッセージ指定表示の場合
                if(!"".Equals(message_id)) 
                {
                    // message_idに一致するデータを取得する
                    try 
                    {
                        // For a single article, GetMessage is applied to the whole skin rather
                        // than to a cut-out loop block. GetMessage removes the {LOGLOOP} markers
                        // itself.
                        MessageInfo mInfo = mc.DoLoadCommon(message_id, "");
                    
                        if(mInfo != null) 
                        {
                            skin = new StringBuilder(GetMessage(skin.ToString(), mInfo, comment, trackback, int.Parse(content_len)));
                            // The view is logged after the article is rendered.
                            // DoUpdateReaderCount ignores its own errors.
                            DoUpdateReaderCount(message_id);
                        } 
                        else 
                        {
							int logLoopIndex = skin.ToString().IndexOf("{LOGLOOP}");
							skin = RemoveTag(skin.ToString(), "{LOGLOOP}", "{/LOGLOOP}");
							// If no article is found, the {LOGLOOP} block is replaced by the
							// "deleted" resource text.
							skin = skin.Insert(logLoopIndex, rsMan.GetString("home.message.deleted"));
                        }
                    } 
                    catch (Exception)
					{
						// endResponse false keeps Render running after the redirect is set.
						Response.Redirect("Error.aspx", false);
					}

                    // 次ページタグで囲まれた部分を削除
                    skin = RemoveTag(skin.ToString(), "{NEXTPAGE}", "{/NEXTPAGE}");
                    // 前ページタグで囲まれた部分を削除
                    skin = RemoveTag(skin.ToString(), "{BACKPAGE}", "{/BACKPAGE}");
                }
                // 通常の記事リスト表示
                else 
                {
                    // レコードの中から{LOGLOOP}　{/LOGLOOP}で囲われてる部分を取り出す
                    skinBuf = skin.ToString();
                    int loopStart = skinBuf.IndexOf("{LOGLOOP}");
                    int loopEnd   = skinBuf.IndexOf("{/LOGLOOP}");
                    // loopStr includes both markers. GetMessage removes them from each copy.
                    loopStr = skinBuf.Substring(loopStart, (loopEnd - loopStart) + "{/LOGLOOP}".Length);

                    // リストを取ってくる
                    long to_record_count = 0;

                    // Starting with "where 1=1" lets every filter below be appended with " and ".
                    string where = " where 1=1 ";
                    // カテゴリ指定時
                    if (!"".Equals(category_id)) 
                    {
                        where = where + " and category_id=" + category_id;
                    }
                    else 
                    {   
                    
                        // 日時、ユーザーの検索は指定されてなければ全てを検索する
						if(!"".Equals(dateStr)) 
						{
							// Fewer than eight characters is read as YYYYMM, otherwise as
							// YYYYMMDD. Building a DateTime checks the parts, and invalid values
							// fall back to a YEAR condition that no row can meet, giving an empty
							// list.
							if(dateStr.Length < 8) 
							{
								// YYYYMM
								try {
									DateTime dt = new DateTime(Convert.ToInt32(dateStr.Substring(0, 4)), Convert.ToInt32(dateStr.Substring(4, 2)), 1);
									where = where + " and YEAR(kizi_date)=" + dateStr.Substring(0, 4) + " and MONTH(kizi_date)=" + dateStr.Substring(4, 2);
								}
								catch {
									where = where + " and YEAR(kizi_date)=-1";
								}
							} 
							else 
							{
								// YYYYMMDD
								try {
									DateTime dt = new DateTime(Convert.ToInt32(dateStr.Substring(0, 4)), Convert.ToInt32(dateStr.Substring(4, 2)), Convert.ToInt32(dateStr.Substring(6, 2)));
									where = where + " and YEAR(kizi_date)=" + dateStr.Substring(0, 4) + " and MONTH(kizi_date)=" + dateStr.Substring(4, 2) + " and DAY(kizi_date)=" + dateStr.Substring(6, 2);
								}
								catch {
									where = where + " and YEAR(kizi_date)=-1";
								}
							}
						}
                        // A user filter is combined with any date filter. A category filter, when
                        // present, replaces both.
                        if (!"".Equals(user_id)) 
                        {
                            where = where + " and message.user_id=" + user_id;
                        }
                    }

                    int PAGESIZE = Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["NUMBER_NELOOP"]);
                    string sPage = Request.QueryString["page"];
                    int pageNumber = 0;

                    if (!(sPage == null || sPage.Equals(""))) 
                    {
                        // page is zero-based; a missing or empty value means page 0.
                        pageNumber = Convert.ToInt32(sPage);
                    }

					// The offset is pageNumber × PAGESIZE. With a NUMBER_NELOOP of 5, page 2
					// starts at row 10. to_record_count receives the total number of matching
					// rows.
					ArrayList list = mc.DoLoadMessageList(where + " and draft_flag=" + Constant.NO_DRAFT_FLAG, " order by kizi_date desc", pageNumber * PAGESIZE, out to_record_count);

                    // ログのループ部分のスキンを作る     
                    StringBuilder sb = new StringBuilder();
                    foreach (MessageInfo mInfo in list) 
                    {
                        sb.Append(GetMessage(loopStr, mInfo, comment, trackback, int.Parse(content_len)));
                    }                
                
                    // ログのループ部分を削除する
                    skin = skin.Remove(loopStart, (loopEnd - loopStart) + "{/LOGLOOP}".Length);

                    // If nothing matched, the date-error resource text replaces the loop.
                    if (list.Count > 0) 
                    {
                        skin.Insert(loopStart, sb.ToString());
                    } 
                    else 
                    {
                        skin.Insert(loopStart, rsMan.GetString("home.parameter.datetime.error"));
                    }
                    #region 前へ・次へを枠で囲む
                    // Previous and next links keep the cid, month, uid and day filters,
                    // URL-encoded, so paging stays inside the same result set.
                    string prevUrl = ASPX_SELF + "?page=" + (pageNumber - 1);
                    string nextUrl = ASPX_SELF + "?page=" + (pageNumber + 1);

                    if(Request.QueryString["cid"] != null) 
                    {
                        prevUrl = prevUrl + "&cid=" + HttpUtility.UrlEncode(Request.QueryString["cid"].Trim());
                        nextUrl = nextUrl + "&cid=" + HttpUtility.UrlEncode(Request.QueryString["cid"].Trim());
                    }
                    if(Request.QueryString["month"] != null) 
                    {
                        prevUrl = prevUrl + "&month=" + HttpUtility.UrlEncode(Request.QueryString["month"].Trim());
                        nextUrl = nextUrl + "&month=" + HttpUtility.UrlEncode(Request.QueryString["month"].Trim());
                    }
                    if(Request.QueryString["uid"] != null) 
                    {
                        prevUrl = prevUrl + "&uid=" + HttpUtility.UrlEncode(Request.QueryString["uid"].Trim());
                        nextUrl = nextUrl + "&uid=" + HttpUtility.UrlEncode(Request.QueryString["uid"].Trim());
                    }
                    if(Request.QueryString["day"] != null) 
                    {
                        prevUrl = prevUrl + "&day=" + HttpUtility.UrlEncode(Request.QueryString["day"].Trim());
                        nextUrl = nextUrl + "&day=" + HttpUtility.UrlEncode(Request.QueryString["day"].Trim());
                    }

                    // The {NEXTPAGE} block becomes the link to page − 1, and only when the current
                    // page is not the first.
                    if (pageNumber > 0) 
                    {
                        skin = ReplaceByHyperLink(skin, prevUrl, "{NEXTPAGE}", "{/NEXTPAGE}");
                    } 
                    else 
                    {
                         skin = RemoveTag(skin.ToString(), "{NEXTPAGE}", "{/NEXTPAGE}");
                    }
                    // The {BACKPAGE} block links to page + 1 only if more rows follow. With
                    // PAGESIZE 5 and 12 rows, page 1 gives 10 < 12 (link shown); page 2 gives 15,
                    // not < 12 (block removed).
                    if ((PAGESIZE * (pageNumber + 1)) < to_record_count) 
                    {
                        skin = ReplaceByHyperLink(skin, nextUrl, "{BACKPAGE}", "{/BACKPAGE}");
                    } 
                    else 
                    {
                         skin = RemoveTag(skin.ToString(), "{BACKPAGE}", "{/BACKPAGE}");
                    }
                    #endregion
                }
            } 
            else 
            {
                // Loop部分削除
                skin = RemoveTag(skin.ToString(), "{LOGLOOP}", "{/LOGLOOP}");
                // ページャ部品削除
                skin = RemoveTag(skin.ToString(), "{NEXTPAGE}", "{/NEXTPAGE}");
                // A search or profile view shows no article list and no pager.
                skin = RemoveTag(skin.ToString(), "{BACKPAGE}", "{/BACKPAGE}");
            }
            #endregion
            return skin;
        }

        /// <summary>
        /// 記事取得処理
        /// </summary>
        /// <param name="logloopStr"></param>
        /// <param name="messInfo"></param>
        /// <param name="commentStr"></param>
        /// <param name="trackbackStr"></param>
        /// <returns></returns>
        private string GetMessage(string logloopStr, MessageInfo messInfo, string commentStr, string trackbackStr, int contentLength) 
        {
            DateTime dt = DateTime.Now;
            // ログ年月日
            try 
            {
                // If the article date will not parse, the catch returns the template unchanged
                // from this point.
                dt = System.DateTime.Parse(messInfo.Kizi_date);

                // {LOGLOOP}の削除
                logloopStr = logloopStr.Replace("{LOGLOOP}", "");

                // 日付文字列タグの作成
                int ymdIndex = logloopStr.IndexOf("{LOGYMD}");
				// Positions are taken on the current string. The time block's positions are found
				// again after this replacement, because the text has shifted.
				int ymdEndIndex = logloopStr.IndexOf("{/LOGYMD}");
                string ymdLoop = TagValue(logloopStr, ymdIndex, ymdEndIndex, "{LOGYMD}", "{/LOGYMD}");

                // "l" is replaced last with the full weekday name so that letters in that name are
                // not swapped again. If "d" ran after it, the "d" in "Monday" would become day
                // digits.
                ymdLoop = ymdLoop.Replace("Y", dt.ToString("yyyy"));
                ymdLoop = ymdLoop.Replace("m", dt.ToString("MM"));
                ymdLoop = ymdLoop.Replace("d", dt.ToString("dd"));
                ymdLoop = ymdLoop.Replace("l", dt.ToString("dddd"));

                // The whole {LOGYMD}…{/LOGYMD} block, markers included, is replaced by the
                // formatted date text.
                logloopStr = ReplaceByGroupName(logloopStr, ymdIndex, ymdEndIndex, "{LOGYMD}", "{/LOGYMD}", ymdLoop);

                // 時刻文字列タグの作成
				int hmsIndex = logloopStr.IndexOf("{LOGHMS}");
				int hmsEndIndex = logloopStr.IndexOf("{/LOGHMS}"); 
				string hmsLoop = TagValue(logloopStr, hmsIndex, hmsEndIndex, "{LOGHMS}", "{/LOGHMS}");
                
                // "h" becomes the 24-hour hour, "i" the minutes and "A" the AM/PM designator.
                hmsLoop = hmsLoop.Replace("h", dt.ToString("HH"));
                hmsLoop = hmsLoop.Replace("i", dt.ToString("mm"));
                hmsLoop = hmsLoop.Replace("A", dt.ToString("tt"));

                logloopStr = ReplaceByGroupName(logloopStr, hmsIndex, hmsEndIndex, "{LOGHMS}", "{/LOGHMS}", hmsLoop);

                // タイトル
                logloopStr = logloopStr.Replace("{LOGTITLE}", messInfo.Title);

                // 本文
				string content = RemoveHTMLTag(messInfo.Content);

				// 初期画面
				if(Request.QueryString["eid"] == null) 
				{
					// 設定ファイルで文字カウント数を超えたら
					if(content != null && content.Length > contentLength) 
					{
						// In list view (no eid in the query), text with tags stripped that is
						// longer than the limit is cut. With a limit of 100, a 250-character text
						// shows its first 100 characters plus "...", and the {MOREMARK} block
						// becomes a link to the article.
						content = content.Substring(0, contentLength);
						logloopStr = logloopStr.Replace("{LOGBODY}", content + "...");
						logloopStr = logloopStr.Replace("{LOGMORE}", "");
                        logloopStr = ReplaceByHyperLink(logloopStr, ASPX_SELF + "?eid=" + messInfo.Id, "{MOREMARK}", "{/MOREMARK}");
					}
					else 
					{
						logloopStr = RemoveTag(logloopStr, "{MOREMARK}", "{/MOREMARK}").ToString();
						logloopStr = logloopStr.Replace("{LOGMORE}", "");
						// Short articles show the stored content with its HTML, and the read-more
						// block is removed.
						logloopStr = logloopStr.Replace("{LOGBODY}", messInfo.Content);
					}
				}
				// メッセージ指定画面
				else 
				{
					logloopStr = RemoveTag(logloopStr, "{MOREMARK}", "{/MOREMARK}").ToString();
					logloopStr = logloopStr.Replace("{LOGMORE}", "");
					// The single-article view always shows the full stored content.
					logloopStr = logloopStr.Replace("{LOGBODY}", messInfo.Content);
				}

                // 投稿者
                logloopStr = logloopStr.Replace("{LOGAUTHOR}", MakeHyperLink(ASPX_SELF + "?uid=" + HttpUtility.HtmlEncode(messInfo.User_id), HttpUtility.HtmlEncode(messInfo.User_name)));

                // カテゴリ
                logloopStr = logloopStr.Replace("{LOGCATEGORY}", MakeHyperLink(ASPX_SELF + "?cid=" + messInfo.Category_id, HttpUtility.HtmlEncode(messInfo.Category_name)));

                // コメント件数
                if (Constant.COMMENT_PERMISSION_FLAG.Equals(messInfo.Comment_flag)) 
                {
                    // When comments are allowed, the label with its count links to #comments.
                    // Otherwise the count is shown as "x" with no link.
                    logloopStr = logloopStr.Replace("{LOGCOMMENT}", MakeHyperLink(ASPX_SELF + "?eid=" + messInfo.Id + "#comments", String.Format(commentStr + "({0})", messInfo.Comment_count)));
                }
                else 
                {
                    logloopStr = logloopStr.Replace("{LOGCOMMENT}", String.Format(commentStr + "({0})", "x"));
                }

                // トラックバック件数
                if (Constant.TRACK_BACK_PERMISSION_FLAG.Equals(messInfo.Track_back_flag)) 
                {
                    // Same rule for trackbacks, linking to #trackback.
                    logloopStr = logloopStr.Replace("{LOGTRACKBACK}", MakeHyperLink(ASPX_SELF + "?eid=" + messInfo.Id + "#trackback", String.Format(trackbackStr + "({0})", messInfo.Track_back_count)));
                } 
                else 
                {
                    logloopStr = logloopStr.Replace("{LOGTRACKBACK}", String.Format(trackbackStr + "({0})", "x"));
                }
 
                logloopStr = logloopStr.Replace("{/LOGLOOP}", "");
            }
            catch { }
                
            return logloopStr;
        }
        #endregion

        #region メッセージページャの作成処理
        /// <summary>
		/// メッセージページャ部分の作成
		/// </summary>
		/// <returns></returns>
		private StringBuilder RenderMessagePaging(StringBuilder skin) 
		{
            // Loop部分削除
            skin = RemoveTag(skin.ToString(), "{NEXTPAGE}", "{/NEXTPAGE}");
            // RemoveTag removes only the first pair of markers it finds, so this final pass
            // removes a pager pair still left after RenderMessage.
            skin = RemoveTag(skin.ToString(), "{BACKPAGE}", "{/BACKPAGE}");

            return skin;
		}
		#endregion

        #region コメント部分の作成処理 + Cookie処理

        /// <summary>
        /// 記事部→コメント部分の作成
        /// </summary>
        /// <returns></returns>
        private StringBuilder RenderComment(StringBuilder skin, MessageInfo messObj) 
		{
			string error  = string.Empty;
			string skinBuf = string.Empty;
            string loopStr  = string.Empty;
            string cname = string.Empty;
            string cmail = string.Empty;
            string curl = string.Empty;
            string message_id = string.Empty;

			CommentController cc = new CommentController();

            // コメント成否可否の設定
            if (messObj != null) 
            {
                // message_id stays empty when there is no article or comments are turned off for
                // it, which hides the comment section.
                message_id = messObj.Id;
                if (Constant.COMMENT_NO_PERMISSION_FLAG.Equals(messObj.Comment_flag)) 
                {
                    message_id = "";
                }
            }

            // メッセージ表示状態の場合
            if (!"".Equals(message_id)) 
            {
                // コメントタグを削除
                skin = skin.Replace("{COMMENT}", "");
                skin = skin.Replace("{/COMMENT}", "");

				// タグを代入する。
				skin = skin.Replace("index.php","Home.aspx");
				// Form targets in the skin written for "index.php" or "Home.php" are pointed at
				// Home.aspx.
				skin = skin.Replace("Home.php","Home.aspx");

                // コメントリスト部分の作成  
                skinBuf = skin.ToString();

                long to_record_count = 0;

				int commentLoopIndex = skinBuf.IndexOf("{COMMENTLOOP}");
				int commentLoopEndIndex = skinBuf.IndexOf("{/COMMENTLOOP}");

                // The {COMMENTLOOP} block, markers included, is the template for each comment.
                loopStr = skinBuf.Substring(commentLoopIndex, commentLoopEndIndex - commentLoopIndex + "{/COMMENTLOOP}".Length);

                // Only comments with status 1 for this article are listed, newest first.
                ArrayList list = cc.DoLoadCommentList(" where status=1 and message_id=" + message_id, " order by create_date desc", 0, out to_record_count);

                StringBuilder sb = new StringBuilder();
                if (to_record_count > 0) 
                {
                    foreach (CommentInfo info in list) 
                    {
                        string loop = GetComment(loopStr, info);
                        sb.Append(loop);
                    }
                } 
                else 
                {
                    // With no comments, a single entry is rendered from a blank CommentInfo whose
                    // content is the "empty" resource text.
                    CommentInfo info = new CommentInfo();
					info.Content = rsMan.GetString("home.comment.empty");
                    string loop = GetComment(loopStr, info);
                    sb.Append(loop);
                }            

                skin = skin.Remove(commentLoopIndex, commentLoopEndIndex - commentLoopIndex + "{/COMMENTLOOP}".Length);
                skin.Insert(commentLoopIndex, sb.ToString());

                // {CID} receives the article id for the comment form.
                skin = skin.Replace("{CID}", HttpUtility.HtmlEncode(message_id));

                // エラーメッセージが設定してあるならそのメッセージを出力
                if(Session["HomeError"] != null) 
                {
					// After a failed submit, the form is refilled from the session values. Then
					// every Home* session key is cleared, so the values appear only once.
					error = Session["HomeError"].ToString();
					if(Session["HomeName"] != null) 
					{
						skin = skin.Replace("{CNAME}", HttpUtility.HtmlEncode(Session["HomeName"].ToString()));
					}
					if(Session["HomeEmail"] != null) 
					{
						skin = skin.Replace("{CMAIL}", HttpUtility.HtmlEncode(Session["HomeEmail"].ToString()));
					}
					if(Session["HomeURL"] != null) 
					{
						skin = skin.Replace("{CURL}", HttpUtility.HtmlEncode(Session["HomeURL"].ToString()));
					}
					if(Session["HomeComment"] != null) 
					{
						skin = skin.Replace("{COMMENTBODY}", HttpUtility.HtmlEncode(Session["HomeComment"].ToString()));
					}
					// セッション初期化
					Session.Contents.Remove("HomeError");
					Session.Contents.Remove("HomeName");
					Session.Contents.Remove("HomeEmail");
					Session.Contents.Remove("HomeURL");
					Session.Contents.Remove("HomeComment");
					Session.Contents.Remove("HomePrivateMessage");
                } 
				else 
				{
					// セッションからデータを取得する
					if(Session["HomeName"] != null) 
					{
						// Without an error, values stored in session by a successful submit that
						// saved cookies are read, then cleared.
						cname = Session["HomeName"].ToString();
					}
					if(Session["HomeEmail"] != null) 
					{
						cmail = Session["HomeEmail"].ToString();
					}
					if(Session["HomeURL"] != null) 
					{	
						curl = Session["HomeURL"].ToString();
					}
					if(Session["HomeComment"] != null) 
					{	
						skin = skin.Replace("{COMMENTBODY}", HttpUtility.HtmlEncode(Session["HomeComment"].ToString()));
					}
					
					// セッション初期化
					Session.Contents.Remove("HomeName");
					Session.Contents.Remove("HomeEmail");
					Session.Contents.Remove("HomeURL");
					Session.Contents.Remove("HomeComment");

					// クッキー代入
					HttpCookie nameCookie = Request.Cookies[Constant.C_NAME];
                    if (nameCookie != null) 
					{
						// The cookie was URL-encoded when written, so it is decoded here. The
						// cookie name replaces any session name, and both branches below fill
						// {CNAME} with it.
						nameCookie.Value = HttpUtility.UrlDecode(nameCookie.Value);
						cname = nameCookie.Value;

						// 今回
						if(!nameCookie.Values.Equals(cname) && !string.Empty.Equals(cname)) 
						{
							skin = skin.Replace("{CNAME}", HttpUtility.HtmlEncode(cname));
						} 
						else 
						{
							// 前回
							skin = skin.Replace("{CNAME}", HttpUtility.HtmlEncode(cname));
						}
                    } 
					else 
					{
						skin = skin.Replace("{CNAME}", "");
					}

                    HttpCookie mailCookie = Request.Cookies[Constant.C_EMAIL];
                    if (mailCookie != null) 
					{
						// 今回
						if(!mailCookie.Values.Equals(cmail) && !string.Empty.Equals(cmail)) 
						{
							skin = skin.Replace("{CMAIL}", HttpUtility.HtmlEncode(cmail));
						}
						else {
							skin = skin.Replace("{CMAIL}", HttpUtility.HtmlEncode(mailCookie.Value));
						}
                    } 
					else 
					{
						skin = skin.Replace("{CMAIL}", "");
                    }

                    HttpCookie urlCookie = Request.Cookies[Constant.C_URL];
                    if (urlCookie != null) 
					{
						// 今回
						if(!urlCookie.Values.Equals(curl) && !string.Empty.Equals(curl)) 
						{
							skin = skin.Replace("{CURL}", HttpUtility.HtmlEncode(curl));
						} 
						else 
						{
							skin = skin.Replace("{CURL}", HttpUtility.HtmlEncode(urlCookie.Value));
						}
                    } 
					else 
					{
						skin = skin.Replace("{CURL}", "");
                    }
                }

				// プライベートメッセージ（コメント許可環境）
				if(Session["HomePrivateMessage"] != null) 
				{
					// The private-comment notice set after a successful submit is shown once in
					// {ERROR} and then cleared.
					error = Session["HomePrivateMessage"].ToString();
					Session.Contents.Remove("HomePrivateMessage");
				}

                skin = skin.Replace("{ERROR}", error);
                // Any form placeholders still left are emptied so no markers reach the page.
                skin = skin.Replace("{CCONTENT}", "");
                skin = skin.Replace("{COMMENTBODY}", "");
            } 
            else 
            {
                // 記事指定なし、またはコメント不可の場合はコメント欄をコメントアウトする
                skin = skin.Replace("{COMMENT}", "<!--{COMMENT}");
                // Without an article, or with comments turned off, the section is hidden inside an
                // HTML comment.
                skin = skin.Replace("{/COMMENT}", "{/COMMENT}!-->");
            }

            return skin;
        }

        /// <summary>
        /// コメントレコードのデータ抽出と挿入を行う
        /// </summary>
        /// <returns></returns>
        private string GetComment(string logloopStr, CommentInfo comInfo) 
        {
            // 日付文字列タグの作成
			int ymdIndex = logloopStr.IndexOf("{COMMENTYMD}");
			int ymdEndIndex = logloopStr.IndexOf("{/COMMENTYMD}");
            // The date block is found on the template copy passed in. Its indices are used for the
            // block replacement below.
            string ymdLoop = TagValue(logloopStr, ymdIndex, ymdEndIndex, "{COMMENTYMD}", "{/COMMENTYMD}");

            try 
            {
                DateTime dt = System.DateTime.Parse(comInfo.Create_date);
            
                // "A" is replaced last. A date that will not parse turns the whole date block into
                // an empty string.
                ymdLoop = ymdLoop.Replace("Y", dt.ToString("yyyy"));
                ymdLoop = ymdLoop.Replace("m", dt.ToString("MM"));
                ymdLoop = ymdLoop.Replace("d", dt.ToString("dd"));
                ymdLoop = ymdLoop.Replace("h", dt.ToString("HH"));
                ymdLoop = ymdLoop.Replace("i", dt.ToString("mm"));
                ymdLoop = ymdLoop.Replace("A", dt.ToString("tt"));
            } 
            catch 
            {
                ymdLoop = "";
            }

            logloopStr = ReplaceByGroupName(logloopStr, ymdIndex, ymdEndIndex, "{COMMENTYMD}", "{/COMMENTYMD}", ymdLoop);

            // 本文
            logloopStr = logloopStr.Replace("{COMMENTBODY}", comInfo.Content);

            // コメント者アドレス
            logloopStr = logloopStr.Replace("{COMMENTEMAIL}", "<a href=\"mailto:" + HttpUtility.HtmlEncode(comInfo.Email) + "\">");

            // コメント者名
            logloopStr = logloopStr.Replace("{COMMENTUSER}", comInfo.Actor);                    
            // The commenter name sits between the mailto link markers, so it links to the encoded
            // email address.
            logloopStr = logloopStr.Replace("{/COMMENTEMAIL}", "</a>");
            
            // コメント者ＵＲＬ
            if("".Equals(comInfo.Url)) 
            {
                // An empty URL removes the markers and leaves the text between them unlinked.
                logloopStr = logloopStr.Replace("{COMMENTURL}", "");
                logloopStr = logloopStr.Replace("{/COMMENTURL}", "");
            }
            else 
            {
                // A non-empty URL is HTML-encoded into the anchor.
                logloopStr = logloopStr.Replace("{COMMENTURL}", "<a href=\"" + HttpUtility.HtmlEncode(comInfo.Url) + "\">");
                logloopStr = logloopStr.Replace("{/COMMENTURL}", "</a>");
            }

            // コメントID
            logloopStr = logloopStr.Replace("{COMMENTID}", comInfo.Id);
            // The loop markers are removed from each rendered copy.
            logloopStr = logloopStr.Replace("{COMMENTLOOP}", "");
            logloopStr = logloopStr.Replace("{/COMMENTLOOP}", "");

            return logloopStr;
        }

        #endregion

        #region TrackBack部分
        /// <summary>
        /// 記事部→トラックバック部分の作成
        /// </summary>
        /// <returns></returns>
        private StringBuilder RenderTrackBack(StringBuilder skin, MessageInfo messObj) 
        {
			string skinBuf = string.Empty;
			string loopStr = string.Empty;
			string message_id = string.Empty;

            // トラックバック成否可否の設定
            if (messObj != null) 
            {
                message_id = messObj.Id;
                if (Constant.TRACK_BACK_NO_PERMISSION_FLAG.Equals(messObj.Track_back_flag)) 
                {
                    // A trackback-off flag clears message_id, which hides the section just as a
                    // missing article does.
                    message_id = "";
                }
            }
			
            Track_backController tc = new Track_backController();
            if (!"".Equals(message_id)) 
			{
				// トラックバックURLを取得する
				string trackbackURL = ASPX_SELF.Substring(0, ASPX_SELF.LastIndexOf("/"));

				// トラックバックタグを削除
				skin = skin.Replace("{TRACKBACK}", "");
				skin = skin.Replace("{/TRACKBACK}", "");

				// The ping address is this page's folder plus "/tb.aspx/" and the article id. For
				// example, ".../blog/Home.aspx" with id 12 gives ".../blog/tb.aspx/12".
				skin = skin.Replace("{TRACKBACKURL}", trackbackURL + "/tb.aspx/" + message_id);

                // TRACKBACKリスト部分の作成  
                skinBuf = skin.ToString();

                long to_record_count = 0;

				int trackBackLoopIndex = skinBuf.IndexOf("{TRACKBACKLOOP}");
				int trackBackLoopEndIndex = skinBuf.IndexOf("{/TRACKBACKLOOP}");
                // The {TRACKBACKLOOP} block, markers included, is the template for each trackback.
                loopStr = skinBuf.Substring(trackBackLoopIndex, (trackBackLoopEndIndex - trackBackLoopIndex) + "{/TRACKBACKLOOP}".Length);

				// TRACKBACK_CONTENT_LENGTH limits the excerpt shown for each entry.
				string content_len = System.Configuration.ConfigurationSettings.AppSettings["TRACKBACK_CONTENT_LENGTH"];

                ArrayList list = tc.DoLoadTrackBackList(" and t.message_id=" + message_id, " order by create_date desc", 0, out to_record_count);
            
                StringBuilder sb = new StringBuilder();
                // With no trackbacks, one entry is rendered from a blank Track_backInfo whose
                // excerpt is the "empty" resource text.
                if (to_record_count > 0) 
                {
                    foreach (Track_backInfo info in list) 
                    {
                        string loop = GetTrackBack(loopStr, info, Convert.ToInt32(content_len));
                        sb.Append(loop);
                    }
                } 
                else 
                {
                    Track_backInfo info = new Track_backInfo();
					info.Excerpt = rsMan.GetString("home.track_back.empty");
					string loop = GetTrackBack(loopStr, info, Convert.ToInt32(content_len));					
					sb.Append(loop);
                }

                // The loop template is replaced by the generated entries at its original position.
                skin = skin.Remove(trackBackLoopIndex, (trackBackLoopEndIndex - trackBackLoopIndex) + "{/TRACKBACKLOOP}".Length);
                skin.Insert(trackBackLoopIndex, sb.ToString());

            } 
            else 
            {
                // 記事指定なし、またはトラックバック不可の場合はトラックバック欄をコメントアウトする
                skin = skin.Replace("{TRACKBACK}", "<!--{TRACKBACK}");
                skin = skin.Replace("{/TRACKBACK}", "{/TRACKBACK}!-->");
            }

            return skin;
        }
         
        /// <summary>
        /// トラックバックレコードのデータ抽出と挿入を行う
        /// </summary>
        /// <returns></returns>
        private string GetTrackBack(string logloopStr, Track_backInfo tbInfo, int contentLength) 
		{
            // 日付文字列タグの作成
			int ymdIndex = logloopStr.IndexOf("{TRACKBACKYMD}");
			int ymdEndIndex = logloopStr.IndexOf("{/TRACKBACKYMD}");
            // The indices come from the same string that is edited below, so the block replacement
            // lands on the date block.
            string ymdLoop = TagValue(logloopStr, ymdIndex, ymdEndIndex, "{TRACKBACKYMD}", "{/TRACKBACKYMD}");

            try 
			{
                DateTime dt = System.DateTime.Parse(tbInfo.Create_date);
            
                ymdLoop = ymdLoop.Replace("Y", dt.ToString("yyyy"));
                ymdLoop = ymdLoop.Replace("m", dt.ToString("MM"));
                ymdLoop = ymdLoop.Replace("d", dt.ToString("dd"));
                ymdLoop = ymdLoop.Replace("h", dt.ToString("HH"));
                ymdLoop = ymdLoop.Replace("i", dt.ToString("mm"));
                ymdLoop = ymdLoop.Replace("A", dt.ToString("tt"));
            } 
            catch 
            {
                // An unparsable date leaves the date block empty.
                ymdLoop = "";
            }

            logloopStr = ReplaceByGroupName(logloopStr, ymdIndex, ymdEndIndex, "{TRACKBACKYMD}", "{/TRACKBACKYMD}", ymdLoop);

            // Loopタグの削除
            logloopStr = logloopStr.Replace("{TRACKBACKLOOP}", "");

            // タイトル
            logloopStr = logloopStr.Replace("{TRACKBACKTITLE}", tbInfo.Title);

            // 本文
			string excerpt = tbInfo.Excerpt;
			if(excerpt != null && excerpt.Length > contentLength) 
			{
				// An excerpt longer than the limit is cut and followed by "....". For example,
				// with a limit of 50, a 120-character excerpt shows 50 characters plus "....".
				excerpt = excerpt.Substring(0, contentLength);
				logloopStr = logloopStr.Replace("{TRACKBACKBODY}", excerpt + "....");
			}
			else 
			{
				logloopStr = logloopStr.Replace("{TRACKBACKBODY}", excerpt);
			}
            
            // URL
            logloopStr = logloopStr.Replace("{TRACKBACKUSER}", "<a href=\"" + HttpUtility.HtmlEncode(tbInfo.Url) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(tbInfo.Blog_name) + "</a>");

            // 日付タグの削除
            logloopStr = logloopStr.Replace("{TRACKBACKYMD}", "");
            // Any date markers left outside the first block are removed.
            logloopStr = logloopStr.Replace("{/TRACKBACKYMD}", "");

            // Loopタグの削除
            logloopStr = logloopStr.Replace("{/TRACKBACKLOOP}", "");

            return logloopStr;
        }
        #endregion

        #region スキンタグを画面に挿入するメソッド
        /// <summary>
        /// XHTML→アンカータグに変更する部分を置き換える
        /// </summary>
        /// <param name="hrefStr"></param>
        /// <param name="textStr"></param>
        /// <returns></returns>
		private string MakeHyperLink(string hrefStr, string textStr) 
		{
			// Builds a plain anchor with no encoding here. Callers encode the text and URL parts
			// that need it.
			return "<a href=\"" + hrefStr + "\">" + textStr + "</a>";
		}

        /// <summary>
        /// 指定した部分に対しタグで置き換えを行う
        /// </summary>
        /// <param name="hrefStr"></param>
        /// <param name="textStr"></param>
        /// <returns></returns>
        private string TranslateHyperLink(string input, string hrefStr, string beginTag, string endTag) 
        {
            string inputBind = TagValue(input, beginTag, endTag);
            // Wraps the text between the markers in a link; the input string itself is not
            // changed.
            return MakeHyperLink(hrefStr, inputBind);
        }

        /// <summary>
        /// 指定した範囲に対しタグで置き換えを行う
        /// </summary>
        /// <param name="hrefStr"></param>
        /// <param name="textStr"></param>
        /// <returns></returns>
        private StringBuilder ReplaceByHyperLink(StringBuilder buffer, string hrefStr, string beginTag, string endTag) 
        {
			string skinBuf = buffer.ToString();
			int beginIndex = skinBuf.IndexOf(beginTag);
			int endIndex = skinBuf.IndexOf(endTag);
            string inputBind = TagValue(skinBuf, beginTag, endTag);

            // Removes everything from beginTag through endTag and inserts an anchor wrapping the
            // inner text. For "x{N}prev{/N}y", the result is "x<a href=…>prev</a>y".
            buffer = buffer.Remove(beginIndex, endIndex - beginIndex + endTag.Length);
            buffer.Insert(beginIndex, MakeHyperLink(hrefStr, inputBind));
            return buffer;
        }

        /// <summary>
        /// 指定した文字列に対しタグで置き換えを行う
        /// </summary>
        /// <param name="hrefStr"></param>
        /// <param name="textStr"></param>
        /// <returns></returns>
        private string ReplaceByHyperLink(string input, string hrefStr, string beginTag, string endTag) 
        {
            int beginIndex = input.IndexOf(beginTag);
            int endIndex = input.IndexOf(endTag);
            string inputBind = TagValue(input, beginTag, endTag);

            input = input.Remove(beginIndex, endIndex - beginIndex + endTag.Length);
            // Same replacement as the StringBuilder version, returning a new string.
            input = input.Insert(beginIndex, MakeHyperLink(hrefStr, inputBind));
            return input;
        }
        #endregion

        #region 置換え用スキンタグ用メソッド
        /// <summary>
        /// 指定した位置にタグを挿入する
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="replaceStr"></param>
        /// <returns></returns>
        private StringBuilder ReplaceByGroupName(StringBuilder buffer, string beginTag, string endTag, string replaceStr) 
        {
			string skinBuf = buffer.ToString();
			int beginIndex = skinBuf.IndexOf(beginTag);
			int endIndex = skinBuf.IndexOf(endTag);

			buffer = buffer.Remove(beginIndex, endIndex - beginIndex + endTag.Length);
			buffer.Insert(beginIndex, replaceStr);

            return new StringBuilder(skinBuf);
        }

        /// <summary>
        /// 指定した位置にタグを挿入する
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="replaceStr"></param>
        /// <returns></returns>
        private StringBuilder ReplaceByGroupName(StringBuilder buffer, int beginIndex, int endIndex, string beginTag, string endTag, string replaceStr) 
        {
			string skinBuf = buffer.ToString();

			buffer = buffer.Remove(beginIndex, endIndex - beginIndex + endTag.Length);
            buffer.Insert(beginIndex, replaceStr);
            return new StringBuilder(skinBuf);
        }

        /// <summary>
        /// 指定した文字列の位置にタグを挿入する
        /// </summary>
        /// <param name="input"></param>
        /// <param name="replaceStr"></param>
        /// <returns></returns>
        private string ReplaceByGroupName(string input, int beginIndex, int endIndex, string beginTag, string endTag, string replaceStr) 
        {
            // Replaces the span from beginIndex through the end of endTag with replaceStr. The
            // indices must come from this same string.
            input = input.Remove(beginIndex, endIndex - beginIndex + endTag.Length);
            input = input.Insert(beginIndex, replaceStr);
            return input;
        }

        /// <summary>
        /// 指定したタグの中身を取得する
        /// </summary>
        /// <param name="input"></param>
        /// <param name="beginTag"></param>
        /// <param name="endTag"></param>
        /// <returns></returns>
        private string TagValue(string input, string beginTag, string endTag) 
        {
			int beginIndex = input.IndexOf(beginTag);
			int endIndex = input.IndexOf(endTag);
            // For "ab{X}cd{/X}": begin 2 + tag length 3 gives start 5, and length 7 − 2 − 3 = 2,
            // so the result is "cd". If either marker is missing, Substring throws.
            return input.Substring(beginIndex + beginTag.Length,  endIndex - beginIndex - beginTag.Length);
        }

        /// <summary>
        /// 指定したタグの中身を取得する
        /// </summary>
        /// <param name="input"></param>
        /// <param name="beginTag"></param>
        /// <param name="endTag"></param>
        /// <returns></returns>
        private string TagValue(string input, int beginIndex, int endIndex, string beginTag, string endTag) 
        {
            // Same computation with indices the caller already found.
            return input.Substring(beginIndex + beginTag.Length,  endIndex - beginIndex - beginTag.Length);
        }

		/// <summary>
		/// 指定したタグを削除する
		/// </summary>
		/// <param name="input"></param>
		/// <param name="beginTag"></param>
		/// <param name="endTag"></param>
		/// <returns></returns>
		private StringBuilder RemoveTag(string input, string beginTag, string endTag) 
		{
            int beginIndex = input.IndexOf(beginTag);
            int endIndex = input.IndexOf(endTag);

            // Removes only the first pair, markers included. For "ab{X}cd{/X}ef", the 9 characters
            // from index 2 are removed, leaving "abef". If a marker is missing or sits at index 0,
            // or the end comes before the begin, the input is returned unchanged.
            if (beginIndex > 0 && endIndex > 0 & endIndex >= beginIndex) 
			{
				return new StringBuilder(input.Remove(beginIndex, endIndex - beginIndex + endTag.Length));
			} 
			else 
			{
				return new StringBuilder(input);
			}
		}

		/// <summary>
		/// 指定した文字列位置から、指定したタグを削除する
		/// </summary>
		/// <param name="input"></param>
		/// <param name="beginTag"></param>
		/// <param name="endTag"></param>
		/// <returns></returns>
		private StringBuilder RemoveTagByIndex(string input, int beginIndex, int endIndex, string endTag) 
		{
			if (beginIndex > 0 && endIndex > 0 & endIndex >= beginIndex) 
			{
				// Same rule as RemoveTag, applied to indices the caller supplies.
				return new StringBuilder(input.Remove(beginIndex, endIndex - beginIndex + endTag.Length));
			} 
			else 
			{
				return new StringBuilder(input);
			}
		}

        /// <summary>
        /// 指定したタグの位置に文字列を挿入する
        /// </summary>
        /// <param name="input"></param>
        /// <param name="beginTag"></param>
        /// <param name="endTag"></param>
        /// <param name="insertStr"></param>
        /// <returns></returns>
        private StringBuilder InsertTag(string input, string beginTag, string endTag, string insertStr) 
        {
			int beginIndex = input.IndexOf(beginTag);
            // Inserts the text just before the first beginTag and keeps the tag itself.
            return new StringBuilder(input.Insert(beginIndex, insertStr));
        }

		#endregion

        #region HTMLタグ削除処理
        /// <summary>
		/// 指定した文字列からHTMLタグを削除する
		/// </summary>
		/// <param name="inputStr">入力文字列</param>
		/// <returns>入力値からHTMLタグを削除した値</returns>
		private string RemoveHTMLTag(string inputStr) 
		{
			if(inputStr != null && !string.Empty.Equals(inputStr)) 
			{
				// Removes every span from "<" to the next ">". For example, "<b>hi</b>" becomes
				// "hi". Null and empty input are returned as they are.
				inputStr = Regex.Replace(inputStr, "<[^>]*>", "" );
			}
			return inputStr;
		}
		#endregion

        #region コメント登録（InsertComment)
        /// <summary>
        /// コメント登録処理
        /// </summary>
        private void DoInsertComment()
        {
            string eid = Request.Form["c_eid"];
            string name = Request.Form["c_name"];
            string mail = Request.Form["c_email"];
            string url = Request.Form["c_url"];
            string body = Request.Form["c_mes"];
            string ipAddress = string.Empty;
			string where = string.Empty;

            // Without a configuration row, the new comment's status is "0". Otherwise it is the
            // configured Comment_flag. RenderComment lists only status 1.
            string comment_flag = "0";

            ConfigureController cc = new ConfigureController();
            ConfigureInfo ci = cc.DoLoad("1", where);

            CommentController com_cont = new CommentController();
            CommentInfo info = new CommentInfo();

            if(ci != null) 
            {
                comment_flag = ci.Comment_flag;
            }

            info.Message_id      =  eid;
            info.Status          =  comment_flag;
            info.Email           =  mail;
            info.Content         =  body;
            info.Actor           =  name;
                        
            //接続元IP取得
            ipAddress = Request.ServerVariables["REMOTE_ADDR"];

            // When the request comes from the loopback address, the server's own address is
            // recorded instead.
            if ("127.0.0.1".Equals(ipAddress)) 
            {
                ipAddress = Request.ServerVariables["LOCAL_ADDR"];
            }

            if (!string.Empty.Equals(url) && url.IndexOf("http://") != 0 && url.IndexOf("https://") != 0) 
            {
                url = "http://" + url;
            }

			info.Url             =  url;            
            info.Ip              =  ipAddress;
            info.Browser_flatform =  Request.ServerVariables["HTTP_USER_AGENT"];

            try
            {
                // The insert runs only when both the body and the name are non-empty.
                if (!string.Empty.Equals(body) && !string.Empty.Equals(name))
                {
                    com_cont.DoInsert(info);

                    // クッキー保存
                    if (Request.Form["set_cookie"] != null && "on".Equals(Request.Form["set_cookie"].ToLower()))
                    {
                        HttpCookie nameCookie = new HttpCookie(Constant.C_NAME);
                        nameCookie.Value = name;
                        // The name is URL-encoded for the cookie, and RenderComment decodes it.
                        // The email and URL cookies are stored as given.
                        nameCookie.Value = HttpUtility.UrlEncode(nameCookie.Value);
                        Response.Cookies.Set(nameCookie);
                        Response.Cookies.Add(nameCookie);

                        HttpCookie mailCookie = new HttpCookie(Constant.C_EMAIL);
                        mailCookie.Value = info.Email;
                        Response.Cookies.Set(mailCookie);
                        Response.Cookies.Add(mailCookie);

                        HttpCookie urlCookie = new HttpCookie(Constant.C_URL);
                        urlCookie.Value = info.Url;
                        Response.Cookies.Set(urlCookie);
                        Response.Cookies.Add(urlCookie);

                        // セッション格納
                        Session["HomeName"]  = info.Actor;
                        // These session values pre-fill the form on the next render, through
                        // RenderComment's no-error branch.
                        Session["HomeEmail"] = info.Email;
                        Session["HomeURL"]   = info.Url;
                    }
                }
                   
                // Returns to the article with endResponse false, so Render goes on to produce the
                // page in this request.
                Response.Redirect(ASPX_SELF + "?eid=" + eid, false);
            }        
            catch(Exception ex)
            {
                // Any failure during the insert or cookie writing is shown through
                // CommonUtil.ShowMessage instead of the redirect.
                CommonUtil.ShowMessage(this.Page, ex.Message);
            }
        }
        #endregion

        #region 参照日時及び参照回数の更新処理
        /// <summary>
        /// Records a view of an article. DoInsert runs only when DoCheckExist reports no matching
        /// log entry, and all errors are ignored, so counting never affects rendering.
        /// </summary>
        private void DoUpdateReaderCount(string message_id) 
        {
            LogInfo li = new LogInfo();
            LogController lc = new LogController();

            try 
            {
                li.Message_id = message_id;
                // The entry carries the article id, the current time as text and the client host
                // name.
                li.Create_date = System.DateTime.Now.ToString();
                li.Ip_address = Request.UserHostName;
              
                if(!lc.DoCheckExist(li)) 
                {
                    lc.DoInsert(li);
                }
            } 
            catch 
            {
            }
        }
        #endregion

        #region Skinの取得
        /// <summary>
        /// Reads the skin file from its path under the site root. Callers pass a path built from
        /// the SkinFolder setting and the template's file name.
        /// </summary>
        private StringBuilder GetSkin(string	path) 
		{
			// skinのロード
			string realPath = this.Page.MapPath(path);
            string skinText = string.Empty;

			// The skin file is decoded as Shift-JIS and read in full before being wrapped in a
			// StringBuilder.
			StreamReader rd = new StreamReader(realPath, Encoding.GetEncoding("shift-jis"));

            skinText = rd.ReadToEnd();
			rd.Close();

			
			return new StringBuilder(skinText);
		}
		#endregion

        #region 入力チェック
        /// <summary>
		/// 入力チェック
		/// </summary>
		/// <returns></returns>
		private bool CheckValidate(out string messageError) 
		{
			// ret is reused: first as the "email required" setting, then as the result of the
			// email format check. retFlag is the overall result.
			bool ret = false;
			bool retFlag = true;

			// チェック
			string c_name = Request.Form["c_name"];
			string c_email = Request.Form["c_email"];
			string c_mes = Request.Form["c_mes"];

			messageError = string.Empty;

			// Email追加
			ret = Convert.ToBoolean(System.Configuration.ConfigurationSettings.AppSettings["isCheckEmail"]);
			// Every rule is checked, and each failure adds its resource text, so several errors
			// can be reported together.
			if(string.Empty.Equals(c_name)) 
			{
				messageError = messageError + rsMan.GetString("home.name.input.error");
				retFlag = false;
			}
			// An empty email is an error only when the isCheckEmail app setting is true.
			if(ret && string.Empty.Equals(c_email)) 
			{
				messageError = messageError + rsMan.GetString("home.email.input.error");
				retFlag = false;
			}

			// Any email that is given must pass IsEmail, whether or not it is required.
			if(!string.Empty.Equals(c_email)) 
			{
				ret = CheckUtil.IsEmail(c_email);
				if(!ret) 
				{
					messageError = messageError + rsMan.GetString("home.email.format.error");
					retFlag = false;
				}
			}

			if(string.Empty.Equals(c_mes)) 
			{
				messageError = messageError + rsMan.GetString("home.comment.input.error");
				retFlag = false;
			}

			// Name and email are each limited to 100 characters.
			if(c_name.Length > 100) 
			{
				messageError = messageError + rsMan.GetString("home.name.input.lenght.error");
				retFlag = false;
			}

			if(c_email.Length > 100) 
			{
				messageError = messageError + rsMan.GetString("home.email.input.lenght.error");
				retFlag = false;
			}

			return retFlag;
		}
		#endregion

		#region プライベート状態を返却する（文字列のみ）
		/// <summary>
		/// プライベート状態を返却する（文字列のみ）
		/// </summary>
		/// <returns></returns>
		private string ShowMessageCommentPrivate() 
		{
			string where = string.Empty;
			string sort = string.Empty;
			long to_record_count = 0;

			string ret = string.Empty;
			ArrayList list;
			ConfigureInfo cinfo = new ConfigureInfo();
			ConfigureController cconf = new ConfigureController();

			// The first configuration row decides the result. With no rows, a blank ConfigureInfo
			// is used.
			list  = cconf.DoLoadList(where, sort, 0, out to_record_count);

			if(to_record_count > 0) 
			{
				cinfo = list[0] as ConfigureInfo;
			}

			// A Comment_flag of "0" returns the private-comment resource text. Any other value
			// returns an empty string.
			if("0".Equals(cinfo.Comment_flag)) 
			{
				ret = rsMan.GetString("home.comment.private");
			}

			return ret;
		}
		#endregion

        #region Web フォーム デザイナで生成されたコード
        /// <summary>
        /// Wires Page_Load before the base class runs its own initialization.
        /// </summary>
        protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN : この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// デザイナサポートに必要なメソッドです。
		/// コード エディタを使って修正しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        #endregion

		#region 下書き記事の判定
		/// <summary>
		/// 下書き記事が指定された場合はHomeへ戻す
		/// </summary>
		private void DraftFlag() 
		{
			// Messageテーブルから下書きかどうかの判定を行う
			string eid = Request.QueryString["eid"];
			// Only requests with an eid are checked. A non-numeric eid is sent back to Home.aspx,
			// and since endResponse is false, Render still runs, where the id becomes "-1".
			if(eid != null) 
			{
				if(!CheckUtil.IsNaturalNumber(eid)) 
				{
					Response.Redirect("Home.aspx", false);
					return;
				}

				ArrayList list = new ArrayList();
				MessageController mc = new MessageController();
				MessageInfo mInfo = new MessageInfo();
				string where = " where id=" + eid;
				string sort = "";
				long toRecordCount = 0;

				// 記事を検索
				try 
				{
					// Loads the article by id. An empty result throws at list[0] and ends in the
					// catch, which also redirects.
					list = mc.DoLoadListByFormat(where, sort, 0, out toRecordCount);
					mInfo = list[0] as MessageInfo;
					
					// 下書きの場合は
					if(mInfo.Draft_flag == Constant.DRAFT_FLAG) 
					{
						// A draft article triggers a redirect without endResponse false, which
						// ends the response.
						Response.Redirect("Home.aspx");
					}
				}
				catch 
				{
					Response.Redirect("Home.aspx", false);
				}
			}
		}

		#endregion
        
        #region Page_Load
        /// <summary>
        /// Runs before Render, so the draft check and its redirect come before any skin is built.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
		{
			// 下書き判定
			DraftFlag();
		}
		#endregion
    }
}
