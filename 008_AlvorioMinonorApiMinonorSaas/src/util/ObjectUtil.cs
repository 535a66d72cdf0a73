/*
 * Copies an object's public property values into a dictionary keyed by property name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class ObjectUtil
    {
        public static Dictionary<String, Object> ObjectToMap(Object zone)
        {
            Dictionary<String, Object> infoLeader = new Dictionary<String, Object>();
            // Reads only public properties, so fields are left out, including the private fields
            // of the chain domain classes. A null zone throws NullReferenceException here.
            PropertyInfo[] properties = zone.GetType().GetProperties();

            foreach (PropertyInfo p in properties)
            {
                // Stores each value as the getter returns it, null included. An indexer property
                // would throw here, because no index is passed.
                infoLeader.Add(p.Name, p.GetValue(zone, null));
            }
            return infoLeader;
        }
    }
}
