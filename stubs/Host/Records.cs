// Stand-in of the host program: its data (records from a CSV file, first line the field names),
// the current record, and the evaluation of expressions: a quoted literal gives its text and a
// field name gives the current record's value.
using System;
using System.Collections.Generic;
using System.IO;

namespace Host
{
    internal class Records
    {
        readonly List<string> fields = new List<string>();
        readonly List<string[]> rows = new List<string[]>();
        readonly Dictionary<string, string> variables = new Dictionary<string, string>();

        internal static Records Load(string path)
        {
            Records records = new Records();
            if (path == null)
                return records;
            string[] lines = File.ReadAllLines(path);
            records.fields.AddRange(lines[0].Split(','));
            for (int i = 1; i < lines.Length; i++)
                if (lines[i].Trim().Length > 0)
                    records.rows.Add(lines[i].Split(','));
            return records;
        }

        internal int Count { get { return rows.Count; } }

        /// <summary>The record number (1-based) that expressions are evaluated for.</summary>
        internal int Current { get; set; }

        internal IDictionary<string, string> Variables { get { return variables; } }

        internal void Register(bool register, string scope, string name, string expressionText)
        {
            if (register)
                variables[scope + "." + name] = expressionText;
            else
                variables.Remove(scope + "." + name);
        }

        static bool IsLiteral(string text)
        {
            return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"");
        }

        internal string Evaluate(string expressionText)
        {
            string text = expressionText.Trim();
            if (IsLiteral(text))
                return text.Substring(1, text.Length - 2);
            int field = fields.IndexOf(text);
            if (field >= 0 && Current >= 1 && Current <= rows.Count)
                return rows[Current - 1][field];
            return text;
        }

        internal bool Parse(string expressionText)
        {
            string text = expressionText.Trim();
            return IsLiteral(text) || fields.Contains(text);
        }
    }
}
