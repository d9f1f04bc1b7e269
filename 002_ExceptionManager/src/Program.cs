/*
 * Starts the Windows Forms message loop with visual styles on and GDI+ text rendering off, showing
 * GestisciEccezione as the main window.
 */
using System;
using System.Windows.Forms;

namespace ExceptionManager
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new GestisciEccezione());
        }
    }
}
