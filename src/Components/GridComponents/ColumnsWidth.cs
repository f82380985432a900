using System;
using System.Reflection;

namespace GaldaTra.Common.Components.GridComponents
{
    /// <summary>
    /// Default grid column widths in pixels. Each constant's name matches the grid field it sizes.
    /// </summary>
    public class ColumnsWidth
    {
        // Constants representing the widths of different columns
        public const string LineNumber = "20";
        public const string ProductName = "300";
        public const string ProductCode = "172";
        public const string CategoryName = "190";
        public const string UnitOfMeasuresId = "170";
        public const string UnitName = "150";


        // Method to get the width of a column based on its field name
        public static String GetColumnWidth(String field)
        {
            // Get all fields of the ColumnsWidth class
            FieldInfo[] fields = typeof(ColumnsWidth).GetFields(BindingFlags.Static | BindingFlags.Public);
            // Iterate through each field
            foreach (var constant in fields)
            {
                // Check if the current field's name matches the provided field name
                if (constant.Name == field)
                {
                    // Return the width associated with this field
                    return constant.GetValue(null)?.ToString() ?? "80";
                }
            }
            // Return a default width of "80" if the field is not found
            return "80";
        }
    }
}
