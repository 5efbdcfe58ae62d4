/*
 * Uses reflection to report whether a command holds no values in its string and nullable
 * value-type properties, skipping any property names the caller excludes. Properties of other
 * types are never checked, so a command with no such properties counts as empty.
 */
using dalrimex.CQRS.Base.Command;
using System.Reflection;

namespace dalrimex.CQRS.Extensions.Command;

public static class CommandExtension
{
    public static bool IsEmpty<T>(this CommandBase<T> command, params string[] excludesProperties)
    {
        var properties = command.GetType().GetProperties()
            .Where(p =>
                (p.PropertyType == typeof(string) || Nullable.GetUnderlyingType(p.PropertyType) != null)
                && IsNotNavigationProperty(p.PropertyType)
            )
            .ToList();

        properties = properties.Where(p => !excludesProperties.Contains(p.Name)).ToList();

        var isEmpty = true;

        // The loop stops at the first property that holds a value. An empty string counts as
        // empty, but a nullable int holding 0 counts as set, because only null is tested.
        for (int i = 0; i < properties.Count && isEmpty; i++)
        {
            var property = properties[i];
            var value = property.GetValue(command);

            if (property.PropertyType == typeof(string))
            {
                isEmpty = string.IsNullOrEmpty(value?.ToString());
            }
            else
            {
                isEmpty = value == null;
            }
        }

        return isEmpty;
    }

    private static bool IsNotNavigationProperty(Type type)
    {
        var underlyingType = Nullable.GetUnderlyingType(type);
        if (underlyingType != null)
        {
            return IsNotNavigationProperty(underlyingType);
        }

        return type.IsValueType || type == typeof(string);
    }
}
