// Stand-in for ParkingServiceNT, the Windows service that the setup installs: an exe with a
// version and a config, and nothing more.
namespace ParkingServiceNT
{
    static class Program
    {
        static void Main() { }
    }
}
