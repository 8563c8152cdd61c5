/*
 * Stops an installed service so its files can be replaced, or on a new install picks a Selnodex
 * folder under Program Files, then copies every top-level file of the deploy folder there. When
 * SetupConnectionString is set, its connection string replaces the ParkingService entry of the
 * config in that folder. Progress then goes to 60 and the start state runs at once.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;

namespace Selnodex.PDV.ParkingServiceUpdate.Data
{
    /// <summary>
    /// Copies the release into the service's folder and writes the database into its config.
    /// </summary>
    public class SetupStateCopyFiles : SetupStateBase
    {
        public override void Handle(SetupContext context)
        {
            if (context.HasApplicationInstalled)
            {
                // A running service holds its files open.
                FindService().InvokeMethod("StopService", null, null);
            }
            else
            {
                // On a new install ServicePath is still unset, since FindWindowsService fills it
                // only from an installed service.
                context.ServicePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Selnodex", ServiceName);
            }
            Directory.CreateDirectory(context.ServicePath);

            // An installed config keeps the settings of this site.
            var config = Path.Combine(context.ServicePath, ServiceExe + ".config");
            foreach (var file in Directory.GetFiles(context.UriDeploy))
            {
                var target = Path.Combine(context.ServicePath, Path.GetFileName(file));
                // The release's config is copied only when the service folder has none yet; e.g.
                // on an update with an existing config, only the other files are overwritten.
                if (target != config || !File.Exists(config))
                {
                    File.Copy(file, target, true);
                }
            }

            if (context.SetupConnectionString != null)
            {
                var connectionString = new SqlConnectionStringBuilder
                {
                    Password = context.SetupConnectionString.Password,
                    PersistSecurityInfo = true,
                    UserID = context.SetupConnectionString.Username,
                    InitialCatalog = context.SetupConnectionString.DatabaseName,
                    DataSource = context.SetupConnectionString.IP
                }.ConnectionString;

                // OpenExeConfiguration takes the exe path and edits the .config beside it, i.e.
                // the file just copied or kept.
                var configuration = ConfigurationManager.OpenExeConfiguration(Path.Combine(context.ServicePath, ServiceExe));
                // Removing first lets an existing ParkingService entry be replaced rather than
                // added a second time.
                configuration.ConnectionStrings.ConnectionStrings.Remove("ParkingService");
                configuration.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings("ParkingService", connectionString, "System.Data.SqlClient"));
                configuration.Save();
            }

            Finish(new SetupStateMessage { Message = $"Arquivos copiados para {context.ServicePath}", PercentageComplete = 60 });
            Next(context, new SetupStateStartWindowsService());
        }
    }
}
