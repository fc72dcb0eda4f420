/*
 * Drives the bill form in-process for xUnit tests, against a database reset from db/seed.sql each
 * time a test object is built. A 20 ms WinForms timer answers modal windows: message boxes take
 * queued answers from Answers, other dialogs run queued actions from Dialogs, and anything left
 * over is recorded and closed. The timer only fires while messages are being pumped, inside Pump
 * or inside a dialog's own modal loop. Any helper that opens a dialog must therefore queue that
 * dialog's action before it clicks, because the click does not return until the dialog closes. Get
 * reaches the form's fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Torvoza.Common;
using Torvoza.Controls;
using Torvoza.Eip;

namespace Tests
{
    /// <summary>
    /// Opens the window as Program does, on a freshly seeded database, and answers its dialogs:
    /// message boxes from Answers (else Yes/OK), other dialogs from Dialogs (else closed).
    /// </summary>
    public abstract class FormTest : IDisposable
    {
        /// <summary>
        /// The form under test, created by Program.CreateMainForm and shown at construction.
        /// </summary>
        protected readonly UnSetPackageForm Form;
        /// <summary>
        /// Text of each message box, and the title of each unqueued dialog closed, in the order
        /// they appeared.
        /// </summary>
        protected readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Answers for the next message boxes, one per box, in order of appearance.
        /// </summary>
        protected readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        /// <summary>
        /// Actions for the next dialogs that are not message boxes, one per dialog, in order.
        /// </summary>
        protected readonly Queue<Action<Form>> Dialogs = new Queue<Action<Form>>();
        /// <summary>
        /// Dialogs already acted on, so a dialog that is still closing is not handled again on a
        /// later tick; the set is never cleared.
        /// </summary>
        private readonly HashSet<Form> _handled = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 20 };

        /// <summary>
        /// A non-null userID replaces GlobalObject.UserID after the form is created and before it
        /// is shown.
        /// </summary>
        protected FormTest(string userID = null)
        {
            // Walks up from the output directory until a folder holding db/seed.sql is found; if
            // none is found, GetDirectoryName reaches null and Path.Combine throws.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "db", "seed.sql")))
            {
                root = Path.GetDirectoryName(root);
            }
            Torvoza.Fgs.Agent.Db.Execute(File.ReadAllText(Path.Combine(root, "db", "seed.sql")));
            // Work posted to the current synchronization context then becomes window messages,
            // which Pump's DoEvents runs.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            _timer.Tick += delegate { AnswerDialogs(); };
            // Started before the form is created, so dialogs raised while it loads are answered
            // too.
            _timer.Start();
            Form = Program.CreateMainForm();
            if (userID != null)
            {
                GlobalObject.UserID = userID;
            }
            Form.Show();
            // Waits up to 3 s for both header selectors to get their data; on timeout it goes on
            // without failing.
            Pump(() => Get<SelectControl>("selWarehouse_No").DataSource != null && Get<SelectControl>("selSupply").DataSource != null);
        }

        private void AnswerDialogs()
        {
            // ToList takes a snapshot, because closing a dialog changes Application.OpenForms
            // while it is being read.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !_handled.Contains(f)).ToList())
            {
                _handled.Add(dialog);
                XtraMessageBoxForm box = dialog as XtraMessageBoxForm;
                if (box != null)
                {
                    Messages.Add(box.Message);
                    // With no queued answer, a box offering Yes gets Yes and any other box gets
                    // OK, so every confirmation is accepted by default.
                    box.Answer(Answers.Count > 0 ? Answers.Dequeue() : box.Answers.Contains(DialogResult.Yes) ? DialogResult.Yes : DialogResult.OK);
                }
                else if (Dialogs.Count > 0)
                {
                    Dialogs.Dequeue()(dialog);
                }
                else
                {
                    Messages.Add(dialog.Text);
                    dialog.Close();
                }
            }
        }

        /// <summary>
        /// With no predicate this runs for about 100 ms and ignores milliseconds. With one, it
        /// stops once the predicate holds or the time is up, and never throws on timeout. The loop
        /// body runs at least once.
        /// </summary>
        public static void Pump(Func<bool> until = null, int milliseconds = 3000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(until == null ? 100 : milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            while ((until == null || !until()) && DateTime.Now < end);
            // One last pass, so messages queued by the final check are also handled.
            Application.DoEvents();
        }

        protected T Get<T>(string field)
        {
            // Private fields of the form are read as well as public ones. If the field exists but
            // holds null, the error names it; GetField returns null for an unknown name, and
            // GetValue then throws NullReferenceException.
            return (T)typeof(UnSetPackageForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form)
                ?? throw new InvalidOperationException(field);
        }

        protected DevGridView View(string field)
        {
            return Get<DevGridView>(field);
        }

        protected DataSet Bill
        {
            get { return Get<DataSet>("_DsMain"); }
        }

        /// <summary>
        /// Looks up the toolbar item through the form's _BarManager field.
        /// </summary>
        protected BarItem Button(ToolbarItems item)
        {
            return Get<ToolbarManager>("_BarManager").GetBarItem(item);
        }

        protected void Click(ToolbarItems item)
        {
            Button(item).PerformClick();
            // Pumping about 100 ms lets the handler's follow-up work and any dialogs finish.
            Pump();
        }

        protected void Query()
        {
            Get<SimpleButton>("btnQuery").PerformClick();
            Pump();
        }

        /// <summary>
        /// Types a value into a grid cell and leaves it, as a user would.
        /// </summary>
        protected static void Type(DevExpress.XtraGrid.Views.Grid.GridView view, int row, string field, object value)
        {
            // Focuses the cell first, because ShowEditor opens the editor on the focused cell.
            view.FocusedRowHandle = row;
            view.FocusedColumn = view.Columns[field];
            view.ShowEditor();
            view.EditingValue = value;
            // PostEditor writes the editor's value back to the row, like leaving the cell.
            view.PostEditor();
            Pump();
        }

        /// <summary>
        /// Picks a row with the selector's button, as a user would.
        /// </summary>
        protected void Choose(string selectField, string value)
        {
            SelectControl select = Get<SelectControl>(selectField);
            // The selector's ValueMember names the picker column to match. The action is queued
            // before the click, which blocks while the picker is open.
            Dialogs.Enqueue(Pick(select.ValueMember, value));
            select.PerformClick(select.Properties.Buttons[0]);
            Pump();
        }

        /// <summary>
        /// Picks the row of a SelectForm whose column has the value, then OK.
        /// </summary>
        protected static Action<Form> Pick(string column, string value)
        {
            return dialog =>
            {
                DataGridView grid = AllControls(dialog).OfType<DataGridView>().First();
                // Cell values are compared as trimmed strings, and DBNull becomes an empty string.
                // First throws InvalidOperationException when no row matches.
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells[column].Value).Trim() == value);
                grid.CurrentCell = row.Cells[column];
                // Clicks the first button in the dialog whose caption is 确定.
                AllControls(dialog).OfType<Button>().First(b => b.Text == "确定").PerformClick();
            };
        }

        /// <summary>
        /// Enters the first colour's size quantities in the size editor, then OK.
        /// </summary>
        protected static Action<Form> EnterSizes(params int[] quantities)
        {
            return dialog =>
            {
                // Writes into the first row of the editor's Quantities table: for example,
                // EnterSizes(0, 0, 11) sets S1 = 0, S2 = 0 and S3 = 11, and leaves the other sizes
                // unchanged.
                DataTable sizes = ((SizeDetailForm)dialog).Quantities;
                for (int i = 0; i < quantities.Length; i++)
                {
                    sizes.Rows[0]["S" + (i + 1)] = quantities[i];
                }
                AllControls(dialog).OfType<Button>().First(b => b.Text == "确定").PerformClick();
            };
        }

        /// <summary>
        /// Depth-first, each control before its children; the parent itself is not yielded.
        /// </summary>
        protected static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// A left click (or double click) on a grid cell, as the mouse gives it.
        /// </summary>
        protected static void ClickCell(DevExpress.XtraGrid.Views.Grid.GridView view, int row, string field, bool twice = false)
        {
            // Acts on the first DataGridView inside the view's grid control. The row argument is
            // passed as that grid's row index.
            DataGridView grid = AllControls(view.GridControl).OfType<DataGridView>().First();
            int column = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == field || c.Name == field).Index;
            // Calls the protected mouse handler through reflection, so the grid raises the same
            // event a real click raises. The event has a left button, a click count of 1 or 2, and
            // a position of 1,1 inside the cell.
            typeof(DataGridView).GetMethod(twice ? "OnCellMouseDoubleClick" : "OnCellMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(column, row, 1, 1, new MouseEventArgs(MouseButtons.Left, twice ? 2 : 1, 1, 1, 0)) });
            Pump();
        }

        /// <summary>
        /// A key pressed in the grid.
        /// </summary>
        protected static void Press(DevExpress.XtraGrid.Views.Grid.GridView view, Keys key)
        {
            DataGridView grid = AllControls(view.GridControl).OfType<DataGridView>().First();
            // Calls Control.OnKeyDown through reflection, so KeyDown handlers on the grid run
            // without real keyboard input.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(key) });
            Pump();
        }

        protected static DataTable Sql(string sql, params object[] args)
        {
            // Reads and writes the database directly, outside the form, to arrange data or check
            // what it saved.
            return Torvoza.Fgs.Agent.Db.Query(sql, args);
        }

        public void Dispose()
        {
            // Stopped first, so no tick acts on windows that are being disposed.
            _timer.Stop();
            Form.Close();
            Form.Dispose();
            // Because until is null, the 50 is ignored and this pumps for about 100 ms, to flush
            // messages left by closing the form.
            Pump(null, 50);
        }
    }
}
