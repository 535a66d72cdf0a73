// Stand-in for the obfuscator's hidden-string tables that the parts call (StringLookup.StringTable,
// StringResources.StringLookup / Lookup, ModuleLoader.MemoryPatcher). The real tables are not in the suite.
// Nothing is decoded and no text is guessed: every call returns a marker made from the number alone, "#<id>".
namespace StringLookup
{
    public static class StringTable
    {
        public static string GetString(int id) { return "#" + id; }

        public static string Get(int id) { return "#" + id; }

        public static string k9XH1AqvL6(int id) { return "#" + id; }
    }
}

namespace StringResources
{
    public static class StringLookup
    {
        public static string KN8oGWVaMC(int id) { return "#" + id; }
    }

    public static class Lookup
    {
        public static string GetString(int id) { return "#" + id; }
    }
}

namespace ModuleLoader
{
    public static class MemoryPatcher
    {
        public static string DecodeResourceString(int id) { return "#" + id; }
    }
}
