namespace Selnodex.PDV.ParkingServiceUpdate.Data
{
    /// <summary>
    /// Holds what the setup states find and the state that runs on the next Request.
    /// </summary>
    public class SetupContext
    {
        #region Properties

        public SetupStateBase State { get; set; }
        public string UriDeploy { get; set; }
        public string IPServer { get; set; }
        public SetupConnectionStringModel SetupConnectionString { get; set; }
        public bool HasApplicationInstalled { get; set; }
        /// <summary>
        /// Read by the form's worker thread, so it is never cached.
        /// </summary>
        public bool SetupComplete { get => _setupComplete; set => _setupComplete = value; }
        private volatile bool _setupComplete;

        /// <summary>
        /// Version of ParkingServiceNT.exe in the release.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Version and folder of the installed service, or the folder it is installed into.
        /// </summary>
        public string InstalledVersion { get; set; }
        public string ServicePath { get; set; }

        #endregion

        #region Methods

        public static SetupContext CreateContext(SetupStateBase state, string uriDeploy)
        {
            return new SetupContext { State = state, UriDeploy = uriDeploy };
        }

        /// <summary>
        /// Runs the current state on the caller's thread.
        /// </summary>
        public void Request()
        {
            State.Handle(this);
        }

        #endregion
    }
}
