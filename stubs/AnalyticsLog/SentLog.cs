// Stand-in for what the analytics plug-ins (Facebook, Fabric Answers, GameAnalytics, AppsFlyer) do with
// a call: here each call they are sent becomes one line, printed and kept. Not any plug-in maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace StandIns
{
    internal static class SentLog
    {
        internal static void Add(List<string> sent, string plugin, string method, params object[] args)
        {
            var line = method + (args.Length == 0 ? "" : " " + string.Join(" ", args.Select(Format)));
            sent.Add(line);
            Console.WriteLine("[" + plugin + "] " + line);
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return s;
                case IDictionary d:
                    var pairs = new List<string>();
                    foreach (DictionaryEntry e in d) pairs.Add(e.Key + "=" + Format(e.Value));
                    return "{" + string.Join(", ", pairs) + "}";
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }
    }
}
