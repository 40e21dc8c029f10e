/*
 * Reads an attribute on an enum member, found by the member's name through reflection.
 */
using System.Reflection;

namespace MyApp.Common.Extensions;

public static class EnumExtensions
{
    public static TAttribute GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute =>
        value.GetType().GetField(value.ToString())!.GetCustomAttribute<TAttribute>()!;
}
