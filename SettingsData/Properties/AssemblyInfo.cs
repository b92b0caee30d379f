using System.Runtime.CompilerServices;

// The tests reach the settings file and the libraries' data folder through the internal members.
[assembly: InternalsVisibleTo("Tests")]
