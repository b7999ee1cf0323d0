// Stand-in for Java.Util: locale, calendar, time units and regular expressions (over System.Text.RegularExpressions).
using System;
using System.Text.RegularExpressions;
using Android.Runtime;

namespace Java.Util
{
    public sealed partial class Locale : Java.Lang.Object
    {
        /// <summary>
        /// Unlike Java's Locale(String), which lowercases the whole string as the language and
        /// leaves the country empty, this stub splits "de_DE" into language "de" and country "DE".
        /// It also takes null as an empty language instead of throwing.
        /// </summary>
        public Locale(string language) { Language = (language ?? "").Split('_', '-')[0].ToLowerInvariant(); Country = language != null && language.Length > 3 ? language.Substring(3) : ""; }
        public Locale(string language, string country) { Language = language.ToLowerInvariant(); Country = country; }
        public string Language { get; }
        public string Country { get; }
        public static Locale German => new Locale("de", "DE");
        public static Locale Default => new Locale(StandIn.Locale);
        public override string ToString() => Country == "" ? Language : Language + "_" + Country;
    }

    public enum CalendarField { Year = 1, Month = 2, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13 }

    public partial class Calendar : Java.Lang.Object
    {
        DateTime m_time = DateTime.Now;
        /// <summary>
        /// The locale is ignored here. Java uses it for week rules, and for a locale such as th_TH
        /// it returns a Buddhist calendar instead of a Gregorian one.
        /// </summary>
        public static Calendar GetInstance(Locale locale) => new Calendar();
        public long TimeInMillis => (long)(m_time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        public void Add(CalendarField field, int amount)
        {
            switch (field)
            {
                case CalendarField.Year: m_time = m_time.AddYears(amount); break;
                case CalendarField.Month: m_time = m_time.AddMonths(amount); break;
                case CalendarField.DayOfMonth: m_time = m_time.AddDays(amount); break;
                case CalendarField.HourOfDay: m_time = m_time.AddHours(amount); break;
                case CalendarField.Minute: m_time = m_time.AddMinutes(amount); break;
                case CalendarField.Second: m_time = m_time.AddSeconds(amount); break;
            }
        }
    }
}

namespace Java.Util.Concurrent
{
    public sealed partial class TimeUnit : Java.Lang.Object
    {
        readonly long m_ms;
        TimeUnit(long ms) { m_ms = ms; }
        public static TimeUnit Milliseconds { get; } = new TimeUnit(1);
        public static TimeUnit Seconds { get; } = new TimeUnit(1000);
        public static TimeUnit Minutes { get; } = new TimeUnit(60000);
        public static TimeUnit Hours { get; } = new TimeUnit(3600000);
        /// <summary>
        /// Java's TimeUnit saturates at Long.MAX_VALUE or Long.MIN_VALUE. Here the product d * m_ms
        /// can overflow even when the result would fit, as in Hours.ToHours(long.MaxValue).
        /// </summary>
        public long ToSeconds(long d) => d * m_ms / 1000;
        public long ToMinutes(long d) => d * m_ms / 60000;
        public long ToHours(long d) => d * m_ms / 3600000;
    }
}

namespace Java.Util.Regex
{
    public sealed partial class Pattern : Java.Lang.Object
    {
        internal readonly System.Text.RegularExpressions.Regex m_full;
        readonly string m_pattern;
        /// <summary>
        /// Patterns go to .NET's engine, which rejects Java-only syntax such as possessive
        /// quantifiers (a*+) with ArgumentException. Java's Pattern.compile accepts that syntax and
        /// throws PatternSyntaxException only on bad patterns.
        /// </summary>
        Pattern(string p) { m_pattern = p; m_full = new System.Text.RegularExpressions.Regex(@"\A(?:" + p + @")\z"); }
        public static Pattern Compile(string regex) => new Pattern(regex);
        public Matcher Matcher(string input) => new Matcher(this, m_pattern, input);
    }

    public sealed partial class Matcher : Java.Lang.Object
    {
        readonly Pattern m_p; readonly string m_pattern, m_input;
        internal Matcher(Pattern p, string pattern, string input) { m_p = p; m_pattern = pattern; m_input = input; }
        /// <summary>
        /// Java's hitEnd reports on the last match operation. HitEnd here needs no earlier call and
        /// always tests the whole input afresh.
        /// </summary>
        public bool Matches() => m_p.m_full.IsMatch(m_input);
        // Whether matching ran into the end of the input, i.e. the input is a prefix of some text the pattern matches.
        public bool HitEnd() { try { return PartialMatcher.IsPrefix(m_pattern, m_input); } catch (ArgumentException) { return false; } }
    }

    // A small backtracking matcher over the pattern (literals, escapes, classes, groups, |, quantifiers) that reports
    // whether the input can be completed to a match: a character test at the end of the input counts as success.
    static class PartialMatcher
    {
        abstract class Node { }
        sealed class Chr : Node { public Func<char, bool> P; }
        sealed class Seq : Node { public System.Collections.Generic.List<Node> L = new System.Collections.Generic.List<Node>(); }
        sealed class Alt : Node { public System.Collections.Generic.List<Node> L = new System.Collections.Generic.List<Node>(); }
        sealed class Rep : Node { public Node N; public int Min, Max; }

        public static bool IsPrefix(string pattern, string input)
        {
            int pos = 0;
            Node n = ParseAlt(pattern, ref pos);
            if (pos != pattern.Length) throw new ArgumentException(pattern);
            return M(n, input, 0, j => j == input.Length);
        }
        static bool M(Node n, string s, int i, Func<int, bool> k)
        {
            switch (n)
            {
                case Chr c: return i == s.Length || (c.P(s[i]) && k(i + 1));
                case Seq q: return MSeq(q, 0, s, i, k);
                case Alt a: foreach (var x in a.L) if (M(x, s, i, k)) return true; return false;
                case Rep r: return MRep(r, 0, s, i, k);
            }
            return false;
        }
        static bool MSeq(Seq q, int idx, string s, int i, Func<int, bool> k) => idx == q.L.Count ? k(i) : M(q.L[idx], s, i, j => MSeq(q, idx + 1, s, j, k));
        static bool MRep(Rep r, int count, string s, int i, Func<int, bool> k)
        {
            if (count >= r.Min && k(i)) return true;
            if (count >= r.Max) return false;
            return M(r.N, s, i, j => (j > i || count < r.Min) && MRep(r, count + 1, s, j, k));
        }

        static Node ParseAlt(string p, ref int i)
        {
            var a = new Alt();
            a.L.Add(ParseSeq(p, ref i));
            while (i < p.Length && p[i] == '|') { i++; a.L.Add(ParseSeq(p, ref i)); }
            return a.L.Count == 1 ? a.L[0] : a;
        }
        static Node ParseSeq(string p, ref int i)
        {
            var q = new Seq();
            while (i < p.Length && p[i] != '|' && p[i] != ')')
            {
                Node atom;
                char c = p[i++];
                if (c == '^' || c == '$') continue;
                if (c == '(')
                {
                    if (i < p.Length && p[i] == '?') { if (i + 1 < p.Length && p[i + 1] == ':') i += 2; else throw new ArgumentException(p); }
                    atom = ParseAlt(p, ref i);
                    if (i >= p.Length || p[i++] != ')') throw new ArgumentException(p);
                }
                else if (c == '[') atom = ParseClass(p, ref i);
                else if (c == '.') atom = new Chr { P = x => x != '\n' };
                else if (c == '\\') atom = new Chr { P = Escape(p[i++]) };
                else { char lit = c; atom = new Chr { P = x => x == lit }; }
                atom = ParseQuant(p, ref i, atom);
                q.L.Add(atom);
            }
            return q;
        }
        static Node ParseQuant(string p, ref int i, Node atom)
        {
            if (i >= p.Length) return atom;
            int min, max;
            char c = p[i];
            if (c == '*') { min = 0; max = int.MaxValue; i++; }
            else if (c == '+') { min = 1; max = int.MaxValue; i++; }
            else if (c == '?') { min = 0; max = 1; i++; }
            else if (c == '{')
            {
                int e = p.IndexOf('}', i);
                if (e < 0) throw new ArgumentException(p);
                string[] parts = p.Substring(i + 1, e - i - 1).Split(',');
                min = int.Parse(parts[0]);
                max = parts.Length == 1 ? min : parts[1] == "" ? int.MaxValue : int.Parse(parts[1]);
                i = e + 1;
            }
            else return atom;
            if (i < p.Length && (p[i] == '?' || p[i] == '+')) i++;
            return new Rep { N = atom, Min = min, Max = max };
        }
        static Func<char, bool> Escape(char e)
        {
            switch (e)
            {
                case 'd': return char.IsDigit;
                case 'D': return x => !char.IsDigit(x);
                case 'w': return x => char.IsLetterOrDigit(x) || x == '_';
                case 'W': return x => !(char.IsLetterOrDigit(x) || x == '_');
                case 's': return char.IsWhiteSpace;
                case 'S': return x => !char.IsWhiteSpace(x);
                case 'n': return x => x == '\n';
                case 't': return x => x == '\t';
                default: if (char.IsDigit(e)) throw new ArgumentException("backreference"); return x => x == e;
            }
        }
        static Node ParseClass(string p, ref int i)
        {
            bool neg = i < p.Length && p[i] == '^';
            if (neg) i++;
            var tests = new System.Collections.Generic.List<Func<char, bool>>();
            bool first = true;
            while (i < p.Length && (p[i] != ']' || first))
            {
                first = false;
                char c = p[i++];
                Func<char, bool> t;
                if (c == '\\') t = Escape(p[i++]);
                else if (i + 1 < p.Length && p[i] == '-' && p[i + 1] != ']') { char lo = c, hi = p[i + 1] == '\\' ? p[i + 2] : p[i + 1]; i += p[i + 1] == '\\' ? 3 : 2; t = x => x >= lo && x <= hi; }
                else { char lit = c; t = x => x == lit; }
                tests.Add(t);
            }
            if (i >= p.Length) throw new ArgumentException(p);
            i++;
            return new Chr { P = x => tests.Exists(t => t(x)) != neg };
        }
    }
}
