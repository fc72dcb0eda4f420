/*
 * Creates the bill toolbar buttons and status-bar items and keeps their enabled state in line with
 * edit state, posting, charging and user rights. Buttons are kept in _toolbarItems and status
 * items in _statusItems, keyed by enum, and every enable request goes through EnableItem, where an
 * entry in _noRightItems overrides it. InitToolbarNormal must run before the status methods can
 * find any buttons; items that were never added are skipped without error. SetBarItemStatus sets
 * the base state and the post and charge methods only disable further, so call them after it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace Torvoza.Common
{
    /// <summary>
    /// 工具条与状态栏的按钮及其可用状态
    /// </summary>
    public class ToolbarManager
    {
        /// <summary>
        /// The toolbar that receives the buttons made by InitToolbarNormal.
        /// </summary>
        private readonly Bar _bar;
        private readonly ImageList _imageList;
        private readonly Bar _statusBar;
        /// <summary>
        /// Lets later calls find a button by its enum member.
        /// </summary>
        private readonly Dictionary<ToolbarItems, BarItem> _toolbarItems = new Dictionary<ToolbarItems, BarItem>();
        private readonly Dictionary<StatusbarItems, BarItem> _statusItems = new Dictionary<StatusbarItems, BarItem>();
        /// <summary>
        /// Items the user may never use; nothing removes an entry, so a denial lasts for the life
        /// of the manager.
        /// </summary>
        private readonly HashSet<ToolbarItems> _noRightItems = new HashSet<ToolbarItems>();

        public ToolbarManager(Bar bar, ImageList imageList, Bar statusBar)
        {
            _bar = bar;
            _imageList = imageList;
            _statusBar = statusBar;
        }

        public void InitToolbarNormal()
        {
            AddToolbarItem(ToolbarItems.NavFirst, "首张", "First");
            AddToolbarItem(ToolbarItems.New, "新增", "New");
            AddToolbarItem(ToolbarItems.Edit, "修改", "Modify");
            AddToolbarItem(ToolbarItems.Delete, "删除", "Delete");
            AddToolbarItem(ToolbarItems.Save, "保存", "Save");
            AddToolbarItem(ToolbarItems.Cancel, "撤消", "Cancel");
            AddToolbarItem(ToolbarItems.Post, "审核", "Post");
            AddToolbarItem(ToolbarItems.Copy, "复制", "Copy");
            AddToolbarItem(ToolbarItems.Export, "导出", "Export");
            AddToolbarItem(ToolbarItems.Import, "导入", "Import");
            // Starting in Browse leaves Save and Cancel disabled until a record is edited.
            SetBarItemStatus(EditStatus.Browse);
        }

        private void AddToolbarItem(ToolbarItems item, string caption, string imageKey)
        {
            BarButtonItem barItem = new BarButtonItem();
            barItem.Caption = caption;
            barItem.Name = item.ToString();
            // A missing image key leaves the button without a glyph instead of failing.
            if (_imageList != null && _imageList.Images.ContainsKey(imageKey))
            {
                barItem.Glyph = _imageList.Images[imageKey];
            }
            _bar.AddItem(barItem);
            _toolbarItems[item] = barItem;
        }

        public BarItem GetBarItem(ToolbarItems item)
        {
            BarItem barItem;
            // Returns null for items never added, which EnableItem and SetBarItemStatusByCharge
            // check for.
            return _toolbarItems.TryGetValue(item, out barItem) ? barItem : null;
        }

        public BarItem GetBarItem(StatusbarItems item)
        {
            BarItem barItem;
            return _statusItems.TryGetValue(item, out barItem) ? barItem : null;
        }

        public BarItem InsertToolBarItem(Bar bar, string caption, Image glyph, ItemClickEventHandler click, StatusbarItems item)
        {
            // A static item rather than a button: it shows a caption and an optional glyph, and
            // reacts to clicks only when a handler is given.
            BarStaticItem barItem = new BarStaticItem();
            barItem.Caption = caption;
            barItem.Name = item.ToString();
            barItem.Glyph = glyph;
            if (click != null)
            {
                barItem.ItemClick += click;
            }
            (bar ?? _statusBar).AddItem(barItem);
            // Calling again with the same enum member replaces the lookup entry, so GetBarItem
            // returns the newer item.
            _statusItems[item] = barItem;
            return barItem;
        }

        /// <summary>
        /// 用户无权使用的按钮始终不可用
        /// </summary>
        public void SetNoRight(ToolbarItems item)
        {
            _noRightItems.Add(item);
            EnableItem(item, false);
        }

        private void EnableItem(ToolbarItems item, bool enabled)
        {
            BarItem barItem = GetBarItem(item);
            if (barItem != null)
            {
                // After SetNoRight(Edit), SetBarItemStatus(Browse) asks to enable Edit, but
                // enabled && !noRight gives false and it stays disabled.
                barItem.Enabled = enabled && !_noRightItems.Contains(item);
            }
        }

        /// <summary>
        /// 浏览时新增/修改/删除/审核可用，保存/撤消不可用；编辑时相反
        /// </summary>
        public void SetBarItemStatus(EditStatus status)
        {
            // Any status other than Browse counts as editing, e.g. Modify turns New, Edit, Delete
            // and Post off and Save and Cancel on.
            bool browse = status == EditStatus.Browse;
            EnableItem(ToolbarItems.New, browse);
            EnableItem(ToolbarItems.Edit, browse);
            EnableItem(ToolbarItems.Delete, browse);
            EnableItem(ToolbarItems.Post, browse);
            EnableItem(ToolbarItems.Save, !browse);
            EnableItem(ToolbarItems.Cancel, !browse);
        }

        /// <summary>
        /// 已审核的单据不能修改、删除、再审核
        /// </summary>
        public void SetBarItemStatusByPost(bool posted)
        {
            // false changes nothing, so this never re-enables buttons; a later
            // SetBarItemStatus(Browse) would turn them back on.
            if (posted)
            {
                EnableItem(ToolbarItems.Edit, false);
                EnableItem(ToolbarItems.Delete, false);
                EnableItem(ToolbarItems.Post, false);
            }
        }

        /// <summary>
        /// 已结帐的单据不能修改、删除；isShow 决定状态栏是否显示结帐人与结帐日期
        /// </summary>
        public void SetBarItemStatusByCharge(bool charged, bool isShow)
        {
            if (charged)
            {
                EnableItem(ToolbarItems.Edit, false);
                EnableItem(ToolbarItems.Delete, false);
            }
            // Visibility is set whether or not the bill is charged; items never inserted are
            // skipped.
            foreach (StatusbarItems item in new[] { StatusbarItems.ChargeOperator, StatusbarItems.ChargedDate })
            {
                BarItem barItem = GetBarItem(item);
                if (barItem != null)
                {
                    barItem.Visibility = isShow ? BarItemVisibility.Always : BarItemVisibility.Never;
                }
            }
        }
    }
}
