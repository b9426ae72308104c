using System.Globalization;

namespace Encore.Utilities
{
    /// <summary>
    /// General helpers.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Tells whether a value parses as a number in the given culture.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="culture">The culture to parse it in.</param>
        /// <returns>True if the value is a number.</returns>
        public static bool IsNumeric(string value, CultureInfo culture)
        {
            double number;
            return double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, culture, out number);
        }
    }
}
