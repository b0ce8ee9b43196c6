// Stand-in for SQL Server: rewrites the T-SQL that the program and its schema send into
// MariaDB's dialect. Only these constructs are translated; everything else goes as it is.
using System.Text.RegularExpressions;

namespace SqlServer;

static class TSql
{
    const string Parens = @"\((?>[^()]+|\((?<d>)|\)(?<-d>))*(?(d)(?!))\)";
    const string Call = @"\w+" + Parens;

    static readonly (string Pattern, string Replacement)[] Rules =
    [
        // schema: IDENTITY(1,1), nvarchar(max)/ntext; explicit ids need no SET IDENTITY_INSERT
        (@"^\s*set\s+identity_insert\b.*", ""),
        (@"\bidentity\s*\(\s*1\s*,\s*1\s*\)", "auto_increment"),
        (@"\bnvarchar\s*\(\s*max\s*\)|\bntext\b", "longtext"),
        // select top n ... / update t set ... from a, b where ... (the statement's own FROM, not a subquery's) / select alias = f(...)
        (@"^\s*select\s+top\s+(\d+)\s+(.*?)\s*$", "select $2 limit $1"),
        (@"^\s*update\s+(\w+)\s+set\s+((?:" + Parens + @"|(?!\bwhere\b)[^()])*?)\s+from\s+(.*?)\s+where\b", "update $3 set $2 where"),
        (@"^(\s*select\s+(?:(?:(?!\bfrom\b)[^,])*,)*?)\s*(\w+)\s*=\s*(" + Call + ")", "$1 $3 as $2"),
        // convert(type, x, 111): yyyy/mm/dd, cut to the type's length
        (@"\bconvert\(\s*datetime\s*,\s*([\w.]+)\s*,\s*111\s*\)", "$1"),
        (@"\bconvert\(\s*(?:var)?char\s*\((\d+)\)\s*,\s*([\w.]+)\s*,\s*111\s*\)", "left(date_format($2,'%Y/%m/%d'),$1)"),
        (@"\bconvert\(\s*varchar\s*,\s*([\w.]+)\s*,\s*111\s*\)", "date_format($1,'%Y/%m/%d')"),
        (@"\bgetdate\(\)", "now()"),
        (@"\bisnull\(([^(),]+),", "ifnull($1,"),
        (@"\bas\s+year_month\b", "as `year_month`"),
    ];

    static readonly Regex Literal = new("'(?:[^']|'')*'|--[^\n]*");

    public static string Translate(string sql)
    {
        var literals = new List<string>();
        string s = Hide(sql, literals);
        foreach (var (pattern, replacement) in Rules)
            s = Regex.Replace(s, pattern, replacement, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        return Show(s, literals);
    }

    // The statements of a script, split at each ';' outside string literals.
    public static IEnumerable<string> Split(string script)
    {
        var literals = new List<string>();
        return Hide(script, literals).Split(';').Select(s => Show(s, literals));
    }

    // String literals (and comments) are set aside while the rules run, so user text is never rewritten.
    static string Hide(string sql, List<string> literals) =>
        Literal.Replace(sql, m => { literals.Add(m.Value); return "\u0001" + (literals.Count - 1) + "\u0002"; });

    static string Show(string sql, List<string> literals) =>
        Regex.Replace(sql, "\u0001(\\d+)\u0002", m => literals[int.Parse(m.Groups[1].Value)]);
}
