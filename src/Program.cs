/*
 * Runs the unpack-bill form as the application's main window. The text-rendering default is set
 * before any window exists, as WinForms requires.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Torvoza.Common;

namespace Torvoza.Eip
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateMainForm());
        }

        /// <summary>
        /// 登录用户取自 App.config 的 UserID（没有登录窗口），然后建撤组单窗体
        /// </summary>
        public static UnSetPackageForm CreateMainForm()
        {
            // AppSettings gives null when the UserID key is absent.
            GlobalObject.UserID = ConfigurationManager.AppSettings["UserID"];
            return new UnSetPackageForm();
        }
    }
}
