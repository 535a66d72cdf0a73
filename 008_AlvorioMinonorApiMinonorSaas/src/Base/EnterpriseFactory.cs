using Alvorio.Minonor.Api.MinonorSaas.util;
using System;
using System.Reflection;

namespace Alvorio.Minonor.Api.MinonorSaas.Base
{
    /// <summary>
    /// Creates enterprise handlers by class name through reflection on this assembly.
    /// </summary>
    public class EnterpriseFactory
    {
        public static IDCEnterprise getInstance(string ClsName)
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // CreateInstance returns null when no type matches, so a wrong name gives null
                // rather than an exception.
                return (IDCEnterprise)assembly.CreateInstance("Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls." + ClsName);
            }
            catch (Exception x)
            {
                // Wraps any failure, for example a type that does not implement IDCEnterprise, and
                // keeps the cause as the inner exception.
                throw new Exception("获取处理类实例化对象异常：", x);
            }
        }
    }
}
