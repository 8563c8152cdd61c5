/*
 * Runs a borderless setup wizard window. The first Forward click swaps the info panel for the
 * install panel, builds a SetupContext that starts at SetupStateCheckVersion, calls Request, and
 * starts a BackgroundWorker that waits for the context's SetupComplete flag. State reports reach
 * UpdateSetupState, which hands all UI work to the UI thread with BeginInvoke. Each report either
 * adds a line to the shared static list and advances the progress bar, or opens the
 * connection-string panel when the application is not installed. A later Forward click sends the
 * database details and calls Request again. Once the run ends, Forward reads "Fechar" and its next
 * click closes the form.
 */
using Selnodex.PDV.ParkingServiceUpdate.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Selnodex.PDV.ParkingServiceUpdate.Setup.View
{
    public partial class frmSetupStateBegin : Form
    {
        #region Variables

        /// <summary>
        /// Event log source used for error entries. UpdateSetupState creates it under logName the
        /// first time an error arrives if it does not exist yet.
        /// </summary>
        private const string logSource = "ParkingServiceNT-Setup";
        private const string logName = "Application";

        private SetupContext _context;
        /// <summary>
        /// The list is static, so every instance of this form shares it and entries pile up across
        /// runs. State messages go in at index 0, so the newest is shown first. Exception text is
        /// added at the end. After each change the list is rebound to lstStateFinishCheck.
        /// </summary>
        private static IList<string> _lstExecucao = new List<string>();

        #endregion

        #region Constructors

        /// <summary>
        /// After the designer layout is built, SetForm shrinks the window, so only the header, the
        /// info panel and the two buttons are visible at first.
        /// </summary>
        public frmSetupStateBegin()
        {
            InitializeComponent();

            SetForm();
        }

        #endregion

        #region Form Events Methods

        /// <summary>
        /// The form has no border style, so a solid black line is drawn around its display
        /// rectangle on each paint.
        /// </summary>
        private void frmSetupStateBegin_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics,
                    this.DisplayRectangle,
                    Color.Black,
                    ButtonBorderStyle.Solid);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// One handler covers every stage of the wizard: sending connection details, the first
        /// start, later steps, and closing once the button reads "Fechar". Any exception shows up
        /// in the list and turns the button into Close.
        /// </summary>
        private void btnForward_Click(object sender, EventArgs e)
        {
            var exception = false;
            try
            {
                if (pnlConnectionString.Visible)
                {
                    var connectionStringModel = new SetupConnectionStringModel
                    {
                        DatabaseName = txtStateConnectionStringDatabase.Text,
                        IP = txtStateConnectionStringIP.Text,
                        Username = txtStateConnectionStringUser.Text,
                        Password = txtStateConnectionStringPassword.Text
                    };

                    _context.IPServer = txtStateConnectionStringIP.Text.Split(',')[0];

                    // Returning here leaves the connection panel visible and both buttons enabled,
                    // so the user can fill in the missing fields and click again.
                    if (!connectionStringModel.IsComplete)
                    {
                        MessageBox.Show("Preencha todos os campos para configuração do Database.");
                        return;
                    }
                    _context.SetupConnectionString = connectionStringModel;
                    // Added first in the designer, this panel would stay on top of the install panel.
                    pnlConnectionString.Visible = false;
                }

                // The designer places the install panel at x 532, outside the 531-wide body that
                // SetForm sets. It is moved onto the info panel's bounds before it is shown.
                if (!pnlInstall.Visible)
                {
                    pnlInstall.Width = pnlInfo.Width;
                    pnlInstall.Height = pnlInfo.Height;
                    pnlInstall.Location = pnlInfo.Location;
                    pnlInfo.Visible = false;
                    pnlInstall.Visible = true;
                }

                // After completion or an exception the button reads "Fechar", so this click only
                // closes the form. The panel swap above still runs first.
                if (btnForward.Text.Equals("Fechar"))
                {
                    Close();
                    return;
                }

                // Both buttons stay disabled while states run. UpdateSetupState enables them again
                // when connection details are needed, and Worker_DoWork enables Forward once the
                // setup is complete.
                btnCancel.Enabled = false;
                btnForward.Enabled = false;
                // The first start builds the context and subscribes UpdateSetupState to the first
                // state. It calls Request, then starts the worker with the context as its
                // argument. A later click only calls Request on the existing context.
                if (_context is null)
                {
                    var firstState = new SetupStateCheckVersion();
                    firstState.OnSetupStateFinish += UpdateSetupState;
                    _context = SetupContext.CreateContext(firstState, AppContext.UriDeploy);

                    _context.UriDeploy = AppContext.UriDeploy;

                    _context.Request();

                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += Worker_DoWork;
                    worker.RunWorkerAsync(_context);
                }
                else
                {
                    _context.Request();
                }
            }
            catch (ManagementException mEx)
            {
                // Setting DataSource to null first makes the ListBox rebind to the same list
                // instance, so the new entry appears.
                _lstExecucao.Add($"{mEx.ErrorCode}{Environment.NewLine}{mEx.Message}");
                lstStateFinishCheck.DataSource = null;
                lstStateFinishCheck.DataSource = _lstExecucao;
                lstStateFinishCheck.Refresh();
                exception = true;
            }
            catch (Exception ex)
            {
                _lstExecucao.Add("erro-message: " + ex.Message);
                _lstExecucao.Add("erro-stackTrace: " + ex.StackTrace);
                if (ex.InnerException != null)
                {
                    _lstExecucao.Add("erro-message: " + ex.InnerException.Message);
                    _lstExecucao.Add("erro-stackTrace: " + ex.InnerException.StackTrace);
                }
                lstStateFinishCheck.DataSource = null;
                lstStateFinishCheck.DataSource = _lstExecucao;
                lstStateFinishCheck.Refresh();
                exception = true;
            }
            finally
            {
                // On any exception Forward is enabled with the text "Fechar", so the next click
                // closes the form. Cancel is left as it was.
                if (exception)
                {
                    btnForward.Text = "Fechar";
                    btnForward.Enabled = true;
                }
            }
        }

        private void btnStateConnectionStringConnectionTest_Click(object sender, EventArgs e)
        {
            SetConnectionString();
        }

        #endregion

        #region Actions Methods
        /// <summary>
        /// Runs on a worker thread and checks SetupComplete every 3000 ms, so the Close label can
        /// appear up to three seconds after completion. The controls are changed through
        /// BeginInvoke because they belong to the UI thread.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!((SetupContext)e.Argument).SetupComplete)
            {
                Thread.Sleep(3000);
            }

            Action del = () =>
            {
                btnForward.Text = "Fechar";
                btnForward.Enabled = true;
            };

            BeginInvoke(del);
        }

        /// <summary>
        /// May be called from any thread. All of its work runs inside the delegate posted with
        /// BeginInvoke. Exceptions thrown while posting are swallowed.
        /// </summary>
        private void UpdateSetupState(SetupStateMessage message)
        {
            try
            {
                Action<SetupStateMessage> del = (log) =>
                {
                    if (log.IsError)
                    {
                        // Marking the context complete ends the Worker_DoWork loop, which then
                        // turns Forward into Close. The message and its error detail are also
                        // written to the Application log.
                        _context.SetupComplete = true;

                        if (!EventLog.SourceExists(logSource))
                        {
                            EventLog.CreateEventSource(logSource, logName);
                        }
                        EventLog.WriteEntry(logSource, log.Message + Environment.NewLine + log.ErrorDetail, EventLogEntryType.Error);
                    }

                    if (log.IgnorePercentage)
                    {
                        // IgnorePercentage messages are never added to the list. They are only
                        // used to open the connection panel when one of the two find-service
                        // states reports that the application is not installed.
                        if ((log.NameState.Equals("SetupStateFindService") || log.NameState.Equals("SetupStateFindWindowsService")) 
                            && _context != null && !_context.HasApplicationInstalled)
                        {
                            pnlConnectionString.Width = pnlInfo.Width;
                            pnlConnectionString.Height = pnlInfo.Height;
                            pnlConnectionString.Location = pnlInfo.Location;
                            pnlInfo.Visible = false;
                            pnlInstall.Visible = false;
                            pnlConnectionString.Visible = true;

                            // Enabled again so the user can enter the database details. The next
                            // Forward click then goes through the connection-panel branch and
                            // calls Request.
                            btnCancel.Enabled = true;
                            btnForward.Enabled = true;
                        }
                    }
                    else
                    {
                        _lstExecucao.Insert(0, log.Message);
                        if (log.ForceMaxPercentage)
                        {
                            // ForceMaxPercentage fills the bar to Maximum, which is 140 in the
                            // designer. Otherwise the bar grows by PercentageComplete only while
                            // it is still below Maximum.
                            pgbSetupState.Value = pgbSetupState.Maximum;
                        }
                        else if (pgbSetupState.Value < pgbSetupState.Maximum)
                        {
                            pgbSetupState.Value = pgbSetupState.Value + message.PercentageComplete;
                        }
                        lstStateFinishCheck.DataSource = null;
                        lstStateFinishCheck.DataSource = _lstExecucao;
                        lstStateFinishCheck.Refresh();
                    }
                };

                BeginInvoke(del, message);
            }
            catch { }
        }

        /// <summary>
        /// A 531 by 297 body keeps the header, the info panel and the buttons (at y 268). It hides
        /// the install and connection panels until they are moved onto the info panel's bounds.
        /// </summary>
        private void SetForm()
        {
            Width = 555;
            Height = 321;

            pnlBody.Width = 531;
            pnlBody.Height = 297;
        }

        /// <summary>
        /// Builds a SQL Server connection string from the four text boxes and opens a connection to
        /// test it. The IP text is used as the data source as typed, so a ",port" suffix is passed
        /// through. On failure the message box lists every SqlError message. Exceptions other than
        /// SqlException are not caught here.
        /// </summary>
        private void SetConnectionString()
        {

            string strResult = string.Empty;
            string strFail = "Não houve êxito no teste de conexão!";

            try
            {
                var conStringBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder
                {
                    Password = txtStateConnectionStringPassword.Text,
                    PersistSecurityInfo = true,
                    UserID = txtStateConnectionStringUser.Text,
                    InitialCatalog = txtStateConnectionStringDatabase.Text,
                    DataSource = txtStateConnectionStringIP.Text
                };
                // The using declaration disposes the connection when the try block ends, whether
                // or not Open succeeded.
                using var sqlCon = new System.Data.SqlClient.SqlConnection(conStringBuilder.ConnectionString);
                sqlCon.Open();

                strResult += sqlCon.State == System.Data.ConnectionState.Open ? "Teste de conexão concluído com êxito!" : strFail;
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                strResult += strFail + Environment.NewLine;

                foreach (System.Data.SqlClient.SqlError error in sqlEx.Errors)
                {
                    strResult += error.Message + Environment.NewLine;
                }
            }

            MessageBox.Show(strResult);
        }

        /// <summary>
        /// Connects to the local root\MicrosoftIISv2 WMI namespace and enumerates every
        /// IIsWebVirtualDirSetting object and its properties.
        /// </summary>
        void ConnectIIS()
        {

            ConnectionOptions oConnection = new ConnectionOptions();
            ManagementScope oManagementScope = new ManagementScope(@"\\.\root\MicrosoftIISV2", oConnection);
            oManagementScope.Connect();

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\MicrosoftIISv2",
                @"SELECT * FROM IIsWebVirtualDirSetting");

            //Execute the Query and retrieve the results in an object collection
            ManagementObjectCollection queryCollection = searcher.Get();
            string properties = string.Empty;
            foreach (ManagementObject queryObj in queryCollection)
            {
                foreach (var prop in queryObj.Properties)
                {
                    properties += $"{prop.Name} = {prop.Value}" + Environment.NewLine;
                }
                properties = string.Empty;
            }
        }

        /// <summary>
        /// Creates and saves an application pool object. For example, the name "Pool1" gives the
        /// Name "W3SVC/AppPools/Pool1". Put commits it.
        /// </summary>
        public void CreateAppliationPool(string name)
        {
            ManagementObject oApplicationPool =
                CreateManagementObject("IIsApplicationPoolSetting");

            oApplicationPool.Properties["Name"].Value =
                @"W3SVC/AppPools/" + name;


            oApplicationPool.Put();
        }

        /// <summary>
        /// Each call opens a new scope on the local IIS WMI namespace. It returns a new, unsaved
        /// instance of the named class, and the caller must call Put to store it.
        /// </summary>
        protected ManagementObject CreateManagementObject(string path)
        {
            ConnectionOptions oConnection = new ConnectionOptions();
            ManagementScope oScope = new ManagementScope(@"\\.\root\MicrosoftIISV2", oConnection);
            oScope.Connect();

            var server = new ManagementClass(oScope, new ManagementPath(path), null);

            return server.CreateInstance();
        }

        /// <summary>
        /// Fills the CreateNewSite parameters of the W3SVC service object with the comment, the
        /// root path and one ServerBinding on port 80 with an empty Hostname and IP, then invokes
        /// the method.
        /// </summary>
        public void CreateWebSite(string serverComment, string rootPath)
        {
            ConnectionOptions oConnection = new ConnectionOptions();
            ManagementScope oManagementScope = new ManagementScope(@"\\.\root\MicrosoftIISV2", oConnection);
            oManagementScope.Connect();
            //Instantiate the baseline IIS object
            ManagementObject iis = new ManagementObject(oManagementScope,
                new ManagementPath("IISWebService='W3SVC'"), null);

            //Call the CreateNewSite method
            ManagementBaseObject newSite =
                iis.GetMethodParameters("CreateNewSite");

            var serverBindings = new List<ManagementObject>();

            ManagementObject serverBinding = new ManagementClass(oManagementScope, new ManagementPath("ServerBinding"), null).CreateInstance();
            serverBinding.Properties["Hostname"].Value = "";
            serverBinding.Properties["IP"].Value = "";
            serverBinding.Properties["Port"].Value = "80";

            serverBindings.Add(serverBinding);

            string properties = string.Empty;
            foreach (var prop in newSite.Properties)
            {
                properties += $"{prop.Name} = {prop.Type}" + Environment.NewLine;
            }

            newSite["ServerComment"] = serverComment;
            newSite["ServerBindings"] = serverBindings.ToArray();
            newSite["PathOfRootVirtualDir"] = rootPath;

            // The regex takes the first single-quoted text from ReturnValue. For example, a value
            // of x='y' gives "y" in group 1.
            ManagementBaseObject result = iis.InvokeMethod("CreateNewSite", newSite, null);

            //Get the site ID out of the result
            Match newSiteMatch = Regex.Match(
                (string)result.Properties["ReturnValue"].Value, "'(.*?)'");
        }

        /// <summary>
        /// Connects to the local IIS namespace and gets the ServerBinding class. It sets Hostname
        /// to "ParkingServiceWeb" with an empty IP and Port, and returns that object.
        /// </summary>
        private ManagementObject CreateServerBinding()
        {
            ConnectionOptions oConnection = new ConnectionOptions();
            ManagementScope oManagementScope = new ManagementScope(@"\\.\root\MicrosoftIISV2", oConnection);
            oManagementScope.Connect();

            var serverBinding = new ManagementClass(oManagementScope,
                new ManagementPath("ServerBinding"), null);
            serverBinding.Properties["Hostname"].Value = "ParkingServiceWeb";
            serverBinding.Properties["IP"].Value = "";
            serverBinding.Properties["Port"].Value = "";

            return serverBinding;
        }
        #endregion
    }
}
