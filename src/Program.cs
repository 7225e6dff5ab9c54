using System;
using System.Windows.Forms;

namespace MiniSensApplication
{
    /// <summary>
    /// Entry point; STAThread is needed for Windows Forms and COM.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new LilSens());
        }
    }
}
