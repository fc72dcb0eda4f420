/*
 * Opens a warehouse or supplier record when a link label or a grid cell is clicked. Each
 * registration wires an event to OpenRecord, which looks the number up through the agent services
 * and shows the result in a modal GridViewerForm. For grids, _viewLinks keeps one column map per
 * view, so the click handler is attached once per view and later Add calls only add or replace
 * columns.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Controls;
using Torvoza.Core;

namespace Torvoza.Common
{
    /// <summary>
    /// 超链：点击仓库或供应商编号打开该资料
    /// </summary>
    public class LinkControlManager
    {
        public enum LinkType
        {
            Warehouse,
            Supply
        }

        /// <summary>
        /// Per grid view, maps a column field name or caption to the kind of record it opens; the
        /// click handler reads the inner dictionary, so entries added later take effect without
        /// rewiring.
        /// </summary>
        private readonly Dictionary<GridView, Dictionary<string, LinkType>> _viewLinks = new Dictionary<GridView, Dictionary<string, LinkType>>();

        public void Add(LinkLabel linkLabel, SelectControl select, LinkType linkType)
        {
            // select.Value is read when the link is clicked, not now, so the current selection
            // opens; every call adds another handler.
            linkLabel.LinkClicked += delegate { OpenRecord(linkType, select.Value); };
        }

        /// <summary>
        /// fields 中的列（按字段名或标题）点击时打开对应 linkTypes 的资料；同一表格再次加入时只更新列
        /// </summary>
        public void Add(GridView view, LinkType[] linkTypes, string[] fields)
        {
            Dictionary<string, LinkType> links;
            if (!_viewLinks.TryGetValue(view, out links))
            {
                links = new Dictionary<string, LinkType>();
                _viewLinks.Add(view, links);
                view.RowCellClick += delegate(object sender, RowCellClickEventArgs e)
                {
                    LinkType linkType;
                    // The field name is tried before the caption; clicks on columns not listed do
                    // nothing.
                    if (e.Column != null && (links.TryGetValue(e.Column.FieldName, out linkType) || links.TryGetValue(e.Column.Caption, out linkType)))
                    {
                        OpenRecord(linkType, ConvertService.ConvertToString(view.GetRowCellValue(e.RowHandle, e.Column)));
                    }
                };
            }
            // fields and linkTypes are paired by index, so linkTypes needs at least as many
            // entries; listing a field again overwrites its type.
            for (int i = 0; i < fields.Length; i++)
            {
                links[fields[i]] = linkTypes[i];
            }
        }

        public static void OpenRecord(LinkType linkType, string no)
        {
            // Blank numbers open nothing, and neither do numbers with no record; the number is
            // trimmed for the lookup and the title.
            if (string.IsNullOrWhiteSpace(no))
            {
                return;
            }
            DataTable record = linkType == LinkType.Warehouse ? Torvoza.Fgs.Agent.Warehouse.SelectByID(no.Trim()) : Torvoza.Fgs.Agent.Supply.SelectByID(no.Trim());
            if (!GenericCommon.IsHasRow(record))
            {
                return;
            }
            // ShowDialog blocks until the window closes, and using disposes it afterwards because
            // a form shown modally is not disposed on close.
            using (GridViewerForm form = new GridViewerForm(record))
            {
                form.Text = LanguageManager.GetLanguage("Common", linkType.ToString(), linkType == LinkType.Warehouse ? "仓库" : "供应商") + " " + no.Trim();
                form.ShowDialog();
            }
        }
    }
}
