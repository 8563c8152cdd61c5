/*
 * Holds the four database details that the setup writes into the service config; IsComplete is
 * true only when none is null, empty or whitespace.
 */
namespace Selnodex.PDV.ParkingServiceUpdate.Data
{
    public class SetupConnectionStringModel
    {
        public string DatabaseName { get; set; }
        public string IP { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public bool IsComplete => !string.IsNullOrWhiteSpace(DatabaseName) && !string.IsNullOrWhiteSpace(IP)
            && !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password);
    }
}
