using System;
using System.IO;
using System.Linq;
using System.Reflection;
using LorroLin.Reg;

namespace LorroLin.Context
{
    /// <summary>
    /// The region plug-in of the client: the TorveRex.UI.*.dll beside the program that holds the area's classes
    /// (namespace TorveRex.Bizlogic.&lt;SoftWareArea&gt;, where TBContext looks them up); its screens are registered.
    /// </summary>
    public static class UIContext
    {
        public static Assembly RegionAssembly { get; private set; }

        public static Assembly LoadRegion(string area)
        {
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "TorveRex.UI.*.dll"))
            {
                Assembly assembly = Assembly.LoadFrom(file);
                if (GetTypes(assembly).Any(t => t.Namespace == "TorveRex.Bizlogic." + area))
                {
                    TBUIReg.Register(assembly);
                    return RegionAssembly = assembly;
                }
            }
            throw new Exception("未找到区域“" + area + "”的插件！");
        }

        /// <summary>The types of an assembly; those whose references cannot load are left out.</summary>
        public static Type[] GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
