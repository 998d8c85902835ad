using System.Runtime.CompilerServices;

// The syslog screens (032) are built in their own assembly in the snap-in's namespace; their node opens the snap-in's
// ConfigurationView.
[assembly: InternalsVisibleTo("EllaVan.ChangeReporterSnapIn.Syslog")]
