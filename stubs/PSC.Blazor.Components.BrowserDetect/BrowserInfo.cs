// Stand-in for the PSC.Blazor.Components.BrowserDetect package (not the real one): the browser and
// operating system read from navigator.userAgent.
using System.Text.RegularExpressions;

namespace PSC.Blazor.Components.BrowserDetect
{
    /// <summary>
    /// Parse tries each pattern table in order and keeps the first match's captured group as the
    /// version, or "Unknown" with an empty version when none matches; underscores become dots, and
    /// Windows NT versions become release names, e.g. 6.1 gives 7.
    /// </summary>
    public class BrowserInfo
    {
        public string BrowserName { get; set; } = string.Empty;

        public string BrowserVersion { get; set; } = string.Empty;

        public string OSName { get; set; } = string.Empty;

        public string OSVersion { get; set; } = string.Empty;

        // Checked in order: several browsers also name the ones they are built on.
        private static readonly (string Name, string Pattern)[] Browsers =
        {
            ("Edge", @"Edg(?:e|A|iOS)?/([\d.]+)"),
            ("Opera", @"(?:OPR|Opera)/([\d.]+)"),
            ("Samsung Internet", @"SamsungBrowser/([\d.]+)"),
            ("Firefox", @"(?:Firefox|FxiOS)/([\d.]+)"),
            ("Chrome", @"(?:Chrome|CriOS)/([\d.]+)"),
            ("Safari", @"Version/([\d.]+).*Safari/"),
            ("Internet Explorer", @"(?:MSIE |Trident/.*rv:)([\d.]+)"),
        };

        private static readonly (string Name, string Pattern)[] Systems =
        {
            ("Windows", @"Windows NT ([\d.]+)"),
            ("Android", @"Android ([\d.]+)"),
            ("iOS", @"(?:iPhone|iPad|iPod).*?OS ([\d_]+)"),
            ("macOS", @"Mac OS X ([\d_.]+)"),
            ("Chrome OS", @"CrOS \S+ ([\d.]+)"),
            ("Linux", @"Linux()"),
        };

        public static BrowserInfo Parse(string userAgent)
        {
            userAgent ??= string.Empty;
            var info = new BrowserInfo();
            (info.BrowserName, info.BrowserVersion) = Match(Browsers, userAgent);
            (info.OSName, info.OSVersion) = Match(Systems, userAgent);
            info.OSVersion = info.OSVersion.Replace('_', '.');
            if (info.OSName == "Windows")
                info.OSVersion = info.OSVersion switch { "10.0" => "10", "6.3" => "8.1", "6.2" => "8", "6.1" => "7", var other => other };
            return info;
        }

        private static (string, string) Match((string Name, string Pattern)[] candidates, string userAgent)
        {
            foreach (var (name, pattern) in candidates)
            {
                var match = Regex.Match(userAgent, pattern);
                if (match.Success)
                    return (name, match.Groups[1].Value);
            }
            return ("Unknown", string.Empty);
        }
    }

    /// <summary>Named by a using static directive in src/, which reads none of its device names.</summary>
    public static class Device
    {
    }
}
