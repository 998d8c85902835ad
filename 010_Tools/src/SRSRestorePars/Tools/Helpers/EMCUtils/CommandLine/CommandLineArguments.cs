using System;
using System.Collections.Generic;

namespace EllaVanLib.CommandLine
{
    /// <summary>
    /// The arguments of a command line "verb key=value key=value ...": the verb is the first argument, each other one a
    /// key and its value. Where Names lists the keys, another key is refused.
    /// </summary>
    public abstract class CommandLineArguments
    {
        protected Dictionary<string, string> arguments = new Dictionary<string, string>();

        protected CommandLineArguments()
        {
        }

        protected CommandLineArguments(string[] args)
        {
            ParseCommandLineArguments(args);
        }

        protected abstract string[] Names { get; }

        public Dictionary<string, string> Arguments
        {
            get { return arguments; }
        }

        protected virtual void ParseCommandLineArguments(string[] args)
        {
            for (int i = 1; i < args.Length; i++)
            {
                int separator = args[i].IndexOf('=');
                if (separator <= 0)
                    throw new ArgumentException("The argument " + args[i] + " is not key=value.");
                string key = args[i].Substring(0, separator);
                if (Names != null && Array.IndexOf(Names, key) < 0)
                    throw new ArgumentException("Unknown argument " + key + ".");
                arguments[key] = args[i].Substring(separator + 1);
            }
        }
    }
}
