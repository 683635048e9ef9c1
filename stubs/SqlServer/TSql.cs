// Part of the SQL Server stand-in: rewrites the T-SQL that WELMETIA sends into SQLite's dialect.
// Only what the program's SQL uses and SQLite lacks: TOP n (also a TOP member of a UNION),
// + next to a string literal, decimal(p,s), varchar(max), [db].[dbo].table, left(), identity(),
// and names with '$'. Database registers left() and log() (the natural log).
using System.Text;

namespace SqlServerStandIn;

static class TSql
{
    enum Kind { Space, Word, Quoted, Str, Num, Punct, Group }

    sealed class Node
    {
        public Kind Kind;
        public string Text;
        public List<Node> Items;
        public Node(Kind kind, string text) { Kind = kind; Text = text; }
        public bool Is(string word) => (Kind == Kind.Word) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Splits a batch at top-level ';' and returns each statement in SQLite's dialect.</summary>
    public static List<string> Translate(string sql)
    {
        var statements = new List<string>();
        var current = new List<Node>();
        foreach (var token in Lex(sql))
        {
            if (token.Kind == Kind.Punct && token.Text == ";")
            {
                Add(statements, current);
                current = new List<Node>();
            }
            else
            {
                current.Add(token);
            }
        }
        Add(statements, current);
        return statements;
    }

    static void Add(List<string> statements, List<Node> tokens)
    {
        if (!tokens.Exists(t => t.Kind != Kind.Space)) return;
        var tree = Nest(Rewrite(tokens), 0, out _);
        var sb = new StringBuilder();
        Render(Level(tree), sb);
        statements.Add(sb.ToString().Trim());
    }

    static List<Node> Lex(string s)
    {
        var list = new List<Node>();
        int i = 0;
        while (i < s.Length)
        {
            char c = s[i];
            int start = i;
            if (char.IsWhiteSpace(c))
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                list.Add(new Node(Kind.Space, " "));
            }
            else if (c == '-' && At(s, i + 1) == '-')
            {
                while (i < s.Length && s[i] != '\n') i++;
                list.Add(new Node(Kind.Space, " "));
            }
            else if (c == '/' && At(s, i + 1) == '*')
            {
                int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? s.Length : end + 2;
                list.Add(new Node(Kind.Space, " "));
            }
            else if (c == '\'' || ((c == 'N' || c == 'n') && At(s, i + 1) == '\''))
            {
                if (c != '\'') { i++; start = i; }
                i++;
                while (i < s.Length && !(s[i] == '\'' && At(s, i + 1) != '\''))
                    i += s[i] == '\'' ? 2 : 1;
                i = Math.Min(i + 1, s.Length);
                list.Add(new Node(Kind.Str, s.Substring(start, i - start)));
            }
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                i++;
                while (i < s.Length && !(s[i] == close && At(s, i + 1) != close))
                    i += s[i] == close ? 2 : 1;
                i = Math.Min(i + 1, s.Length);
                list.Add(new Node(Kind.Quoted, s.Substring(start, i - start)));
            }
            else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(s, i + 1))))
            {
                while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                list.Add(new Node(Kind.Num, s.Substring(start, i - start)));
            }
            else if (IsWordChar(c))
            {
                while (i < s.Length && IsWordChar(s[i])) i++;
                list.Add(new Node(Kind.Word, s.Substring(start, i - start)));
            }
            else
            {
                string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                bool pair = two == "!=" || two == "<>" || two == ">=" || two == "<=" || two == "||";
                i += pair ? 2 : 1;
                list.Add(new Node(Kind.Punct, s.Substring(start, i - start)));
            }
        }
        return list;
    }

    static char At(string s, int i) => i < s.Length ? s[i] : '\0';

    static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';

    static string Name(Node n) => n.Kind == Kind.Quoted ? n.Text.Substring(1, n.Text.Length - 2) : n.Text;

    static int Next(List<Node> t, int i)
    {
        i++;
        while (i < t.Count && t[i].Kind == Kind.Space) i++;
        return i;
    }

    static int Prev(List<Node> t, int i)
    {
        i--;
        while (i >= 0 && t[i].Kind == Kind.Space) i--;
        return i;
    }

    static bool IsPunct(List<Node> t, int i, string p) => i >= 0 && i < t.Count && t[i].Kind == Kind.Punct && t[i].Text == p;

    /// <summary>Index of the ')' that closes the '(' at open.</summary>
    static int Close(List<Node> t, int open)
    {
        int depth = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (IsPunct(t, i, "(")) depth++;
            else if (IsPunct(t, i, ")") && --depth == 0) return i;
        }
        return t.Count - 1;
    }

    /// <summary>The rewrites that need no look at the query's shape.</summary>
    static List<Node> Rewrite(List<Node> t)
    {
        var o = new List<Node>();
        for (int i = 0; i < t.Count; i++)
        {
            Node n = t[i];
            int j = Next(t, i);
            // [db].[dbo].table and dbo.table name the table alone here
            if ((n.Kind == Kind.Word || n.Kind == Kind.Quoted) && IsPunct(t, j, ".") && j + 1 < t.Count
                && string.Equals(Name(t[j + 1]), "dbo", StringComparison.OrdinalIgnoreCase) && IsPunct(t, j + 2, "."))
            {
                i = j + 2;
                continue;
            }
            if (n.Kind == Kind.Word && n.Is("dbo") && IsPunct(t, j, ".") && !IsPunct(t, Prev(t, i), "."))
            {
                i = j;
                continue;
            }
            if (n.Kind == Kind.Word && n.Text.Contains('$'))
            {
                o.Add(new Node(Kind.Quoted, "[" + n.Text + "]"));
                continue;
            }
            // 'text' + value is string concatenation
            if (IsPunct(t, i, "+") && ((Prev(t, i) >= 0 && t[Prev(t, i)].Kind == Kind.Str) || (j < t.Count && t[j].Kind == Kind.Str)))
            {
                o.Add(new Node(Kind.Punct, "||"));
                continue;
            }
            if ((n.Is("decimal") || n.Is("numeric")) && IsPunct(t, j, "("))
            {
                // The precision and scale of decimal(p,s) and numeric(p,s) are dropped and the
                // column becomes REAL, floating point, unlike SQL Server's exact decimal.
                o.Add(new Node(Kind.Word, "REAL"));
                i = Close(t, j);
                continue;
            }
            if ((n.Is("varchar") || n.Is("nvarchar")) && IsPunct(t, j, "(") && Next(t, j) < t.Count && t[Next(t, j)].Is("max"))
            {
                o.Add(new Node(Kind.Word, "text"));
                i = Close(t, j);
                continue;
            }
            // int identity(1,1) primary key: SQLite numbers an INTEGER PRIMARY KEY itself
            if (n.Is("identity") && IsPunct(t, j, "("))
            {
                // The seed and increment of identity(...) are skipped, so identity(100,5) on an
                // int primary key still numbers rows 1, 2, 3 instead of 100, 105, 110; on a column
                // that is not the primary key no number is generated at all, unlike SQL Server.
                int k = Prev(o, o.Count);
                if (k >= 0 && o[k].Is("int")) o[k] = new Node(Kind.Word, "integer");
                i = Close(t, j);
                continue;
            }
            // LEFT is a keyword in SQLite: left(x, n) calls the function Database registers
            if (n.Is("left") && IsPunct(t, j, "("))
            {
                o.Add(new Node(Kind.Word, "tsql_left"));
                continue;
            }
            o.Add(n);
        }
        return o;
    }

    /// <summary>Turns the parenthesised parts into groups.</summary>
    static List<Node> Nest(List<Node> t, int start, out int end)
    {
        var items = new List<Node>();
        int i = start;
        for (; i < t.Count; i++)
        {
            if (IsPunct(t, i, "("))
            {
                var group = new Node(Kind.Group, null) { Items = Nest(t, i + 1, out i) };
                items.Add(group);
            }
            else if (IsPunct(t, i, ")"))
            {
                break;
            }
            else
            {
                items.Add(t[i]);
            }
        }
        end = i;
        return items;
    }

    /// <summary>
    /// TOP n becomes LIMIT n. SQLite allows neither LIMIT nor ORDER BY on a member of a UNION, nor
    /// a parenthesised member, so such members are wrapped as select * from (...). A TOP member
    /// with its own ORDER BY stays as it is: SQL Server refuses ORDER BY before a UNION, and so does
    /// SQLite.
    /// </summary>
    static List<Node> Level(List<Node> items)
    {
        foreach (var n in items)
            if (n.Kind == Kind.Group) n.Items = Level(n.Items);

        var members = new List<List<Node>> { new List<Node>() };
        var separators = new List<List<Node>>();
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].Is("union") || items[i].Is("except") || items[i].Is("intersect"))
            {
                var sep = new List<Node> { new Node(Kind.Space, " "), items[i] };
                int j = Next(items, i);
                if (j < items.Count && items[j].Is("all"))
                {
                    sep.Add(new Node(Kind.Space, " "));
                    sep.Add(items[j]);
                    i = j;
                }
                sep.Add(new Node(Kind.Space, " "));
                separators.Add(sep);
                members.Add(new List<Node>());
            }
            else
            {
                members[members.Count - 1].Add(items[i]);
            }
        }
        bool compound = members.Count > 1;
        var result = new List<Node>();
        for (int m = 0; m < members.Count; m++)
        {
            if (m > 0) result.AddRange(separators[m - 1]);
            var member = members[m];
            var solid = member.FindAll(n => n.Kind != Kind.Space);
            if (compound && solid.Count == 1 && solid[0].Kind == Kind.Group)
                member = SelectFrom(solid[0].Items);
            result.AddRange(Top(member, compound));
        }
        return result;
    }

    static List<Node> Top(List<Node> member, bool compound)
    {
        int s = Next(member, -1);
        if (s >= member.Count || !member[s].Is("select")) return member;
        int t = Next(member, s);
        if (t < member.Count && (member[t].Is("distinct") || member[t].Is("all"))) t = Next(member, t);
        // Only a plain TOP and its count are recognised; TOP ... PERCENT and WITH TIES get no
        // special handling, unlike SQL Server.
        if (t >= member.Count || !member[t].Is("top")) return member;
        int n = Next(member, t);
        Node count = member[n];
        var rest = new List<Node>(member);
        rest.RemoveRange(t, n - t + 1);
        rest.Add(new Node(Kind.Word, " LIMIT "));
        if (count.Kind == Kind.Group) rest.Add(count); else rest.Add(new Node(Kind.Num, count.Text));
        return compound && !member.Exists(x => x.Is("order")) ? SelectFrom(rest) : rest;
    }

    static List<Node> SelectFrom(List<Node> inner) => new List<Node>
    {
        new Node(Kind.Word, "select * from "),
        new Node(Kind.Group, null) { Items = inner },
        new Node(Kind.Space, " ")
    };

    static void Render(List<Node> items, StringBuilder sb)
    {
        foreach (var n in items)
        {
            if (n.Kind == Kind.Group)
            {
                sb.Append('(');
                Render(n.Items, sb);
                sb.Append(')');
            }
            else
            {
                sb.Append(n.Text);
            }
        }
    }
}
