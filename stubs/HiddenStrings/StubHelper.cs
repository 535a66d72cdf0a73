// Stand-in for the obfuscator's start-up stub (BaseInit.StubHelper) that some 012 region classes call from their
// constructors. The real stub prepares the hidden-string tables; there is nothing to prepare here.
namespace BaseInit
{
    public static class StubHelper
    {
        public static void Initialize() { }
    }
}
