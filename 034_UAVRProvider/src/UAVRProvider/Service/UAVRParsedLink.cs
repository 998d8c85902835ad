/*
 * Parses a link of the form fileUri?type=guid&pos=number into a local file path, a type GUID and
 * an integer position, all at construction. IsValid then checks the type against a fixed GUID from
 * ProviderSettingsStrings and checks that the file exists. Missing parameters leave Type as
 * Guid.Empty and Position as 0.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Strings;

namespace EllaVan.UAVRProvider
{
    public class UAVRParsedLink
    {
        readonly string _initialString;

        public UAVRParsedLink(string link)
        {
            _initialString = link;
            DoParse();
        }

        public int Position { get; private set; }
        public string FilePath { get; private set; }
        public Guid Type { get; private set; }

        void DoParse()
        {
            string[] splitted = _initialString.Split('?');
            if (splitted.Length > 0)
                FilePath = new Uri(splitted[0]).LocalPath;
            if (splitted.Length > 1)
            {
                var subline = ParsePosParameters(splitted[1]);
                string s;
                if (subline.TryGetValue("type", out s))
                {
                    // Guid and int parsing throw on malformed text, so a bad parameter makes the
                    // constructor throw.
                    Type = new Guid(s);
                }
                string pos;
                if (subline.TryGetValue("pos", out pos))
                {
                    Position = int.Parse(pos);
                }
            }
        }

        System.Collections.Generic.IDictionary<string, string> ParsePosParameters(string line)
        {
            var result = new System.Collections.Generic.Dictionary<string, string>();
            foreach (var pair in Regex.Split(line, @"&"))
	        {
	            var splitted = Regex.Split(pair, @"=");
                // Pairs without exactly one '=' are skipped, and a repeated key makes Add throw.
                if (splitted.Length == 2)
                    result.Add(splitted[0], splitted[1]);
	        }
            return result;
        }

        public bool IsValid
        {
            get
            {
                return Type == new Guid(ProviderSettingsStrings.UriBookmban) &&
                        !String.IsNullOrEmpty(FilePath) && 
                        File.Exists(FilePath);
            }
        }
    }
}
