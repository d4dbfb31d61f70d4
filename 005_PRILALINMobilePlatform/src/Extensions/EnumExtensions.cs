using System;
using System.ComponentModel;
using System.Reflection;

namespace PRILALIN.Mobile.Platform.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the value's [Description], or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            return value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
