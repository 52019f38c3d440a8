// Stand-in for the DataBuilder package: Director imports its namespace and uses nothing from it.
namespace DataBuilder
{
	internal static class Imported { }
}
