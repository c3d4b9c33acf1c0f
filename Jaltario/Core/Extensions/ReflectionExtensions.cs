using System;
using System.Linq;
using System.Reflection;

namespace Jaltario.Core.Extensions
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// The property's attribute of type T, or null when it has none.
        /// </summary>
        public static T GetAttribute<T>(this PropertyInfo property) where T : Attribute
        {
            return property.GetCustomAttribute<T>();
        }

        /// <summary>
        /// The type's first attribute of type T, or null when it has none.
        /// </summary>
        public static T GetAttribute<T>(this Type type) where T : Attribute
        {
            return type.GetTypeInfo().GetCustomAttributes<T>(true).FirstOrDefault();
        }
    }
}
