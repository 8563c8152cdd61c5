using System.Linq;
using System.Management;

namespace Selnodex.PDV.ParkingServiceUpdate.Data
{
    public abstract class SetupStateBase
    {
        #region Variables

        protected const string ServiceName = "ParkingServiceNT";
        protected const string ServiceExe = "ParkingServiceNT.exe";

        public delegate void SetupStateFinishHandle(SetupStateMessage message);
        public event SetupStateFinishHandle OnSetupStateFinish;

        #endregion

        #region Methods

        public abstract void Handle(SetupContext context);

        /// <summary>
        /// Reports the message under this state's class name.
        /// </summary>
        protected void Finish(SetupStateMessage message)
        {
            message.NameState = GetType().Name;
            OnSetupStateFinish?.Invoke(message);
        }

        /// <summary>
        /// Hands the handlers on to the next state and makes it the current one. Unless the chain
        /// waits for the user, the next state runs at once.
        /// </summary>
        protected void Next(SetupContext context, SetupStateBase next, bool request = true)
        {
            next.OnSetupStateFinish += OnSetupStateFinish;
            context.State = next;
            if (request)
            {
                context.Request();
            }
        }

        /// <summary>
        /// The installed service as WMI knows it, or null when it is not installed.
        /// </summary>
        protected static ManagementObject FindService()
        {
            var searcher = new ManagementObjectSearcher(@"root\CIMV2",
                $"SELECT * FROM Win32_Service WHERE Name = '{ServiceName}'");

            return searcher.Get().Cast<ManagementObject>().FirstOrDefault();
        }

        #endregion
    }
}
