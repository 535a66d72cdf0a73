// Stand-in for the customer plug-in customerdll\CodeTableChangeException.dll (the maker's, not in the suite): 012's bill
// checks (ImportCheckBase.FindQDMethod) load it to turn each schema message into the region's wording. The regions'
// wording tables are not here, so every message is kept as the schema check wrote it.
namespace DelSole.RegionTableChange
{
    public static class CodeTableChange
    {
        /// <summary>The message of the kind code (e.g. XSDExceptionCode) in the region's words: here the message itself.</summary>
        public static string Convert(string code, string message)
        {
            return message;
        }
    }
}
