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
            using (SuperTcpClientChannel channel = Connect())
                return CoScaleService.Create(new BinMessage(), channel).ReadInput(GateDisabledPoint);
        }

        public static void EnableGate()
        {
            using (SuperTcpClientChannel channel = Connect())
                CoScaleService.Create(new BinMessage(), channel).SetOutput(GateDisabledPoint, false);
        }

        public static void DisableGate()
        {
            using (SuperTcpClientChannel channel = Connect())
                CoScaleService.Create(new BinMessage(), channel).SetOutput(GateDisabledPoint, true);
        }

        public static void ToggleGate()
        {
            using (SuperTcpClientChannel channel = Connect())
            {
                IScaleService scale = CoScaleService.Create(new BinMessage(), channel);
                scale.SetOutput(GateOpenPoint, !scale.ReadInput(GateOpenPoint));
            }
        }

        private static SuperTcpClientChannel Connect()
        {
            return new SuperTcpClientChannel(LocalSettings.ReadString("Gate", "Host", "127.0.0.1"), LocalSettings.ReadInt("Gate", "Port", 8095));
        }
    }
}
