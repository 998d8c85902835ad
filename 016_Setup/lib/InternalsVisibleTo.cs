using System.Runtime.CompilerServices;

// The project writes no assembly information (GenerateAssemblyInfo is off), so the csproj's InternalsVisibleTo item
// makes no attribute: the tests reach the server's internal classes through this one.
[assembly: InternalsVisibleTo("016_Setup.Tests")]
