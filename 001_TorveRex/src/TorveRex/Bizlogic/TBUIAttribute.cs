using System;

namespace TorveRex.Bizlogic
{
    /// <summary>
    /// Marks a screen of the client: Key is the module code (M_NewFile ...) or the DisplayType of the material it edits;
    /// IsArea marks a region plug-in's screen, which takes the place of the base one with the same key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TBUIAttribute : Attribute
    {
        public TBUIAttribute(string key, bool isArea)
        {
            Key = key;
            IsArea = isArea;
        }

        public string Key { get; private set; }
        public bool IsArea { get; private set; }
    }
}
