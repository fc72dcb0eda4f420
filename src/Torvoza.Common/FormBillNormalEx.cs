/*
 * Builds the frame that bill forms derive from: a tab control filling the form with a list page
 * and a detail page, a bar manager owning a top navigation bar and a bottom status bar that share
 * one image list, and two popup menus tied to that manager. The image list and bar manager are
 * created inside the components container, so Dispose releases them, while the tab control goes
 * with the form's own child controls. Derived forms fill the pages, hand the bars to a
 * ToolbarManager and override the report properties; the public properties carry edit state, list
 * data and language module for them.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTab;

namespace Torvoza.Common
{
    /// <summary>
    /// 单据窗体基类：列表页与明细页、工具条、状态栏、右键菜单
    /// </summary>
    public class FormBillNormalEx : Form
    {
        private IContainer components;
        protected XtraTabControl xtraTabControl1;
        protected XtraTabPage xtraTabPage1;
        protected XtraTabPage xtraTabPage2;
        protected ImageList imageList1;
        protected BarManager barManager1;
        protected Bar barNavigation;
        protected Bar barStatus;
        protected PopupMenu popupMenu1;
        protected PopupMenu popupMenuContext;

        public FormBillNormalEx()
        {
            // The container must exist first because the image list and bar manager are registered
            // in it when created.
            components = new Container();
            imageList1 = new ImageList(components);
            xtraTabControl1 = new XtraTabControl();
            xtraTabControl1.Dock = DockStyle.Fill;
            xtraTabPage1 = new XtraTabPage();
            xtraTabPage1.Text = "列表";
            xtraTabPage2 = new XtraTabPage();
            xtraTabPage2.Text = "明细";
            xtraTabControl1.TabPages.Add(xtraTabPage1);
            xtraTabControl1.TabPages.Add(xtraTabPage2);
            Controls.Add(xtraTabControl1);
            barManager1 = new BarManager(components);
            // Form attaches the bars to this window, and Images gives every bar item one icon
            // source.
            barManager1.Form = this;
            barManager1.Images = imageList1;
            barNavigation = new Bar(barManager1, "Navigation");
            barNavigation.DockStyle = BarDockStyle.Top;
            barStatus = new Bar(barManager1, "Status");
            barStatus.DockStyle = BarDockStyle.Bottom;
            popupMenu1 = new PopupMenu();
            // A popup menu needs a manager before it can hold and show bar items.
            popupMenu1.Manager = barManager1;
            popupMenuContext = new PopupMenu();
            popupMenuContext.Manager = barManager1;
        }

        public bool ShowContextMenu { get; set; } = true;

        public string LanguageModuleID { get; set; }

        /// <summary>
        /// Starts in Browse, the same state ToolbarManager.InitToolbarNormal puts the buttons in;
        /// nothing in this class keeps the two in step.
        /// </summary>
        public EditStatus CurrentEditStatus { get; set; } = EditStatus.Browse;

        /// <summary>
        /// 单据列表的数据
        /// </summary>
        public DataTable DataSource { get; set; }

        /// <summary>
        /// 列表查询所在的程序集与类，由 BillListController.Query 按名称加载
        /// </summary>
        public virtual string FindReportDll
        {
            // Both report properties return empty text unless a derived form overrides them.
            get { return ""; }
        }

        public virtual string FindReportModuleID
        {
            get { return ""; }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container releases the image list and bar manager registered in it;
            // base.Dispose then disposes child controls such as the tab control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
