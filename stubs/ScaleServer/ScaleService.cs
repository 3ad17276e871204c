// Stand-in for the scale server (see Program.cs): its ScaleService, answered from ScaleState.
using RemObjects.SDK;
using RemObjects.SDK.Server;
using SeltaTro;

namespace ScaleServer
{
    [Service(Name = "ScaleService", InvokerClass = typeof(ScaleService_Invoker), ActivatorClass = typeof(ScaleService_Activator))]
    public class ScaleService : IScaleService
    {
        public bool Ping() { return true; }
        public double GetGross(string ScaleName) { return ScaleState.Gross(ScaleName); }
        public string GetUnits(string ScaleName) { return ScaleState.Units(ScaleName); }
        public double GetTare(string ScaleName) { return ScaleState.Tare(ScaleName); }
        public void SetTare(string ScaleName, double Value) { ScaleState.SetTare(ScaleName, Value); }
        public void AutoTare(string ScaleName) { ScaleState.SetTare(ScaleName, ScaleState.Gross(ScaleName)); }
        public void ZeroScale(string ScaleName) { ScaleState.Zero(ScaleName); }
        public void Reboot() { ScaleState.Reboot(); }
        public bool ReadInput(string Id) { return ScaleState.ReadPoint(Id); }
        public void SetOutput(string Id, bool State) { ScaleState.SetPoint(Id, State); }
        public string StartVNC(string Password) { return ScaleState.Vnc(true); }
        public string StopVNC() { return ScaleState.Vnc(false); }
        public double GetNet(string ScaleName) { return ScaleState.Gross(ScaleName) - ScaleState.Tare(ScaleName); }
        public string[] GetScaleNames() { return new string[] { ScaleState.Name }; }
    }

    public class ScaleService_Activator : ITypeActivator
    {
        public object CreateInstance() { return new ScaleService(); }
    }

    /// <summary>Reads each call's arguments in the order the proxies write them and writes "Result".</summary>
    public static class ScaleService_Invoker
    {
        public static void Invoke_Ping(IROService ___instance, IMessage ___message)
        {
            ___message.WriteBoolean("Result", ((IScaleService)___instance).Ping());
        }

        public static void Invoke_GetGross(IROService ___instance, IMessage ___message)
        {
            string ScaleName = ___message.ReadAnsiString("ScaleName");
            ___message.WriteDouble("Result", ((IScaleService)___instance).GetGross(ScaleName));
        }

        public static void Invoke_GetUnits(IROService ___instance, IMessage ___message)
        {
            string ScaleName = ___message.ReadAnsiString("ScaleName");
            ___message.WriteAnsiString("Result", ((IScaleService)___instance).GetUnits(ScaleName));
        }

        public static void Invoke_GetTare(IROService ___instance, IMessage ___message)
        {
            string ScaleName = ___message.ReadAnsiString("ScaleName");
            ___message.WriteDouble("Result", ((IScaleService)___instance).GetTare(ScaleName));
        }

        public static void Invoke_SetTare(IROService ___instance, IMessage ___message)
        {
            string ScaleName = ___message.ReadAnsiString("ScaleName");
            double Value = ___message.ReadDouble("Value");
            ((IScaleService)___instance).SetTare(ScaleName, Value);
        }

        public static void Invoke_AutoTare(IROService ___instance, IMessage ___message)
        {
            string ScaleName = ___message.ReadAnsiString("ScaleName");
            ((IScaleService)___instance).AutoTare(ScaleName);
        }

        public static void Invoke_ZeroScale(IROService ___instance, IMessage ___message)
        {
            string ScaleName = ___message.ReadAnsiString("ScaleName");
            ((IScaleService)___instance).ZeroScale(ScaleName);
        }

        public static void Invoke_Reboot(IROService ___instance, IMessage ___message)
        {
            ((IScaleService)___instance).Reboot();
        }

        public static void Invoke_ReadInput(IROService ___instance, IMessage ___message)
        {
            string Id = ___message.ReadAnsiString("Id");
            ___message.WriteBoolean("Result", ((IScaleService)___instance).ReadInput(Id));
        }

        public static void Invoke_SetOutput(IROService ___instance, IMessage ___message)
        {
            string Id = ___message.ReadAnsiString("Id");
            bool State = ___message.ReadBoolean("State");
            ((IScaleService)___instance).SetOutput(Id, State);
        }

        public static void Invoke_StartVNC(IROService ___instance, IMessage ___message)
        {
            string Password = ___message.ReadAnsiString("Password");
            ___message.WriteAnsiString("Result", ((IScaleService)___instance).StartVNC(Password));
        }

        public static void Invoke_StopVNC(IROService ___instance, IMessage ___message)
        {
            ___message.WriteAnsiString("Result", ((IScaleService)___instance).StopVNC());
        }

        public static void Invoke_GetNet(IROService ___instance, IMessage ___message)
        {
            string ScaleName = ___message.ReadAnsiString("ScaleName");
            ___message.WriteDouble("Result", ((IScaleService)___instance).GetNet(ScaleName));
        }

        public static void Invoke_GetScaleNames(IROService ___instance, IMessage ___message)
        {
            ___message.Write("Result", ((IScaleService)___instance).GetScaleNames(), typeof(string[]), StreamingFormat.AnsiString);
        }
    }
}
