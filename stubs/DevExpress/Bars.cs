// Stand-in for the DevExpress WinForms library, written for this project from its callers
// (the form and the Torvoza framework); it is not the vendor's code. Bars on ToolStrips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    /// <summary>Owns the bars and shows them, docked, in its Form.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        private Control form;

        public BarManager()
        {
            Bars = new Bars(this);
        }

        public BarManager(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        public Control Form
        {
            get => form;
            set
            {
                if (form == value)
                {
                    return;
                }
                if (form != null)
                {
                    form.ControlAdded -= OnFormControlAdded;
                    foreach (Bar bar in Bars)
                    {
                        form.Controls.Remove(bar.Strip);
                    }
                }
                form = value;
                if (form != null)
                {
                    form.ControlAdded += OnFormControlAdded;
                    Arrange();
                }
            }
        }

        public object Images { get; set; }
        public Bars Bars { get; }
        public Collection<BarItem> Items { get; } = new Collection<BarItem>();
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }

        public void BeginInit() => form?.SuspendLayout();

        public void EndInit()
        {
            form?.ResumeLayout();
            Arrange();
        }

        internal Image GetImage(int index)
        {
            ImageList list = Images as ImageList;
            return list != null && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
        }

        /// <summary>Puts the strips last among the form's controls, so they dock before any Fill control.</summary>
        internal void Arrange()
        {
            if (form == null)
            {
                return;
            }
            for (int i = Bars.Count - 1; i >= 0; i--)
            {
                ToolStrip strip = Bars[i].Strip;
                if (strip.Parent != form)
                {
                    form.Controls.Add(strip);
                }
                form.Controls.SetChildIndex(strip, form.Controls.Count - 1);
            }
        }

        private void OnFormControlAdded(object sender, ControlEventArgs e)
        {
            if (!(e.Control is ToolStrip strip && Bars.IsStrip(strip)))
            {
                Arrange();
            }
        }
    }

    public class Bars : Collection<Bar>
    {
        private readonly BarManager manager;

        internal Bars(BarManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(Bar[] bars)
        {
            foreach (Bar bar in bars)
            {
                Add(bar);
            }
        }

        internal bool IsStrip(ToolStrip strip) => this.Any(bar => bar.Strip == strip);

        protected override void InsertItem(int index, Bar item)
        {
            if (Contains(item))
            {
                return;
            }
            base.InsertItem(index, item);
            item.Manager = manager;
            manager.Arrange();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Strip.Parent?.Controls.Remove(this[index].Strip);
            base.RemoveItem(index);
        }
    }

    internal interface ILinkHost
    {
        ToolStrip Strip { get; }

        BarManager Manager { get; }
    }

    /// <summary>A toolbar (ToolStrip) or, docked at the bottom, a status bar (StatusStrip).</summary>
    public class Bar : ILinkHost
    {
        private BarDockStyle dockStyle = BarDockStyle.Top;
        private string text = "";

        public Bar()
        {
            ItemLinks = new BarItemLinkCollection(this);
            Strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = System.Windows.Forms.DockStyle.Top };
        }

        public Bar(BarManager manager, string name)
            : this()
        {
            BarName = name ?? "";
            Text = BarName;
            manager?.Bars.Add(this);
        }

        public BarManager Manager { get; internal set; }
        public string BarName { get; set; } = "";

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                Strip.Text = text;
            }
        }

        public BarDockStyle DockStyle
        {
            get => dockStyle;
            set
            {
                dockStyle = value;
                ToolStrip old = Strip;
                Strip = value == BarDockStyle.Bottom ? new StatusStrip { SizingGrip = false } : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
                Strip.Text = text;
                Strip.Dock = value == BarDockStyle.Bottom ? System.Windows.Forms.DockStyle.Bottom
                    : value == BarDockStyle.Left ? System.Windows.Forms.DockStyle.Left
                    : value == BarDockStyle.Right ? System.Windows.Forms.DockStyle.Right
                    : System.Windows.Forms.DockStyle.Top;
                foreach (BarItemLink link in ItemLinks)
                {
                    Strip.Items.Add(link.Separator);
                    Strip.Items.Add(link.Control);
                }
                old.Parent?.Controls.Remove(old);
                old.Dispose();
                Manager?.Arrange();
            }
        }

        public BarItemLinkCollection ItemLinks { get; }
        public ToolStrip Strip { get; private set; }

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
    }

    public class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        private readonly ILinkHost host;
        private readonly List<BarItemLink> links = new List<BarItemLink>();

        internal BarItemLinkCollection(ILinkHost host)
        {
            this.host = host;
        }

        public int Count => links.Count;

        public BarItemLink this[int index] => links[index];

        public BarItemLink Add(BarItem item)
        {
            bool menu = host is PopupMenu;
            ToolStripItem control = item.CreateControl(menu, host.Strip is StatusStrip);
            BarItemLink link = new BarItemLink(item, host as Bar, control, new ToolStripSeparator());
            control.Click += (s, e) => item.Click(link);
            host.Strip.Items.Add(link.Separator);
            host.Strip.Items.Add(control);
            links.Add(link);
            if (item.Manager == null)
            {
                item.Manager = host.Manager;
            }
            item.AddLink(link);
            return link;
        }

        public IEnumerator<BarItemLink> GetEnumerator() => links.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An item's place on one bar or menu; BeginGroup shows a separator before it.</summary>
    public class BarItemLink
    {
        private bool beginGroup;

        internal BarItemLink(BarItem item, Bar bar, ToolStripItem control, ToolStripSeparator separator)
        {
            Item = item;
            Bar = bar;
            Control = control;
            Separator = separator;
        }

        public BarItem Item { get; }
        public Bar Bar { get; }

        public bool BeginGroup
        {
            get => beginGroup;
            set
            {
                beginGroup = value;
                Update();
            }
        }

        internal ToolStripItem Control { get; }

        internal ToolStripSeparator Separator { get; }

        internal void Update()
        {
            bool visible = Item.Visibility == BarItemVisibility.Always || Item.Visibility == BarItemVisibility.OnlyInRuntime;
            Control.Text = Item.Caption;
            Control.Image = Item.GetImage();
            Control.Enabled = Item.Enabled;
            Control.Available = visible;
            Separator.Available = visible && beginGroup;
            if (Control is ToolStripStatusLabel label)
            {
                label.BorderSides = Item.Border == BorderStyles.NoBorder ? ToolStripStatusLabelBorderSides.None : ToolStripStatusLabelBorderSides.All;
            }
        }
    }

    public abstract class BarItem : Component
    {
        private readonly List<BarItemLink> links = new List<BarItemLink>();
        private string caption = "";
        private Image glyph;
        private int imageIndex = -1;
        private bool enabled = true;
        private BarItemVisibility visibility;
        private BorderStyles border = BorderStyles.Default;

        public event ItemClickEventHandler ItemClick;

        public BarManager Manager { get; set; }
        public string Name { get; set; } = "";
        public object Tag { get; set; }

        public string Caption
        {
            get => caption;
            set => Set(ref caption, value ?? "");
        }

        public Image Glyph
        {
            get => glyph;
            set => Set(ref glyph, value);
        }

        public int ImageIndex
        {
            get => imageIndex;
            set => Set(ref imageIndex, value);
        }

        public bool Enabled
        {
            get => enabled;
            set => Set(ref enabled, value);
        }

        public BarItemVisibility Visibility
        {
            get => visibility;
            set => Set(ref visibility, value);
        }

        public BorderStyles Border
        {
            get => border;
            set => Set(ref border, value);
        }

        public ReadOnlyCollection<BarItemLink> Links => links.AsReadOnly();

        /// <summary>Raises ItemClick as a click would; a disabled item does nothing.</summary>
        public void PerformClick() => Click(links.Count > 0 ? links[0] : null);

        protected virtual void OnItemClick(ItemClickEventArgs e) => ItemClick?.Invoke(this, e);

        internal void Click(BarItemLink link)
        {
            if (Enabled)
            {
                OnItemClick(new ItemClickEventArgs(this, link));
            }
        }

        internal abstract ToolStripItem CreateControl(bool inMenu, bool inStatusBar);

        internal Image GetImage() => glyph ?? Manager?.GetImage(imageIndex);

        internal void AddLink(BarItemLink link)
        {
            links.Add(link);
            link.Update();
        }

        private void Set<T>(ref T field, T value)
        {
            field = value;
            links.ForEach(link => link.Update());
        }
    }

    public class BarButtonItem : BarItem
    {
        internal override ToolStripItem CreateControl(bool inMenu, bool inStatusBar) =>
            inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
    }

    public class BarStaticItem : BarItem
    {
        internal override ToolStripItem CreateControl(bool inMenu, bool inStatusBar) =>
            inMenu ? new ToolStripMenuItem { Enabled = false } : inStatusBar ? new ToolStripStatusLabel() : (ToolStripItem)new ToolStripLabel();
    }

    /// <summary>A context menu of bar items.</summary>
    public class PopupMenu : Component, ISupportInitialize, ILinkHost
    {
        private readonly ContextMenuStrip menu = new ContextMenuStrip();

        public PopupMenu()
        {
            ItemLinks = new BarItemLinkCollection(this);
        }

        public PopupMenu(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        public BarManager Manager { get; set; }
        public BarItemLinkCollection ItemLinks { get; }

        ToolStrip ILinkHost.Strip => menu;

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        public void ShowPopup(Point screenPoint) => menu.Show(screenPoint);

        public void BeginInit() => menu.SuspendLayout();

        public void EndInit() => menu.ResumeLayout();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                menu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
