using System.Runtime.CompilerServices;

// The tests of this program (tests/AppDelivery.Tests) drive its internal workers and screens.
[assembly: InternalsVisibleTo("AppDelivery.Tests")]
