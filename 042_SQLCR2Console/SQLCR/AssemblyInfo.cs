using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("EllaVan SQL Change Reporter")]
[assembly: AssemblyProduct("EllaVan SQL Change Reporter")]
[assembly: AssemblyVersion("2.5.3.0")]
[assembly: AssemblyFileVersion("2.5.3.0")]
[assembly: InternalsVisibleTo("042_SQLCR2Console.Tests")]
