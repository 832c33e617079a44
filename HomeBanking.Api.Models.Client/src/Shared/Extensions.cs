using System;

namespace HomeBanking.Api.Models.Shared.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Null for a reference type, the boxed zero value for a value type.
        /// </summary>
        public static object GetDefault(this Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
