/*
 * Windows Forms bill screen for unpacking combined goods. It has a list tab, queried through a
 * filter panel, and a detail tab that holds one header row plus parent goods, child goods and
 * their size-quantity tables, all kept in one shared DataSet. Moving the focus in the list reloads
 * that DataSet through ShowData. The toolbar handlers switch the form between browse, new and
 * modify states, and SetControlStatus locks the list while editing so a reload cannot overwrite
 * unsaved rows. Save runs CheckBeforeSave before handing the DataSet to the agent, while Post
 * checks the accounting date, the stock day-close date and stock for each bill. Child rows are
 * tied to their parent through ParentGoods_No, which drives the child grid filter, cascading
 * deletes and the recalculation of the parent unit price.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Regent.Common;
using Torvoza.Common;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Report.Core;

namespace Torvoza.Eip
{
    /// <summary>
    /// 撤组单
    /// </summary> 
    public class UnSetPackageForm : FormBillNormalEx
    {
        #region Fields

        /// <summary>
        /// The working data set: the main table MAINTABLE plus GOODDETAILTABLE,
        /// UnSetPackageChildGoods, UnSetPackageParentDetail and UnSetPackageChildDetail. It stays
        /// null until the first ShowData call, which creates it and binds the header controls to it
        /// once. Later loads copy values into it instead of replacing it, so those bindings keep
        /// pointing at the same table.
        /// </summary>
        private DataSet _DsMain = null;
        const string ModuleID = "WUnSetPackage";//本模块ID
        const string MAINTABLE = "UnSetPackage";//数据主表
        const string GOODDETAILTABLE = "UnSetPackageParentGoods";//货品详细表
        const string BILLID = "UnSetPackageID";	//单号字段
        const string GOODSDETAILID = "UnSetPackageParentGoodsID";//货品详细单号字段
        const string ModuleName = "组合商品包装单"; //用于记录日志
        const string FileName = "Torvoza.Eip.UnSetPackage.dll"; //用于记录日志
        #endregion
        public override string FindReportDll
        {
            get { return "Torvoza.Fgs.DAL.UnSetPackage"; }
        }
        public override string FindReportModuleID
        {
            get { return "Torvoza.Fgs.DAL.UnSetPackageFind"; }
        }
        /// <summary>
        /// Runs the list query behind btnQuery_Click, adds a row for a newly saved bill in
        /// ToolbarSave_Click and drops its temporary data when the form closes. Both constructors
        /// hand it this form and the list control before anything else can use it.
        /// </summary>
        private BillListController billListController = new BillListController(); //列表控制
        /// <summary>
        /// Created in ToolbarSetting during Load. SetControlStatus and ShowOperatInfo both
        /// dereference it, so neither may run before Load has called ToolbarSetting.
        /// </summary>
        private ToolbarManager _BarManager = null; //工具条状态控制器
        /// <summary>
        /// Copied from CacheManager.MaxSizeCount in Load and passed along whenever size-quantity
        /// columns are appended to the size tables, in ShowData and CheckStock. It stays 0 until
        /// Load has run.
        /// </summary>
        int _MaxSizeCount = 0;//尺码最大数量
        /// <summary>
        /// Hides the inherited member of the same name with this form's language module ID.
        /// GetCaption and the validator parameters read it.
        /// </summary>
        private new string LanguageModuleID = "FormUnSetPackage";
        /// <summary>
        /// Hyperlink manager that btnQuery_Click reuses on every query to attach warehouse and
        /// supplier links to the list columns.
        /// </summary>
        LinkControlManager linkManager = new LinkControlManager();//超链控制器

        #region Constructors
        /// <summary>
        /// Wires the list's focus change so that moving through the list reloads the detail tab. It
        /// also gives billListController this form and the list control before any query can run.
        /// </summary>
        public UnSetPackageForm()
        {
            InitializeComponent();
            this.reportControl1.FocusedRowChanged += new ReportControl.FocusedRowChangedEvent(reportControl1_FocusedRowChanged);
            billListController.Bill = this;
            billListController.ReportControl = this.reportControl1;
            billListController.IsAddSelectField = true;
        }
        /// <summary>
        /// Performs the same setup as the parameterless constructor.
        /// </summary>
        public UnSetPackageForm(string billID)
        {
            InitializeComponent();
            this.reportControl1.FocusedRowChanged += new ReportControl.FocusedRowChangedEvent(reportControl1_FocusedRowChanged);
            billListController.Bill = this;
            billListController.ReportControl = this.reportControl1;
            billListController.IsAddSelectField = true;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Every focus change in the list reloads the detail tab. Passing an empty string makes
        /// ShowData take the bill ID from the list's "单号" column of the newly focused row.
        /// </summary>
        void reportControl1_FocusedRowChanged(object sender, EventArgs e)
        {
            ShowData("");
        }
        /// <summary>
        /// Reapplies the user's saved layout of the list grid first, then the captions, so the
        /// captions are not overwritten by the layout. No event is wired to it.
        /// </summary>
        private void devGridControl1_DataSourceChanged(object sender, EventArgs e)
        {
            PropertisManager.GetGridViewPropertis(this.Name, Torvoza.Common.GlobalObject.UserID, reportControl1.GridView, reportControl1.GridView.Name);

            //set language
            Dictionary<string, string> CaptionKeyList = new Dictionary<string, string>
            {
                {BILLID, "单号"},			               
                {"UnPack_Date", "单据日期"},				                 
                {"Manual_ID", "手工单号"},                 
                {"SetPackageID", "包装单号"},                
                {"Warehouse_No" , "仓库编号"},               
                {"Warehouse_Na", "仓库名称"},                
                {"Supply_No", "供应商编号"}, 
                 {"Supply_Abv", "供应商简称"}, 
                {"Remark", "备注"},                
                {"Posted", "审核标志"},                
                {"PostedDate", "审核日期"},                
                {"PostUser", "审核人"}

            };
            LanguageManager.GridViewSetCaption(this.reportControl1.GridView, "", CaptionKeyList, true);
        }
        /// <summary>
        /// Looks up text in this form's language module. The Discount branches of both
        /// ValidatingEditor handlers use it for the error text shown when a discount cannot be
        /// converted.
        /// </summary>
        private string GetCaption(string id)
        {
            return LanguageManager.GetLanguage(LanguageModuleID, id);
        }
        /// <summary>
        /// Builds the toolbar, applies this module's access rights, hides Copy, Export, Import and
        /// NavFirst, and attaches the handlers for Save, New, Edit, Delete, Cancel and Post. Load
        /// calls it once. A second call would create a new manager and attach every handler again.
        /// </summary>
        private void ToolbarSetting()
        {
            _BarManager = new ToolbarManager(barNavigation, this.imageList1, barStatus);
            _BarManager.InitToolbarNormal();
            AccessRightManager.SetAccessRight(_BarManager, ModuleID);
            _BarManager.GetBarItem(ToolbarItems.Copy).Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            _BarManager.GetBarItem(ToolbarItems.Export).Visibility = DevExpress.XtraBars.BarItemVisibility.Never;//不允许excel 不显示
            _BarManager.GetBarItem(ToolbarItems.Import).Visibility = DevExpress.XtraBars.BarItemVisibility.Never;//不允许excel 不显示
            _BarManager.GetBarItem(ToolbarItems.NavFirst).Visibility = DevExpress.XtraBars.BarItemVisibility.Never;//不允许excel 不显示
            _BarManager.GetBarItem(ToolbarItems.Save).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarSave_Click);
            _BarManager.GetBarItem(ToolbarItems.New).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarNew_Click);
            _BarManager.GetBarItem(ToolbarItems.Edit).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarModify_Click);
            _BarManager.GetBarItem(ToolbarItems.Delete).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarDelete_Click);
            _BarManager.GetBarItem(ToolbarItems.Cancel).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarCancel_Click);
            _BarManager.GetBarItem(ToolbarItems.Post).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarPost_Click);
        }
        private void InitContextMenu()
        {
        }
        #region 工具条事件
        /// <summary>
        /// Asks before discarding. The supplier and warehouse selectors are cleared first.
        /// RejectChanges then rolls _DsMain back to its last AcceptChanges, which ShowData performs
        /// at the end of every load. The form returns to browse state and reloads the bill focused
        /// in the list, so the detail tab again matches the list.
        /// </summary>
        private void ToolbarCancel_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (XtraMessageBox.Show("数据未保存，是否撤消？", "提示", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                selSupply.CurrentRow = null;
                selWarehouse_No.CurrentRow = null;
                _DsMain.RejectChanges();
                Reset();
                this.CurrentEditStatus = EditStatus.Browse;
                SetControlStatus(this.CurrentEditStatus);
                this.reportControl1_FocusedRowChanged(null, null);
            }
        }
        private void Reset()
        {
        }
        /// <summary>
        /// Returns false when either check fails: the stock day-close check on billDate for
        /// warehouseNo, or the stock check. isBatch only suppresses the day-close message, so a
        /// batch run can collect failures without a dialog per bill. CheckStock is called with
        /// IsPost true and the bill ID, so it reloads the stored bill from the server rather than
        /// using the data set being edited.
        /// </summary>
        private bool CheckBeforePost(string billID, DateTime billDate, string warehouseNo, bool isBatch)
        {
            //当日单据是否已做库存日结chk_warestock
            if (!BusinessCommon.BillCheckWareStockDate(billDate, warehouseNo))
            {
                if (!isBatch)
                {
                    BusinessCommon.ShowMessage(LanguageManager.GetLanguage("Common", "CheckWarehouseStockDate"), "");
                }
                return false;
            }
            //--检测库存是否足够
            if (!CheckStock(true, billID))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Posts either a batch or a single bill. More than one ticked row in the list's "Select"
        /// column starts the batch path; zero or one ticked row takes the single path. The header
        /// values read at the top are used only by the single path when nothing is ticked.
        /// </summary>
        private void ToolbarPost_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string curBillID = txtUnSetPackageID.Text.Trim();
            string supplyNo = selSupply.Value;
            DateTime date = deDate.DateTime;
            // PostEditor and UpdateCurrentRow push a pending tick in the list grid into its
            // DataTable. Without them, the checkbox clicked last would not yet be in the table
            // when GetDataTableSelectData counts the ticked rows.
            reportControl1.GridView.PostEditor();
            reportControl1.GridView.UpdateCurrentRow();
            DataTable dt = reportControl1.DataSource;
            DataTable tab = GenericCommon.GetDataTableSelectData(dt, "Select");
            if (GenericCommon.IsHasRow(tab) && tab.Rows.Count > 1)
            {
                //批量审核
                if (XtraMessageBox.Show(LanguageManager.GetLanguage("", "", "请确定是否批量审核"), LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo,
                          MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // The progress length equals the number of ticked rows, and every path through
                    // the loop body calls SetProgressValue exactly once, so the bar ends full. The
                    // finally block closes the wait form even if posting throws.
                    FormWaiting fwait = null;
                    try
                    {
                        fwait = new FormWaiting();
                        fwait.Show();
                        fwait.Refresh();
                        fwait.ProgressBarLength = tab.Rows.Count;
                        bool IsPostedSuccess = false;
                        int currRowHandle = reportControl1.GridView.FocusedRowHandle;
                        // Collects the IDs of bills that failed a check. They are shown in a grid
                        // after the loop, under the caption "单号".
                        DataTable tabNoPost = new DataTable();
                        tabNoPost.Columns.Add("ID", typeof(string));
                        foreach (DataRow dr in tab.Rows)
                        {
                            curBillID = Torvoza.Core.ConvertService.ConvertToString(dr["单号"]);
                            string warehouseNo = Torvoza.Core.ConvertService.ConvertToString(dr["仓库编号"]);
                            supplyNo = Torvoza.Core.ConvertService.ConvertToString(dr["供应商编号"]);
                            date = Torvoza.Core.ConvertService.ConvertToDateTime(dr["日期"]);
                            // Bills that are already posted only advance the progress bar. They
                            // are not added to the failure list.
                            if (Torvoza.Fgs.Agent.Generic.IsPosted(MAINTABLE, BILLID, curBillID.Trim()))//是否审核
                            {
                                fwait.SetProgressValue();
                                continue;
                            }
                            String sMsg;
                            // A bill whose date fails the supplier accounting date check is listed
                            // as failed. Unlike the single path, no dialog appears here, and
                            // CheckBeforePost below also runs silently because isBatch is true.
                            if (!BusinessCommon.IsBillMaxSupplyAccountDate(date, supplyNo))//日期是否有效
                            {
                                DataRow drNew = tabNoPost.NewRow();
                                drNew["ID"] = curBillID;
                                tabNoPost.Rows.Add(drNew);
                                fwait.SetProgressValue();
                                continue;
                            }
                            if (!CheckBeforePost(curBillID, date, warehouseNo, true))//其他不允许审核情况
                            {
                                DataRow drNew = tabNoPost.NewRow();
                                drNew["ID"] = curBillID;
                                tabNoPost.Rows.Add(drNew);
                                fwait.SetProgressValue();
                                continue;
                            }
                            // If this check returns false together with a message, the bill is
                            // listed as failed and skipped. If it returns false with an empty
                            // message, execution falls through and the bill is posted.
                            if (!BusinessControlComm.OpenMultiplePostOperatForm(ModuleID, curBillID, out sMsg))//检查是否转移到他单，如果是则不让审核
                            {
                                if (!string.IsNullOrEmpty(sMsg))
                                {
                                    DataRow drNew = tabNoPost.NewRow();
                                    drNew["ID"] = curBillID;
                                    tabNoPost.Rows.Add(drNew);

                                    fwait.SetProgressValue();
                                    continue;
                                }
                            }
                            // Each bill is posted with the current user. A single success sets
                            // IsPostedSuccess, so the list is refreshed even when other bills
                            // failed. Example: five ticked rows, one already posted and two
                            // failing checks give two IDs in the failure grid and two posted
                            // bills, followed by the success message.
                            Torvoza.Fgs.Agent.UnSetPackage.Post(curBillID, Torvoza.Common.GlobalObject.UserID);
                            IsPostedSuccess = true;
                            fwait.SetProgressValue();
                        }
                        if (GenericCommon.IsHasRow(tabNoPost))
                        {
                            GridViewerForm gridViewerForm = new GridViewerForm(tabNoPost);
                            gridViewerForm.Text = LanguageManager.GetLanguage("", "", "审核失败列表");
                            gridViewerForm.FieldCaptionListStrings = "单号";
                            gridViewerForm.FieldListStrings = "ID";
                            gridViewerForm.ShowDialog();
                        }
                        if (IsPostedSuccess)
                        {
                            XtraMessageBox.Show("批量审核成功!", "提示", MessageBoxButtons.OK,
                       MessageBoxIcon.Asterisk);
                            // The requery rebuilds the list. Restoring the saved row handle keeps
                            // the focus at the same position, which is not necessarily the same
                            // bill after the rows change.
                            btnQuery_Click(null, null);
                            this.reportControl1.GridView.FocusedRowHandle = currRowHandle;
                        }
                    }
                    finally
                    {
                        if (fwait != null)
                        {
                            fwait.Close();
                        }
                    }
                }
            }
            else
            {
                if (XtraMessageBox.Show(LanguageManager.GetLanguage("", "PleaseConfirmIsPosted", "是否确认审核？"), LanguageManager.GetLanguage("Common", "Message", ""), MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // With no ticked row, the ID, supplier, date and warehouse come from the header
                    // controls that were read at the top of this method.
                    string warehouseNo = selWarehouse_No.Value;
                    // Exactly one ticked row takes precedence over the header controls, so a bill
                    // can be posted from the list without opening it first.
                    if (tab.Rows.Count == 1)
                    {
                        //获取选中的单据
                        curBillID = Torvoza.Core.ConvertService.ConvertToString(tab.Rows[0]["单号"]);
                        supplyNo = tab.Rows[0]["供应商编号"].ToString().Trim();
                        date = Torvoza.Core.ConvertService.ConvertToDateTime(tab.Rows[0]["日期"]);
                        warehouseNo = Torvoza.Core.ConvertService.ConvertToString(tab.Rows[0]["仓库编号"]);
                    }
                    // If either check fails, the handler returns before the final ShowData, so the
                    // detail tab is not reloaded. CheckBeforePost shows its own message here
                    // because isBatch is false.
                    if (!BusinessCommon.IsBillMaxSupplyAccountDate(date, supplyNo))
                    {
                        return;
                    }
                    if (!CheckBeforePost(curBillID, date, warehouseNo, false))
                    {
                        return;
                    }
                    // Posting is followed by ShowData(curBillID), which reloads the posted bill
                    // and refreshes its flags and the status bar. The trailing ShowData("") then
                    // reloads from the list focus.
                    Torvoza.Fgs.Agent.UnSetPackage.Post(curBillID, Torvoza.Common.GlobalObject.UserID);
                    ShowData(curBillID);
                    //记录日志
                    BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "审核", curBillID, "");
                }
            }
            // Reached after the batch path, after a declined confirmation and after a successful
            // single post. It reloads whichever bill the list currently has focused.
            ShowData("");
        }
        /// <summary>
        /// The save flow is: check the edit right on the header warehouse, commit pending grid and
        /// header edits, validate, stamp the modifier when modifying, send the data set to the
        /// agent, then return to browse state and reload the bill from the server.
        /// </summary>
        private void ToolbarSave_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!Utility.IsHasRightByEdit(BuildDictionary(), GlobalObject.UserID)) return;
            gvParentGoods.PostEditor();
            gvChildGoods.PostEditor();
            // EndCurrentEdit pushes the values of the header controls bound by SetDataBinding into
            // the main row. Without it, the header value typed last could be missing from the data
            // set that is checked and saved.
            BindingContext[_DsMain.Tables[MAINTABLE]].EndCurrentEdit();
            if (!CheckBeforeSave())
            {
                return;
            }

            // Row 0 is the only header row. ToolbarNew_Click and ShowData keep the main table at
            // one row while a bill is shown or edited.
            DataRow drMain = _DsMain.Tables[MAINTABLE].Rows[0];
            bool isModify = false;
            if (this.CurrentEditStatus == EditStatus.Modify)
            {
                isModify = true;
                BusinessCommon.SetModi_OperatorAndDate(drMain);
            }
            // AcceptChanges removes the rows that CheckBeforeSave marked deleted and leaves every
            // remaining row Unchanged. The data set passed to Save therefore no longer contains
            // those rows. The isModify flag tells Save whether this is a new or a changed bill.
            _DsMain.AcceptChanges();
            string retMsg = "";

            try
            {
                // For a new bill, the returned string becomes the bill ID and replaces the
                // placeholder text that ToolbarNew_Click wrote into txtUnSetPackageID. If Save
                // throws, the message is shown and the handler returns with the form still in edit
                // state.
                retMsg = Torvoza.Fgs.Agent.UnSetPackage.Save(_DsMain, isModify, txtUnSetPackageID.Text, Torvoza.Common.GlobalObject.UserID);
                if (txtUnSetPackageID.Text.Trim() == "新增状态")
                {
                    txtUnSetPackageID.Text = retMsg;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.ShowMessage(BusinessCommon.GetExceptionMessage(ex.Message), LanguageManager.GetLanguage("", "", "错误"), ex.ToString());
                return;
            }
            //给列表赋值
            if (this.CurrentEditStatus == EditStatus.New)
            {

                // A new bill is added to the list locally with the five listed column values
                // instead of requerying the list. It is then focused by its ID, but only if the
                // list has a "单号" column.
                DataTable dt = billListController.BillListAddNewRow(this.DataSource, retMsg, BILLID,
                                new string[] { "单号", "日期", "审核", "仓库编号", "供应商编号" },
                                new object[] { retMsg, deDate.DateTime, chkPosted.Checked, selWarehouse_No.Value, selSupply.Value });
                if (dt != null) this.DataSource = dt; //列表增加新行
                if (this.reportControl1.GridView.Columns["单号"] != null)
                    BusinessCommon.SetGirdViewFocusRow(this.reportControl1.GridView, "单号", retMsg);//定位
                
            }
            this.CurrentEditStatus = EditStatus.Browse;
            SetControlStatus(this.CurrentEditStatus);
            if (isModify)
            {
                ShowOperatInfo();
            }
            // Reloads the saved bill from the server, so IDs, computed columns and audit fields
            // show what was actually stored.
            ShowData(txtUnSetPackageID.Text);
            //记录日志
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "保存", txtUnSetPackageID.Text.Trim(), "");
            Reset();
        }

        /// <summary>
        /// Builds the rights scope for IsHasRightByEdit: the Warehouse type mapped to the header
        /// warehouse value and an empty string. Save, Modify and both delete paths use it, so
        /// rights are always checked against the header warehouse, even in a batch delete of bills
        /// from other warehouses.
        /// </summary>
        private Dictionary<Regent.Common.AuthenticationType, string[]> BuildDictionary()
        {
            Dictionary<Regent.Common.AuthenticationType, string[]> dic = new Dictionary<AuthenticationType, string[]>();
            //附加限制仓库编号
            string[] warehouseNoList = new string[] { this.selWarehouse_No.Value, "" };
            dic.Add(Regent.Common.AuthenticationType.Warehouse, warehouseNoList);
            return dic;
        }
        /// <summary>
        /// The delete flow mirrors posting. More than one ticked row deletes in a batch; otherwise
        /// the handler deletes the single ticked row, or the ID in the header box when nothing is
        /// ticked.
        /// </summary>
        private void ToolbarDelete_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string curBillID = txtUnSetPackageID.Text.Trim();
            // Commits a pending tick in the list grid so it is counted by GetDataTableSelectData.
            reportControl1.GridView.PostEditor();
            reportControl1.GridView.UpdateCurrentRow();
            DataTable dt = reportControl1.DataSource;
            DataTable tab = GenericCommon.GetDataTableSelectData(dt, "Select");
            if (GenericCommon.IsHasRow(tab) && tab.Rows.Count > 1)
            {
                if (XtraMessageBox.Show("请确认是否批量删除", LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo,
                       MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // The edit right is checked once, against the header warehouse, before the
                    // batch starts, not once per bill.
                    if (!Utility.IsHasRightByEdit(BuildDictionary(), GlobalObject.UserID)) return;

                    FormWaiting fwait = null;
                    try
                    {
                        fwait = new FormWaiting();
                        fwait.Show();
                        fwait.Refresh();
                        fwait.ProgressBarLength = tab.Rows.Count;
                        int currRowHandle = reportControl1.GridView.FocusedRowHandle;
                        foreach (DataRow dr in tab.Rows)
                        {
                            curBillID = Torvoza.Core.ConvertService.ConvertToString(dr["单号"]);
                            // Posted bills are skipped silently. The success message below appears
                            // even if every ticked bill was posted and none was deleted.
                            if (!Torvoza.Fgs.Agent.Generic.IsPosted(MAINTABLE, BILLID, curBillID.Trim()))
                            {
                                Torvoza.Fgs.Agent.UnSetPackage.DeleteByID(curBillID.Trim(), Torvoza.Common.GlobalObject.UserID);
                                BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "删除", curBillID.Trim(), "");
                                // Each deleted bill is removed from the list grid by its ID. The
                                // requery after the loop then rebuilds the list anyway.
                                BusinessCommon.DeleteListRow(reportControl1.GridView, "单号", curBillID);
                            }
                            fwait.SetProgressValue();
                        }
                        XtraMessageBox.Show("批量删除成功!", "提示", MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                        btnQuery_Click(null, null);
                        this.reportControl1.GridView.FocusedRowHandle = currRowHandle;
                    }
                    finally
                    {
                        if (fwait != null)
                        {
                            fwait.Close();
                        }
                    }
                }
            }
            else
            {
                if (XtraMessageBox.Show(LanguageManager.GetLanguage("", "PleaseConfirmIsDelete", "请确认是否删除？"), LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // One ticked row overrides the ID in the header box.
                    if (tab.Rows.Count == 1)
                    {
                        curBillID = Torvoza.Core.ConvertService.ConvertToString(tab.Rows[0]["单号"]);
                    }
                    // A false result ends the handler before the rights check, so nothing is
                    // deleted or logged.
                    if (!BusinessCommon.BillCheckIsPosed(MAINTABLE, BILLID, curBillID, false))
                    {
                        return;
                    }
                    if (!Utility.IsHasRightByEdit(BuildDictionary(), GlobalObject.UserID)) return;
                    //--删除数据
                    BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "删除", curBillID, "");
                    Torvoza.Fgs.Agent.UnSetPackage.DeleteByID(curBillID, Torvoza.Common.GlobalObject.UserID);
                    BusinessCommon.DeleteListRow(reportControl1.GridView, "单号", curBillID);
                }
            }
            // Reloads the detail tab from whichever row now has focus in the list.
            ShowData("");
        }
        /// <summary>
        /// Starts a new bill. If no bill was loaded before, ShowData("") first creates _DsMain and
        /// the header bindings that the rest of this handler needs. The main table is reduced to
        /// one new row with the operator, Posted false and the server date, all four detail tables
        /// are emptied, and each goods grid gets a blank row to type into. The ID box shows a
        /// placeholder, which ToolbarSave_Click later compares against and replaces with the
        /// returned ID.
        /// </summary>
        private void ToolbarNew_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            selSupply.CurrentRow = null;
            selWarehouse_No.CurrentRow = null;
            if (_DsMain == null)
            {
                ShowData("");
            }
            this.CurrentEditStatus = EditStatus.New;
            SetControlStatus(this.CurrentEditStatus);
            // Index 1 is the detail tab. Index 0 is the list tab, which Load selects.
            this.xtraTabControl1.SelectedTabPageIndex = 1;
            _DsMain.Tables[MAINTABLE].Rows.Clear();
            DataRow drMain = _DsMain.Tables[MAINTABLE].NewRow();
            _DsMain.Tables[MAINTABLE].Rows.Add(drMain);
            _DsMain.Tables[GOODDETAILTABLE].Clear();
            _DsMain.Tables["UnSetPackageChildGoods"].Clear();
            _DsMain.Tables["UnSetPackageParentDetail"].Clear();
            _DsMain.Tables["UnSetPackageChildDetail"].Clear();
            drMain["Operator"] = Torvoza.Common.GlobalObject.UserID;
            drMain["Posted"] = false;
            // The server date, truncated to midnight by .Date, becomes the bill date, so the
            // client clock does not decide it.
            drMain["UnPack_Date"] = Torvoza.Fgs.Agent.Generic.GetServerDate().Date;
            this.txtManual_ID.Focus();
            gvParentGoods.NewRow();
            gvChildGoods.NewRow();
            ShowOperatInfo();
            txtUnSetPackageID.Text = "新增状态";
            //记录日志
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "新增", txtUnSetPackageID.Text.Trim(), "");
        }
        /// <summary>
        /// Refuses when BillCheckIsPosed returns false for the displayed ID, or when the user lacks
        /// the edit right on the header warehouse. Otherwise the form enters modify state on the
        /// detail tab, stamps ModifyOperator if that column exists, refreshes the status bar and
        /// re-enables the editable goods columns.
        /// </summary>
        private void ToolbarModify_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!BusinessCommon.BillCheckIsPosed(MAINTABLE, BILLID, txtUnSetPackageID.Text, false))
            {
                return;
            }
            if (!Utility.IsHasRightByEdit(BuildDictionary(), GlobalObject.UserID)) return;

            this.CurrentEditStatus = EditStatus.Modify;
            SetControlStatus(this.CurrentEditStatus);
            this.xtraTabControl1.SelectedTabPageIndex = 1;
            this.txtManual_ID.Focus();
            if (_DsMain != null && _DsMain.Tables[MAINTABLE].Rows.Count > 0)
            {
                //设置修改人和修改时间
                if (_DsMain.Tables[MAINTABLE].Columns.Contains("ModifyOperator"))
                    _DsMain.Tables[MAINTABLE].Rows[0]["ModifyOperator"] = Torvoza.Common.GlobalObject.UserID;
            }

            ShowOperatInfo();
            SetParentGoodsDetailColumnsEdit();
            SetChildGoodsDetailColumnsEdit();
            //记录日志
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "修改", txtUnSetPackageID.Text.Trim(), "");
        }

        /// <summary>
        /// Marks Goods_No, UnitPrice, Discount and Explain editable in the parent grid and allows
        /// adding and deleting rows. It runs from Modify and whenever the parent grid's data source
        /// changes. Whether cells can really be edited also depends on OptionsBehavior.Editable,
        /// which SetControlStatus sets from the edit state.
        /// </summary>
        private void SetParentGoodsDetailColumnsEdit()
        {
            var list = new List<string>();
            list.Add("Goods_No");
            list.Add("UnitPrice");
            list.Add("Discount");
            list.Add("Explain");
            BusinessCommon.GridViewSetColumnsEdit(gvParentGoods, list.ToArray(), true);
            gvParentGoods.AllowAddRow = true;
            gvParentGoods.AllowDeleteRow = true;
        }

        /// <summary>
        /// Marks the same four columns editable in the child grid and allows adding and deleting
        /// rows there. It runs from Modify and from dgChildGoods_DataSourceChanged.
        /// </summary>
        private void SetChildGoodsDetailColumnsEdit()
        {
            var list = new List<string>();
            list.Add("Goods_No");
            list.Add("UnitPrice");
            list.Add("Discount");
            list.Add("Explain");
            BusinessCommon.GridViewSetColumnsEdit(gvChildGoods, list.ToArray(), true);
            gvChildGoods.AllowAddRow = true;
            gvChildGoods.AllowDeleteRow = true;
        }

        /// <summary>
        /// 验证保存与审核数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="billID"></param>
        /// <returns></returns>
        private bool ValidatorForSaveAndPost(ValidatorType type, string billID)
        {
            ValidatorParameters validatorParms = new ValidatorParameters();
            validatorParms.ModuleID = MAINTABLE;
            validatorParms.Form = this;
            validatorParms.DsMain = _DsMain;
            validatorParms.LanguageModuleID = LanguageModuleID;
            validatorParms.BillDateControlName = deDate.Name;
            validatorParms.ValidatorType = type;
            validatorParms.BillIDField = BILLID;
            validatorParms.BillID = string.IsNullOrWhiteSpace(billID) ? this.txtUnSetPackageID.Text : billID; ;//用于检测商品数据是否加星 
            validatorParms.MainTable = MAINTABLE;
            validatorParms.IsJzModify = false;//不是结帐修改业务
            validatorParms.CurrentEditStatus = CurrentEditStatus;
            validatorParms.WarehouseNo = selWarehouse_No.Value;
            switch (type)
            {
                case ValidatorType.Save:

                    break;
                case ValidatorType.Post:
                    validatorParms.SupplyNo = selSupply.Value;
                    break;
                default:
                    break;
            }
            if (!Validator.ValidateForSave(validatorParms, _DsMain.Tables[MAINTABLE]))
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 数据保存
        /// <summary>
        /// Runs in this order and stops at the first failure: the control input check, warehouse
        /// present, supplier present, supplier accounting date, quantity rules per parent, removal
        /// of empty rows, stock check on the edited data, and the validator. The empty rows are
        /// removed before the stock check, so zero-quantity rows take no part in it.
        /// </summary>
        private bool CheckBeforeSave()
        {
            // Commits any value still open in the child size grid and the child goods grid before
            // their tables are read.
            gvChildSizeDetail.PostEditor();
            gvChildGoods.PostEditor();
            /*检查控件数据是否已经输入*/
            if (!GenericCommon.ValidatControls(tableLayoutPanel1.Controls))
            {
                return false;
            }
            if (string.IsNullOrEmpty(selWarehouse_No.Value))
            {
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "仓库为空，不允许保存。"), "");
                selWarehouse_No.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(selSupply.Value))
            {
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "供应商为空，不允许保存。"), "");
                selSupply.Focus();
                return false;
            }
            //验证日期
            if (!BusinessCommon.IsBillMaxSupplyAccountDate(deDate.DateTime, selSupply.Value))
            {
                return false;
            }
            //检查数量是否为0
            foreach (DataRow dr in _DsMain.Tables[GOODDETAILTABLE].Select())
            {
                // Each parent's quantity must be above 0, read as an integer. A parent with
                // quantity 0, or an empty quantity that converts to 0, stops the save with its
                // goods number in the message.
                if (Torvoza.Core.ConvertService.ConvertToInt(dr["Quantity"]) <= 0)
                {
                    BusinessCommon.ShowMessage(String.Format("组合商品[{0}]数量为0,请检查!", Torvoza.Core.ConvertService.ConvertToString(dr["Goods_No"]).Trim()), "");
                    return false;
                }

                // Children are matched by ParentGoods_No equal to the trimmed parent Goods_No,
                // which is placed between single quotes in the filter string.
                DataRow[] drc = _DsMain.Tables["UnSetPackageChildGoods"].Select("ParentGoods_No = '" + Torvoza.Core.ConvertService.ConvertToString(dr["Goods_No"]).Trim() + "'");
                foreach (DataRow childGoods in drc)
                {
                    // Every child with a goods number must have a quantity at least as large as
                    // its parent's. Example: a parent quantity of 3 fails against a child quantity
                    // of 2 and passes against 3 or 6.
                    if (childGoods["Goods_No"] != null && Torvoza.Core.ConvertService.ConvertToString(childGoods["Goods_No"]).Trim() != "" && Torvoza.Core.ConvertService.ConvertToInt(dr["Quantity"]) > Torvoza.Core.ConvertService.ConvertToInt(childGoods["Quantity"]))
                    {
                        BusinessCommon.ShowMessage(String.Format("组合商品[{0}]数量不应大于子商品的数量,请检查!", Torvoza.Core.ConvertService.ConvertToString(dr["Goods_No"]).Trim()), "");
                        return false;
                    }
                }
            }
            //删除没有子商品的数据
            DataRow[] drs = _DsMain.Tables["UnSetPackageChildGoods"].Select("ISNULL(Goods_No,'') = '' OR Quantity = 0");
            foreach (DataRow dr in drs)
            {
                dr.Delete();
            }
            //删除父商品尺码数量为0的数据
            drs = _DsMain.Tables["UnSetPackageParentDetail"].Select("Quantity = 0");
            foreach (DataRow dr in drs)
            {
                dr.Delete();
            }
            //删除子商品尺码数量为0的数据
            drs = _DsMain.Tables["UnSetPackageChildDetail"].Select("Quantity = 0");
            foreach (DataRow dr in drs)
            {
                dr.Delete();
            }
            //检测库存数据
            if (!CheckStock(false, ""))
            {
                return false;
            }
            // The Post validator type is used even for saving, so the header supplier is included
            // in the parameters.
            if (!ValidatorForSaveAndPost(ValidatorType.Post, ""))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置控件状态
        /// </summary>
        /// <param name="currentEditStatus"></param>
        private void SetControlStatus(EditStatus currentEditStatus)
        {
            switch (currentEditStatus)
            {
                case EditStatus.Browse:
                    SetControlStatus(false);
                    break;
                case EditStatus.Modify:
                    SetControlStatus(true);
                    deDate.Properties.ReadOnly = !AccessRightManager.IsHaveRight("AllowEditBillBuildDate");
                    break;
                case EditStatus.New:
                    SetControlStatus(true);
                    deDate.Properties.ReadOnly = !AccessRightManager.IsHaveRight("AllowEditBillBuildDate");
                    break;
                default:
                    break;
            }
            this._BarManager.SetBarItemStatus(currentEditStatus);

        }
        /// <summary>
        /// 设置控件状态
        /// </summary>
        /// <param name="edit"></param>
        private void SetControlStatus(bool edit)
        {
            // The list control and the Query button are disabled while editing, because any focus
            // change in the list calls ShowData, which would overwrite the unsaved rows in
            // _DsMain.
            Control[] ctrls = { chkPosted, dgParentGoods, reportControl1, btnQuery, txtUnSetPackageID, UnSetPackageFilter1, dgChildGoods, tableLayoutPanel2 };
            GenericCommon.SetControlStatus(tableLayoutPanel1.Controls, edit, ctrls);
            gvParentGoods.OptionsBehavior.Editable = edit;
            gvChildGoods.OptionsBehavior.Editable = edit;
            this.reportControl1.Enabled = !edit;
            this.btnQuery.Enabled = !edit;
        }
        #endregion
        #region 货品详细表设置

        /// <summary>
        /// Loads the warehouse and supplier lists on a background worker and fills both selectors
        /// when it completes. The hyperlinks on the two header labels are attached at once, without
        /// waiting for the lists.
        /// </summary>
        private void SetData()
        {
            BackgroundWorker backWorkerInitData = new BackgroundWorker();
            backWorkerInitData.DoWork += new DoWorkEventHandler(backWorkerInitData_DoWork);
            backWorkerInitData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backWorkerInitData_RunWorkerCompleted);
            backWorkerInitData.RunWorkerAsync();

            //设置超链
            LinkControlManager linkManager = new LinkControlManager();
            linkManager.Add(linkLabel1, selWarehouse_No, LinkControlManager.LinkType.Warehouse);
            linkManager.Add(linkLabel3, selSupply, LinkControlManager.LinkType.Supply);
        }

        /// <summary>
        /// Runs off the UI thread, so it only fetches the two tables and returns them in e.Result
        /// for the completion handler. It touches no controls.
        /// </summary>
        private void backWorkerInitData_DoWork(object sender, DoWorkEventArgs e)
        {
            DataTable warehouseTable = BusinessCommon.GetWarehouseList(GlobalObject.UserID, true, null);
            DataTable supplyTable = BusinessCommon.GetSupplierList(GlobalObject.UserID, true, null);

            DataSet dataSet = GenericCommon.GetDataTableDataSet(warehouseTable);

            dataSet.Tables.Add(supplyTable);

            e.Result = dataSet;
        }
        /// <summary>
        /// The completion handler reads the tables by the names "Warehouse" and "Supply", so the
        /// fetched tables must carry those names. If DoWork threw, reading e.Result rethrows that
        /// error here.
        /// </summary>
        void backWorkerInitData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DataSet dataSet = (DataSet)e.Result;
            BusinessCommon.InitSelectWarehouse(GlobalObject.UserID, true, null, selWarehouse_No, dataSet.Tables["Warehouse"]);
            BusinessCommon.InitSelectSupplier(GlobalObject.UserID, true, null, selSupply, dataSet.Tables["Supply"]);

        }

        /// <summary>
        /// Links each goods grid to its size-detail grid through the detail ID column they share.
        /// </summary>
        private void ShowDetail()
        {
            BusinessCommon.BillShowDetail(gvParentGoods, gvParentSizeDetail, GOODSDETAILID);
            BusinessCommon.BillShowDetail(gvChildGoods, gvChildSizeDetail, "UnSetPackageChildGoodsID");
        }

        /// <summary>
        /// Opens the size-quantity editor for the focused parent row. Paste is allowed.
        /// </summary>
        public void OpenParentSizeDetailForm()
        {
            BusinessControlComm businessControlComm = new BusinessControlComm();
            businessControlComm.isPaste = true;
            // The handler receives the size form as e.Value and sets its IsWarehouse flag.
            businessControlComm.OpenSizeDetailFormEvent += new EventHandler<CommonCustomerEventArgs>(businessControlComm_OpenParentSizeDetailFormEvent);

            if (businessControlComm.OpenSizeDetailForm(gvParentGoods, gvParentSizeDetail,
               _DsMain.Tables["UnSetPackageParentDetail"], CurrentEditStatus, GOODSDETAILID))
            {
            }
        }

        void businessControlComm_OpenParentSizeDetailFormEvent(object sender, CommonCustomerEventArgs e)
        {
            ((SizeDetailForm)e.Value).IsWarehouse = true;
        }
        /// <summary>
        /// Child version of the size editor: it works on the focused child row and the child size
        /// table. Its event handler also supplies the usable stock of the child goods while
        /// editing.
        /// </summary>
        public void OpenChildSizeDetailForm()
        {
            BusinessControlComm businessControlComm = new BusinessControlComm();
            businessControlComm.isPaste = true;
            businessControlComm.OpenSizeDetailFormEvent += new EventHandler<CommonCustomerEventArgs>(businessControlComm_OpenChildSizeDetailFormEvent);

            if (businessControlComm.OpenSizeDetailForm(gvChildGoods, gvChildSizeDetail,
                _DsMain.Tables["UnSetPackageChildDetail"], CurrentEditStatus, "UnSetPackageChildGoodsID"))
            {
            }
        }

        void businessControlComm_OpenChildSizeDetailFormEvent(object sender, CommonCustomerEventArgs e)
        {
            // The goods number comes from the focused child row. Stock is queried only outside
            // browse state, so viewing a bill causes no stock query.
            string goods_no = Torvoza.Core.ConvertService.ConvertToString(gvChildGoods.GetFocusedRowCellValue("Goods_No"));
            ((SizeDetailForm)e.Value).IsWarehouse = true;

            if (CurrentEditStatus != EditStatus.Browse)
            {
                DataTable tab = Torvoza.Fgs.Agent.Stock.GetUsableStock(GlobalObject.UserID, "", null, goods_no, null, "", "", "");
                ((SizeDetailForm)e.Value).UsableStockTable = tab;
            }
        }
        /// <summary>
        /// Refreshes the toolbar state and the status bar captions from the current main row.
        /// </summary>
        private void ShowOperatInfo()
        {
            BillShowOperatInfo(_BarManager, _DsMain.Tables[MAINTABLE], CurrentEditStatus);
        }
        #endregion
        #region 绑定数据+显示数据+设置DataSource

        /// <summary>
        /// Binds the header controls to the main table. It must run only once per table, because
        /// WinForms rejects a second binding to the same control property. ShowData calls it only
        /// when it first creates _DsMain. Each selector binds its display text to the name or
        /// short-name column and its value to the code column.
        /// </summary>
        private void SetDataBinding()
        {
            DataTable tabMain = _DsMain.Tables[MAINTABLE];
            this.txtUnSetPackageID.DataBindings.Add("EditValue", tabMain, BILLID);
            this.deDate.DataBindings.Add("EditValue", tabMain, "UnPack_Date");
            this.txtManual_ID.DataBindings.Add("EditValue", tabMain, "Manual_ID");
            this.btnSetPackageID.DataBindings.Add("EditValue", tabMain, "SetPackageID");
            this.txtRemark.DataBindings.Add("EditValue", tabMain, "Remark");
            this.chkPosted.DataBindings.Add("EditValue", tabMain, "Posted");

            this.selSupply.DataBindings.Add("Display", tabMain, "Supply_Abv");
            this.selSupply.DataBindings.Add("Value", tabMain, "Supply_No");
            this.selWarehouse_No.DataBindings.Add("Display", tabMain, "Warehouse_Na");
            this.selWarehouse_No.DataBindings.Add("Value", tabMain, "Warehouse_No");
        }
        /// <summary>
        /// Loads a bill by ID, or by the list's focused "单号" when ID is empty; with an empty list,
        /// the empty ID is passed to SelectByID. On first use the result is copied into _DsMain and
        /// bound. Later calls copy the first result row into the existing main row, or empty the
        /// main table when nothing came back, so the bindings stay attached. Missing computed
        /// columns are added, columns are reordered, size columns are appended, and each detail
        /// table is then cleared, refilled by Merge and bound to its grid.
        /// </summary>
        public void ShowData(string ID)
        {
            string curBillID = "";
            if (!string.IsNullOrEmpty(ID))
            {
                curBillID = ID;
            }
            else
            {
                if (this.reportControl1.GridView.RowCount > 0)
                {
                    curBillID = Torvoza.Core.ConvertService.ConvertToString(this.reportControl1.GridView.GetFocusedRowCellValue("单号"));
                }
            }
            DataSet dsResult = Torvoza.Fgs.Agent.UnSetPackage.SelectByID(curBillID);
            if (_DsMain == null || _DsMain.Tables[MAINTABLE] == null)
            {
                _DsMain = dsResult.Copy();
                SetDataBinding();
            }
            else
            {
                if (dsResult.Tables[MAINTABLE].Rows.Count > 0)
                {
                    // An empty main table, as left by a load that found no bill, gets a row first
                    // so there is a target to copy into.
                    if (_DsMain.Tables[MAINTABLE].Rows.Count == 0)
                    {
                        DataRow dr = _DsMain.Tables[MAINTABLE].NewRow();
                        _DsMain.Tables[MAINTABLE].Rows.Add(dr);
                    }
                    GenericCommon.CopyDataRow(_DsMain.Tables[MAINTABLE].Rows[0], dsResult.Tables[MAINTABLE].Rows[0]);
                }
                else
                {
                    _DsMain.Tables[MAINTABLE].Rows.Clear();
                }
            }
            ShowOperatInfo();


            // Expression columns computed by ADO.NET for every row: DpAmount = DpPrice × Quantity
            // and Money = UnitPrice × Quantity. Example: UnitPrice 45 and Quantity 4 give Money
            // 180. They are added only when missing, because adding a second column with the same
            // name throws.
            if (!_DsMain.Tables[GOODDETAILTABLE].Columns.Contains("DpAmount"))
            {
                _DsMain.Tables[GOODDETAILTABLE].Columns.Add("DpAmount", typeof(decimal), "DpPrice * Quantity");
            }
            if (!_DsMain.Tables["UnSetPackageChildGoods"].Columns.Contains("DpAmount"))
            {
                _DsMain.Tables["UnSetPackageChildGoods"].Columns.Add("DpAmount", typeof(decimal), "DpPrice * Quantity");
            }
            if (!_DsMain.Tables[GOODDETAILTABLE].Columns.Contains("Money"))
            {
                _DsMain.Tables[GOODDETAILTABLE].Columns.Add("Money", typeof(decimal), "UnitPrice * Quantity");
            }
            if (!_DsMain.Tables["UnSetPackageChildGoods"].Columns.Contains("Money"))
            {
                _DsMain.Tables["UnSetPackageChildGoods"].Columns.Add("Money", typeof(decimal), "UnitPrice * Quantity");
            }
            // Places Goods_Name right after Goods_No, and Color right after ColorID in the size
            // tables, so columns generated from these tables appear in that order.
            _DsMain.Tables[GOODDETAILTABLE].Columns["Goods_Name"].SetOrdinal(_DsMain.Tables[GOODDETAILTABLE].Columns["Goods_No"].Ordinal + 1);
            _DsMain.Tables["UnSetPackageChildGoods"].Columns["Goods_Name"].SetOrdinal(_DsMain.Tables["UnSetPackageChildGoods"].Columns["Goods_No"].Ordinal + 1);

            _DsMain.Tables["UnSetPackageParentDetail"].Columns["Color"].SetOrdinal(_DsMain.Tables["UnSetPackageParentDetail"].Columns["ColorID"].Ordinal + 1);
            _DsMain.Tables["UnSetPackageChildDetail"].Columns["Color"].SetOrdinal(_DsMain.Tables["UnSetPackageChildDetail"].Columns["ColorID"].Ordinal + 1);

            // Appends the size-quantity columns up to _MaxSizeCount to both size tables.
            BusinessCommon.BillDetailTableAppendQtyColumn(_DsMain.Tables["UnSetPackageParentDetail"], _MaxSizeCount);
            BusinessCommon.BillDetailTableAppendQtyColumn(_DsMain.Tables["UnSetPackageChildDetail"], _MaxSizeCount);

            // Clear followed by Merge replaces the rows but keeps each table object, together with
            // the columns added above and the grids bound to it.
            _DsMain.Tables[GOODDETAILTABLE].Clear();
            _DsMain.Tables[GOODDETAILTABLE].Merge(dsResult.Tables[GOODDETAILTABLE]);
            dgParentGoods.DataSource = _DsMain.Tables[GOODDETAILTABLE];

            _DsMain.Tables["UnSetPackageChildGoods"].Clear();
            _DsMain.Tables["UnSetPackageChildGoods"].Merge(dsResult.Tables["UnSetPackageChildGoods"]);
            dgChildGoods.DataSource = _DsMain.Tables["UnSetPackageChildGoods"];

            _DsMain.Tables["UnSetPackageParentDetail"].Clear();
            _DsMain.Tables["UnSetPackageParentDetail"].Merge(dsResult.Tables["UnSetPackageParentDetail"]);
            dgParentSizeDetail.DataSource = this._DsMain.Tables["UnSetPackageParentDetail"];

            _DsMain.Tables["UnSetPackageChildDetail"].Clear();
            _DsMain.Tables["UnSetPackageChildDetail"].Merge(dsResult.Tables["UnSetPackageChildDetail"]);
            dgChildSizeDetail.DataSource = this._DsMain.Tables["UnSetPackageChildDetail"];

            ShowDetail();
            // AcceptChanges makes the freshly loaded rows the baseline that RejectChanges in
            // ToolbarCancel_Click returns to.
            _DsMain.AcceptChanges();
        }
        #endregion
        #region 父商品子商品事件

        /// <summary>
        /// Double-clicking the Quantity cell opens the size editor for the parent row and then
        /// reapplies the child filter.
        /// </summary>
        private void gvParentGoods_DoubleClick(object sender, EventArgs e)
        {
            if (dgParentGoods.DataSource == null) return;
            if (gvParentGoods.FocusedColumn.FieldName.Equals("Quantity"))
            {
                OpenParentSizeDetailForm();
                gvParentGoods_FocusedRowChanged(null, null);
            }
        }

        /// <summary>
        /// The same for a child row. Afterwards the parent's unit price is recomputed from its
        /// children, because size entry can change the child quantities.
        /// </summary>
        private void gvChildGoods_DoubleClick(object sender, EventArgs e)
        {
            if (dgChildGoods.DataSource == null) return;
            if (gvChildGoods.FocusedColumn.FieldName.Equals("Quantity"))
            {
                OpenChildSizeDetailForm();
                gvParentGoods_FocusedRowChanged(null, null);
                CalcParentUnitPrice(Torvoza.Core.ConvertService.ConvertToString(gvChildGoods.GetFocusedRowCellValue("ParentGoods_No")));
            }
        }
        private void gvParentGoods_KeyDown(object sender, KeyEventArgs e)
        {
            BusinessCommon.BillGoodsDetailKeyDown(gvParentGoods, e);
        }
        private void gvChildGoods_KeyDown(object sender, KeyEventArgs e)
        {
            BusinessCommon.BillGoodsDetailKeyDown(gvChildGoods, e);
        }
        /// <summary>
        /// Removes the size-detail rows of the child being deleted and always allows the deletion.
        /// </summary>
        private bool gvChildGoods_BeforeDeleteRow(int rowHandle)
        {
            BusinessControlComm.BillDeteteGoodsDetail(_DsMain.Tables["UnSetPackageChildGoods"],
                _DsMain.Tables["UnSetPackageChildDetail"], "UnSetPackageChildGoodsID"
                , gvChildGoods, gvChildSizeDetail, null);
            return true;
        }
        /// <summary>
        /// Keeps at least one row in the grid, so a blank line to type into is always there after
        /// the last row is deleted. gvChildGoods_AfterDeleteRow does the same for children.
        /// </summary>
        private bool gvParentGoods_AfterDeleteRow(int rowHandle)
        {
            if (gvParentGoods.RowCount == 0)
                gvParentGoods.NewRow();
            return true;
        }

        private bool gvChildGoods_AfterDeleteRow(int rowHandle)
        {
            if (gvChildGoods.RowCount == 0)
                gvChildGoods.NewRow();

            return true;
        }

        /// <summary>
        /// Requires a warehouse before goods can be entered in the parent grid. It checks the
        /// selector's text, not its value.
        /// </summary>
        private bool CheckBeforeInputGoods()
        {
            if (String.IsNullOrEmpty(selWarehouse_No.Text))
            {
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "请选择仓库编号！"), "");
                selWarehouse_No.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only when the edited cell really changed. For Goods_No it requires a warehouse,
        /// then BillGoodsNoValidatingEditor handles the lookup and the size rows, with
        /// CheckInputGoods as a veto; on success the price is filled in. A UnitPrice entry is
        /// formatted and the discount follows from it; a Discount entry is formatted and the unit
        /// price follows from it.
        /// </summary>
        private void gvParentGoods_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
        {
            if (!GenericCommon.GridViewIsCellModified(gvParentGoods))
            {
                return;
            }

            DataRow dr = gvParentGoods.GetDataRow(gvParentGoods.FocusedRowHandle);
            if (gvParentGoods.FocusedColumn.FieldName == "Goods_No")
            {
                if (!CheckBeforeInputGoods())
                {
                    gvParentGoods.HideEditor();
                    return;
                }
                string oldGoods_No = Torvoza.Core.ConvertService.ConvertToString(dr["Goods_No"]);
                string newGoods_No = Torvoza.Core.ConvertService.ConvertToString(e.Value);

                BusinessCommon businessCommon = new BusinessCommon();
                businessCommon.BillGoodsNoValidatingEditorEvent += new EventHandler<CommonCustomerEventArgs>(businessCommon_BillGoodsNoValidatingEditorEvent);

                if (!businessCommon.BillGoodsNoValidatingEditor(e, gvParentGoods,
                     _DsMain.Tables[GOODDETAILTABLE], _DsMain.Tables["UnSetPackageParentDetail"],
                    this.txtUnSetPackageID.Text, BILLID, GOODSDETAILID))
                {
                    return;
                }

                // The value is read again because the validating call may have replaced e.Value.
                newGoods_No = Torvoza.Core.ConvertService.ConvertToString(e.Value);
                SetPrice(dr, newGoods_No);

            }
            else if (gvParentGoods.FocusedColumn.FieldName == "UnitPrice")
            {
                decimal unitPrice = Torvoza.Core.ConvertService.ConvertToDecimal(e.Value);
                unitPrice = BusinessCommon.BillFormatPurchasePriceDecimal(unitPrice);
                e.Value = unitPrice;

                // With no tag price, the discount is only reformatted. Otherwise discount = unit
                // price ÷ tag price; for example 60 ÷ 100 gives 0.6 before formatting.
                if (Torvoza.Core.ConvertService.ConvertToDecimal(dr["DpPrice"]) == 0)
                {
                    dr["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(Torvoza.Core.ConvertService.ConvertToDecimal(dr["Discount"]));
                }
                else
                {
                    unitPrice = unitPrice / Torvoza.Core.ConvertService.ConvertToDecimal(dr["DpPrice"].ToString());
                    dr["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(unitPrice);
                }
            }
            else if (gvParentGoods.FocusedColumn.FieldName == "Discount")
            {
                // If ConvertToDecimal or the formatter throws, the catch marks the editor invalid
                // with the "isNoQuantity" caption and leaves the row unchanged.
                string Input = e.Value.ToString();
                decimal Discount = 0.00M;
                try
                {
                    Discount = Torvoza.Core.ConvertService.ConvertToDecimal(Input);
                    e.Value = BusinessCommon.BillFormatPurchaseDiscountDecimal(Discount);
                }
                catch
                {
                    e.ErrorText = GetCaption("isNoQuantity");
                    e.Valid = false;
                    return;
                }

                // Unit price = discount × tag price. Example: 0.8 × 150 gives 120 before
                // purchase-price formatting. With a tag price of 0 the unit price becomes 0.
                Discount = Discount * Torvoza.Core.ConvertService.ConvertToDecimal(dr["DpPrice"].ToString());
                dr["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(Discount);
            }
        }

        /// <summary>
        /// Cancels the goods number entry when CheckInputGoods rejects it. CheckInputGoods returns
        /// true for every value, so no entry is cancelled here.
        /// </summary>
        void businessCommon_BillGoodsNoValidatingEditorEvent(object sender, CommonCustomerEventArgs e)
        {
            if (!CheckInputGoods(Torvoza.Core.ConvertService.ConvertToString(e.Value)))
            {
                e.Cancel = true;
            }
        }


        private bool CheckInputGoods(string goodsNo)
        {
            return true;
        }

        /// <summary>
        /// Child cell validation. For Goods_No it ties the row to the focused parent, refuses a
        /// goods number already present under that parent, then builds the size rows, fills in the
        /// price, recomputes the parent's unit price and refreshes the child filter. UnitPrice and
        /// Discount follow the same rules as in the parent grid.
        /// </summary>
        private void gvChildGoods_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
        {
            if (!GenericCommon.GridViewIsCellModified(gvChildGoods))
            {
                return;
            }
            DataRow dr = gvChildGoods.GetDataRow(gvChildGoods.FocusedRowHandle);
            if (gvChildGoods.FocusedColumn.FieldName == "Goods_No")
            {
                DataRow drParent = gvParentGoods.GetFocusedDataRow();
                string parentGoodsNo = Torvoza.Core.ConvertService.ConvertToString(drParent["Goods_No"]);
                // ParentGoods_No is written before the duplicate and empty checks, so even a
                // refused or cleared entry leaves the row linked to the focused parent.
                dr["ParentGoods_No"] = parentGoodsNo;
                string newGoods_No = Torvoza.Core.ConvertService.ConvertToString(e.Value);

                // The duplicate search runs on a copy of the table. The value being typed is not
                // yet committed, so only other rows can match.
                DataTable dtChildGoods = _DsMain.Tables["UnSetPackageChildGoods"].Copy();
                DataRow[] drs = dtChildGoods.Select("Goods_No='" + newGoods_No + "' and ParentGoods_No='"
                    + parentGoodsNo + "'");
                if (drs.Length > 0)
                {
                    string msg = LanguageManager.GetLanguage("Common", "sameGoods_no");
                    BusinessCommon.ShowMessage(msg, "");
                    gvChildGoods.HideEditor();
                }
                else
                {
                    if (string.IsNullOrEmpty(newGoods_No))
                    {
                        return;
                    }
                    BusinessCommon.BillInitGoodsDetailRow(newGoods_No, dr, _DsMain.Tables["UnSetPackageChildDetail"], BILLID, txtUnSetPackageID.Text.Trim(), "UnSetPackageChildGoodsID", CacheManager.MaxSizeCount);
                    SetPrice(dr, newGoods_No);
                    // The parent price is recomputed with the new child price. PostEditor then
                    // commits the new goods number, and the filter is reapplied so the row stays
                    // visible under its parent.
                    CalcParentUnitPrice(parentGoodsNo);
                    gvChildGoods.PostEditor();
                    gvParentGoods_FocusedRowChanged(null, null);
                }
            }
            else if (gvChildGoods.FocusedColumn.FieldName == "UnitPrice")
            {
                decimal unitPrice = Torvoza.Core.ConvertService.ConvertToDecimal(e.Value);
                unitPrice = BusinessCommon.BillFormatPurchasePriceDecimal(unitPrice);
                e.Value = unitPrice;

                if (Torvoza.Core.ConvertService.ConvertToDecimal(dr["DpPrice"]) == 0)
                {
                    dr["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(Torvoza.Core.ConvertService.ConvertToDecimal(dr["Discount"]));
                }
                else
                {
                    // Same derivation as in the parent grid: a child unit price of 45 against a
                    // tag price of 90 gives a discount of 0.5 before formatting.
                    unitPrice = unitPrice / Torvoza.Core.ConvertService.ConvertToDecimal(dr["DpPrice"].ToString());
                    dr["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(unitPrice);
                }
            }
            else if (gvChildGoods.FocusedColumn.FieldName == "Discount")
            {
                string Input = e.Value.ToString();
                decimal Discount = 0.00M;
                try
                {
                    Discount = Torvoza.Core.ConvertService.ConvertToDecimal(Input);
                    e.Value = BusinessCommon.BillFormatPurchaseDiscountDecimal(Discount);
                }
                catch
                {
                    e.ErrorText = GetCaption("isNoQuantity");
                    e.Valid = false;
                    return;
                }

                Discount = Discount * Torvoza.Core.ConvertService.ConvertToDecimal(dr["DpPrice"].ToString());
                dr["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(Discount);
            }
        }
        /// <summary>
        /// Runs when the parent grid is bound. It restores the saved layout, sets captions, sums
        /// Quantity, DpAmount and Money in the footer, hides the ID columns and applies the
        /// tag-price option and the purchase-price right. The last three Visible assignments then
        /// hide Discount, DpPrice and DpAmount whatever the earlier settings were. Finally it
        /// reapplies the editable columns.
        /// </summary>
        private void dgParentGoods_DataSourceChanged(object sender, EventArgs e)
        {
            PropertisManager.GetGridViewPropertis(this.Name, Torvoza.Common.GlobalObject.UserID, this.gvParentGoods, gvParentGoods.Name);
            Dictionary<string, string> CaptionKeyList = new Dictionary<string, string>
            {
                {"Goods_No", "货号"},
                {"Goods_Name", "货品名称"},
                {"Quantity", "数量"},
                {"Discount", "折扣"},
                {"DpPrice", "吊牌价"},
                {"UnitPrice", "采购价"},
                {"DpAmount", "吊牌额"},
                {"Money", "采购额"},
                {"Explain", "说明"}
            };
            LanguageManager.GridViewSetCaption(this.gvParentGoods, "", CaptionKeyList, true);
            gvParentGoods.Columns["Goods_Name"].OptionsColumn.AllowEdit = false;
            gvParentGoods.Columns["Quantity"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            gvParentGoods.Columns["DpAmount"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            gvParentGoods.Columns["Money"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            BusinessCommon.BillFormatPurchasePriceDecimal(this.gvParentGoods, "UnitPrice", "Discount", "Money");
            gvParentGoods.Columns[BILLID].Visible = false;
            gvParentGoods.Columns[GOODSDETAILID].Visible = false;
            gvParentGoods.Columns["Explain"].Visible = true;
            gvParentGoods.Columns["Size_Class"].Visible = false;
            gvParentGoods.Columns.ColumnByFieldName("DpPrice").Visible = BusinessCommon.BillIsShowDpPrice();
            gvParentGoods.Columns.ColumnByFieldName("DpAmount").Visible = gvParentGoods.Columns.ColumnByFieldName("DpPrice").Visible;
            bool IsAllowed = AccessRightManager.IsHaveRight("WareReceiveShowPurPrice");
            if (!IsAllowed)
            {
                gvParentGoods.Columns["UnitPrice"].Visible = false;
                gvParentGoods.Columns["Money"].Visible = false;
                gvParentGoods.Columns["Discount"].Visible = false;
            }
            gvParentGoods.Columns["Discount"].Visible = false;
            gvParentGoods.Columns["DpPrice"].Visible = false;
            gvParentGoods.Columns["DpAmount"].Visible = false;

            SetParentGoodsDetailColumnsEdit();
        }

        /// <summary>
        /// The same setup for the child grid, hiding UnSetPackageChildGoodsID instead of the parent
        /// detail ID.
        /// </summary>
        private void dgChildGoods_DataSourceChanged(object sender, EventArgs e)
        {
            PropertisManager.GetGridViewPropertis(this.Name, Torvoza.Common.GlobalObject.UserID, this.gvChildGoods, gvChildGoods.Name);
            Dictionary<string, string> CaptionKeyList = new Dictionary<string, string>
            {
                {"Goods_No", "货号"},
                {"Goods_Name", "货品名称"},
                {"Quantity", "数量"},
                {"Discount", "折扣"},
                {"DpPrice", "吊牌价"},
                {"UnitPrice", "采购价"},
                {"DpAmount", "吊牌额"},
                {"Money", "采购额"},
                {"Explain", "说明"}
            };
            LanguageManager.GridViewSetCaption(this.gvChildGoods, "", CaptionKeyList, true);
            gvChildGoods.Columns["Goods_Name"].OptionsColumn.AllowEdit = false;
            gvChildGoods.Columns["Quantity"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            gvChildGoods.Columns["DpAmount"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            gvChildGoods.Columns["Money"].SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            BusinessCommon.BillFormatPurchasePriceDecimal(this.gvChildGoods, "UnitPrice", "Discount", "Money");
            gvChildGoods.Columns[BILLID].Visible = false;
            gvChildGoods.Columns["UnSetPackageChildGoodsID"].Visible = false;
            gvChildGoods.Columns["Explain"].Visible = true;
            gvChildGoods.Columns["Size_Class"].Visible = false;
            gvChildGoods.Columns.ColumnByFieldName("DpPrice").Visible = BusinessCommon.BillIsShowDpPrice();
            gvChildGoods.Columns.ColumnByFieldName("DpAmount").Visible = gvChildGoods.Columns.ColumnByFieldName("DpPrice").Visible;
            bool IsAllowed = AccessRightManager.IsHaveRight("WareReceiveShowPurPrice");
            if (!IsAllowed)
            {
                gvChildGoods.Columns["UnitPrice"].Visible = false;
                gvChildGoods.Columns["Money"].Visible = false;
                gvChildGoods.Columns["Discount"].Visible = false;
            }
            gvChildGoods.Columns["Discount"].Visible = false;
            gvChildGoods.Columns["DpPrice"].Visible = false;
            gvChildGoods.Columns["DpAmount"].Visible = false;

            SetChildGoodsDetailColumnsEdit();
        }

        #endregion

        #region 按钮事件

        private void btnFind_Click(object sender, EventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// The order matters: ToolbarSetting creates _BarManager, which BillInitStatusBar and
        /// SetControlStatus use. After that come the child grid options, background loading of the
        /// selectors, locking of controls for the current state, multi-select on both goods grids,
        /// the list tab, the cached size count and the required-field markers.
        /// </summary>
        private void UnSetPackageForm_Load(object sender, EventArgs e)
        {
            ToolbarSetting();//工具条设置
            BillInitStatusBar(_BarManager, barStatus);//初始化状态栏
            InitContextMenu();//右键菜单
            SetGridProp(gvChildGoods);
            SetData();
            SetControlStatus(this.CurrentEditStatus);
            this.SetGridViewState(0);
            this.xtraTabControl1.SelectedTabPageIndex = 0;//进来时直接显示列表界面
            _MaxSizeCount = CacheManager.MaxSizeCount;
            Validator.ItemAddStar(MAINTABLE, this);
            BillGridViewControler billGridViewControler = new BillGridViewControler();
            billGridViewControler.BillListView = reportControl1.GridView;
        }
        #endregion

        /// <summary>
        /// New parent rows start editing in the Goods_No column.
        /// </summary>
        private void gvParentGoods_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {
            gvParentGoods.FocusedColumn = gvParentGoods.Columns["Goods_No"];
        }

        /// <summary>
        /// Links a new child row to the focused parent, so it passes the child filter and the
        /// quantity check in CheckBeforeSave, and starts editing in Goods_No.
        /// </summary>
        private void gvChildGoods_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {
            string goods_no = Torvoza.Core.ConvertService.ConvertToString(gvParentGoods.GetFocusedRowCellValue("Goods_No"));
            gvChildGoods.SetRowCellValue(e.RowHandle, "ParentGoods_No", goods_no);
            gvChildGoods.FocusedColumn = gvChildGoods.Columns["Goods_No"];
        }

        /// <summary>
        /// Applies the common bill grid settings to both goods grids and enables multi-select.
        /// gvParentGoods_BeforeDeleteRow relies on this to delete several parents and their
        /// children at once.
        /// </summary>
        private void SetGridViewState(int viewState)
        {
            GenericCommon.SetBillGridView(gvParentGoods);
            gvParentGoods.OptionsSelection.MultiSelect = true;
            GenericCommon.SetBillGridView(gvChildGoods);
            gvChildGoods.OptionsSelection.MultiSelect = true;
        }

        /// <summary>
        /// A right-click on the header panel shows the context menu, except in the designer or when
        /// ShowContextMenu is false.
        /// </summary>
        private void tableLayoutPanel1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (!DesignMode && ShowContextMenu)
                {
                    popupMenuContext.ShowPopup(Control.MousePosition);
                }
            }
        }

        /// <summary>
        /// Runs the list query with the filter panel's filter, restores the saved layout, attaches
        /// warehouse and supplier hyperlinks and black link editors to those two columns, and
        /// formats the amount columns. Columns are found by caption text. Only "吊牌额" is checked for
        /// presence before use.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            string[] capList = new string[] { "仓库编号", "供应商编号" };
            billListController.Query(UnSetPackageFilter1.GetFilter());
            PropertisManager.GetGridViewPropertis(this.Name, Torvoza.Common.GlobalObject.UserID, reportControl1.GridView, reportControl1.GridView.Name);
            linkManager.Add(reportControl1.GridView, new LinkControlManager.LinkType[] { LinkControlManager.LinkType.Warehouse, LinkControlManager.LinkType.Supply },
                capList);
            foreach (string capName in capList)
            {
                DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit reph = new DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit();
                reph.LinkColor = Color.Black;
                reportControl1.GridView.Columns[capName].ShowButtonMode = ShowButtonModeEnum.ShowAlways;
                reportControl1.GridView.Columns[capName].ColumnEdit = reph;
            }
            BusinessCommon.BillFormatPurchasePriceDecimal(this.reportControl1.GridView, "", "", "采购额");
            if (this.reportControl1.GridView.Columns["吊牌额"] != null)
            {
                this.reportControl1.GridView.Columns["吊牌额"].DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                // "{0:n2}" shows two decimals with group separators; for example, 1234.5 shows as
                // 1,234.50 in a culture that uses those separators.
                this.reportControl1.GridView.Columns["吊牌额"].DisplayFormat.FormatString = "{0:n2}";
                if (this.reportControl1.GridView.Columns["吊牌额"].SummaryItem.SummaryType == DevExpress.Data.SummaryItemType.Sum)
                    this.reportControl1.GridView.Columns["吊牌额"].SummaryItem.DisplayFormat = "{0:n2}";
            }
        }

        private void UnSetPackageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //DropTempData 销毁临时表
            billListController.DropTempData();
        }

        /// <summary>
        /// Before parents are deleted, walks the selected rows from last to first, marks every
        /// child row whose ParentGoods_No equals that parent's Goods_No as deleted, and calls
        /// BillDeteteGoodsDetail once per child to clear size rows. Always returns true, so the
        /// deletion goes ahead.
        /// </summary>
        private bool gvParentGoods_BeforeDeleteRow(int rowHandle)
        {
            int[] rows = gvParentGoods.GetSelectedRows();
            for (int i = rows.Length - 1; i >= 0; i--)
            {
                int row = rows[i];
                DataRow dr = gvParentGoods.GetDataRow(row);
                // The parent's goods number is placed between single quotes in the filter
                // expression.
                DataRow[] drs = _DsMain.Tables["UnSetPackageChildGoods"].Select(string.Format("{0} = '{1}'", "ParentGoods_No", dr["Goods_No"]));
                foreach (DataRow item in drs)
                {
                    item.Delete();
                    BusinessControlComm.BillDeteteGoodsDetail(_DsMain.Tables["UnSetPackageChildGoods"],
                        _DsMain.Tables["UnSetPackageChildDetail"], "UnSetPackageChildGoodsID"
                        , null, gvChildSizeDetail, null);
                }
            }
            return true;
        }

        /// <summary>
        /// 按货号找到一个商品
        /// </summary>
        public void EnterToGetGoodsIDNew()
        {
            // Opens the goods picker and puts the chosen GoodsID into whichever goods grid has
            // focus. Nothing happens when the picker is cancelled, the ID is empty or neither grid
            // is focused.
            string goodsID = "";
            FormFilterTableGoods frm = new FormFilterTableGoods();
            frm.FormID = "AcceptGoods";
            frm.Text = LanguageManager.GetLanguage("Common", "PleaseSelectOneRow");
            frm.FilterTagID = LanguageManager.GetLanguage("Common", "GoodsOrZhuJiMa");
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            goodsID = Torvoza.Core.ConvertService.ConvertToString(frm.DataRowReturn["GoodsID"]).Trim();
            if (goodsID != "")
            {
                if (dgParentGoods.Focused)
                {
                    // Deletes the empty row below the focused row before the duplicate check runs.
                    if (Torvoza.Core.ConvertService.ConvertToString(gvParentGoods.GetRowCellValue(gvParentGoods.FocusedRowHandle + 1, "Goods_No")).Trim() == "")
                        gvParentGoods.DeleteRow(gvParentGoods.FocusedRowHandle + 1);
                    // Refuses a goods number already in the parent table. The search runs on a
                    // copy, so the table itself is not touched.
                    DataTable dtGoodsDetail = _DsMain.Tables[GOODDETAILTABLE].Copy();
                    DataRow[] drs = dtGoodsDetail.Select("Goods_No='" + goodsID + "'");
                    if (drs.Length > 0)
                    {
                        string msg = LanguageManager.GetLanguage("Common", "sameGoods_no");
                        BusinessCommon.ShowMessage(msg, "");
                        gvParentGoods.HideEditor();
                        return;
                    }
                    DataRow dr = gvParentGoods.GetFocusedDataRow();
                    // Looks up the goods number and name. If the goods is not found, the focused
                    // row is left unchanged.
                    DataTable tab = Torvoza.Fgs.Agent.Goods.Select(goodsID, null, "Goods_No,Goods_Name");

                    if (tab == null || tab.Rows.Count == 0)
                        return;
                    DataRow drItem = tab.Rows[0];
                    dr["Goods_No"] = drItem["Goods_No"];
                    dr["Goods_Name"] = drItem["Goods_Name"];
                    BusinessCommon.BillInitGoodsDetailRow(goodsID, dr, _DsMain.Tables["UnSetPackageParentDetail"], BILLID, txtUnSetPackageID.Text.Trim(), GOODSDETAILID, CacheManager.MaxSizeCount);
                    SetPrice(dr, goodsID);
                    string Goodsno = Torvoza.Core.ConvertService.ConvertToString(drItem["Goods_No"]);
                    // Filters the child grid to the new parent goods number, plus children whose
                    // parent is still empty.
                    gvChildGoods.ActiveFilterString = "ParentGoods_No='" + Goodsno + "' or ParentGoods_No=''";
                }
                else if (dgChildGoods.Focused)
                {
                    // Deletes the empty child row below the focused one before the duplicate
                    // check, as the parent branch does.
                    if (Torvoza.Core.ConvertService.ConvertToString(gvChildGoods.GetRowCellValue(gvChildGoods.FocusedRowHandle + 1, "Goods_No")).Trim() == "")
                        gvChildGoods.DeleteRow(gvChildGoods.FocusedRowHandle + 1);
                    DataRow parentDr = gvParentGoods.GetFocusedDataRow();
                    string parentGoodsNo = Torvoza.Core.ConvertService.ConvertToString(parentDr["Goods_No"]);

                    DataTable dtChildGoods = _DsMain.Tables["UnSetPackageChildGoods"].Copy();
                    DataRow[] drs = dtChildGoods.Select("Goods_No='" + goodsID + "' and ParentGoods_No='"
                        + parentGoodsNo + "'");
                    if (drs.Length > 0)
                    {
                        string msg = LanguageManager.GetLanguage("Common", "sameGoods_no");
                        BusinessCommon.ShowMessage(msg, "");
                        gvChildGoods.HideEditor();
                        return;
                    }
                    DataRow dr = gvChildGoods.GetFocusedDataRow();
                    DataTable tab = Torvoza.Fgs.Agent.Goods.Select(goodsID, null, "Goods_No,Goods_Name");

                    if (tab == null || tab.Rows.Count == 0)
                        return;
                    DataRow drItem = tab.Rows[0];
                    dr["Goods_No"] = drItem["Goods_No"];
                    dr["Goods_Name"] = drItem["Goods_Name"];
                    // Links the child to the focused parent, fills in its price and size rows,
                    // then recomputes the parent's unit price and refreshes the child filter.
                    dr["ParentGoods_No"] = parentGoodsNo.Trim();
                    BusinessCommon.BillInitGoodsDetailRow(goodsID, dr, _DsMain.Tables["UnSetPackageChildDetail"], BILLID, txtUnSetPackageID.Text.Trim(), "UnSetPackageChildGoodsID", CacheManager.MaxSizeCount);
                    SetPrice(dr, goodsID);
                    CalcParentUnitPrice(parentGoodsNo.Trim());
                    gvChildGoods.PostEditor();

                    gvParentGoods_FocusedRowChanged(null, null);
                }

            }
        }

        /// <summary>
        /// Filters the child grid to rows whose ParentGoods_No equals the displayed Goods_No of the
        /// focused parent, plus rows with an empty ParentGoods_No, so a new child that has no
        /// parent yet stays visible. Other handlers call it with nulls to reapply the filter after
        /// a change.
        /// </summary>
        private void gvParentGoods_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            int handle = this.gvParentGoods.FocusedRowHandle;
            string activeValue = gvParentGoods.GetRowCellDisplayText(handle, gvParentGoods.Columns["Goods_No"]);
            gvChildGoods.ActiveFilterString = "ParentGoods_No='" + activeValue + "' or ParentGoods_No=''";
        }

        /// <summary>
        /// 初始化状态栏
        /// </summary>
        /// <param name="barManager"></param>
        /// <param name="barStatus"></param>
        public void BillInitStatusBar(ToolbarManager barManager, DevExpress.XtraBars.Bar barStatus)
        {
            // Adds the status bar items in a fixed order: operator, input date, modifier,
            // modification date, poster and post date. Each is a label item followed by a value
            // item, all without borders, and every label after the first starts a new group.
            // BillShowOperatInfo later fills in the value items.
            DevExpress.XtraBars.BarItem bi = null;

            bi = barManager.InsertToolBarItem(barStatus, "操作员:", null, null, StatusbarItems.OperatorLabel);
            bi.Border = BorderStyles.NoBorder;

            bi = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.Operator);
            bi.Border = BorderStyles.NoBorder;

            //录入日期Label
            bi = barManager.InsertToolBarItem(barStatus, "录入日期:", null, null, StatusbarItems.InputDateLabel);
            bi.Border = BorderStyles.NoBorder;
            bi.Links[0].BeginGroup = true;

            //录入日期
            bi = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.InputDate);
            bi.Border = BorderStyles.NoBorder;

            //修改操作员Label
            bi = barManager.InsertToolBarItem(barStatus, "修改人:", null, null, StatusbarItems.ModifyOperatorLabel);
            bi.Border = BorderStyles.NoBorder;
            bi.Links[0].BeginGroup = true;

            //修改操作员
            bi = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.ModifyOperator);
            bi.Border = BorderStyles.NoBorder;

            //修改日期Label
            bi = barManager.InsertToolBarItem(barStatus, "修改日期:", null, null, StatusbarItems.ModifyDateLabel);
            bi.Border = BorderStyles.NoBorder;
            bi.Links[0].BeginGroup = true;

            //修改日期
            bi = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.ModifyDate);
            bi.Border = BorderStyles.NoBorder;

            //审核操作员Label
            bi = barManager.InsertToolBarItem(barStatus, "审核人:", null, null, StatusbarItems.PostOperatorLabel);
            bi.Border = BorderStyles.NoBorder;
            bi.Links[0].BeginGroup = true;

            //审核操作员
            bi = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.PostOperator);
            bi.Border = BorderStyles.NoBorder;

            //审核日期Label
            bi = barManager.InsertToolBarItem(barStatus, "审核日期:", null, null, StatusbarItems.PostedDateLabel);
            bi.Border = BorderStyles.NoBorder;
            bi.Links[0].BeginGroup = true;

            //审核日期
            bi = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.PostedDate);
            bi.Border = BorderStyles.NoBorder;

        }
        /// <summary>
        /// 设置状态栏上的制单人等显示
        /// </summary>
        /// <param name="barManager">状态栏控制器</param>
        /// <param name="dtMain">主表</param>
        /// <param name="editStatus">新增，修改，浏览</param>
        public void BillShowOperatInfo(ToolbarManager barManager, DataTable dtMain, EditStatus editStatus)
        {
            // Sets the toolbar state first, then the captions. With no main row, all value
            // captions are cleared and the post and charge buttons are reset.
            barManager.SetBarItemStatus(editStatus);//根据状态设置相应按钮的可用状态
            if (!GenericCommon.IsHasRow(dtMain))
            {
                barManager.GetBarItem(StatusbarItems.Operator).Caption = "";
                barManager.GetBarItem(StatusbarItems.InputDate).Caption = "";
                barManager.GetBarItem(StatusbarItems.PostOperator).Caption = "";
                barManager.GetBarItem(StatusbarItems.PostedDate).Caption = "";
                if (barManager.GetBarItem(StatusbarItems.ChargeOperator) != null) barManager.GetBarItem(StatusbarItems.ChargeOperator).Caption = "";
                if (barManager.GetBarItem(StatusbarItems.ChargedDate) != null) barManager.GetBarItem(StatusbarItems.ChargedDate).Caption = "";
                barManager.SetBarItemStatusByPost(false);
                barManager.SetBarItemStatusByCharge(false, false);//不显示
            }
            else
            {
                DataRow drMain = dtMain.Rows[0];

                // Each caption is shown as "code/name" from whichever column variant exists:
                // OperatorUserName or OperatorName, PostUser or PostedUser, PostedDate or
                // PostDate. Date captions are empty when the value is DBNull.
                if (dtMain.Columns.Contains("OperatorUserName"))
                {
                    barManager.GetBarItem(StatusbarItems.Operator).Caption =
                        Torvoza.Core.ConvertService.ConvertToString(drMain["Operator"]).Trim() + "/" + Torvoza.Core.ConvertService.ConvertToString(drMain["OperatorUserName"]).Trim();
                }
                else if (dtMain.Columns.Contains("OperatorName"))
                {
                    barManager.GetBarItem(StatusbarItems.Operator).Caption =
                        Torvoza.Core.ConvertService.ConvertToString(drMain["Operator"]).Trim() + "/" + Torvoza.Core.ConvertService.ConvertToString(drMain["OperatorName"]).Trim();
                }

                if (dtMain.Columns.Contains("input_date"))
                {
                    barManager.GetBarItem(StatusbarItems.InputDate).Caption = drMain["input_date"] == DBNull.Value ? "" : drMain["Input_Date"].ToString();
                }
                // The modifier caption is empty while ModifyOperator is blank and "code/name"
                // otherwise. It is set only when the status bar has that item.
                if (dtMain.Columns.Contains("ModifyOperator") && barManager.GetBarItem(StatusbarItems.ModifyOperator) != null)
                {
                    barManager.GetBarItem(StatusbarItems.ModifyOperator).Caption = (Torvoza.Core.ConvertService.ConvertToString(drMain["ModifyOperator"]).Trim() != "" ?
                    Torvoza.Core.ConvertService.ConvertToString(drMain["ModifyOperator"]).Trim() + "/" + Torvoza.Core.ConvertService.ConvertToString(drMain["ModifyUserName"]).Trim() : "");
                }
                if (dtMain.Columns.Contains("ModifyDate") && barManager.GetBarItem(StatusbarItems.ModifyDate) != null)
                {
                    barManager.GetBarItem(StatusbarItems.ModifyDate).Caption = drMain["ModifyDate"] == DBNull.Value ? "" : drMain["ModifyDate"].ToString();
                }

                if (dtMain.Columns.Contains("PostUser"))
                {
                    barManager.GetBarItem(StatusbarItems.PostOperator).Caption =
                        Torvoza.Core.ConvertService.ConvertToString(drMain["PostUser"]) != "" ? Torvoza.Core.ConvertService.ConvertToString(drMain["PostUser"]).Trim() + "/" + Torvoza.Core.ConvertService.ConvertToString(drMain["PostUserName"]).Trim()
                        : "";
                }
                else if (dtMain.Columns.Contains("PostedUser"))
                {
                    barManager.GetBarItem(StatusbarItems.PostOperator).Caption =
                        Torvoza.Core.ConvertService.ConvertToString(drMain["PostedUser"]) != "" ? Torvoza.Core.ConvertService.ConvertToString(drMain["PostedUser"]).Trim() + "/" + Torvoza.Core.ConvertService.ConvertToString(drMain["PostUserName"]).Trim()
                        : "";
                }
                if (dtMain.Columns.Contains("PostedDate"))
                {
                    barManager.GetBarItem(StatusbarItems.PostedDate).Caption = drMain["PostedDate"] == DBNull.Value ? "" : drMain["PostedDate"].ToString();
                }
                else if (dtMain.Columns.Contains("PostDate"))
                {
                    barManager.GetBarItem(StatusbarItems.PostedDate).Caption = drMain["PostDate"] == DBNull.Value ? "" : drMain["PostDate"].ToString();
                }
                //根据单据审核状态设置工具条'审核/反审'按钮状态
                barManager.SetBarItemStatusByPost(Torvoza.Core.ConvertService.ConvertToBool(drMain["Posted"]));

            }
        }

        /// <summary>
        /// 设置Grid属性
        /// </summary>
        private void SetGridProp(DevExpress.XtraGrid.Views.Grid.GridView gridView)
        {
            // Locks down the grid's customisation, hides the group and filter panels, shows the
            // footer and enables multi-select. Load applies it only to gvChildGoods.
            gridView.OptionsCustomization.AllowQuickHideColumns = false;
            gridView.OptionsCustomization.AllowColumnMoving = false;
            gridView.OptionsCustomization.AllowGroup = false;
            gridView.OptionsCustomization.AllowSort = false;
            gridView.OptionsCustomization.AllowFilter = false;
            gridView.OptionsView.ShowGroupPanel = false;////显示分组面板,在GridView中,通过拖曳某字段,可实现依据该字段分组显示.
            gridView.OptionsView.ShowGroupedColumns = false;//GroupPanel分组栏上是否显示字段名
            gridView.OptionsView.ShowFooter = true;
            gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            gridView.OptionsMenu.EnableColumnMenu = false;//右键菜单
            gridView.OptionsSelection.MultiSelect = true;
        }

        /// <summary>
        /// Any change outside Goods_No is passed to UpdateCurrentGridRow. Goods number changes are
        /// handled in gvParentGoods_ValidatingEditor instead.
        /// </summary>
        private void gvParentGoods_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName != "Goods_No")
            {
                BusinessCommon.UpdateCurrentGridRow(gvParentGoods);
            }
        }


        private void gvChildGoods_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // For a changed goods number, the goods is looked up. An unknown number shows a
            // message and closes the editor, leaving the typed value in the row. A known number is
            // replaced by the goods number and name from the lookup.
            if (e.Column.FieldName == "Goods_No")
            {
                string newGoods_No = Torvoza.Core.ConvertService.ConvertToString(e.Value);
                DataRow dr = gvChildGoods.GetFocusedDataRow();
                DataTable tab = Torvoza.Fgs.Agent.Goods.Select(newGoods_No, null, "Goods_No,Goods_Name");

                if (tab == null || tab.Rows.Count == 0)
                {
                    BusinessCommon.ShowMessage("该货号不存在", "");
                    gvChildGoods.HideEditor();
                    return;
                }
                else
                {
                    DataRow drItem = tab.Rows[0];

                    dr["Goods_No"] = drItem["Goods_No"];
                    dr["Goods_Name"] = drItem["Goods_Name"];
                }
            }
            if (e.Column.FieldName != "Goods_No")
            {
                BusinessCommon.UpdateCurrentGridRow(gvChildGoods);
            }

            // A changed child unit price makes the parent's unit price follow at once.
            if (e.Column.FieldName == "UnitPrice")
            {
                DataRow dr = gvChildGoods.GetFocusedDataRow();
                CalcParentUnitPrice(dr["ParentGoods_No"].ToString());
            }
        }

        /// <summary>
        /// Parent unit price = Σ(child unit price × child quantity) ÷ parent quantity, with
        /// quantities read as integers. Example: children of 2 × 30 and 1 × 40 give 100; with a
        /// parent quantity of 2 the result is 50. Nothing is written when the parent is missing or
        /// its quantity is 0 or less, which also avoids a division by zero. Only the first parent
        /// row with that goods number is updated.
        /// </summary>
        private void CalcParentUnitPrice(string goods_No)
        {
            decimal parentUnitPrice = 0;
            DataRow[] drs = _DsMain.Tables["UnSetPackageChildGoods"].Select("ParentGoods_No = '" + goods_No + "'");
            foreach (DataRow dr in drs)
            {
                parentUnitPrice += Torvoza.Core.ConvertService.ConvertToDecimal(dr["UnitPrice"]) * Torvoza.Core.ConvertService.ConvertToInt(dr["Quantity"]);
            }
            DataRow[] drsGoods = _DsMain.Tables[GOODDETAILTABLE].Select("Goods_No = '" + goods_No + "'");
            if (drsGoods.Length > 0 && Torvoza.Core.ConvertService.ConvertToInt(drsGoods[0]["Quantity"]) > 0)
            {
                drsGoods[0]["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(parentUnitPrice / Torvoza.Core.ConvertService.ConvertToInt(drsGoods[0]["Quantity"]));
                // With a tag price the discount becomes the new unit price ÷ tag price; for
                // example 50 ÷ 100 gives 0.5. Without a tag price the existing discount is only
                // reformatted.
                if (Torvoza.Core.ConvertService.ConvertToDecimal(drsGoods[0]["DpPrice"]) == 0)
                {
                    drsGoods[0]["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(Torvoza.Core.ConvertService.ConvertToDecimal(drsGoods[0]["Discount"]));
                }
                else
                {
                    drsGoods[0]["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(
                        Torvoza.Core.ConvertService.ConvertToDecimal(drsGoods[0]["UnitPrice"].ToString()) / Torvoza.Core.ConvertService.ConvertToDecimal(drsGoods[0]["DpPrice"].ToString()));
                }
            }
        }

        /// <summary>
        /// Writes the price from GetPrice into the row. The discount is price ÷ tag price (for
        /// example 80 ÷ 100 gives 0.8) and 0 when the tag price is 0.
        /// </summary>
        private void SetPrice(DataRow drGoodsDetail, string goodsNo)
        {
            //取货品最近价格给商品单价赋值
            /*--取采购价*/
            decimal tempGoodsPrice = GetPrice(goodsNo);


            drGoodsDetail["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(tempGoodsPrice);
            if (Torvoza.Core.ConvertService.ConvertToDecimal(drGoodsDetail["DpPrice"]) != 0)
            {
                drGoodsDetail["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(tempGoodsPrice / Torvoza.Core.ConvertService.ConvertToDecimal(drGoodsDetail["DpPrice"]));
            }
            else
            {
                drGoodsDetail["Discount"] = 0;
            }
        }

        /// <summary>
        /// The GetPurchasePriceType option picks the source of the price. "1" uses the plan's
        /// MachiningPrice, "2" adds MachiningPrice and MaterialPrice (30 + 12 gives 42), and "4"
        /// uses the goods' WholeSalePrice. Any other value, or a plan with no rows, leaves the
        /// price at 0 before formatting.
        /// </summary>
        private decimal GetPrice(string goodsNo)
        {
            decimal price = 0;
            string getPurchasePriceType = CacheManager.GetOption("GetPurchasePriceType").Trim();
            DataTable tab = null;
            switch (getPurchasePriceType)
            {
                //加工价
                case "1":
                    tab = Torvoza.Fgs.Agent.Plan.SelectPlanByGoodsNo(goodsNo);
                    if (tab != null && (tab.Rows.Count > 0))
                    {
                        price = Torvoza.Core.ConvertService.ConvertToDecimal(tab.Rows[0]["MachiningPrice"]);
                    }
                    break;
                //报价(加工价+辅料价)
                case "2":
                    tab = Torvoza.Fgs.Agent.Plan.SelectPlanByGoodsNo(goodsNo);
                    if (tab != null && (tab.Rows.Count > 0))
                    {
                        price = Torvoza.Core.ConvertService.ConvertToDecimal(tab.Rows[0]["MachiningPrice"]) + Torvoza.Core.ConvertService.ConvertToDecimal(tab.Rows[0]["MaterialPrice"]);
                    }
                    break;
                //批发价
                case "4":
                    DataTable tabItem = Torvoza.Fgs.Agent.Goods.Select(goodsNo, null, "WholeSalePrice");
                    price = Torvoza.Core.ConvertService.ConvertToDecimal(tabItem.Rows[0]["WholeSalePrice"]);
                    break;
            }
            price = BusinessCommon.BillFormatPurchasePriceDecimal(price);
            return price;
        }

        /// <summary>
        /// 询问库存并返回库存状态
        /// </summary>
        public bool CheckStock(bool IsPost, string billID)
        {
            // With a billID, the stored bill and its own warehouse are checked. Without one, the
            // edited _DsMain and the header warehouse are used. A warehouse that is not set to
            // check stock returns true without any query.
            DataSet ds = _DsMain;
            string warehouseNo = selWarehouse_No.Value;
            if (!string.IsNullOrWhiteSpace(billID))
            {
                ds = Torvoza.Fgs.Agent.UnSetPackage.SelectByID(billID);
                // Size columns are appended so the reloaded table has the same shape as the one
                // ShowData builds for _DsMain.
                BusinessCommon.BillDetailTableAppendQtyColumn(ds.Tables["UnSetPackageParentDetail"], _MaxSizeCount);
                warehouseNo = Torvoza.Core.ConvertService.ConvertToString(ds.Tables[MAINTABLE].Rows[0]["Warehouse_No"]);
            }
            if (BusinessCommon.WarehouseIsCheckStock(warehouseNo))
            {
                DataTable currentStock = null;
                //构造查询库存接口参数
                DataTable tab = BusinessCommon.ConvertBillGoodsTableParamater(ds.Tables[GOODDETAILTABLE]);
                DataSet queryGoods = GenericCommon.GetDataTableDataSet(tab);
                string stockMode = BusinessCommon.GetWarehouseOption("Ware_StockControlMode", warehouseNo);
                // Stock control mode "0" compares against the current warehouse stock; any other
                // mode compares against usable stock, and a null result leaves currentStock null.
                // Only the parent goods table and the parent size table are passed to the
                // comparison.
                if (stockMode == "0")
                {
                    //获取当前库存
                    currentStock = Torvoza.Fgs.Agent.Stock.GetWarehouseStock(warehouseNo, queryGoods);
                }
                else
                {
                    DataSet dsUseStock = Torvoza.Fgs.Agent.Stock.GetUsableStock(GlobalObject.UserID, warehouseNo, "", queryGoods, "", "");
                    if (dsUseStock != null) currentStock = dsUseStock.Tables[0];
                }
                if (!BusinessControlComm.CheckStock(currentStock, ds.Tables[GOODDETAILTABLE], ds.Tables["UnSetPackageParentDetail"], GOODSDETAILID, IsPost,
                false, warehouseNo))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists packing bills for the header warehouse in a picker and writes the chosen ID into
        /// the box. IsModified is reset so that leaving the box does not run
        /// btnSetPackageID_Validating again. The details are copied only when the user does not
        /// hold the UnLoadPuReturnDetail right.
        /// </summary>
        private void btnSetPackageID_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            SelectForm frm = new SelectForm();
            frm.FilterFieldID = "SetPackageID";
            frm.FilterTagID = ModuleName;
            frm.FilterValueID = "";
            frm.FilterTable = GetSetPackageList("");
            frm.FieldCaptionList = new string[] { ModuleName, "仓库编号", "仓库名称", "供应商编号", "供应商简称", "日期", "手工单号", "审核", "数量", "备注" };
            frm.FieldList = new string[] { "SetPackageID", "Warehouse_No", "Warehouse_Na", "Supply_No", "Supply_Abv", "Pack_Date", "Manual_ID", "Posted", "Quantity", "Remark" };

            if (frm.ShowDialog() == DialogResult.OK)
            {
                DataRow dr = frm.DataRowReturn;
                this.btnSetPackageID.Text = dr["SetPackageID"].ToString().Trim();
                this.btnSetPackageID.IsModified = false;
                if (!AccessRightManager.IsHaveRight("UnLoadPuReturnDetail"))
                {
                    GetDataFromSetPackage(btnSetPackageID.Text);
                }
            }
        }

        /// <summary>
        /// Acts only when the user edited the text. An empty box clears the goods and size rows. An
        /// unknown ID cancels the focus change, shows a message, clears the rows, unlocks both
        /// selectors, blanks the box and refocuses it. A known ID copies that bill in.
        /// </summary>
        private void btnSetPackageID_Validating(object sender, CancelEventArgs e)
        {
            if (!this.btnSetPackageID.IsModified)
            {
                return;
            }
            if (string.IsNullOrEmpty(this.btnSetPackageID.Text.Trim()))
            {
                BusinessCommon.BillResetSelectBill(_DsMain.Tables[GOODDETAILTABLE], _DsMain.Tables["UnSetPackageParentDetail"], new Control[] { selWarehouse_No });
                BusinessCommon.BillResetSelectBill(_DsMain.Tables["UnSetPackageChildGoods"], _DsMain.Tables["UnSetPackageChildDetail"], new Control[] { selWarehouse_No });
                return;
            }

            DataTable tab = GetSetPackageList(this.btnSetPackageID.Text.Trim());
            if (!GenericCommon.IsHasRow(tab))
            {
                e.Cancel = true;
                this.btnSetPackageID.ErrorText = LanguageManager.GetLanguage("", "", "不存在该单号！");
                BusinessCommon.ShowMessage(this.btnSetPackageID.ErrorText, "");
                BusinessCommon.BillResetSelectBill(_DsMain.Tables[GOODDETAILTABLE], _DsMain.Tables["UnSetPackageParentDetail"], new Control[] { selWarehouse_No });
                BusinessCommon.BillResetSelectBill(_DsMain.Tables["UnSetPackageChildGoods"], _DsMain.Tables["UnSetPackageChildDetail"], new Control[] { selWarehouse_No });
                GenericCommon.SetButtonEditReadOnly(selSupply, false);
                GenericCommon.SetButtonEditReadOnly(selWarehouse_No, false);
                this.btnSetPackageID.Text = "";
                this.btnSetPackageID.Focus();
                return;
            }

            GetDataFromSetPackage(this.btnSetPackageID.Text.Trim());
        }

        /// <summary>
        /// 获取组合商品包装单列表
        /// </summary>
        /// <returns></returns>
        private DataTable GetSetPackageList(string setPackageID)
        {
            // The filter rows built here go into tempDataset only. The query itself takes the
            // header warehouse and the given ID.
            DataSet tempDataset = BusinessCommon.GetFilterDataSet();
            BusinessCommon.AddFilter("__UserNo", Torvoza.Common.GlobalObject.UserID, tempDataset.Tables[0]);
            BusinessCommon.AddFilter("Posted", "1", tempDataset.Tables[0]);
            BusinessCommon.AddFilter("IsEditRight", "1", tempDataset.Tables[0]);
            BusinessCommon.AddFilter("SetPackageID", setPackageID, 1, tempDataset.Tables[0]);
            DataTable tab = Torvoza.Fgs.Agent.SetPackage.GetSetPackageList(selWarehouse_No.Value, setPackageID).Tables[0];
            // Projects the result to the ten columns the picker shows, in the same order as
            // FieldList in btnSetPackageID_ButtonClick.
            tab = tab.DefaultView.ToTable(false, new string[] { "SetPackageID", "Warehouse_No", "Warehouse_Na", "Supply_No", "Supply_Abv", "Pack_Date", "Manual_ID", "Posted", "Quantity", "Remark" });
            return tab;
        }

        /// <summary>
        /// 带出组合商品包装单数据
        /// </summary>       
        private void GetDataFromSetPackage(string setPackageID)
        {
            // Stops when the bill is not found. Otherwise it copies the remark, manual ID,
            // warehouse and supplier into the header, deletes every row of the four detail tables,
            // and asks whether to copy details. If the user declines, the detail tables stay
            // empty.
            DataSet dsSetPackage = Torvoza.Fgs.Agent.SetPackage.SelectByID(setPackageID);
            if (dsSetPackage == null || dsSetPackage.Tables["SetPackage"].Rows.Count == 0)
            {
                return;
            }
            DataRow drSetPackage = dsSetPackage.Tables["SetPackage"].Rows[0];
            //备注
            this.txtRemark.Text = Torvoza.Core.ConvertService.ConvertToString(drSetPackage["Remark"]);
            //手工单号
            this.txtManual_ID.Text = Torvoza.Core.ConvertService.ConvertToString(drSetPackage["Manual_ID"]);
            this.selWarehouse_No.Display = Torvoza.Core.ConvertService.ConvertToString(drSetPackage["Warehouse_Na"]);
            this.selWarehouse_No.Value = Torvoza.Core.ConvertService.ConvertToString(drSetPackage["Warehouse_No"]);
            this.selSupply.Display = Torvoza.Core.ConvertService.ConvertToString(drSetPackage["Supply_Abv"]);
            this.selSupply.Value = Torvoza.Core.ConvertService.ConvertToString(drSetPackage["Supply_No"]);
            GenericCommon.DataTableDeleteAllRows(_DsMain.Tables[GOODDETAILTABLE]);
            GenericCommon.DataTableDeleteAllRows(_DsMain.Tables["UnSetPackageParentDetail"]);
            GenericCommon.DataTableDeleteAllRows(_DsMain.Tables["UnSetPackageChildGoods"]);
            GenericCommon.DataTableDeleteAllRows(_DsMain.Tables["UnSetPackageChildDetail"]);

            if (XtraMessageBox.Show(LanguageManager.GetLanguage("", "", "请确认是否取明细？"), LanguageManager.GetLanguage("", "", "提示"), MessageBoxButtons.YesNo,
                   MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                foreach (DataRow drSPG in dsSetPackage.Tables["SetPackageParentGoods"].Rows)
                {
                    DataRow drNew = _DsMain.Tables[GOODDETAILTABLE].NewRow();
                    drNew[BILLID] = this.txtUnSetPackageID.Text.Trim();
                    // Every copied row takes the source value of each column whose name exists in
                    // both tables. The new detail ID is the trimmed source ID without its first 11
                    // characters; an ID shorter than that makes Substring throw
                    // ArgumentOutOfRangeException. Goods rows and size rows derive their IDs the
                    // same way, so each size row still matches its goods row after copying.
                    drNew[GOODSDETAILID] = drSPG["SetPackageParentGoodsID"].ToString().Trim().Substring(11);
                    foreach (DataColumn dc in _DsMain.Tables[GOODDETAILTABLE].Columns)
                    {
                        if (dsSetPackage.Tables["SetPackageParentGoods"].Columns.Contains(dc.ColumnName))
                        {
                            drNew[dc.ColumnName] = drSPG[dc.ColumnName];
                        }
                    }
                    _DsMain.Tables[GOODDETAILTABLE].Rows.Add(drNew);
                }
                foreach (DataRow drSPG in dsSetPackage.Tables["SetPackageParentDetail"].Rows)
                {
                    DataRow drNew = _DsMain.Tables["UnSetPackageParentDetail"].NewRow();
                    drNew[GOODSDETAILID] = drSPG["SetPackageParentGoodsID"].ToString().Trim().Substring(11);
                    foreach (DataColumn dc in _DsMain.Tables["UnSetPackageParentDetail"].Columns)
                    {
                        if (dsSetPackage.Tables["SetPackageParentDetail"].Columns.Contains(dc.ColumnName))
                        {
                            drNew[dc.ColumnName] = drSPG[dc.ColumnName];
                        }
                    }
                    _DsMain.Tables["UnSetPackageParentDetail"].Rows.Add(drNew);
                }
                foreach (DataRow drSPG in dsSetPackage.Tables["SetPackageChildGoods"].Rows)
                {
                    DataRow drNew = _DsMain.Tables["UnSetPackageChildGoods"].NewRow();
                    drNew[BILLID] = this.txtUnSetPackageID.Text.Trim();
                    drNew["UnSetPackageChildGoodsID"] = drSPG["SetPackageChildGoodsID"].ToString().Trim().Substring(11);
                    foreach (DataColumn dc in _DsMain.Tables["UnSetPackageChildGoods"].Columns)
                    {
                        if (dsSetPackage.Tables["SetPackageChildGoods"].Columns.Contains(dc.ColumnName))
                        {
                            drNew[dc.ColumnName] = drSPG[dc.ColumnName];
                        }
                    }
                    _DsMain.Tables["UnSetPackageChildGoods"].Rows.Add(drNew);
                }
                foreach (DataRow drSPG in dsSetPackage.Tables["SetPackageChildDetail"].Rows)
                {
                    DataRow drNew = _DsMain.Tables["UnSetPackageChildDetail"].NewRow();
                    drNew["UnSetPackageChildGoodsID"] = drSPG["SetPackageChildGoodsID"].ToString().Trim().Substring(11);
                    foreach (DataColumn dc in _DsMain.Tables["UnSetPackageChildDetail"].Columns)
                    {
                        if (dsSetPackage.Tables["SetPackageChildDetail"].Columns.Contains(dc.ColumnName))
                        {
                            drNew[dc.ColumnName] = drSPG[dc.ColumnName];
                        }
                    }
                    _DsMain.Tables["UnSetPackageChildDetail"].Rows.Add(drNew);
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Container for designer components. Dispose releases it together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.TextEdit txtUnSetPackageID;
        private DevExpress.XtraEditors.TextEdit txtManual_ID;
        private DevExpress.XtraEditors.DateEdit deDate;
        private DevExpress.XtraEditors.CheckEdit chkPosted;
        private DevExpress.XtraEditors.SimpleButton btnFind;
        private UnSetPackageFilter UnSetPackageFilter1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.SimpleButton btnQuery;
        private Torvoza.Report.Core.ReportControl reportControl1;
        private System.Windows.Forms.Label label6;
        private DevExpress.XtraEditors.MemoEdit txtRemark;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Torvoza.Controls.DevGridControl dgChildGoods;
        private Torvoza.Controls.DevGridView gvChildGoods;
        private Torvoza.Controls.DevGridControl dgParentGoods;
        private Torvoza.Controls.DevGridView gvParentGoods;
        private Torvoza.Controls.SelectControl selWarehouse_No;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private Torvoza.Controls.SelectControl selSupply;
        private System.Windows.Forms.LinkLabel linkLabel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Torvoza.Controls.DevGridControl dgParentSizeDetail;
        private Torvoza.Controls.DevGridView gvParentSizeDetail;
        private Torvoza.Controls.DevGridControl dgChildSizeDetail;
        private Torvoza.Controls.DevGridView gvChildSizeDetail;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private DevExpress.XtraEditors.ButtonEdit btnSetPackageID;

        /// <summary>
        /// Standard designer disposal: the component container is released only when disposing is
        /// true, then the base form disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires their events: the goods grids' edit, delete,
        /// focus and double-click handlers, the package ID box's button and validation handlers,
        /// the Query button, Load and FormClosing. The two size-detail grids sit in
        /// tableLayoutPanel3, which is hidden, so they never show on screen, but ShowData still
        /// binds them and the size editors work with their views.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UnSetPackageForm));
            this.txtUnSetPackageID = new DevExpress.XtraEditors.TextEdit();
            this.deDate = new DevExpress.XtraEditors.DateEdit();
            this.txtManual_ID = new DevExpress.XtraEditors.TextEdit();
            this.chkPosted = new DevExpress.XtraEditors.CheckEdit();
            this.btnFind = new DevExpress.XtraEditors.SimpleButton();
            this.UnSetPackageFilter1 = new UnSetPackageFilter();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label7 = new System.Windows.Forms.Label();
            this.btnSetPackageID = new DevExpress.XtraEditors.ButtonEdit();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.selSupply = new Torvoza.Controls.SelectControl();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.selWarehouse_No = new Torvoza.Controls.SelectControl();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtRemark = new DevExpress.XtraEditors.MemoEdit();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnQuery = new DevExpress.XtraEditors.SimpleButton();
            this.reportControl1 = new Torvoza.Report.Core.ReportControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.dgChildGoods = new Torvoza.Controls.DevGridControl();
            this.gvChildGoods = new Torvoza.Controls.DevGridView();
            this.dgParentGoods = new Torvoza.Controls.DevGridControl();
            this.gvParentGoods = new Torvoza.Controls.DevGridView();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.dgChildSizeDetail = new Torvoza.Controls.DevGridControl();
            this.gvChildSizeDetail = new Torvoza.Controls.DevGridView();
            this.dgParentSizeDetail = new Torvoza.Controls.DevGridControl();
            this.gvParentSizeDetail = new Torvoza.Controls.DevGridView();
            this.xtraTabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuContext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUnSetPackageID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deDate.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtManual_ID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPosted.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSetPackageID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selSupply.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selWarehouse_No.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRemark.Properties)).BeginInit();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgChildGoods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvChildGoods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgParentGoods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParentGoods)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgChildSizeDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvChildSizeDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgParentSizeDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParentSizeDetail)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Controls.Add(this.tableLayoutPanel3);
            this.xtraTabPage2.Controls.Add(this.tableLayoutPanel2);
            this.xtraTabPage2.Controls.Add(this.panelControl3);
            this.xtraTabPage2.Size = new System.Drawing.Size(857, 443);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 26);
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.Size = new System.Drawing.Size(863, 472);
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.reportControl1);
            this.xtraTabPage1.Controls.Add(this.UnSetPackageFilter1);
            this.xtraTabPage1.Controls.Add(this.panel1);
            this.xtraTabPage1.Size = new System.Drawing.Size(857, 443);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.Images.SetKeyName(0, "First");
            this.imageList1.Images.SetKeyName(1, "Previous");
            this.imageList1.Images.SetKeyName(2, "Next");
            this.imageList1.Images.SetKeyName(3, "Last");
            this.imageList1.Images.SetKeyName(4, "New");
            this.imageList1.Images.SetKeyName(5, "Modify");
            this.imageList1.Images.SetKeyName(6, "Delete");
            this.imageList1.Images.SetKeyName(7, "Save");
            this.imageList1.Images.SetKeyName(8, "Cancel");
            this.imageList1.Images.SetKeyName(9, "Find");
            this.imageList1.Images.SetKeyName(10, "Print");
            this.imageList1.Images.SetKeyName(11, "Post");
            this.imageList1.Images.SetKeyName(12, "Exit");
            this.imageList1.Images.SetKeyName(13, "GoodsSize");
            this.imageList1.Images.SetKeyName(14, "Info");
            this.imageList1.Images.SetKeyName(15, "Barcode");
            this.imageList1.Images.SetKeyName(16, "Copy");
            this.imageList1.Images.SetKeyName(17, "Export");
            this.imageList1.Images.SetKeyName(18, "Import");
            this.imageList1.Images.SetKeyName(19, "AssignSize");
            this.imageList1.Images.SetKeyName(20, "Disabled");
            this.imageList1.Images.SetKeyName(21, "Charge");
            // 
            // txtUnSetPackageID
            // 
            this.txtUnSetPackageID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtUnSetPackageID.EnterMoveNextControl = true;
            this.txtUnSetPackageID.Location = new System.Drawing.Point(76, 3);
            this.txtUnSetPackageID.Name = "txtUnSetPackageID";
            this.txtUnSetPackageID.Properties.ReadOnly = true;
            this.txtUnSetPackageID.Size = new System.Drawing.Size(127, 20);
            this.txtUnSetPackageID.TabIndex = 0;
            // 
            // deDate
            // 
            this.deDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deDate.EditValue = null;
            this.deDate.EnterMoveNextControl = true;
            this.deDate.Location = new System.Drawing.Point(270, 3);
            this.deDate.Name = "deDate";
            this.deDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.deDate.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.deDate.Size = new System.Drawing.Size(127, 20);
            this.deDate.TabIndex = 1;
            // 
            // txtManual_ID
            // 
            this.txtManual_ID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtManual_ID.EnterMoveNextControl = true;
            this.txtManual_ID.Location = new System.Drawing.Point(464, 3);
            this.txtManual_ID.Name = "txtManual_ID";
            this.txtManual_ID.Size = new System.Drawing.Size(127, 20);
            this.txtManual_ID.TabIndex = 2;
            // 
            // chkPosted
            // 
            this.chkPosted.AutoSizeInLayoutControl = true;
            this.chkPosted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkPosted.Location = new System.Drawing.Point(791, 3);
            this.chkPosted.Name = "chkPosted";
            this.chkPosted.Properties.Caption = "审核";
            this.chkPosted.Properties.ReadOnly = true;
            this.chkPosted.Size = new System.Drawing.Size(59, 22);
            this.chkPosted.TabIndex = 4;
            this.chkPosted.TabStop = false;
            // 
            // btnFind
            // 
            this.btnFind.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnFind.Location = new System.Drawing.Point(2, 2);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(75, 26);
            this.btnFind.TabIndex = 42;
            this.btnFind.Text = "查找(&F)";
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // UnSetPackageFilter1
            // 
            this.UnSetPackageFilter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.UnSetPackageFilter1.dtFilter = null;
            this.UnSetPackageFilter1.EnableIXtraResizeableControlInterfaceProxy = false;
            this.UnSetPackageFilter1.FilterData = null;
            this.UnSetPackageFilter1.Location = new System.Drawing.Point(0, 288);
            this.UnSetPackageFilter1.ModuleID = null;
            this.UnSetPackageFilter1.Name = "UnSetPackageFilter1";
            this.UnSetPackageFilter1.Size = new System.Drawing.Size(857, 123);
            this.UnSetPackageFilter1.TabIndex = 46;
            this.UnSetPackageFilter1.UserID = null;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.btnFind);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(2, 159);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(853, 30);
            this.panelControl2.TabIndex = 0;
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.tableLayoutPanel1);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl3.Location = new System.Drawing.Point(0, 0);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(857, 115);
            this.panelControl3.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 9;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.label7, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnSetPackageID, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.linkLabel3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.selSupply, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.linkLabel1, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.selWarehouse_No, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtUnSetPackageID, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.deDate, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtManual_ID, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkPosted, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtRemark, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(853, 111);
            this.tableLayoutPanel1.TabIndex = 0;
            this.tableLayoutPanel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tableLayoutPanel1_MouseUp);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Dock = System.Windows.Forms.DockStyle.Right;
            this.label7.Location = new System.Drawing.Point(209, 29);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(55, 25);
            this.label7.TabIndex = 63;
            this.label7.Text = "包装单号";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSetPackageID
            // 
            this.btnSetPackageID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSetPackageID.EnterMoveNextControl = true;
            this.btnSetPackageID.Location = new System.Drawing.Point(270, 32);
            this.btnSetPackageID.Name = "btnSetPackageID";
            this.btnSetPackageID.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSetPackageID.Size = new System.Drawing.Size(127, 20);
            this.btnSetPackageID.TabIndex = 62;
            this.btnSetPackageID.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnSetPackageID_ButtonClick);
            this.btnSetPackageID.Validating += new System.ComponentModel.CancelEventHandler(this.btnSetPackageID_Validating);
            // 
            // linkLabel3
            // 
            this.linkLabel3.AutoSize = true;
            this.linkLabel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLabel3.LinkColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.linkLabel3.Location = new System.Drawing.Point(3, 29);
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.Size = new System.Drawing.Size(67, 25);
            this.linkLabel3.TabIndex = 61;
            this.linkLabel3.TabStop = true;
            this.linkLabel3.Text = "供应商编号";
            this.linkLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // selSupply
            // 
            this.selSupply.CurrentRow = null;
            this.selSupply.DataSource = null;
            this.selSupply.Display = "";
            this.selSupply.DisplayMember = "";
            this.selSupply.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selSupply.EditValue = "";
            this.selSupply.EnterMoveNextControl = true;
            this.selSupply.Location = new System.Drawing.Point(76, 32);
            this.selSupply.Name = "selSupply";
            this.selSupply.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.F4), serializableAppearanceObject1, "", null, null, false)});
            this.selSupply.Separator = "/";
            this.selSupply.Size = new System.Drawing.Size(127, 20);
            this.selSupply.TabIndex = 60;
            this.selSupply.Value = "";
            this.selSupply.ValueMember = "";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(32, 31, 53);
            this.linkLabel1.Location = new System.Drawing.Point(597, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(55, 29);
            this.linkLabel1.TabIndex = 59;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "仓库编号";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // selWarehouse_No
            // 
            this.selWarehouse_No.CurrentRow = null;
            this.selWarehouse_No.DataSource = null;
            this.selWarehouse_No.Display = "";
            this.selWarehouse_No.DisplayMember = "";
            this.selWarehouse_No.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selWarehouse_No.EditValue = "";
            this.selWarehouse_No.EnterMoveNextControl = true;
            this.selWarehouse_No.Location = new System.Drawing.Point(658, 3);
            this.selWarehouse_No.Name = "selWarehouse_No";
            this.selWarehouse_No.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.F4), serializableAppearanceObject2, "", null, null, false)});
            this.selWarehouse_No.Separator = "/";
            this.selWarehouse_No.Size = new System.Drawing.Size(127, 20);
            this.selWarehouse_No.TabIndex = 58;
            this.selWarehouse_No.Value = "";
            this.selWarehouse_No.ValueMember = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Right;
            this.label1.Location = new System.Drawing.Point(39, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 29);
            this.label1.TabIndex = 52;
            this.label1.Text = "单号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Right;
            this.label2.Location = new System.Drawing.Point(233, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 29);
            this.label2.TabIndex = 52;
            this.label2.Text = "日期";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(403, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 29);
            this.label3.TabIndex = 52;
            this.label3.Text = "手工单号";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label6.Location = new System.Drawing.Point(3, 54);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(67, 52);
            this.label6.TabIndex = 52;
            this.label6.Text = "备注";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtRemark
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.txtRemark, 7);
            this.txtRemark.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtRemark.EditValue = "";
            this.txtRemark.EnterMoveNextControl = true;
            this.txtRemark.Location = new System.Drawing.Point(76, 57);
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(709, 46);
            this.txtRemark.TabIndex = 13;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 411);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(857, 32);
            this.panel1.TabIndex = 0;
            // 
            // btnQuery
            // 
            this.btnQuery.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnQuery.Image = ((System.Drawing.Image)(resources.GetObject("btnQuery.Image")));
            this.btnQuery.Location = new System.Drawing.Point(0, 0);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 32);
            this.btnQuery.TabIndex = 0;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // reportControl1
            // 
            this.reportControl1.ColorIDFieldName = null;
            this.reportControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportControl1.EvenRowColor = System.Drawing.Color.Empty;
            this.reportControl1.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.Default;
            this.reportControl1.HideRemoveColumn = true;
            this.reportControl1.Location = new System.Drawing.Point(0, 0);
            this.reportControl1.Name = "reportControl1";
            this.reportControl1.OddRowColor = System.Drawing.Color.Empty;
            this.reportControl1.ShowColumnChooser = true;
            this.reportControl1.Size = new System.Drawing.Size(857, 288);
            this.reportControl1.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Controls.Add(this.dgChildGoods, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.dgParentGoods, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label5, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 115);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(857, 328);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // dgChildGoods
            // 
            this.dgChildGoods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgChildGoods.Location = new System.Drawing.Point(596, 25);
            this.dgChildGoods.MainView = this.gvChildGoods;
            this.dgChildGoods.Name = "dgChildGoods";
            this.dgChildGoods.Size = new System.Drawing.Size(258, 300);
            this.dgChildGoods.TabIndex = 6;
            this.dgChildGoods.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvChildGoods});
            this.dgChildGoods.DataSourceChanged += new System.EventHandler(this.dgChildGoods_DataSourceChanged);
            // 
            // gvChildGoods
            // 
            this.gvChildGoods.AllowAddRow = true;
            this.gvChildGoods.AllowDeleteRow = true;
            this.gvChildGoods.AllowSetEditColumnColor = true;
            this.gvChildGoods.DisplayZeros = false;
            this.gvChildGoods.GridControl = this.dgChildGoods;
            this.gvChildGoods.Name = "gvChildGoods";
            this.gvChildGoods.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gvChildGoods.OptionsSelection.InvertSelection = true;
            this.gvChildGoods.OptionsView.ShowFooter = true;
            this.gvChildGoods.OptionsView.ShowGroupPanel = false;
            this.gvChildGoods.ShowDeleteMessage = true;
            this.gvChildGoods.BeforeDeleteRow += new Torvoza.Controls.DevGridView.OnBeforeDeleteRowEventHander(this.gvChildGoods_BeforeDeleteRow);
            this.gvChildGoods.AfterDeleteRow += new Torvoza.Controls.DevGridView.OnAfterDeleteRowEventHander(this.gvChildGoods_AfterDeleteRow);
            this.gvChildGoods.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.gvChildGoods_InitNewRow);
            this.gvChildGoods.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvChildGoods_CellValueChanged);
            this.gvChildGoods.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvChildGoods_KeyDown);
            this.gvChildGoods.DoubleClick += new System.EventHandler(this.gvChildGoods_DoubleClick);
            this.gvChildGoods.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.gvChildGoods_ValidatingEditor);
            // 
            // dgParentGoods
            // 
            this.dgParentGoods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgParentGoods.Location = new System.Drawing.Point(3, 25);
            this.dgParentGoods.MainView = this.gvParentGoods;
            this.dgParentGoods.Name = "dgParentGoods";
            this.dgParentGoods.Size = new System.Drawing.Size(587, 300);
            this.dgParentGoods.TabIndex = 3;
            this.dgParentGoods.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvParentGoods});
            this.dgParentGoods.DataSourceChanged += new System.EventHandler(this.dgParentGoods_DataSourceChanged);
            // 
            // gvParentGoods
            // 
            this.gvParentGoods.AllowAddRow = true;
            this.gvParentGoods.AllowDeleteRow = true;
            this.gvParentGoods.AllowSetEditColumnColor = true;
            this.gvParentGoods.DisplayZeros = false;
            this.gvParentGoods.GridControl = this.dgParentGoods;
            this.gvParentGoods.Name = "gvParentGoods";
            this.gvParentGoods.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gvParentGoods.OptionsCustomization.AllowSort = false;
            this.gvParentGoods.OptionsNavigation.AutoFocusNewRow = true;
            this.gvParentGoods.OptionsNavigation.EnterMoveNextColumn = true;
            this.gvParentGoods.OptionsSelection.InvertSelection = true;
            this.gvParentGoods.OptionsView.ShowFooter = true;
            this.gvParentGoods.OptionsView.ShowGroupPanel = false;
            this.gvParentGoods.ShowDeleteMessage = true;
            this.gvParentGoods.BeforeDeleteRow += new Torvoza.Controls.DevGridView.OnBeforeDeleteRowEventHander(this.gvParentGoods_BeforeDeleteRow);
            this.gvParentGoods.AfterDeleteRow += new Torvoza.Controls.DevGridView.OnAfterDeleteRowEventHander(this.gvParentGoods_AfterDeleteRow);
            this.gvParentGoods.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.gvParentGoods_InitNewRow);
            this.gvParentGoods.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvParentGoods_FocusedRowChanged);
            this.gvParentGoods.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvParentGoods_CellValueChanged);
            this.gvParentGoods.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvParentGoods_KeyDown);
            this.gvParentGoods.DoubleClick += new System.EventHandler(this.gvParentGoods_DoubleClick);
            this.gvParentGoods.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.gvParentGoods_ValidatingEditor);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(587, 22);
            this.label4.TabIndex = 7;
            this.label4.Text = "组合商品";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Location = new System.Drawing.Point(596, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(258, 22);
            this.label5.TabIndex = 8;
            this.label5.Text = "子商品";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.93798F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.06202F));
            this.tableLayoutPanel3.Controls.Add(this.dgChildSizeDetail, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.dgParentSizeDetail, 0, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(46, 186);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(280, 100);
            this.tableLayoutPanel3.TabIndex = 4;
            this.tableLayoutPanel3.Visible = false;
            // 
            // dgChildSizeDetail
            // 
            this.dgChildSizeDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgChildSizeDetail.Location = new System.Drawing.Point(148, 3);
            this.dgChildSizeDetail.MainView = this.gvChildSizeDetail;
            this.dgChildSizeDetail.Name = "dgChildSizeDetail";
            this.dgChildSizeDetail.Size = new System.Drawing.Size(129, 44);
            this.dgChildSizeDetail.TabIndex = 2;
            this.dgChildSizeDetail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvChildSizeDetail});
            // 
            // gvChildSizeDetail
            // 
            this.gvChildSizeDetail.AllowAddRow = true;
            this.gvChildSizeDetail.AllowDeleteRow = true;
            this.gvChildSizeDetail.AllowSetEditColumnColor = true;
            this.gvChildSizeDetail.DisplayZeros = false;
            this.gvChildSizeDetail.GridControl = this.dgChildSizeDetail;
            this.gvChildSizeDetail.Name = "gvChildSizeDetail";
            this.gvChildSizeDetail.OptionsBehavior.Editable = false;
            this.gvChildSizeDetail.OptionsCustomization.AllowSort = false;
            this.gvChildSizeDetail.OptionsNavigation.AutoFocusNewRow = true;
            this.gvChildSizeDetail.OptionsNavigation.EnterMoveNextColumn = true;
            this.gvChildSizeDetail.OptionsSelection.InvertSelection = true;
            this.gvChildSizeDetail.OptionsView.ColumnAutoWidth = false;
            this.gvChildSizeDetail.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gvChildSizeDetail.OptionsView.ShowFooter = true;
            this.gvChildSizeDetail.OptionsView.ShowGroupPanel = false;
            this.gvChildSizeDetail.ShowDeleteMessage = true;
            // 
            // dgParentSizeDetail
            // 
            this.dgParentSizeDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgParentSizeDetail.Location = new System.Drawing.Point(3, 3);
            this.dgParentSizeDetail.MainView = this.gvParentSizeDetail;
            this.dgParentSizeDetail.Name = "dgParentSizeDetail";
            this.dgParentSizeDetail.Size = new System.Drawing.Size(139, 44);
            this.dgParentSizeDetail.TabIndex = 1;
            this.dgParentSizeDetail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvParentSizeDetail});
            // 
            // gvParentSizeDetail
            // 
            this.gvParentSizeDetail.AllowAddRow = true;
            this.gvParentSizeDetail.AllowDeleteRow = true;
            this.gvParentSizeDetail.AllowSetEditColumnColor = true;
            this.gvParentSizeDetail.DisplayZeros = false;
            this.gvParentSizeDetail.GridControl = this.dgParentSizeDetail;
            this.gvParentSizeDetail.Name = "gvParentSizeDetail";
            this.gvParentSizeDetail.OptionsBehavior.Editable = false;
            this.gvParentSizeDetail.OptionsCustomization.AllowSort = false;
            this.gvParentSizeDetail.OptionsNavigation.AutoFocusNewRow = true;
            this.gvParentSizeDetail.OptionsNavigation.EnterMoveNextColumn = true;
            this.gvParentSizeDetail.OptionsSelection.InvertSelection = true;
            this.gvParentSizeDetail.OptionsView.ColumnAutoWidth = false;
            this.gvParentSizeDetail.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gvParentSizeDetail.OptionsView.ShowFooter = true;
            this.gvParentSizeDetail.OptionsView.ShowGroupPanel = false;
            this.gvParentSizeDetail.ShowDeleteMessage = true;
            // 
            // UnSetPackageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(863, 520);
            this.KeyPreview = true;
            this.Name = "UnSetPackageForm";
            this.Text = "组合商品拆分单";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UnSetPackageForm_FormClosing);
            this.Load += new System.EventHandler(this.UnSetPackageForm_Load);
            this.xtraTabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuContext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUnSetPackageID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deDate.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtManual_ID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPosted.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSetPackageID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selSupply.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selWarehouse_No.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRemark.Properties)).EndInit();
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgChildGoods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvChildGoods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgParentGoods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParentGoods)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgChildSizeDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvChildSizeDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgParentSizeDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParentSizeDetail)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
