/*
 * Holds one process-wide context object, created on the first read of Instance. Every caller that
 * reads it shares its public logger, parameter dictionary, CA handle and PDF handle.
 */
using AlvorioCaDotNet;
using log4net;
using System.Collections.Generic;

namespace TorveRex.Bizlogic
{
    public class iWebContext
    {
        // 声明一个私有静态成员,用于存储该类的唯一实例
        private static iWebContext _instance;
        public ILog myLogger = null;
        public Dictionary<string, string> Dic_Param = new Dictionary<string, string>();

        public CABase Cabase = null;
        public Alvorio.ZTB.WebControls.EpDocShowCtl.IPdf PDFBase = null;
        // 私有构造函数,防止外部实例化
        private iWebContext()
        {
            
        } 
    
        // 声明一个公共的静态属性,用于获取该类的唯一实例
        public static iWebContext Instance
    {
            get 
            {
                // The object is built only on the first read, and every later read returns that
                // same object.
                if (_instance == null)
                {
                    _instance = new iWebContext();
                }
                return _instance; 
            }
    } 
}
}
