/*
 * Static string helpers: quote doubling for SQL string literals, escaping, unescaping or stripping
 * HTML tags, and reading or building date strings. TagsReplaceStr2 and TagsReplaceStr are a
 * matched pair; one is applied before saving and the other turns stored text back for editing. The
 * date-part getters share GetPart, which returns an empty string for any text DateTime.TryParse
 * cannot read.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CaltalorNetLib
{
	/// <summary>
	/// クラス名  : ConvertUtil
	/// 説明      : SQL文字列、HTML、日付の変換を行うクラス
	/// </summary>
	public class ConvertUtil
	{
		private ConvertUtil()
		{
		}

		#region SQL
		/// <summary>
		/// SQLの文字列リテラル（'…'の中身）に変換します。（' → ''）
		/// </summary>
		public static string SqlLiteral(string str)
		{
			if (str == null)
			{
				return string.Empty;
			}
			// For example, "O'Neil" becomes "O''Neil"; null becomes an empty string.
			return str.Replace("'", "''");
		}

		/// <summary>
		/// 指定文字数で切ってから、SQLの文字列リテラルに変換します。
		/// </summary>
		public static string SqlLiteral(string str, int maxLength)
		{
			if (str != null && str.Length > maxLength)
			{
				// The cut happens before escaping, so the result can be longer than maxLength:
				// "it's" with maxLength 3 becomes "it'" and then "it''".
				str = str.Substring(0, maxLength);
			}
			return SqlLiteral(str);
		}
		#endregion

		#region HTML
		/// <summary>
		/// 保存する前にタグを無効にします。（&amp; → &amp;amp;、&lt; → &amp;lt;、&gt; → &amp;gt;）
		/// </summary>
		public static string TagsReplaceStr2(string str)
		{
			if (str == null)
			{
				return string.Empty;
			}
			// & is replaced first; doing it after < would turn the new "&lt;" into "&amp;lt;".
			str = str.Replace("&", "&amp;");
			str = str.Replace("<", "&lt;");
			str = str.Replace(">", "&gt;");
			return str;
		}

		/// <summary>
		/// TagsReplaceStr2 の逆変換です。（&amp;lt; → &lt;、&amp;gt; → &gt;、&amp;amp; → &amp;）
		/// </summary>
		public static string TagsReplaceStr(string str)
		{
			if (str == null)
			{
				return string.Empty;
			}
			str = str.Replace("&lt;", "<");
			str = str.Replace("&gt;", ">");
			// &amp; is undone last, so stored "&amp;lt;" becomes "&lt;" and not "<".
			str = str.Replace("&amp;", "&");
			return str;
		}

		/// <summary>
		/// HTMLタグを削除します。（実体参照はそのまま）
		/// </summary>
		public static string RemoveTagHTML(string str)
		{
			if (str == null)
			{
				return string.Empty;
			}
			// Removes each span from < to the next >: "a<b>c" gives "ac", while an unclosed "a<b"
			// stays as it is.
			return Regex.Replace(str, "<[^>]*>", "");
		}

		/// <summary>
		/// HTMLタグを削除し、残った &lt; &gt; を実体参照にします。（そのまま画面に出せる文字列）
		/// </summary>
		public static string RemoveTagHTML2(string str)
		{
			str = RemoveTagHTML(str);
			str = str.Replace("<", "&lt;");
			str = str.Replace(">", "&gt;");
			return str;
		}

		/// <summary>
		/// HTMLタグを消して表示用の文字列にします。途中で切れたタグ（&lt;…）も削除します。
		/// </summary>
		public static string CleanTextHTML(string str)
		{
			str = RemoveTagHTML(str);
			// Then drops an unclosed tag at the end, so "text<a hre" gives "text".
			return Regex.Replace(str, "<[^>]*$", "");
		}
		#endregion

		#region 日付
		/// <summary>
		/// RSSの日付（タイムゾーンなし）にします。
		/// "Rss1.0" : yyyy-MM-ddTHH:mm:ss、"Rss2.0" : ddd, dd MMM yyyy HH:mm:ss
		/// </summary>
		public static string GetDateRss(string date, string kind)
		{
			DateTime dt = Convert.ToDateTime(date);
			if ("Rss1.0".Equals(kind))
			{
				return dt.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			}
			if ("Rss2.0".Equals(kind))
			{
				return dt.ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture);
			}
			// Any other kind returns the input unchanged, but Convert.ToDateTime above has already
			// run and throws on text it cannot read.
			return date;
		}

		/// <summary>
		/// 年（4桁）を返します。日付でない場合は空文字です。
		/// </summary>
		public static string GetYear(string date)
		{
			return GetPart(date, 'y');
		}

		/// <summary>
		/// 月（ゼロ埋めなし）を返します。日付でない場合は空文字です。
		/// </summary>
		public static string GetMonth(string date)
		{
			return GetPart(date, 'M');
		}

		/// <summary>
		/// 日（ゼロ埋めなし）を返します。日付でない場合は空文字です。
		/// </summary>
		public static string GetDay(string date)
		{
			return GetPart(date, 'd');
		}

		/// <summary>
		/// 時（ゼロ埋めなし）を返します。日付でない場合は空文字です。
		/// </summary>
		public static string GetHour(string date)
		{
			return GetPart(date, 'H');
		}

		/// <summary>
		/// 分（ゼロ埋めなし）を返します。日付でない場合は空文字です。
		/// </summary>
		public static string GetMinute(string date)
		{
			return GetPart(date, 'm');
		}

		/// <summary>
		/// 日付の年(y)・月(M)・日(d)・時(H)・分(m)を数字（ゼロ埋めなし）で返します。日付でない場合は空文字です。
		/// </summary>
		private static string GetPart(string date, char part)
		{
			DateTime dt;
			if (!DateTime.TryParse(date, out dt))
			{
				return string.Empty;
			}
			switch (part)
			{
				case 'y': return dt.Year.ToString();
				case 'M': return dt.Month.ToString();
				case 'd': return dt.Day.ToString();
				case 'H': return dt.Hour.ToString();
				// 'm' and any other letter fall through to the minute.
				default: return dt.Minute.ToString();
			}
		}

		/// <summary>
		/// 入力された年月日時分を日付文字列（yyyy/MM/dd HH:mm:00）にします。
		/// 時、分が空の場合は 00 です。値のチェックはしません（CheckUtil.IsDate で確認）。
		/// </summary>
		public static string GetDate(string year, string month, string day, string hour, string minute)
		{
			if (hour == null || hour.Trim() == string.Empty)
			{
				// A blank hour or minute becomes "0", which Pad then turns into "00".
				hour = "0";
			}
			if (minute == null || minute.Trim() == string.Empty)
			{
				minute = "0";
			}
			// For example, month "3", day "5", hour "" and minute "7" give "/03/05 00:07:00" after
			// the year.
			return year + "/" + Pad(month, 2) + "/" + Pad(day, 2) + " " + Pad(hour, 2) + ":" + Pad(minute, 2) + ":00";
		}

		private static string Pad(string str, int length)
		{
			if (str == null)
			{
				return string.Empty;
			}
			// Shorter strings are left-padded with zeros; longer ones such as "123" pass
			// unchanged.
			return str.PadLeft(length, '0');
		}
		#endregion
	}
}
