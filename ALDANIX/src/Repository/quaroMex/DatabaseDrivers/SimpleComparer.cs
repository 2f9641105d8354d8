/*
 * Finds the public instance properties whose values differ between two objects, returning name,
 * current value and original value for each. Each pair goes through AreEqual, made generic over
 * the property's declared type, so EqualityComparer<T>.Default decides: Equals overrides or
 * IEquatable where present, otherwise reference comparison. Only properties of the static type T
 * are compared.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using ALDANIX.Business;

namespace ALDANIX.Repository.quaroMex.DatabaseDrivers
{
    public static class SimpleComparer
    {
        public static List<Tuple<string, object, object>> Differences<T>(T current, T original)
        {
            var diffs = new List<Tuple<string, object, object>>();
            var method = typeof(SimpleComparer)
                .GetMethod("AreEqual", BindingFlags.Static | BindingFlags.NonPublic);

            foreach (var prop in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var propCurrentVal = prop.GetValue(current);
                var propOriginalVal = prop.GetValue(original);

                if (!(bool)method.MakeGenericMethod(prop.PropertyType)
                    .Invoke(null, new[] { propCurrentVal, propOriginalVal }))
                {
                    diffs.Add(Tuple.Create(prop.Name, propCurrentVal, propOriginalVal));
                }
            }

            return diffs;
        }

        static bool AreEqual<T>(T x, T y)
        {
            return EqualityComparer<T>.Default.Equals(x, y);
        }

    }
}
