using System.Configuration;

namespace Selnodex.PDV.ParkingServiceUpdate.Setup
{
    public static class AppContext
    {
        /// <summary>
        /// Folder of the release to be installed, from the appSettings key UriDeploy.
        /// </summary>
        public static string UriDeploy { get; set; } = ConfigurationManager.AppSettings["UriDeploy"];
    }
}
