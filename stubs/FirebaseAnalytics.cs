// Stand-in for the Firebase Analytics service: LogEvent prints and records what it is given;
// nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public string Value { get; }

        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<string> Logged = new List<string>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var line = name + "(" + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value)) + ")";
            Logged.Add(line);
            Console.WriteLine("[analytics] " + line);
        }
    }
}
