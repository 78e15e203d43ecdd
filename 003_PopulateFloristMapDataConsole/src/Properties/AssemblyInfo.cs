using System.Runtime.CompilerServices;

// The tests point Properties.Settings at the address service they start.
[assembly: InternalsVisibleTo("PopulateFloristMapDataConsole.Tests")]
