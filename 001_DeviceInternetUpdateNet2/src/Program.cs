using System;
using System.Windows.Forms;

namespace DeviceInternetUpdate_Net2
{
    static class Program
    {
        /// <summary>
        /// The application's entry point: runs the main form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new frmDeviceUpdateApplicationMain());
        }
    }
}
