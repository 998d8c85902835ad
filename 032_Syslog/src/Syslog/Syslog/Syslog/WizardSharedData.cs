using System.Collections.Generic;
using SyslogLib.Rules;
using CRPlatform = sessioninterfaces.ComputerCollectionTypes.Platform;

namespace SyslogLib
{
    /// <summary>
    /// What the pages of the platform wizard hand on to each other.
    /// </summary>
    public class WizardSharedData
    {
        public int PlatformId;

        public List<CRPlatform> AvailablePlatforms = new List<CRPlatform>();

        public bool WriteUnknownMessages;

        public CRPlatform Platform;

        public List<RuleInfo> RulesInfo = new List<RuleInfo>();

        public bool AlreadyChangedRules;
    }
}
