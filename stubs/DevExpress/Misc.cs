// Stand-in for the DevExpress WinForms library, written for this project from its callers
// (the form and the Torvoza framework); it is not the vendor's code. Utils, Data and enums.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum FormatType { None, Numeric, DateTime, Custom }

    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

    /// <summary>How a value is turned into display text: FormatString is "{0:n2}" or "n2".</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        public string Format(object value)
        {
            if (value == null || value is DBNull)
            {
                return "";
            }
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString))
            {
                return value.ToString();
            }
            try
            {
                if (FormatString.Contains("{0"))
                {
                    return string.Format(FormatString, value);
                }
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(FormatString, null) : value.ToString();
            }
            catch (FormatException)
            {
                return value.ToString();
            }
        }
    }

    /// <summary>A key (with modifiers) that presses an editor button.</summary>
    public class KeyShortcut
    {
        public static readonly KeyShortcut Empty = new KeyShortcut(Keys.None);

        public KeyShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; }

        public bool IsExist => Key != Keys.None;
    }

    /// <summary>Colours and font of an editor button.</summary>
    public class SerializableAppearanceObject
    {
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public Font Font { get; set; }

        internal void ApplyTo(Control control)
        {
            if (!ForeColor.IsEmpty)
            {
                control.ForeColor = ForeColor;
            }
            if (!BackColor.IsEmpty)
            {
                control.BackColor = BackColor;
            }
            if (Font != null)
            {
                control.Font = Font;
            }
        }
    }
}

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}
