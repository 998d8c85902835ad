using System.Runtime.CompilerServices;

// DB_Utils, built in 031 (EllaVan.SqlWizard), reads the database messages of AbsoleteResources.
[assembly: InternalsVisibleTo("EllaVan.SqlWizard")]
