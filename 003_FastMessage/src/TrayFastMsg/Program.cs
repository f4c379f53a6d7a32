using System;
using System.Windows.Forms;

namespace TrayFastMsg
{
    static class Program
    {
        /// <summary>
        /// The main entry point: the tray icon runs until its Exit item is clicked
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new CustomApplicationContext());
        }
    }
}
