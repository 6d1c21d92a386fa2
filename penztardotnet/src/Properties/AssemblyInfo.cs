using System.Reflection;


[assembly: AssemblyTitle("penztardotnet")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("penztardotnet")]
[assembly: AssemblyCopyright("Copyright ©  2016")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("1.23.7.21")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("penztardotnet.Tests")]
