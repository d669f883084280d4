using System;
using System.Windows.Forms;
using UseDBAccess;

namespace SecondaryUse
{
    static class Program
    {
        /// <summary>
        /// Starts the main window; the command line is kept in Sta.g_CMD (index 0 is the program).
        /// </summary>
        [STAThread]
        static void Main()
        {
            Sta.g_CMD = Environment.GetCommandLineArgs();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
