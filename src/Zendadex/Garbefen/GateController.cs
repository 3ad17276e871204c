using System;
using RemObjects.SDK;
using SeltaTro;

namespace Zendadex.Garbefen
{
    /// <summary>
    /// Drives the gate through two I/O points of the scale server's ScaleService, found at the
    /// [Gate] Host and Port of the settings file. Each call opens its own connection; a failure
    /// is thrown to the caller.
    /// </summary>
    public static class GateController
    {
        // On while the gate is disabled.
        public const string GateDisabledPoint = "GateDisabled";

        // Flipped to open the gate for a truck.
        public const string GateOpenPoint = "GateOpen";

        public static bool IsGateDisabled()
        {
            return Call(scale => scale.ReadInput(GateDisabledPoint));
        }

        public static void EnableGate()
        {
            Call(scale => { scale.SetOutput(GateDisabledPoint, false); return true; });
        }

        public static void DisableGate()
        {
            Call(scale => { scale.SetOutput(GateDisabledPoint, true); return true; });
        }

        public static void ToggleGate()
        {
            Call(scale => { scale.SetOutput(GateOpenPoint, !scale.ReadInput(GateOpenPoint)); return true; });
        }

        private static T Call<T>(Func<IScaleService, T> action)
        {
            string Host = LocalSettings.ReadString("Gate", "Host", "127.0.0.1");
            int Port = LocalSettings.ReadInt("Gate", "Port", 8095);
            using (SuperTcpClientChannel channel = new SuperTcpClientChannel(Host, Port))
            {
                return action(CoScaleService.Create(new BinMessage(), channel));
            }
        }
    }
}
