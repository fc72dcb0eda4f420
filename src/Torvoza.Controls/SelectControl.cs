/*
 * A DevExpress button editor that picks one row of a DataTable, either through a selection dialog
 * opened by the button or by typing a code and leaving the field. Both paths end in SelectRow,
 * which sets Display first and then Value. Each setter trims its input, ignores unchanged values,
 * redraws the text and pushes the new value to its data binding. ShowText clears IsModified, so
 * only text the user typed is looked up again on Validating.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Torvoza.Core;

namespace Torvoza.Controls
{
    /// <summary>
    /// 选择框：按钮（或 F4）从 DataSource 中选一行，或输入编号查找；Value 与 Display 可绑定
    /// </summary>
    public class SelectControl : ButtonEdit
    {
        /// <summary>
        /// Trimmed and never null; while it is empty the box shows nothing, whatever Display holds.
        /// </summary>
        private string _value = "";
        private string _display = "";

        public SelectControl()
        {
            Validating += SelectControl_Validating;
        }

        public DataTable DataSource { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        /// <summary>
        /// Placed between code and name in the text: value A01, separator / and display Red show as
        /// A01/Red. Validating splits on it again and falls back to / when it is null.
        /// </summary>
        public string Separator { get; set; }

        [Browsable(false)]
        public DataRow CurrentRow { get; set; }

        [Bindable(true)]
        public string Value
        {
            get { return _value; }
            set
            {
                string newValue = ConvertService.ConvertToString(value).Trim();
                // Equal values return early, so reloading a bound value neither redraws the box
                // nor writes back.
                if (newValue == _value)
                {
                    return;
                }
                _value = newValue;
                ShowText();
                WriteBinding("Value", _value);
            }
        }

        [Bindable(true)]
        public string Display
        {
            get { return _display; }
            set
            {
                string newDisplay = ConvertService.ConvertToString(value).Trim();
                if (newDisplay == _display)
                {
                    return;
                }
                _display = newDisplay;
                ShowText();
                WriteBinding("Display", _display);
            }
        }

        private void ShowText()
        {
            Text = _value == "" ? "" : _value + Separator + _display;
            IsModified = false;
        }

        /// <summary>
        /// 值改变时立即写回绑定的数据（数据源本身的值不再写）
        /// </summary>
        private void WriteBinding(string propertyName, string value)
        {
            foreach (Binding binding in DataBindings)
            {
                // Only bindings of the given property that have a current row are written, and an
                // empty list has no current row.
                if (binding.PropertyName != propertyName || binding.BindingManagerBase == null || binding.BindingManagerBase.Count == 0)
                {
                    continue;
                }
                DataRowView current = binding.BindingManagerBase.Current as DataRowView;
                // The write is skipped when the bound field already holds the same trimmed text,
                // so loading a row into the control does not dirty it. A current item that is not
                // a DataRowView is always written.
                if (current == null || ConvertService.ConvertToString(current[binding.BindingMemberInfo.BindingField]).Trim() != value)
                {
                    binding.WriteValue();
                }
            }
        }

        private void SelectRow(DataRow row)
        {
            CurrentRow = row;
            // Display is set before Value so that ShowText already has the new name when Value
            // changes. A null row clears both, and the empty Value leaves the box blank.
            Display = row == null ? "" : ConvertService.ConvertToString(row[DisplayMember]);
            Value = row == null ? "" : ConvertService.ConvertToString(row[ValueMember]);
        }

        protected override void OnClickButton(EditorButton button)
        {
            base.OnClickButton(button);
            // Read-only editors and editors without a data source open nothing.
            if (Properties.ReadOnly || DataSource == null)
            {
                return;
            }
            using (SelectForm form = new SelectForm())
            {
                form.FilterFieldID = ValueMember;
                form.FilterTable = DataSource;
                // The dialog gets the code and name columns with captions for code and name, and
                // only an OK result changes the selection.
                form.FieldList = new[] { ValueMember, DisplayMember };
                form.FieldCaptionList = new[] { "编号", "名称" };
                if (form.ShowDialog() == DialogResult.OK)
                {
                    SelectRow(form.DataRowReturn);
                }
            }
        }

        /// <summary>
        /// 输入的编号在 DataSource 中查找；找不到时清空
        /// </summary>
        private void SelectControl_Validating(object sender, CancelEventArgs e)
        {
            // Text set by code, or left unchanged by the user, is not looked up.
            if (!IsModified || DataSource == null)
            {
                return;
            }
            // Only the part before the separator counts, so editing A01/Red to A02/Red searches
            // for A02. A code with no match passes null to SelectRow and clears the selection.
            string typed = Text.Split(new[] { Separator ?? "/" }, StringSplitOptions.None)[0].Trim();
            SelectRow(DataSource.Select().FirstOrDefault(dr => ConvertService.ConvertToString(dr[ValueMember]).Trim() == typed));
        }
    }
}
