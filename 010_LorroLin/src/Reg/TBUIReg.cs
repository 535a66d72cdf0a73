using System;
using System.Collections.Generic;
using System.Reflection;
using LorroLin.Context;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.global;
using TorveRex.UI;

namespace LorroLin.Reg
{
    /// <summary>
    /// Registers the client's screens and modules by key ([TBUI(key, isArea)]) in TBContext.FormTypelst: the base
    /// ones of TorveRex.UI and LorroLin, then the region plug-in's, which take the place of a base one with the same key.
    /// </summary>
    public static class TBUIReg
    {
        public static void Register(Assembly region)
        {
            Dictionary<string, Type> forms = TBContext.Instance.FormTypelst;
            forms.Clear();
            foreach (Assembly assembly in new[] { typeof(BaseForm).Assembly, typeof(TBUIReg).Assembly, region })
                foreach (Type type in UIContext.GetTypes(assembly))
                    foreach (TBUIAttribute attribute in type.GetCustomAttributes(typeof(TBUIAttribute), false))
                        forms[attribute.Key] = type;
        }

        /// <summary>The screen or module registered for key; null when there is none.</summary>
        public static Type GetUIType(string key)
        {
            Type type;
            return TBContext.Instance.FormTypelst.TryGetValue(key, out type) ? type : null;
        }
    }
}
