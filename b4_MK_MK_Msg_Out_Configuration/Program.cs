/*
 * Starts the Windows Forms message loop, with a Config form as the main window.
 */
using System;
using System.Windows.Forms;

namespace b4_MK_MK_Msg_Out_Configuration
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Config());
        }
    }
}
