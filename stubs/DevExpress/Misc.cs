// Stand-in for the DevExpress WinForms library, written for this project from its callers
// (the form and the Torvoza framework); it is not the vendor's code. Utils, Data and enums.
using System;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum FormatType { None, Numeric }

    public enum EditorShowMode { Default, Click }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        public string Format(object value) => Apply(FormatType == FormatType.None ? "" : FormatString, value);

        internal static string Apply(string format, object value)
        {
            if (value == null || value is DBNull)
            {
                return "";
            }
            if (format.Contains("{0"))
            {
                return string.Format(format, value);
            }
            return format != "" && value is IFormattable formattable ? formattable.ToString(format, null) : value.ToString();
        }
    }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key)
        {
            Key = key;
        }

        internal Keys Key { get; }
    }

    public class SerializableAppearanceObject
    {
    }
}

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, None }
}
