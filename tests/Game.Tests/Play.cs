using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example host in this process on the shipped data, as a player types commands.</summary>
static class Play
{
    public static readonly string Data = FindData();

    static string FindData()
    {
        for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
            if (File.Exists(Path.Combine(dir, "data", "normal.xml"))) return Path.Combine(dir, "data");
        throw new DirectoryNotFoundException("data/");
    }

    public static string NewPrefs() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    /// <summary>Starts the host, types the commands and returns what it printed.</summary>
    public static string Run(string commands, string prefs = null, string culture = "en-US") => new Session(prefs, culture).Do(commands);

    /// <summary>One run of the host that the test goes on typing into.</summary>
    public class Session
    {
        readonly Host host;
        readonly StringWriter output = new StringWriter();
        int seen;

        public Session(string prefs = null, string culture = "en-US")
        {
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            host = new Host(Data, prefs, output);
        }

        /// <summary>Types the commands ("; " between them) and returns what they printed.</summary>
        public string Do(string commands)
        {
            host.Run(new StringReader(commands.Replace("; ", "\n")));
            string printed = output.ToString().Substring(seen);
            seen = output.GetStringBuilder().Length;
            Assert.DoesNotContain("[exception]", printed);
            Assert.DoesNotContain("error:", printed);
            return printed;
        }
    }

    /// <summary>A prefs file after a first launch, with the given keys set on top.</summary>
    public static string Booted(params (string key, object value)[] values)
    {
        string prefs = NewPrefs();
        Run("wait 3", prefs);
        foreach ((string key, object value) in values)
            if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, (string)value);
        return prefs;
    }

    public static T Get<T>(string path) => Host.Find(path).GetComponent<T>();
}
