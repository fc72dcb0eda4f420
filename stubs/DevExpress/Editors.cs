// Stand-in for the DevExpress WinForms library, written for this project from its callers
// (the form and the Torvoza framework); it is not the vendor's code. Editors on WinForms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { MiddleCenter }

    internal static class EditValues
    {
        public static bool IsEmpty(object value) => value == null || value is DBNull || (value is string s && s.Length == 0);

        public static bool Same(object a, object b) => IsEmpty(a) ? IsEmpty(b) : !IsEmpty(b) && a.Equals(b);

        public static bool TryDecimal(object value, out decimal number) =>
            decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out number);

        public static bool ToBool(object value) =>
            value is bool b ? b : "true".Equals(value as string, StringComparison.OrdinalIgnoreCase) || (TryDecimal(value, out decimal number) && number != 0);

        public static string ToText(object value)
        {
            if (value is DateTime date)
            {
                return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            return IsEmpty(value) ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    internal class InnerTextBox : TextBox
    {
        public Func<Keys, bool> InputKey { get; set; }

        protected override bool IsInputKey(Keys keyData) => (InputKey != null && InputKey(keyData)) || base.IsInputKey(keyData);
    }

    public abstract class BaseEdit : Control
    {
        private readonly List<IBindingList> followed = new List<IBindingList>();
        private readonly ErrorProvider errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
        private object editValue;
        private bool showing;
        private bool writing;

        protected BaseEdit()
        {
            Properties = CreateRepositoryItem();
            Properties.OwnerEdit = this;
            InnerControl = CreateInnerControl();
            InnerControl.Dock = DockStyle.Fill;
            InnerControl.KeyDown += (s, e) => OnInnerKeyDown(e);
            Controls.Add(InnerControl);
            Size = new Size(100, 21);
            DataBindings.CollectionChanged += OnBindingsChanged;
            Disposed += (s, e) =>
            {
                errorProvider.Dispose();
                followed.ForEach(list => list.ListChanged -= OnBoundListChanged);
            };
        }

        public event EventHandler EditValueChanged;

        public RepositoryItem Properties { get; }

        public object EditValue
        {
            get => editValue;
            set => SetEditValue(value, true);
        }

        public override string Text
        {
            get => InnerControl?.Text ?? base.Text;
            set
            {
                if (InnerControl != null)
                {
                    InnerControl.Text = value;
                }
                else
                {
                    base.Text = value;
                }
            }
        }

        public bool IsModified { get; set; }
        public bool EnterMoveNextControl { get; set; }
        public bool AutoSizeInLayoutControl { get; set; }

        public string ErrorText
        {
            get => errorProvider.GetError(this);
            set => errorProvider.SetError(this, value ?? "");
        }

        protected Control InnerControl { get; }

        protected abstract RepositoryItem CreateRepositoryItem();

        protected abstract Control CreateInnerControl();

        protected abstract void ShowEditValue(object value);

        protected abstract object ReadInnerValue();

        protected internal virtual void OnPropertiesChanged()
        {
        }

        protected void InnerValueChanged()
        {
            if (!showing)
            {
                SetEditValue(ReadInnerValue(), false);
            }
        }

        protected void RefreshDisplay()
        {
            showing = true;
            try
            {
                ShowEditValue(editValue);
            }
            finally
            {
                showing = false;
            }
        }

        private void SetEditValue(object value, bool show)
        {
            bool changed = !EditValues.Same(editValue, value);
            editValue = value;
            if (show && !showing)
            {
                RefreshDisplay();
            }
            if (!changed)
            {
                return;
            }
            bool fromSource = IsSourceValue(value);
            if (!fromSource)
            {
                IsModified = true;
            }
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            if (!fromSource)
            {
                WriteBindings();
            }
        }

        /// <summary>
        /// A new EditValue binding has shown its source's value (Mono pushes it before the binding is
        /// listed): not a change. Follows the bound lists, see OnBoundListChanged.
        /// </summary>
        private void OnBindingsChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add && e.Element is Binding added && added.PropertyName == "EditValue")
            {
                IsModified = false;
            }
            followed.ForEach(list => list.ListChanged -= OnBoundListChanged);
            followed.Clear();
            foreach (Binding binding in DataBindings)
            {
                if (binding.BindingManagerBase is CurrencyManager manager && manager.List is IBindingList list && !followed.Contains(list))
                {
                    list.ListChanged += OnBoundListChanged;
                    followed.Add(list);
                }
            }
        }

        /// <summary>
        /// Under Mono a CurrencyManager stops pushing row changes to its bindings once
        /// EndCurrentEdit() ran, and an emptied list leaves the old value shown, so the editor reads
        /// its bindings itself: the current row's values, or empty when the list has no rows.
        /// </summary>
        private void OnBoundListChanged(object sender, ListChangedEventArgs e)
        {
            if (writing || e.ListChangedType == ListChangedType.ItemMoved)
            {
                return;
            }
            foreach (Binding binding in DataBindings)
            {
                if (!(binding.BindingManagerBase is CurrencyManager manager) || manager.List != sender)
                {
                    continue;
                }
                if (!HasCurrent(manager))
                {
                    if (binding.PropertyName == "EditValue")
                    {
                        SetEditValue(null, true);
                    }
                }
                else if (e.ListChangedType != ListChangedType.ItemChanged || manager.Position == e.NewIndex)
                {
                    binding.ReadValue();
                }
            }
        }

        private IEnumerable<Binding> EditValueBindings() =>
            DataBindings.Cast<Binding>().Where(b => b.PropertyName == "EditValue" && b.BindingManagerBase != null);

        private static bool HasCurrent(BindingManagerBase manager) => manager.Count > 0 && manager.Position >= 0;

        private bool IsSourceValue(object value)
        {
            foreach (Binding binding in EditValueBindings())
            {
                BindingManagerBase manager = binding.BindingManagerBase;
                if (!HasCurrent(manager))
                {
                    if (EditValues.IsEmpty(value))
                    {
                        return true;
                    }
                    continue;
                }
                PropertyDescriptor property = manager.GetItemProperties().Find(binding.BindingMemberInfo.BindingField, true);
                if (property != null && EditValues.Same(property.GetValue(manager.Current), value))
                {
                    return true;
                }
            }
            return false;
        }

        private void WriteBindings()
        {
            if (writing)
            {
                return;
            }
            writing = true;
            try
            {
                foreach (Binding binding in EditValueBindings().Where(b => HasCurrent(b.BindingManagerBase)))
                {
                    try
                    {
                        binding.WriteValue();
                        // Not manager.EndCurrentEdit(): under Mono that stops the bindings from following later row changes.
                        (binding.BindingManagerBase.Current as IEditableObject)?.EndEdit();
                    }
                    catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException)
                    {
                        ErrorText = ex.Message;
                    }
                }
            }
            finally
            {
                writing = false;
            }
        }

        private void OnInnerKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
            if (!e.Handled)
            {
                ProcessEditorKey(e);
            }
        }

        protected virtual void ProcessEditorKey(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter && EnterMoveNextControl && !(InnerControl is TextBox box && box.Multiline))
            {
                ((Control)FindForm() ?? Parent)?.SelectNextControl(InnerControl, true, true, true, true);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            InnerControl.Focus();
        }

        protected override void OnTabStopChanged(EventArgs e)
        {
            base.OnTabStopChanged(e);
            InnerControl.TabStop = TabStop;
        }
    }

    public class TextEdit : BaseEdit
    {
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItem();

        protected override Control CreateInnerControl()
        {
            InnerTextBox box = new InnerTextBox { BorderStyle = BorderStyle.FixedSingle };
            box.InputKey = key => key == Keys.Enter && EnterMoveNextControl;
            box.TextChanged += (s, e) => InnerValueChanged();
            return box;
        }

        protected override void ShowEditValue(object value) => InnerControl.Text = EditValues.ToText(value);

        protected override object ReadInnerValue() => InnerControl.Text;

        protected internal override void OnPropertiesChanged() => ((TextBox)InnerControl).ReadOnly = Properties.ReadOnly;

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) =>
            base.SetBoundsCore(x, y, width, InnerControl is TextBox box && !box.Multiline ? box.PreferredHeight : height, specified);
    }

    public class MemoEdit : TextEdit
    {
        protected override Control CreateInnerControl()
        {
            TextBox box = (TextBox)base.CreateInnerControl();
            box.Multiline = true;
            box.AcceptsReturn = true;
            box.ScrollBars = ScrollBars.Vertical;
            return box;
        }
    }

    public class ButtonEdit : TextEdit
    {
        public event ButtonPressedEventHandler ButtonClick;

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemButtonEdit();

        public void PerformClick(EditorButton button) => OnClickButton(button);

        protected virtual void OnClickButton(EditorButton button) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs());

        protected override void ProcessEditorKey(KeyEventArgs e)
        {
            EditorButton pressed = Properties.Buttons.FirstOrDefault(b => b.Enabled && b.Shortcut?.Key == e.KeyData);
            if (pressed == null)
            {
                base.ProcessEditorKey(e);
                return;
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
            OnClickButton(pressed);
        }

        protected internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            foreach (Button old in Controls.OfType<Button>().ToList())
            {
                Controls.Remove(old);
                old.Dispose();
            }
            foreach (EditorButton button in Properties.Buttons)
            {
                Button control = new Button
                {
                    Text = "...",
                    Width = 20,
                    Dock = DockStyle.Right,
                    Enabled = button.Enabled,
                    TabStop = false,
                    FlatStyle = FlatStyle.Flat,
                    Font = new Font(FontFamily.GenericSansSerif, 7f)
                };
                control.Click += (s, e) => OnClickButton(button);
                Controls.Add(control);
            }
        }
    }

    public class DateEdit : ButtonEdit
    {
        private ToolStripDropDown dropDown;

        public DateEdit()
        {
            InnerControl.Leave += (s, e) => RefreshDisplay();
        }

        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

        public DateTime DateTime => EditValue is DateTime date ? date : DateTime.MinValue;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemDateEdit();

        // The button drops a calendar under the box; the day picked becomes the value. Mono's run loop
        // still reads a closed drop-down, so the box keeps one for its lifetime.
        protected override void OnClickButton(EditorButton button)
        {
            base.OnClickButton(button);
            if (Properties.ReadOnly)
            {
                return;
            }
            if (dropDown == null)
            {
                MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1 };
                dropDown = new ToolStripDropDown { Padding = Padding.Empty };
                dropDown.Items.Add(new ToolStripControlHost(calendar) { Margin = Padding.Empty, Padding = Padding.Empty });
                calendar.DateSelected += (s, e) =>
                {
                    EditValue = e.Start.Date;
                    dropDown.Close();
                };
                Disposed += (s, e) => dropDown.Dispose();
            }
            if (EditValue is DateTime date)
            {
                ((MonthCalendar)((ToolStripControlHost)dropDown.Items[0]).Control).SetDate(date);
            }
            dropDown.Show(this, new Point(0, Height));
        }

        protected override object ReadInnerValue()
        {
            string text = InnerControl.Text.Trim();
            if (text.Length == 0)
            {
                return null;
            }
            if (DateTime.TryParse(text, out DateTime date) || DateTime.TryParseExact(text, "yyyyMMdd", null, DateTimeStyles.None, out date))
            {
                return date;
            }
            return EditValue;
        }
    }

    public class CheckEdit : BaseEdit
    {
        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        /// <summary>
        /// Read-only in this stub, unlike DevExpress, where Checked can also be set.
        /// </summary>
        public bool Checked => CheckBox.Checked;

        private CheckBox CheckBox => (CheckBox)InnerControl;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();

        protected override Control CreateInnerControl()
        {
            CheckBox box = new CheckBox();
            box.CheckedChanged += (s, e) => InnerValueChanged();
            return box;
        }

        protected override void ShowEditValue(object value) => CheckBox.Checked = EditValues.ToBool(value);

        protected override object ReadInnerValue() => CheckBox.Checked;

        protected internal override void OnPropertiesChanged()
        {
            CheckBox.AutoCheck = !Properties.ReadOnly;
            CheckBox.Text = Properties.Caption;
        }
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit() => SuspendLayout();

        public void EndInit() => ResumeLayout();
    }

    public class XtraUserControl : UserControl
    {
    }

    public class XtraMessageBoxForm : Form
    {
        public XtraMessageBoxForm(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            Message = text ?? "";
            Text = caption ?? "";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Answers = Array.AsReadOnly(buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No } : new[] { DialogResult.OK });
            Button[] controls = Answers.Select(answer => new Button { Text = "&" + answer, DialogResult = answer }).ToArray();
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(6) };
            bar.Controls.AddRange(controls.Reverse().ToArray());
            Label label = new Label { Text = Message, AutoSize = true, MaximumSize = new Size(420, 0), Location = new Point(16, 20) };
            Controls.Add(label);
            Controls.Add(bar);
            CancelButton = controls.Last();
            AcceptButton = defaultButton == MessageBoxDefaultButton.Button2 ? controls.Last() : controls[0];
            ActiveControl = (Button)AcceptButton;
            Size preferred = label.PreferredSize;
            ClientSize = new Size(Math.Max(preferred.Width + 40, 200), Math.Max(preferred.Height, 32) + 84);
        }

        public string Message { get; }
        public ReadOnlyCollection<DialogResult> Answers { get; }

        public void Answer(DialogResult result)
        {
            DialogResult = result;
            if (!Modal)
            {
                Close();
            }
        }
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1);

        /// <summary>
        /// The icon is ignored, and any button set other than YesNo gives a single OK button,
        /// unlike the DevExpress message box, which shows the icon and the requested buttons.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            using (XtraMessageBoxForm form = new XtraMessageBoxForm(text, caption, buttons, defaultButton))
            {
                return form.ShowDialog();
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Combo }

    public enum BorderStyles { NoBorder, Default }

    public class EditorButton
    {
        private bool enabled = true;

        public EditorButton()
        {
        }

        /// <summary>
        /// The kind is ignored in this stub, so every button shows "..." (see
        /// ButtonEdit.OnPropertiesChanged); in DevExpress the kind chooses the button's glyph.
        /// </summary>
        public EditorButton(ButtonPredefines kind)
        {
        }

        /// <summary>
        /// Only enabled and shortcut are kept; caption, width, visibility, side, image, tool tip
        /// and the rest are dropped, whereas DevExpress applies them to the button.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, SerializableAppearanceObject appearance,
            string toolTip, object tag, object superTip, bool enableImageTransparency)
        {
            this.enabled = enabled;
            Shortcut = shortcut;
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                Owner?.NotifyChanged();
            }
        }

        internal KeyShortcut Shortcut { get; }

        internal RepositoryItem Owner { get; set; }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        private readonly RepositoryItem owner;

        internal EditorButtonCollection(RepositoryItem owner)
        {
            this.owner = owner;
        }

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
            {
                Add(button);
            }
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            item.Owner = owner;
            owner.NotifyChanged();
        }
    }

    /// <summary>
    /// Carries no data in this stub, unlike DevExpress, whose ButtonPressedEventArgs names the
    /// pressed Button.
    /// </summary>
    public class ButtonPressedEventArgs : EventArgs
    {
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class BaseContainerValidateEditorEventArgs : EventArgs
    {
        public BaseContainerValidateEditorEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; } = "";
    }

    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool readOnly;

        public bool ReadOnly
        {
            get => readOnly;
            set
            {
                readOnly = value;
                NotifyChanged();
            }
        }

        internal BaseEdit OwnerEdit { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit() => NotifyChanged();

        internal void NotifyChanged() => OwnerEdit?.OnPropertiesChanged();
    }

    public class RepositoryItemButtonEdit : RepositoryItem
    {
        public RepositoryItemButtonEdit()
        {
            Buttons = new EditorButtonCollection(this);
        }

        public EditorButtonCollection Buttons { get; }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemButtonEdit CalendarTimeProperties { get; } = new RepositoryItemButtonEdit();
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = "";

        public string Caption
        {
            get => caption;
            set
            {
                caption = value ?? "";
                NotifyChanged();
            }
        }
    }

    public class RepositoryItemHyperLinkEdit : RepositoryItem
    {
        public Color LinkColor { get; set; } = Color.Blue;
    }
}
