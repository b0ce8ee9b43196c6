/*
 * Static checks on form input strings: digit-only numbers, dates and e-mail addresses.
 */
using System;
using System.Text.RegularExpressions;

namespace CaltalorNetLib
{
	/// <summary>
	/// クラス名  : CheckUtil
	/// 説明      : 入力値のチェックを行うクラス
	/// </summary>
	public class CheckUtil
	{
		private CheckUtil()
		{
		}

		/// <summary>
		/// 自然数（1以上の整数、半角数字のみ）かどうか
		/// </summary>
		public static bool IsNaturalNumber(string str)
		{
			// Only ASCII 0-9 match, and \z rejects a trailing newline that $ would allow; null is
			// false.
			if (str == null || !Regex.IsMatch(str, @"^[0-9]+\z"))
			{
				return false;
			}
			// Leading zeros are allowed, but input made only of zeros is not: "007" is true, "000"
			// is false.
			return str.TrimStart('0') != string.Empty;
		}

		/// <summary>
		/// 0以上の整数（半角数字のみ）かどうか
		/// </summary>
		public static bool IsWholeNumber(string str)
		{
			return str != null && Regex.IsMatch(str, @"^[0-9]+\z");
		}

		/// <summary>
		/// 日付として読めるかどうか
		/// </summary>
		public static bool IsDate(string str)
		{
			DateTime dt;
			// Parsed with the current culture; null or unreadable text gives false.
			return DateTime.TryParse(str, out dt);
		}

		/// <summary>
		/// メールアドレスの形式（xxx@xxx.xxx）かどうか
		/// </summary>
		public static bool IsEmail(string str)
		{
			return str != null && Regex.IsMatch(str, @"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)+\z");
		}
	}
}
