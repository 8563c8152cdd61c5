/*
 * Checks that the deploy folder holds ParkingServiceNT.exe and puts its file version in the
 * context, where the next state compares it with the installed one. A missing exe is reported as
 * an error and no next state is set; otherwise progress goes to 20 and the service search runs at
 * once.
 */
using System.Diagnostics;
using System.IO;

namespace Selnodex.PDV.ParkingServiceUpdate.Data
{
    /// <summary>
    /// Reads the version of the release found at the deploy location.
    /// </summary>
    public class SetupStateCheckVersion : SetupStateBase
    {
        public override void Handle(SetupContext context)
        {
            var exe = Path.Combine(context.UriDeploy, ServiceExe);
            if (!File.Exists(exe))
            {
                Finish(new SetupStateMessage
                {
                    Message = $"Não foi encontrado o {ServiceExe} no local de deploy.",
                    ErrorDetail = Path.GetFullPath(exe),
                    IsError = true
                });
                return;
            }

            context.Version = FileVersionInfo.GetVersionInfo(exe).FileVersion;
            Finish(new SetupStateMessage { Message = $"Versão para instalação: {context.Version}", PercentageComplete = 20 });

            Next(context, new SetupStateFindWindowsService());
        }
    }
}
