/*
 * Runs the setup wizard form end to end against the XML WMI store and the SqlServer program,
 * checking what the form lists and shows and what the files and store hold afterwards. Each test
 * gets a fresh temporary root, copies the built ParkingServiceNT exe and config into its Deploy
 * folder, points WMI_STORE and AppContext.UriDeploy there and shows a new form; Dispose removes it
 * all. Helpers click buttons under a plain synchronization context, pump messages until a
 * condition holds, seed an installed service and capture MessageBox text.
 */
using Selnodex.PDV.ParkingServiceUpdate.Setup.View;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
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
        /// <summary>
        /// A new GUID folder per test instance; xunit makes one instance per test, so tests never
        /// share files.
        /// </summary>
        protected readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        protected readonly string Deploy;
        /// <summary>
        /// Field initializers run before the constructor body, so this form is built before
        /// UriDeploy, WMI_STORE and the working directory are set.
        /// </summary>
        protected readonly frmSetupStateBegin Form = new frmSetupStateBegin();

        public WizardTests()
        {
            Deploy = Directory.CreateDirectory(Path.Combine(Root, "Deploy")).FullName;
            File.Copy(Path.Combine(BinDir, "ParkingServiceNT.exe"), Path.Combine(Deploy, "ParkingServiceNT.exe"));
            File.Copy(Path.Combine(BinDir, "ParkingServiceNT.exe.config"), Path.Combine(Deploy, "ParkingServiceNT.exe.config"));
            // A relative path then resolves inside the test folder; NewInstall expects the service
            // folder at Root/Selnodex/ParkingServiceNT.
            Environment.CurrentDirectory = Root;
            // Every WMI call reads or writes this file, which does not exist until something is
            // stored.
            Environment.SetEnvironmentVariable("WMI_STORE", Path.Combine(Root, "wmi.xml"));
            AppContext.UriDeploy = Deploy;
            // The form's list is static: what earlier tests listed is cleared.
            ((IList<string>)typeof(frmSetupStateBegin).GetField("_lstExecucao", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            Form.Show();
        }

        public void Dispose()
        {
            Form.Dispose();
            // Moves the working directory out of Root before Root is deleted with everything in
            // it.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Root, true);
        }

        /// <summary>
        /// Searches nested controls too; index 0 throws when no control has the name.
        /// </summary>
        protected T Find<T>(string name) where T : Control => (T)Form.Controls.Find(name, true)[0];

        /// <summary>
        /// A copy of the list box items in its order, which the assertions show with the newest
        /// message first.
        /// </summary>
        protected IList<string> Listed => Find<ListBox>("lstStateFinishCheck").Items.Cast<string>().ToList();

        /// <summary>
        /// Pumps the form's messages until the condition holds; the form's worker looks every 3 s.
        /// </summary>
        protected static bool WaitFor(Func<bool> condition)
        {
            // Ten seconds cover a few of the worker's 3 s turns; the last check decides the
            // result, so a condition met at the deadline still passes.
            var until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
            {
                // DoEvents handles pending window messages on the test thread, which owns the
                // form, so the form can update while the test waits.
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
            // Lets the form handle the messages that the click raised.
            Application.DoEvents();
        }

        /// <summary>
        /// Puts ParkingServiceNT in the WMI store, installed in a folder with the given exe.
        /// </summary>
        protected string InstallService(string exe)
        {
            // Copying a second time in one test would throw, as File.Copy here does not overwrite.
            var folder = Directory.CreateDirectory(Path.Combine(Root, "Installed")).FullName;
            File.Copy(exe, Path.Combine(folder, "ParkingServiceNT.exe"));
            // Writes the whole store anew; the quotes round PathName match how a path with spaces
            // is stored, and FindWindowsService trims them.
            File.WriteAllText(Path.Combine(Root, "wmi.xml"), $"<Store><Win32_Service><Name>ParkingServiceNT</Name>" +
                $"<PathName>\"{folder}/ParkingServiceNT.exe\"</PathName><State>Running</State></Win32_Service></Store>");
            return folder;
        }

        /// <summary>
        /// Reads the file at call time, so it sees what the wizard last saved; null when no service
        /// is stored.
        /// </summary>
        protected XElement ServiceInStore => XDocument.Load(Path.Combine(Root, "wmi.xml")).Root.Element("Win32_Service");

        protected void FillDatabase(string ip, string database, string user, string password)
        {
            Find<TextBox>("txtStateConnectionStringIP").Text = ip;
            Find<TextBox>("txtStateConnectionStringDatabase").Text = database;
            Find<TextBox>("txtStateConnectionStringUser").Text = user;
            Find<TextBox>("txtStateConnectionStringPassword").Text = password;
        }

        /// <summary>
        /// Clicks the button and gives the text of the MessageBox that it shows, which is closed.
        /// </summary>
        protected string ClickForMessage(string button)
        {
            string text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            // A WinForms timer ticks on this thread even while the modal MessageBox runs its own
            // message loop inside PerformClick; each tick reads the box's text through a private
            // field and closes it, which lets PerformClick return.
            timer.Tick += (sender, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The field name belongs to the WinForms implementation in use; with several
                    // boxes open, the last one read wins.
                    text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.Close();
                }
            };
            timer.Start();
            Find<Button>(button).PerformClick();
            timer.Dispose();
            // Stays null when the click showed no box.
            return text;
        }

        [Fact]
        public void NoService_ListsReleaseVersionAndAsksForDatabase()
        {
            Forward();

            Assert.True(WaitFor(() => Find<Panel>("pnlConnectionString").Visible));
            // With an empty store no service is found; the "not installed" message carries
            // IgnorePercentage and so is not listed.
            Assert.Equal(new[] { "Versão para instalação: 1.2.0.0" }, Listed);
            Assert.True(Find<Button>("btnForward").Enabled);
            // Both buttons are enabled while the chain waits for the database details.
            Assert.True(Find<Button>("btnCancel").Enabled);
        }

        [Fact]
        public void SameVersionInstalled_ListsItsVersionAndEndsAtOnce()
        {
            InstallService(Path.Combine(Deploy, "ParkingServiceNT.exe"));

            Forward();

            // The forward button reading Fechar marks that the wizard has ended, by success or by
            // error, as the other tests show too.
            Assert.True(WaitFor(() => Find<Button>("btnForward").Text == "Fechar"));
            // Newest first: CheckVersion's message came first and FindWindowsService's "already
            // updated" last.
            Assert.Equal(new[] { "O serviço ParkingServiceNT já está atualizado.", "Versão instalada: 1.2.0.0", "Versão para instalação: 1.2.0.0" }, Listed);
            Assert.False(Find<Panel>("pnlConnectionString").Visible);
        }

        [Fact]
        public void OlderVersionInstalled_IsUpdatedAndKeepsItsConfig()
        {
            var folder = InstallService(typeof(frmSetupStateBegin).Assembly.Location);
            // A config already in the service folder must survive the copy untouched.
            File.WriteAllText(Path.Combine(folder, "ParkingServiceNT.exe.config"), "<configuration />");

            Forward();

            Assert.True(WaitFor(() => Find<Button>("btnForward").Text == "Fechar"));
            Assert.False(Find<Panel>("pnlConnectionString").Visible);
            Assert.Equal("1.2.0.0", FileVersionInfo.GetVersionInfo(Path.Combine(folder, "ParkingServiceNT.exe")).FileVersion);
            Assert.Equal("<configuration />", File.ReadAllText(Path.Combine(folder, "ParkingServiceNT.exe.config")));
            // Running again: CopyFiles stopped the service and the start state started it.
            Assert.Equal("Running", ServiceInStore.Element("State").Value);
        }

        [Fact]
        public void DatabasePanel_RefusesAnEmptyField()
        {
            Forward();
            Assert.True(WaitFor(() => Find<Panel>("pnlConnectionString").Visible));
            // The empty password makes the form refuse to go on.
            FillDatabase("127.0.0.1,1433", "Parking", "sa", "");

            Assert.Equal("Preencha todos os campos para configuração do Database.", ClickForMessage("btnForward"));
            Assert.True(Find<Panel>("pnlConnectionString").Visible);
            // Nothing was copied or stored: no install folder under the working directory and no
            // WMI store file.
            Assert.False(Directory.Exists(Path.Combine(Root, "Selnodex")));
            Assert.False(File.Exists(Path.Combine(Root, "wmi.xml")));
        }

        [Fact]
        public void NewInstall_RunsToFecharWithServiceRunningAndDatabaseInConfig()
        {
            Forward();
            Assert.True(WaitFor(() => Find<Panel>("pnlConnectionString").Visible));
            FillDatabase("127.0.0.1,1433", "Parking", "sa", "segredo");

            Forward();

            Assert.True(WaitFor(() => Find<Button>("btnForward").Text == "Fechar"));
            Assert.True(Find<Panel>("pnlInstall").Visible);
            Assert.False(Find<Panel>("pnlConnectionString").Visible);
            var folder = Path.Combine(Root, "Selnodex", "ParkingServiceNT");
            Assert.True(File.Exists(Path.Combine(folder, "ParkingServiceNT.exe")));
            var connectionString = XDocument.Load(Path.Combine(folder, "ParkingServiceNT.exe.config")).Descendants("add")
                .Single(a => (string)a.Attribute("name") == "ParkingService").Attribute("connectionString").Value;
            // Compared verbatim, so any change to the keys or their order in CopyFiles breaks this
            // assertion.
            Assert.Equal("Data Source=127.0.0.1,1433;Initial Catalog=Parking;Persist Security Info=True;User ID=sa;Password=segredo", connectionString);
            // GetFullPath resolved the relative service folder against the working directory,
            // Root, so PathName equals this absolute path.
            Assert.Equal(Path.Combine(folder, "ParkingServiceNT.exe"), ServiceInStore.Element("PathName").Value);
            Assert.Equal("Running", ServiceInStore.Element("State").Value);

            // A third click, with the button reading Fechar, disposes the form.
            Forward();

            Assert.True(Form.IsDisposed);
        }

        [Fact]
        public void TestConnection_ReportsSuccessAndTheServersLoginFailure()
        {
            // Port 0 lets the OS pick a free port, which is read and released for the SqlServer
            // program.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // SqlServer.Program.Main loops forever, so it runs on a background thread that ends
            // with the test process.
            new Thread(() => SqlServer.Program.Main(new[] { port.ToString(), "sa", "segredo", "Parking" })) { IsBackground = true }.Start();
            // Waits until the port shows among the active TCP listeners, so the click cannot come
            // before the server listens.
            Assert.True(WaitFor(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == port)));
            Forward();
            Assert.True(WaitFor(() => Find<Panel>("pnlConnectionString").Visible));

            FillDatabase($"127.0.0.1,{port}", "Parking", "sa", "segredo");
            Assert.Equal("Teste de conexão concluído com êxito!", ClickForMessage("btnStateConnectionStringConnectionTest"));

            FillDatabase($"127.0.0.1,{port}", "Parking", "sa", "errada");
            // The form's own line comes first, then the server's error message, each followed by a
            // newline; "errada" fails the password check.
            Assert.Equal($"Não houve êxito no teste de conexão!{Environment.NewLine}Login failed for user 'sa'.{Environment.NewLine}",
                ClickForMessage("btnStateConnectionStringConnectionTest"));
        }

        [Fact]
        public void IisCalls_LeaveThePoolAndNumberedSitesInTheStore()
        {
            // Called directly on the form, outside the wizard flow.
            Form.CreateAppliationPool("ParkingPool");
            Form.CreateWebSite("Parking Web", "/srv/parking");
            Form.CreateWebSite("Parking Admin", "/srv/admin");

            var store = XDocument.Load(Path.Combine(Root, "wmi.xml")).Root;
            Assert.Equal("W3SVC/AppPools/ParkingPool", store.Element("IIsApplicationPoolSetting").Element("Name").Value);
            var sites = store.Elements("IIsWebServerSetting").ToList();
            // Site numbers are the highest W3SVC number in the store plus one, so 1 and then 2.
            Assert.Equal(new[] { "W3SVC/1", "W3SVC/2" }, sites.Select(s => s.Element("Name").Value));
            Assert.Equal(new[] { "Parking Web", "Parking Admin" }, sites.Select(s => s.Element("ServerComment").Value));
            Assert.Equal(new[] { "/srv/parking", "/srv/admin" }, sites.Select(s => s.Element("PathOfRootVirtualDir").Value));
            // The test passes no port, so 80 comes from CreateWebSite itself.
            Assert.Equal("80", sites[0].Element("ServerBindings").Element("ServerBinding").Element("Port").Value);
        }

        [Fact]
        public void ReleaseWithoutExe_ListsErrorAndTurnsIntoFechar()
        {
            // Without the exe CheckVersion reports an error and no later state runs.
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
