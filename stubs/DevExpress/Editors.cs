// Stand-in for the DevExpress WinForms library, written for this project from its callers
// (the form and the Torvoza framework); it is not the vendor's code. Editors on WinForms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    /// <summary>Value comparisons shared by the editors and the grid: null, DBNull and "" are one empty value.</summary>
    internal static class EditValues
    {
        public static bool IsEmpty(object value) => value == null || value is DBNull || (value is string s && s.Length == 0);

        public static bool Same(object a, object b) => IsEmpty(a) ? IsEmpty(b) : !IsEmpty(b) && a.Equals(b);

        public static bool ToBool(object value)
        {
            if (IsEmpty(value))
            {
                return false;
            }
            if (value is bool b)
            {
                return b;
            }
            if (value is string s)
            {
                return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            try
            {
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }
    }

    /// <summary>A TextBox that can claim keys (Enter, Escape) that a dialog would otherwise take.</summary>
    internal class InnerTextBox : TextBox
    {
        public Func<Keys, bool> InputKey { get; set; }

        protected override bool IsInputKey(Keys keyData) => (InputKey != null && InputKey(keyData)) || base.IsInputKey(keyData);
    }

    /// <summary>An editor: an outer control hosting one inner WinForms control, with a bindable EditValue.</summary>
    [DefaultBindingProperty("EditValue")]
    public abstract class BaseEdit : Control
    {
        private readonly RepositoryItem properties;
        private readonly List<IBindingList> followed = new List<IBindingList>();
        private object editValue;
        private bool showing;
        private bool writing;
        private ErrorProvider errorProvider;
        private string errorText = "";

        protected BaseEdit()
        {
            properties = CreateRepositoryItem();
            properties.OwnerEdit = this;
            InnerControl = CreateInnerControl();
            InnerControl.Dock = DockStyle.Fill;
            InnerControl.KeyDown += (s, e) => OnInnerKeyDown(e);
            InnerControl.KeyPress += (s, e) => OnKeyPress(e);
            InnerControl.KeyUp += (s, e) => OnKeyUp(e);
            InnerControl.DoubleClick += (s, e) => OnDoubleClick(e);
            Controls.Add(InnerControl);
            Size = new Size(100, 21);
            DataBindings.CollectionChanged += OnBindingsChanged;
        }

        public event EventHandler EditValueChanged;

        public RepositoryItem Properties => properties;

        [Bindable(true)]
        public object EditValue
        {
            get => editValue;
            set => SetEditValue(value, true);
        }

        public override string Text
        {
            get => InnerControl != null ? InnerControl.Text : base.Text;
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
            get => errorText;
            set
            {
                errorText = value ?? "";
                if (errorProvider == null && errorText.Length > 0)
                {
                    errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
                }
                errorProvider?.SetError(this, errorText);
            }
        }

        public override bool Focused => ContainsFocus;

        protected Control InnerControl { get; }

        protected abstract RepositoryItem CreateRepositoryItem();

        protected abstract Control CreateInnerControl();

        /// <summary>Shows a value in the inner control.</summary>
        protected abstract void ShowEditValue(object value);

        /// <summary>Reads the value the inner control holds now.</summary>
        protected abstract object ReadInnerValue();

        /// <summary>Applies the Properties (ReadOnly, ...) to the inner control.</summary>
        protected internal virtual void OnPropertiesChanged()
        {
        }

        /// <summary>Called by the inner control when the user (or Text) changed its value.</summary>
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
            OnEditValueChanged(EventArgs.Empty);
            if (!fromSource)
            {
                WriteBindings();
            }
        }

        protected virtual void OnEditValueChanged(EventArgs e) => EditValueChanged?.Invoke(this, e);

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
                if (manager.Count == 0 || manager.Position < 0)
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

        /// <summary>True when the value is what an EditValue binding's source holds: a display, not an edit.</summary>
        private bool IsSourceValue(object value)
        {
            foreach (Binding binding in DataBindings)
            {
                if (binding.PropertyName != "EditValue" || binding.BindingManagerBase == null)
                {
                    continue;
                }
                BindingManagerBase manager = binding.BindingManagerBase;
                if (manager.Count == 0 || manager.Position < 0)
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
                foreach (Binding binding in DataBindings)
                {
                    BindingManagerBase manager = binding.BindingManagerBase;
                    if (binding.PropertyName != "EditValue" || manager == null || manager.Count == 0 || manager.Position < 0)
                    {
                        continue;
                    }
                    try
                    {
                        binding.WriteValue();
                        // Not manager.EndCurrentEdit(): under Mono that stops the bindings from following later row changes.
                        (manager.Current as IEditableObject)?.EndEdit();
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

        /// <summary>Keys typed in the inner control: KeyDown first, then the editor's own keys.</summary>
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
            bool multiline = InnerControl is TextBox box && box.Multiline;
            if (e.KeyData == Keys.Enter && EnterMoveNextControl && !multiline)
            {
                Control top = (Control)FindForm() ?? Parent;
                top?.SelectNextControl(InnerControl, true, true, true, true);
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

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                errorProvider?.Dispose();
                followed.ForEach(list => list.ListChanged -= OnBoundListChanged);
                followed.Clear();
            }
            base.Dispose(disposing);
        }
    }

    public class TextEdit : BaseEdit
    {
        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        protected TextBox TextBox => (TextBox)InnerControl;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();

        protected override Control CreateInnerControl()
        {
            InnerTextBox box = new InnerTextBox { BorderStyle = BorderStyle.FixedSingle };
            box.InputKey = key => key == Keys.Enter && EnterMoveNextControl;
            box.TextChanged += (s, e) => InnerValueChanged();
            return box;
        }

        protected override void ShowEditValue(object value) => TextBox.Text = FormatEditValue(value);

        protected virtual string FormatEditValue(object value) =>
            EditValues.IsEmpty(value) ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);

        protected override object ReadInnerValue() => TextBox.Text;

        protected internal override void OnPropertiesChanged() => TextBox.ReadOnly = Properties.ReadOnly;

        /// <summary>A single-line editor keeps the text box's height, however tall its cell.</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (InnerControl is TextBox box && !box.Multiline)
            {
                height = box.PreferredHeight;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }

    public class MemoEdit : TextEdit
    {
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMemoEdit();

        protected override Control CreateInnerControl()
        {
            TextBox box = (TextBox)base.CreateInnerControl();
            box.Multiline = true;
            box.AcceptsReturn = true;
            box.ScrollBars = ScrollBars.Vertical;
            return box;
        }
    }

    /// <summary>A text box with one small button per EditorButton; a click or the button's shortcut raises ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly Collection<Button> buttonControls = new Collection<Button>();

        public event ButtonPressedEventHandler ButtonClick;

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemButtonEdit();

        public void PerformClick(EditorButton button) => OnClickButton(button);

        protected virtual void OnClickButton(EditorButton button) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));

        protected override void ProcessEditorKey(KeyEventArgs e)
        {
            foreach (EditorButton button in Properties.Buttons)
            {
                if (button.Visible && button.Enabled && button.Shortcut != null && button.Shortcut.IsExist && button.Shortcut.Key == e.KeyData)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    OnClickButton(button);
                    return;
                }
            }
            base.ProcessEditorKey(e);
        }

        protected internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            foreach (Button old in buttonControls)
            {
                Controls.Remove(old);
                old.Dispose();
            }
            buttonControls.Clear();
            foreach (EditorButton button in Properties.Buttons)
            {
                if (!button.Visible)
                {
                    continue;
                }
                Button control = new Button
                {
                    Text = button.Kind == ButtonPredefines.Glyph || button.Caption.Length > 0 ? button.Caption : Glyph(button.Kind),
                    Image = button.Image,
                    Width = button.Width > 0 ? button.Width : 20,
                    Dock = button.IsLeft ? DockStyle.Left : DockStyle.Right,
                    Enabled = button.Enabled,
                    TabStop = false,
                    FlatStyle = FlatStyle.Flat,
                    Padding = Padding.Empty,
                    Font = new Font(FontFamily.GenericSansSerif, 7f),
                    Tag = button
                };
                button.Appearance?.ApplyTo(control);
                control.Click += (s, e) => OnClickButton(button);
                buttonControls.Add(control);
                Controls.Add(control);
            }
        }

        private static string Glyph(ButtonPredefines kind) => kind switch
        {
            ButtonPredefines.Combo or ButtonPredefines.DropDown or ButtonPredefines.Down => "v",
            ButtonPredefines.Up => "^",
            ButtonPredefines.Left => "<",
            ButtonPredefines.Right => ">",
            ButtonPredefines.Plus => "+",
            ButtonPredefines.Minus => "-",
            ButtonPredefines.OK => "OK",
            ButtonPredefines.Close or ButtonPredefines.Delete or ButtonPredefines.Clear => "x",
            _ => "..."
        };
    }

    /// <summary>A date editor: EditValue is a DateTime or null, shown as yyyy-MM-dd; the combo button drops a calendar.</summary>
    public class DateEdit : ButtonEdit
    {
        private ToolStripDropDown popup;

        public DateEdit()
        {
            InnerControl.Leave += (s, e) => RefreshDisplay();
        }

        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

        public DateTime DateTime
        {
            get
            {
                if (EditValue is DateTime date)
                {
                    return date;
                }
                return DateTime.TryParse(Convert.ToString(EditValue, CultureInfo.CurrentCulture), out DateTime parsed) ? parsed : DateTime.MinValue;
            }
            set => EditValue = value;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemDateEdit();

        protected override string FormatEditValue(object value) =>
            value is DateTime date ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : base.FormatEditValue(value);

        protected override object ReadInnerValue()
        {
            string text = TextBox.Text.Trim();
            if (text.Length == 0)
            {
                return null;
            }
            if (DateTime.TryParseExact(text, new[] { "yyyy-MM-dd", "yyyy-M-d", "yyyyMMdd", "yyyy/M/d" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
            {
                return date;
            }
            return EditValue;
        }

        protected override void ProcessEditorKey(KeyEventArgs e)
        {
            if (e.KeyData == Keys.F4 || e.KeyData == (Keys.Alt | Keys.Down))
            {
                e.Handled = true;
                ShowPopup();
                return;
            }
            base.ProcessEditorKey(e);
        }

        protected override void OnClickButton(EditorButton button)
        {
            if (button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown)
            {
                ShowPopup();
            }
            base.OnClickButton(button);
        }

        /// <summary>Drops a MonthCalendar under the editor; picking a day sets EditValue.</summary>
        public void ShowPopup()
        {
            if (Properties.ReadOnly || !IsHandleCreated)
            {
                return;
            }
            MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1 };
            if (EditValue is DateTime current)
            {
                calendar.SetDate(current);
            }
            popup?.Dispose();
            popup = new ToolStripDropDown { Padding = Padding.Empty };
            popup.Items.Add(new ToolStripControlHost(calendar) { Margin = Padding.Empty, Padding = Padding.Empty });
            calendar.DateSelected += (s, e) =>
            {
                EditValue = e.Start.Date;
                popup.Close();
            };
            popup.Show(this, new Point(0, Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                popup?.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A check box editor: EditValue is a bool (DBNull and null show unchecked).</summary>
    public class CheckEdit : BaseEdit
    {
        public event EventHandler CheckedChanged;

        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        public bool Checked
        {
            get => CheckBox.Checked;
            set => EditValue = value;
        }

        private CheckBox CheckBox => (CheckBox)InnerControl;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();

        protected override Control CreateInnerControl()
        {
            CheckBox box = new CheckBox();
            box.CheckedChanged += (s, e) =>
            {
                InnerValueChanged();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            };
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

    public class XtraForm : Form
    {
    }

    /// <summary>The modal message box that XtraMessageBox.Show opens; tests find it in Application.OpenForms.</summary>
    public class XtraMessageBoxForm : Form
    {
        public XtraMessageBoxForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Message = text ?? "";
            Text = caption ?? "";
            MessageIcon = icon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            int left = 16;
            Label label = new Label { Text = Message, AutoSize = true, MaximumSize = new Size(420, 0), Location = new Point(left, 20) };
            Controls.Add(label);
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(6) };
            DialogResult[] answers = AnswersOf(buttons);
            Answers = Array.AsReadOnly(answers);
            Button[] controls = new Button[answers.Length];
            for (int i = answers.Length - 1; i >= 0; i--)
            {
                controls[i] = new Button { Text = TextOf(answers[i]), DialogResult = answers[i], Width = 80 };
                bar.Controls.Add(controls[i]);
                if (answers[i] == DialogResult.Cancel || answers[i] == DialogResult.No || answers.Length == 1)
                {
                    CancelButton = controls[i];
                }
            }
            Controls.Add(bar);
            int index = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
            Button accept = controls[Math.Min(index, controls.Length - 1)];
            AcceptButton = accept;
            ActiveControl = accept;
            Size preferred = label.PreferredSize;
            ClientSize = new Size(Math.Max(left + preferred.Width + 24, answers.Length * 88 + 24), Math.Max(preferred.Height, 32) + 40 + 44);
        }

        public string Message { get; }
        public MessageBoxIcon MessageIcon { get; }
        public ReadOnlyCollection<DialogResult> Answers { get; }

        public void Answer(DialogResult result)
        {
            DialogResult = result;
            if (!Modal)
            {
                Close();
            }
        }

        private static DialogResult[] AnswersOf(MessageBoxButtons buttons) => buttons switch
        {
            MessageBoxButtons.OKCancel => new[] { DialogResult.OK, DialogResult.Cancel },
            MessageBoxButtons.AbortRetryIgnore => new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore },
            MessageBoxButtons.YesNoCancel => new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel },
            MessageBoxButtons.YesNo => new[] { DialogResult.Yes, DialogResult.No },
            MessageBoxButtons.RetryCancel => new[] { DialogResult.Retry, DialogResult.Cancel },
            _ => new[] { DialogResult.OK }
        };

        private static string TextOf(DialogResult result) => result == DialogResult.OK ? "OK" : "&" + result;
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) => Show(text, "");

        public static DialogResult Show(string text, string caption) => Show(text, caption, MessageBoxButtons.OK);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) =>
            Show(text, caption, buttons, MessageBoxIcon.None);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            using (XtraMessageBoxForm form = new XtraMessageBoxForm(text, caption, buttons, icon, defaultButton))
            {
                return form.ShowDialog();
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Close, Right, Left, Up, Down, Ellipsis, OK, Plus, Minus, Delete, Undo, Redo, Search, Clear, Combo, DropDown, Glyph }

    public enum BorderStyles { NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003, Default }

    /// <summary>One button of a ButtonEdit; changing it redraws the editor.</summary>
    public class EditorButton
    {
        private ButtonPredefines kind;
        private string caption = "";
        private bool enabled = true;
        private bool visible = true;
        private KeyShortcut shortcut = KeyShortcut.Empty;

        public EditorButton()
            : this(ButtonPredefines.Ellipsis)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            this.kind = kind;
        }

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, SerializableAppearanceObject appearance,
            string toolTip, object tag, object superTip, bool enableImageTransparency)
        {
            this.kind = kind;
            this.caption = caption ?? "";
            Width = width;
            this.enabled = enabled;
            this.visible = visible;
            IsLeft = isLeft;
            ImageLocation = imageLocation;
            Image = image;
            this.shortcut = shortcut ?? KeyShortcut.Empty;
            Appearance = appearance;
            ToolTip = toolTip ?? "";
            Tag = tag;
        }

        public ButtonPredefines Kind
        {
            get => kind;
            set => Set(ref kind, value);
        }

        public string Caption
        {
            get => caption;
            set => Set(ref caption, value ?? "");
        }

        public bool Enabled
        {
            get => enabled;
            set => Set(ref enabled, value);
        }

        public bool Visible
        {
            get => visible;
            set => Set(ref visible, value);
        }

        public KeyShortcut Shortcut
        {
            get => shortcut;
            set => shortcut = value ?? KeyShortcut.Empty;
        }

        public int Width { get; set; } = -1;
        public bool IsLeft { get; set; }
        public ImageLocation ImageLocation { get; set; }
        public Image Image { get; set; }
        public SerializableAppearanceObject Appearance { get; set; }
        public string ToolTip { get; set; } = "";
        public object Tag { get; set; }

        internal EditorButtonCollection Collection { get; set; }

        private void Set<T>(ref T field, T value)
        {
            field = value;
            Collection?.Changed();
        }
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
                Items.Add(button);
                button.Collection = this;
            }
            Changed();
        }

        internal void Changed() => owner.NotifyChanged();

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            item.Collection = this;
            Changed();
        }

        protected override void SetItem(int index, EditorButton item)
        {
            base.SetItem(index, item);
            item.Collection = this;
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; }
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
    /// <summary>An editor's settings; inside BeginInit/EndInit changes reach the editor at EndInit.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool readOnly;
        private int initCount;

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

        public void BeginInit() => initCount++;

        public void EndInit()
        {
            if (initCount > 0)
            {
                initCount--;
            }
            NotifyChanged();
        }

        internal void NotifyChanged()
        {
            if (initCount == 0)
            {
                OwnerEdit?.OnPropertiesChanged();
            }
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit()
        {
            Buttons = new EditorButtonCollection(this);
        }

        public EditorButtonCollection Buttons { get; }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();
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

    /// <summary>Shows grid cells as links in LinkColor.</summary>
    public class RepositoryItemHyperLinkEdit : RepositoryItemTextEdit
    {
        public Color LinkColor { get; set; } = Color.Blue;
    }
}
