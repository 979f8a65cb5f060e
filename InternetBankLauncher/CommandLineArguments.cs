/*
 * Parses the launcher's command-line arguments into three read-only properties, matching switch
 * names case-insensitively and skipping any argument it does not recognise.
 */
using System;

namespace InternetBankLauncher
{
    class CommandLineArguments
    {
        public string URL { get; private set; }
        public bool ResetBrowser { get; private set; }
        public bool SharedSetup { get; private set; }

        public CommandLineArguments(string[] args)
        {
            int i = 0;
            while (i < args.Length)
            {
                string arg = args[i];
                if (arg.Equals("-url", StringComparison.OrdinalIgnoreCase))
                {
                    // A trailing -url with no value leaves URL null; otherwise the next argument
                    // gets "#" appended, so "-url x" gives "x#".
                    if (i < args.Length - 1)
                        URL = args[i + 1] + "#";
                    // Steps over the value so it is not read as a switch.
                    i++;
                }
                else if (arg.Equals("-resetBrowser", StringComparison.OrdinalIgnoreCase))
                {
                    ResetBrowser = true;
                }
                else if (arg.Equals("-shared", StringComparison.OrdinalIgnoreCase))
                {
                    SharedSetup = true;
                }

                i++;
            }
        }
    }
}
