/*
 * Turns database and UI values into string, decimal, int, DateTime and bool. Null and DBNull give
 * the type's empty value, and for the non-string conversions blank text does too. Numbers are read
 * with the invariant culture, and ConvertToInt goes through ConvertToDecimal.
 */
using System;
using System.Globalization;

namespace Torvoza.Core
{
    /// <summary>
    /// 数据类型转换：null 与 DBNull 得到该类型的空值
    /// </summary>
    public static class ConvertService
    {
        private static bool IsEmpty(object value)
        {
            // Whitespace-only text counts as empty, so "  " converts to 0, MinValue or false.
            return value == null || value == DBNull.Value || (value is string && ((string)value).Trim() == "");
        }

        public static string ConvertToString(object value)
        {
            // Text is not trimmed here; callers trim where they need to.
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        /// <summary>
        /// 小数部分截去，例如 2.9 得 2
        /// </summary>
        public static int ConvertToInt(object value)
        {
            // Truncation is toward zero, so -2.9 gives -2. A value beyond the int range throws
            // OverflowException from the decimal cast.
            return (int)decimal.Truncate(ConvertToDecimal(value));
        }

        /// <summary>
        /// 非数字的文本抛出 FormatException
        /// </summary>
        public static decimal ConvertToDecimal(object value)
        {
            if (IsEmpty(value))
            {
                return 0;
            }
            if (value is string)
            {
                // NumberStyles.Number accepts a sign, thousands separators and a decimal point, so
                // "1,234.5" gives 1234.5.
                return decimal.Parse(((string)value).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public static DateTime ConvertToDateTime(object value)
        {
            if (IsEmpty(value))
            {
                return DateTime.MinValue;
            }
            return value is DateTime ? (DateTime)value : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        public static bool ConvertToBool(object value)
        {
            if (IsEmpty(value))
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            string text = value.ToString().Trim();
            if (text.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            decimal number;
            // Any other text is true only when it is a nonzero number, so "2" is true while "yes"
            // and "false" are false.
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number) && number != 0;
        }
    }
}
