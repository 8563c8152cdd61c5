using Selnodex.PDV.ParkingServiceUpdate.Setup.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using AppContext = Selnodex.PDV.ParkingServiceUpdate.Setup.AppContext;

namespace Selnodex.PDV.ParkingServiceUpdate.Tests
{
    /// <summary>
    /// Drives the wizard as Program starts it, each test in a folder of its own that holds the
    /// release (UriDeploy), the WMI stand-in's store and the working directory.
    /// </summary>
    public class WizardTests : IDisposable
    {
        protected static readonly string BinDir = Path.GetDirectoryName(typeof(WizardTests).Assembly.Location);
        protected readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        protected readonly string Deploy;
        protected readonly frmSetupStateBegin Form = new frmSetupStateBegin();

        public WizardTests()
        {
            Deploy = Directory.CreateDirectory(Path.Combine(Root, "Deploy")).FullName;
            File.Copy(Path.Combine(BinDir, "ParkingServiceNT.exe"), Path.Combine(Deploy, "ParkingServiceNT.exe"));
            File.Copy(Path.Combine(BinDir, "ParkingServiceNT.exe.config"), Path.Combine(Deploy, "ParkingServiceNT.exe.config"));
            Environment.CurrentDirectory = Root;
            Environment.SetEnvironmentVariable("WMI_STORE", Path.Combine(Root, "wmi.xml"));
            AppContext.UriDeploy = Deploy;
            // The form's list is static: what earlier tests listed is cleared.
            ((IList<string>)typeof(frmSetupStateBegin).GetField("_lstExecucao", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            Form.Show();
        }

        public void Dispose()
        {
            Form.Dispose();
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Root, true);
        }

        protected T Find<T>(string name) where T : Control => (T)Form.Controls.Find(name, true)[0];

        protected IList<string> Listed => Find<ListBox>("lstStateFinishCheck").Items.Cast<string>().ToList();

        /// <summary>
        /// Pumps the form's messages until the condition holds; the form's worker looks every 3 s.
        /// </summary>
        protected static bool WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        protected void Forward()
        {
            // xunit's synchronization context would wait for the form's worker, which runs until
            // the setup ends; the worker gets a plain one.
            var xunitContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            Find<Button>("btnForward").PerformClick();
            SynchronizationContext.SetSynchronizationContext(xunitContext);
            Application.DoEvents();
        }

        /// <summary>
        /// Puts ParkingServiceNT in the WMI store, installed in a folder with the given exe.
        /// </summary>
        protected string InstallService(string exe)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Root, "Installed")).FullName;
            File.Copy(exe, Path.Combine(folder, "ParkingServiceNT.exe"));
            File.WriteAllText(Path.Combine(Root, "wmi.xml"), $"<Store><Win32_Service><Name>ParkingServiceNT</Name>" +
                $"<PathName>\"{folder}/ParkingServiceNT.exe\"</PathName><State>Running</State></Win32_Service></Store>");
            return folder;
        }

        [Fact]
        public void NoService_ListsReleaseVersionAndAsksForDatabase()
        {
            Forward();

            Assert.True(WaitFor(() => Find<Panel>("pnlConnectionString").Visible));
            Assert.Equal(new[] { "Versão para instalação: 1.2.0.0" }, Listed);
            Assert.True(Find<Button>("btnForward").Enabled);
            Assert.True(Find<Button>("btnCancel").Enabled);
        }

        [Fact]
        public void ServiceInStore_ListsItsVersionWithoutPanel()
        {
            InstallService(Path.Combine(Deploy, "ParkingServiceNT.exe"));

            Forward();

            Assert.True(WaitFor(() => Listed.Count >= 2));
            Assert.Equal("Versão instalada: 1.2.0.0", Listed[Listed.Count - 2]);
            Assert.False(Find<Panel>("pnlConnectionString").Visible);
        }

        [Fact]
        public void ReleaseWithoutExe_ListsErrorAndTurnsIntoFechar()
        {
            File.Delete(Path.Combine(Deploy, "ParkingServiceNT.exe"));

            Forward();

            Assert.True(WaitFor(() => Find<Button>("btnForward").Text == "Fechar"));
            Assert.Equal(new[] { "Não foi encontrado o ParkingServiceNT.exe no local de deploy." }, Listed);
            Assert.True(Find<Button>("btnForward").Enabled);
        }

        [Fact]
        public void Cancel_ClosesForm()
        {
            Find<Button>("btnCancel").PerformClick();

            Assert.True(Form.IsDisposed);
        }
    }
}
