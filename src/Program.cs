using System;
using System.Windows.Forms;

namespace Facebook_Data_Viewer
{
    static class Program
    {
        /// <summary>
        /// The main entry point. An optional first argument is a data folder opened at start.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainForm form = new MainForm();
            if (args.Length > 0)
            {
                form.OpenDataFolder(args[0]);
            }
            Application.Run(form);
        }
    }
}
