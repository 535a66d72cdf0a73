/*
 * Queries a new external proxy with a caller-supplied string dictionary and returns one field of
 * its result: DogNum through a ref parameter, or ProductYXQ or CompanyName as return values. Each
 * method passes a different second argument and turns a non-empty ErrorInfo into an exception, and
 * no state is kept between calls.
 */
using System;
using System.Collections.Generic;

namespace LorroLin
{
    public class Sense5
    {
        /// <summary>
        /// A null module returns false and leaves strDogNum unchanged, while the instance methods
        /// throw instead; true means strDogNum was assigned.
        /// </summary>
        public static bool GetDogsInfo(ref string strDogNum, Dictionary<string, string> module)
        {
            if (module == null)
            {
                return false;
            }
            TorveRex.Bizlogic.Common.AllOneInfo info = new TorveRex.Bizlogic.Common.ZtbAllOneExternalProxy().GetDogsInfo(module, "");
            // Proxy errors throw rather than return false, so callers must both catch exceptions
            // and check the result.
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                throw new Exception(info.ErrorInfo);
            }
            strDogNum = info.DogNum;
            return true;
        }

        /// <summary>
        /// 获取产品有效期
        /// </summary>
        public string GetProductYXQ(Dictionary<string, string> module)
        {
            if (module == null)
            {
                throw new Exception("加密锁模块为空！");
            }
            TorveRex.Bizlogic.Common.AllOneInfo info = new TorveRex.Bizlogic.Common.ZtbAllOneExternalProxy().GetDogsInfo(module, "1");
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                throw new Exception(info.ErrorInfo);
            }
            return info.ProductYXQ;
        }

        /// <summary>
        /// 获取公司名称
        /// </summary>
        public string GetCompanyName(Dictionary<string, string> module)
        {
            if (module == null)
            {
                throw new Exception("加密锁模块为空！");
            }
            // Same steps as GetProductYXQ; only the second argument and the field read differ.
            TorveRex.Bizlogic.Common.AllOneInfo info = new TorveRex.Bizlogic.Common.ZtbAllOneExternalProxy().GetDogsInfo(module, "2");
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                throw new Exception(info.ErrorInfo);
            }
            return info.CompanyName;
        }
    }
}
