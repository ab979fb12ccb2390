// Stand-in for Volo.Abp.Data (extra properties, concurrency stamps), which no registry here serves.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Data
{
    public class ExtraPropertyDictionary : Dictionary<string, object>
    {
    }

    public interface IHasExtraProperties
    {
        ExtraPropertyDictionary ExtraProperties { get; }
    }

    public static class HasExtraPropertiesExtensions
    {
        /// <summary>
        /// There is no validate parameter here, so no extension property rules are checked, unlike
        /// ABP's SetProperty.
        /// </summary>
        public static TSource SetProperty<TSource>(this TSource source, string name, object value)
            where TSource : IHasExtraProperties
        {
            source.ExtraProperties[name] = value;
            return source;
        }

        /// <summary>
        /// A value that came back from JSON as a JsonElement is converted to T.
        /// </summary>
        public static T GetProperty<T>(this IHasExtraProperties source, string name, T defaultValue = default)
        {
            if (!source.ExtraProperties.TryGetValue(name, out var value) || value == null)
            {
                return defaultValue;
            }
            if (value is T typed)
            {
                return typed;
            }
            if (value is JsonElement element)
            {
                if (typeof(T) == typeof(string))
                {
                    return (T)(object)(element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText());
                }
                // This stub deserializes non-primitive types, whereas ABP's GetProperty<T> throws
                // for them.
                return element.Deserialize<T>();
            }
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class HasConcurrencyStampExtensions
    {
        public static void SetConcurrencyStampIfNotNull(this IHasConcurrencyStamp entity, string concurrencyStamp)
        {
            if (!concurrencyStamp.IsNullOrEmpty())
            {
                entity.ConcurrencyStamp = concurrencyStamp;
            }
        }
    }
}
