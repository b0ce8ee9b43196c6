/*
 * Calls the CaltalorNetLib helpers directly, with no site or database, and pins their exact
 * output. It covers quote doubling and length cuts for SQL literals, HTML escaping and tag
 * stripping, the RSS date formats, the entry date split into parts and joined again, and which
 * strings the input checks accept.
 */
using System;
using CaltalorNetLib;
using Xunit;

namespace Caltalor.Tests
{
    // The helpers the DAL and the pages lean on: SQL literals, stored-HTML escaping, RSS dates,
    // the entry-date boxes of MessageUpdateAction, and the input checks.
    public class CaltalorNetLibTests
    {
        [Fact]
        public void ConvertUtil_EscapesAndUnescapes_AndRemovesTags()
        {
            Assert.Equal("It''s", ConvertUtil.SqlLiteral("It's"));
            Assert.Equal("", ConvertUtil.SqlLiteral(null));
            Assert.Equal("ab''", ConvertUtil.SqlLiteral("ab'cd", 3)); // cut first, then doubled
            // TagsReplaceStr2 escapes every ampersand, even one already in an entity, so "&amp;"
            // becomes "&amp;amp;"; the next assertion shows TagsReplaceStr undoing exactly that.
            Assert.Equal("a&lt;b&gt; &amp;amp;", ConvertUtil.TagsReplaceStr2("a<b> &amp;"));
            Assert.Equal("a<b> &amp;", ConvertUtil.TagsReplaceStr(ConvertUtil.TagsReplaceStr2("a<b> &amp;")));
            // A doubly escaped "&amp;lt;" loses one level and comes out as "&lt;", while the real
            // tags around it stay as they are.
            Assert.Equal("<li>x&lt;y</li>", ConvertUtil.TagsReplaceStr("<li>x&amp;lt;y</li>")); // Home's search list
            // Tags are dropped but entities in the text are kept, and the space between the
            // paragraph and the image survives.
            Assert.Equal("a&amp;b c", ConvertUtil.RemoveTagHTML("<p>a&amp;b</p> <img src=\"x\">c"));
            Assert.Equal("x 1 &gt; 0", ConvertUtil.RemoveTagHTML2("<b>x</b> 1 > 0"));
            Assert.Equal("abc", ConvertUtil.CleanTextHTML("<p>abc</p><a hr")); // a tag cut by the 100-character limit
        }

        [Fact]
        public void GetDateRss_GivesW3cDtfAndRfc822_WithoutZone()
        {
            // DateTime.ToString follows the current culture, so GetDateRss gets the same
            // culture-dependent text the page would pass it.
            string created = new DateTime(2006, 3, 24, 9, 5, 12).ToString(); // as DoLoadMessageList reads create_date
            Assert.Equal("2006-03-24T09:05:12", ConvertUtil.GetDateRss(created, "Rss1.0"));
            Assert.Equal("Fri, 24 Mar 2006 09:05:12", ConvertUtil.GetDateRss(created, "Rss2.0"));
        }

        [Fact]
        public void GetDate_AndTheDateParts_RoundTripTheEntryDate()
        {
            // Empty hour and minute become 00, and month and day are padded to two digits: 2006,
            // 3, 4 gives 2006/03/04 00:00:00.
            string date = ConvertUtil.GetDate("2006", "3", "4", "", "");
            Assert.Equal("2006/03/04 00:00:00", date);
            Assert.True(CheckUtil.IsDate(date));
            // February 30 is built into a string but refused by IsDate, and so is a date whose
            // parts are not numbers.
            Assert.False(CheckUtil.IsDate(ConvertUtil.GetDate("2006", "2", "30", "9", "5")));
            Assert.False(CheckUtil.IsDate(ConvertUtil.GetDate("年", "x", "", "25", "")));

            string kizi = DateTime.Parse(ConvertUtil.GetDate("2006", "12", "24", "9", "5")).ToString(); // as MessageData reads kizi_date
            Assert.Equal(new[] { "2006", "12", "24", "9", "5" }, new[] { ConvertUtil.GetYear(kizi), ConvertUtil.GetMonth(kizi), ConvertUtil.GetDay(kizi), ConvertUtil.GetHour(kizi), ConvertUtil.GetMinute(kizi) });
            string midnight = new DateTime(2006, 1, 2).ToString();
            // At midnight the parts come back without padding: month 1, day 2, hour and minute 0.
            Assert.Equal(new[] { "1", "2", "0", "0" }, new[] { ConvertUtil.GetMonth(midnight), ConvertUtil.GetDay(midnight), ConvertUtil.GetHour(midnight), ConvertUtil.GetMinute(midnight) });
        }

        [Fact]
        public void CheckUtil_AcceptsGoodValues_AndRejectsBadOnes()
        {
            foreach (string s in new[] { "1", "10", "0012" }) Assert.True(CheckUtil.IsNaturalNumber(s), s);
            // Zero, signs, a leading space, a full-width digit, a trailing newline and null are
            // all refused, while leading zeros such as "0012" pass.
            foreach (string s in new[] { "0", "-1", "1a", "", " 1", "１", "1\n", "1 or 1=1", null }) Assert.False(CheckUtil.IsNaturalNumber(s), s);
            foreach (string s in new[] { "0", "2006", "03" }) Assert.True(CheckUtil.IsWholeNumber(s), s);
            // Whole numbers allow zero, but not a sign, a fraction, an empty string or a
            // full-width digit.
            foreach (string s in new[] { "-1", "1.5", "", "２", null }) Assert.False(CheckUtil.IsWholeNumber(s), s);
            Assert.True(CheckUtil.IsDate("2006/02/28 23:59:00"));
            foreach (string s in new[] { "2006/02/30", "2006/13/01", "abc", "", null }) Assert.False(CheckUtil.IsDate(s), s);
            foreach (string s in new[] { "a.b@example.co.jp", "x+y@mail.example.com" }) Assert.True(CheckUtil.IsEmail(s), s);
            // An address needs a dot in its domain and no spaces, and a trailing newline is
            // refused too.
            foreach (string s in new[] { "a@b", "a b@c.jp", "@c.jp", "a@c.jp\n", "", null }) Assert.False(CheckUtil.IsEmail(s), s);
        }
    }
}
