/*
 * Returns a syslog node for a configuration object and refreshes options.
 */
using System;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface ICustomizableSyslogPlatforms
    {
        Object GetSyslogNode(Object configuration);
        void UpdateOptions();
    }
}
