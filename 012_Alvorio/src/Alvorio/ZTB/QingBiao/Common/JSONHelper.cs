/*
 * Wraps Newtonsoft.Json's JsonConvert with static methods that serialize any object to JSON text
 * and deserialize it into a given type.
 */
using Newtonsoft.Json;

namespace Alvorio.ZTB.QingBiao.Common
{
    public static class JSONHelper
    {
        public static string JsonSerializer(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }


        public static T DeserializeObject<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data);
        }
    }
}
