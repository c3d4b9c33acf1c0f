/*
 * Reflection helpers that move between enum values and the attributes on their declared fields, in
 * both directions.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Jaltario.Common.Utils
{
    public static class EnumHelper
    {
        /// <summary>
        /// Finds the enum's field by the value's ToString name, so a combined flags value or an
        /// undefined number finds no field.
        /// </summary>
        public static T GetAttribute<T>(this Enum enumValue) where T : Attribute
        {
            return enumValue.GetType()
                .GetTypeInfo()
                .GetDeclaredField(enumValue.ToString())
                .GetCustomAttribute<T>();
        }

        public static T GetValueByAtribute<T>(this string attributeValue) where T : struct
        {
            Type enumType = typeof(T);
            if (!enumType.GetTypeInfo().IsEnum)
            {
                throw new ArgumentException("T not enum");
            }
            T enumResult = default(T);
            foreach (string name in Enum.GetNames(enumType))
            {
                // Every enum member must carry exactly one EnumMemberAttribute, or Single throws.
                // The loop does not stop at a match, so the last matching member wins, and no
                // match returns default(T).
                if (((EnumMemberAttribute[])enumType.GetRuntimeField(name)
                    .GetCustomAttributes(typeof(EnumMemberAttribute), inherit: true))
                    .Single()
                    .Value == attributeValue)
                {
                    enumResult = (T)Enum.Parse(enumType, name);
                }
            }
            return enumResult;
        }
    }
}
