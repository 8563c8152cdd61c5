/*
 * On a new install it registers the service through Win32_Service.Create with the copied exe as
 * its path, then looks the service up again and calls StartService. Each call's ReturnValue goes
 * through Failed, which reports the error and makes Handle return early, so SetupComplete is set
 * only when every call returned 0.
 */
using System;
using System.IO;
using System.Management;

namespace Selnodex.PDV.ParkingServiceUpdate.Data
{
    /// <summary>
    /// Creates the service on a new install, then starts it. This ends the setup.
    /// </summary>
    public class SetupStateStartWindowsService : SetupStateBase
    {
        public override void Handle(SetupContext context)
        {
            if (!context.HasApplicationInstalled)
            {
                var scope = new ManagementScope(@"\\.\root\CIMV2", new ConnectionOptions());
                scope.Connect();

                var serviceClass = new ManagementClass(scope, new ManagementPath("Win32_Service"), null);
                var inParams = serviceClass.GetMethodParameters("Create");
                inParams["Name"] = ServiceName;
                inParams["DisplayName"] = "Selnodex Parking Service";
                // GetFullPath turns a relative ServicePath into an absolute one, resolved against
                // the working directory.
                inParams["PathName"] = Path.GetFullPath(Path.Combine(context.ServicePath, ServiceExe));
                // Own process, started with Windows.
                inParams["ServiceType"] = (byte)16;
                inParams["StartMode"] = "Automatic";

                if (Failed("criar", serviceClass.InvokeMethod("Create", inParams, null)))
                {
                    return;
                }
            }

            // On a new install FindService now finds the entry that Create has just added.
            if (Failed("iniciar", FindService().InvokeMethod("StartService", null, null)))
            {
                return;
            }

            Finish(new SetupStateMessage { Message = $"Serviço {ServiceName} iniciado. Instalação concluída.", ForceMaxPercentage = true });
            context.SetupComplete = true;
        }

        /// <summary>
        /// A ReturnValue other than 0 is the error that WMI gives for the method.
        /// </summary>
        private bool Failed(string action, ManagementBaseObject result)
        {
            // E.g. a ReturnValue of 0 gives false and no message; 2 gives true and an error whose
            // detail reads "ReturnValue: 2".
            var returnValue = Convert.ToUInt32(result["ReturnValue"]);
            if (returnValue != 0)
            {
                Finish(new SetupStateMessage
                {
                    Message = $"Não foi possível {action} o serviço {ServiceName}.",
                    ErrorDetail = $"ReturnValue: {returnValue}",
                    IsError = true
                });
            }
            return returnValue != 0;
        }
    }
}
