/*
 * Serialises and deserialises objects with Json.NET, using a resolver that also handles non-public
 * instance fields and an optional fixed date format. Every conversion method builds fresh settings
 * through fieldSettings, which pairs the shared resolver with an IsoDateTimeConverter when a
 * format is given. getString is separate: it reads one key from a JObject and returns empty text
 * when the value is null or missing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class JsonUtil
    {
        /// <summary>
        /// The request and reply classes keep their data in private fields behind get/set methods,
        /// so every (de)serialisation of them reads and writes fields (and the few auto-properties).
        /// </summary>
        private static readonly IContractResolver fieldResolver = new FieldContractResolver();

        /// <summary>
        /// A null dateFormat keeps Json.NET's default date handling. Otherwise every DateTime is
        /// written and read with exactly that format.
        /// </summary>
        public static JsonSerializerSettings fieldSettings(string dateFormat)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = fieldResolver;
            if (dateFormat != null)
            {
                settings.Converters.Add(new IsoDateTimeConverter() { DateTimeFormat = dateFormat });
            }
            return settings;
        }

        private class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // Starts from the members Json.NET would choose anyway, and then appends the
                // non-public fields.
                List<MemberInfo> members = base.GetSerializableMembers(objectType);
                // Walks up the base types so that private fields declared in parent classes are
                // included too. It stops before object.
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Skips compiler-generated fields, such as auto-property backing fields,
                        // so that an auto-property is not emitted twice.
                        if (!field.IsDefined(typeof(CompilerGeneratedAttribute), false))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                // Marks every member as both readable and writable, so private fields are written
                // out and filled back in.
                property.Readable = property.Writable = true;
                return property;
            }
        }

        /// <summary>
        /// 将对象转换为string串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string objectToJson(object obj)
        {
            // Dates default to the 24-hour format "yyyy-MM-dd HH:mm:ss".
            return objectToJson(obj, "yyyy-MM-dd HH:mm:ss");
        }
        public static string objectToJson(object obj,string dateFormat)
        {
            return JsonConvert.SerializeObject(obj, Formatting.None, fieldSettings(dateFormat));
        }

        /// <summary>
        /// json数组字符串转换为对象列表
        /// </summary>
        /// <typeparam name="X"></typeparam>
        /// <param name="jsonString"></param>
        /// <param name="dateFormat"></param>
        /// <returns></returns>
        public static List<X> jsonToList<X>(string jsonString, string dateFormat) {
            // Expects a JSON array. When a format is given, the date strings in it must follow
            // that format.
            return JsonConvert.DeserializeObject<List<X>>(jsonString, fieldSettings(dateFormat));
        }


        /// <summary>
        /// string串转换为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T jsonToObject<T>(string value)
        {
            // Uses no date converter, so dates follow Json.NET's default parsing.
            return JsonConvert.DeserializeObject<T>(value, fieldSettings(null));
        }

        /// <summary>
        /// string串转换为对象  属性不匹配
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T jsonToObject1<T>(string value,string dateFormat)
        {
            return JsonConvert.DeserializeObject<T>(value, fieldSettings(dateFormat));
        }

        public static string getString(JObject json,string key)
        {
            if (json == null)
            {
                return "";
            }
            // The null-conditional index returns null when the key is absent, which gives "".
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
            // The text "null" or "NULL", with or without quotes, counts as missing and returns "".
            // Other casings, such as "Null", pass through unchanged.
            if ("null".Equals(value) || "\"null\"".Equals(value) || "NULL".Equals(value) || "\"NULL\"".Equals(value))
            {
                return "";
            }
            return value;
        }
    }
}
