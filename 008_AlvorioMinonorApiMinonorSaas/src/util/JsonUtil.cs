using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;


namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class JsonUtil
    {
        /// <summary>
        /// 将对象转换为string串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string objectToJson(object obj)
        {
            return objectToJson(obj, "yyyy-MM-dd HH:mm:ss");
        }
        public static string objectToJson(object obj,string dateFormat)
        {
            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();
            timeFormat.DateTimeFormat = dateFormat;
            return JsonConvert.SerializeObject(obj, Formatting.None, timeFormat);
        }

        /// <summary>
        /// json数组字符串转换为对象列表
        /// </summary>
        /// <typeparam name="X"></typeparam>
        /// <param name="jsonString"></param>
        /// <param name="dateFormat"></param>
        /// <returns></returns>
        public static List<X> jsonToList<X>(string jsonString, string dateFormat) {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Converters.Add(new IsoDateTimeConverter() { DateTimeFormat = dateFormat });
            return JsonConvert.DeserializeObject<List<X>>(jsonString, settings);
        }


        /// <summary>
        /// string串转换为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T jsonToObject<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// string串转换为对象  属性不匹配
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T jsonToObject1<T>(string value,string dateFormat)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Converters.Add(new IsoDateTimeConverter() { DateTimeFormat = dateFormat });
            return JsonConvert.DeserializeObject<T>(value,settings);
        }

        public static string getString(JObject json,string key)
        {
            if (json == null)
            {
                return "";
            }
            if (json?[key] == null)
            {
                return "";
            }
            object obj = json[key];
            if (obj == null)
            {
                return "";
            }
            string value = obj.ToString();
            if ("null".Equals(value) || "\"null\"".Equals(value) || "NULL".Equals(value) || "\"NULL\"".Equals(value))
            {
                return "";
            }
            return value;
        }
    }
}
