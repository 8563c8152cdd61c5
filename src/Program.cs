/*
 * Starts the setup wizard: turns on visual styles and runs frmSetupStateBegin as the main form on
 * an STA thread.
 */
using Selnodex.PDV.ParkingServiceUpdate.Setup.View;
using System;
using System.Windows.Forms;

namespace Selnodex.PDV.ParkingServiceUpdate.Setup
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmSetupStateBegin());
        }
    }
}
