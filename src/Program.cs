using System;
using System.Windows.Forms;

namespace VFD_Setup
{
    static class Program
    {
        /// <summary>
        /// Drag and drop and other OLE features need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
