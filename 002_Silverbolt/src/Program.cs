using System;
using System.Windows.Forms;

namespace Silverbolt
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the window's message loop on this STA thread until the form closes.
            Application.Run(new GUI());
        }
    }
}
