// Stand-in for the maker's framework COSystemLib, which cannot be had: the library's files name
// these namespaces in using directives but call nothing in them.
namespace COSystemLib.Ado { internal static class Namespace { } }
namespace COSystemLib.DB.SqlEntity { internal static class Namespace { } }
namespace COSystemLib.DB.ExecCommand { internal static class Namespace { } }
