/*
 * Reads attribute text from enum members by reflection: GetDescription returns a
 * DescriptionAttribute's text and GetColumn a ColumnAttribute's Column, each falling back to an
 * empty string.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Lannetra.Common.Datev.ImExport.Utils
{
    public static class EnumExtension
    {
        public static string GetDescription(this Enum value)
        {
            if (value != null)
            {
                // The member name from ToString finds the field, so an undefined cast or combined
                // flags yields no field and an empty result.
                FieldInfo fi = value.GetType().GetField(value.ToString());
                if (fi != null)
                {
                    DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), true);
                    if ((attributes.Length > 0))
                        return attributes[0].Description;
                }
            }
            return string.Empty;
        }

        public static string GetColumn(this Enum value)
        {
            if (value != null)
            {
                FieldInfo fi = value.GetType().GetField(value.ToString());
                if (fi != null)
                {
                    var attributes = (ColumnAttribute[])fi.GetCustomAttributes(typeof(ColumnAttribute), true);
                    // Only the first matching attribute counts when several are present.
                    if (attributes.Length > 0)
                        return attributes[0].Column;
                }
            }
            return string.Empty;
        }
    }
}
