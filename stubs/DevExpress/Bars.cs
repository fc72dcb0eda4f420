// Stand-in for the DevExpress WinForms library, written for this project from its callers
// (the form and the Torvoza framework); it is not the vendor's code. Bars on ToolStrips.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never }

    public enum BarDockStyle { Top, Bottom }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// Carries no data in this stub, unlike DevExpress, whose ItemClickEventArgs exposes the
    /// clicked Item and Link.
    /// </summary>
    public class ItemClickEventArgs : EventArgs
    {
    }

    public class BarManager : Component
    {
        private readonly List<Bar> bars = new List<Bar>();
        private Control form;

        public BarManager(IContainer container)
        {
            container?.Add(this);
        }

        public Control Form
        {
            get => form;
            set
            {
                form = value;
                Arrange();
            }
        }

        public object Images { get; set; }

        internal void Add(Bar bar)
        {
            bars.Add(bar);
            Arrange();
        }

        internal void Arrange()
        {
            for (int i = bars.Count - 1; form != null && i >= 0; i--)
            {
                ToolStrip strip = bars[i].Strip;
                if (strip.Parent != form)
                {
                    form.Controls.Add(strip);
                }
                form.Controls.SetChildIndex(strip, form.Controls.Count - 1);
            }
        }
    }

    public class Bar
    {
        public Bar(BarManager manager, string name)
        {
            manager.Add(this);
            Strip.Text = name;
        }

        public BarDockStyle DockStyle
        {
            get => Strip.Dock == System.Windows.Forms.DockStyle.Bottom ? BarDockStyle.Bottom : BarDockStyle.Top;
            set => Strip.Dock = value == BarDockStyle.Bottom ? System.Windows.Forms.DockStyle.Bottom : System.Windows.Forms.DockStyle.Top;
        }

        internal ToolStrip Strip { get; } = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = System.Windows.Forms.DockStyle.Top };

        public BarItemLink AddItem(BarItem item)
        {
            Strip.Items.Add(item.Separator);
            Strip.Items.Add(item.Control);
            return item.Link;
        }
    }

    public class BarItemLink
    {
        private readonly BarItem item;
        private bool beginGroup;

        internal BarItemLink(BarItem item)
        {
            this.item = item;
        }

        public bool BeginGroup
        {
            get => beginGroup;
            set
            {
                beginGroup = value;
                item.UpdateSeparator();
            }
        }
    }

    public abstract class BarItem : Component
    {
        private bool enabled = true;
        private BarItemVisibility visibility;
        private BorderStyles border = BorderStyles.Default;

        protected BarItem(ToolStripItem control)
        {
            Control = control;
            Control.Text = "";
            Control.Click += (s, e) => PerformClick();
            Link = new BarItemLink(this);
            UpdateSeparator();
        }

        public event ItemClickEventHandler ItemClick;

        public string Name { get; set; } = "";

        public string Caption
        {
            get => Control.Text;
            set => Control.Text = value ?? "";
        }

        public Image Glyph
        {
            get => Control.Image;
            set => Control.Image = value;
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                Control.Enabled = value;
            }
        }

        public BarItemVisibility Visibility
        {
            get => visibility;
            set
            {
                visibility = value;
                Control.Available = value == BarItemVisibility.Always;
                UpdateSeparator();
            }
        }

        public BorderStyles Border
        {
            get => border;
            set
            {
                border = value;
                if (Control is ToolStripStatusLabel label)
                {
                    label.BorderSides = value == BorderStyles.NoBorder ? ToolStripStatusLabelBorderSides.None : ToolStripStatusLabelBorderSides.All;
                }
            }
        }

        /// <summary>
        /// Always one link in this stub, because AddItem returns the same Link each time; in
        /// DevExpress, adding an item to a bar or menu creates a new link.
        /// </summary>
        public ReadOnlyCollection<BarItemLink> Links => Array.AsReadOnly(new[] { Link });

        public void PerformClick()
        {
            if (Enabled)
            {
                ItemClick?.Invoke(this, new ItemClickEventArgs());
            }
        }

        internal ToolStripItem Control { get; }

        internal ToolStripSeparator Separator { get; } = new ToolStripSeparator();

        internal BarItemLink Link { get; }

        internal void UpdateSeparator() => Separator.Available = Link.BeginGroup && visibility == BarItemVisibility.Always;
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem()
            : base(new ToolStripButton { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText })
        {
        }
    }

    public class BarStaticItem : BarItem
    {
        public BarStaticItem()
            : base(new ToolStripStatusLabel { BorderSides = ToolStripStatusLabelBorderSides.All })
        {
        }
    }

    /// <summary>
    /// Nothing in this stub puts items into the inner ContextMenuStrip, so ShowPopup shows an empty
    /// menu, unlike DevExpress, whose PopupMenu shows the item links added to it.
    /// </summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private readonly ContextMenuStrip menu = new ContextMenuStrip();

        public PopupMenu()
        {
            Disposed += (s, e) => menu.Dispose();
        }

        public BarManager Manager { get; set; }

        public void ShowPopup(Point screenPoint) => menu.Show(screenPoint);

        public void BeginInit() => menu.SuspendLayout();

        public void EndInit() => menu.ResumeLayout();
    }
}
