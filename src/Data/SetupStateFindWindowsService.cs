using System.Diagnostics;
using System.IO;

namespace Selnodex.PDV.ParkingServiceUpdate.Data
{
    /// <summary>
    /// Looks for the installed service. When it is missing, the chain waits for the database
    /// details that the form asks for; when its version is not the release's, it is updated.
    /// </summary>
    public class SetupStateFindWindowsService : SetupStateBase
    {
        public override void Handle(SetupContext context)
        {
            var service = FindService();
            context.HasApplicationInstalled = service != null;
            if (service is null)
            {
                Next(context, new SetupStateCopyFiles(), false);
                Finish(new SetupStateMessage { Message = $"Serviço {ServiceName} não instalado.", IgnorePercentage = true });
                return;
            }

            // PathName may be quoted, as Windows writes paths with spaces.
            context.ServicePath = Path.GetDirectoryName(service["PathName"].ToString().Trim('"'));
            context.InstalledVersion = FileVersionInfo.GetVersionInfo(Path.Combine(context.ServicePath, ServiceExe)).FileVersion;
            Finish(new SetupStateMessage { Message = $"Versão instalada: {context.InstalledVersion}", PercentageComplete = 20 });

            if (context.InstalledVersion == context.Version)
            {
                Finish(new SetupStateMessage { Message = $"O serviço {ServiceName} já está atualizado.", ForceMaxPercentage = true });
                context.SetupComplete = true;
                return;
            }
            Next(context, new SetupStateCopyFiles());
        }
    }
}
