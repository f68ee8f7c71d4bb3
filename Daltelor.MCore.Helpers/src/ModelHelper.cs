/*
 * Copies property values by name from a source object into a new TDestination using reflection,
 * for a single object or for each item of a sequence.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Daltelor.MCore.Helpers
{
    public static class ModelHelper
    {
        /// <summary>
        /// Only writable destination properties that have a same-named property on the static type
        /// TSource are copied. Values are assigned without conversion, so mismatched types make
        /// SetValue throw, and reference values are shared rather than cloned.
        /// </summary>
        public static TDestination MapToObject<TSource, TDestination>(this TSource objSource) where TSource : class where TDestination : new()
        {
            //Type D want to map to
            var typeDest = typeof(TDestination);
            //Type S want to be mapped from
            var typeSource = typeof(TSource);
            var objDestination = new TDestination();
            var propertiesDest = typeDest.GetProperties();

            foreach (var propDest in propertiesDest)
            {
                if (propDest.CanWrite)
                {
                    var propSource = typeSource.GetProperty(propDest.Name);
                    if (propSource != null)
                    {
                        propDest.SetValue(objDestination, propSource.GetValue(objSource));
                    }
                }
            }

            return objDestination;
        }

        /// <summary>
        /// Output order follows the input order. Each element goes through the single-object
        /// overload, so a null element throws.
        /// </summary>
        public static List<TDestination> MapToObject<TSource, TDestination>(this IEnumerable<TSource> lstSource) where TSource : class where TDestination : new()
        {
            var destinations = new List<TDestination>();
            foreach (var source in lstSource)
            {
                destinations.Add(MapToObject<TSource, TDestination>(source));
            }
            return destinations;
        }
    }
}
