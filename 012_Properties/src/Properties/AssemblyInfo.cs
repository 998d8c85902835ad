using System.Reflection;

[assembly: AssemblyVersion("10.5.11059.0")]
