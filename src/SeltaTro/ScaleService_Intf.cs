/*
 * Declares the scale server's calls twice. IScaleService makes each call and waits for its result.
 * IScaleService_Async splits each call X into BeginX, which takes X's arguments followed by a
 * callback and user data and returns an IAsyncResult, and EndX, which takes that IAsyncResult and
 * returns X's result. ScaleClient finds each pair by building "Begin" and "End" plus the call's
 * name, and it passes X's arguments first, so every call must keep that naming and order.
 * GateController reads and sets its gate points through ReadInput and SetOutput.
 */
using System;

namespace SeltaTro
{
    /// <summary>
    /// The scale server's ScaleService (library "ScaleLibrary"), as ScaleService_Proxy calls it.
    /// </summary>
    public interface IScaleService : RemObjects.SDK.IROService
    {
        bool Ping();
        double GetGross(string ScaleName);
        string GetUnits(string ScaleName);
        double GetTare(string ScaleName);
        /// <summary>
        /// Value is a double. ScaleClient converts it from text in the invariant culture, so
        /// "100.5" must use a dot.
        /// </summary>
        void SetTare(string ScaleName, double Value);
        void AutoTare(string ScaleName);
        void ZeroScale(string ScaleName);
        void Reboot();
        /// <summary>
        /// Id names an I/O point; GateController passes "GateDisabled" and "GateOpen".
        /// </summary>
        bool ReadInput(string Id);
        void SetOutput(string Id, bool State);
        string StartVNC(string Password);
        string StopVNC();
        double GetNet(string ScaleName);
        /// <summary>
        /// The only call that returns an array; ScaleClient joins it with commas.
        /// </summary>
        string[] GetScaleNames();
    }

    /// <summary>
    /// The same calls as Begin/End pairs, as ScaleService_AsyncProxy makes them.
    /// </summary>
    public interface IScaleService_Async : RemObjects.SDK.IROService_Async
    {
        /// <summary>
        /// ScaleClient passes null for both the callback and the user data, and blocks in the End
        /// call instead.
        /// </summary>
        IAsyncResult BeginPing(AsyncCallback __Callback, object __UserData);
        bool EndPing(IAsyncResult __AsyncResult);
        IAsyncResult BeginGetGross(string ScaleName, AsyncCallback __Callback, object __UserData);
        double EndGetGross(IAsyncResult __AsyncResult);
        IAsyncResult BeginGetUnits(string ScaleName, AsyncCallback __Callback, object __UserData);
        string EndGetUnits(IAsyncResult __AsyncResult);
        IAsyncResult BeginGetTare(string ScaleName, AsyncCallback __Callback, object __UserData);
        double EndGetTare(IAsyncResult __AsyncResult);
        IAsyncResult BeginSetTare(string ScaleName, double Value, AsyncCallback __Callback, object __UserData);
        void EndSetTare(IAsyncResult __AsyncResult);
        IAsyncResult BeginAutoTare(string ScaleName, AsyncCallback __Callback, object __UserData);
        void EndAutoTare(IAsyncResult __AsyncResult);
        IAsyncResult BeginZeroScale(string ScaleName, AsyncCallback __Callback, object __UserData);
        void EndZeroScale(IAsyncResult __AsyncResult);
        IAsyncResult BeginReboot(AsyncCallback __Callback, object __UserData);
        void EndReboot(IAsyncResult __AsyncResult);
        IAsyncResult BeginReadInput(string Id, AsyncCallback __Callback, object __UserData);
        bool EndReadInput(IAsyncResult __AsyncResult);
        IAsyncResult BeginSetOutput(string Id, bool State, AsyncCallback __Callback, object __UserData);
        void EndSetOutput(IAsyncResult __AsyncResult);
        IAsyncResult BeginStartVNC(string Password, AsyncCallback __Callback, object __UserData);
        string EndStartVNC(IAsyncResult __AsyncResult);
        IAsyncResult BeginStopVNC(AsyncCallback __Callback, object __UserData);
        string EndStopVNC(IAsyncResult __AsyncResult);
        IAsyncResult BeginGetNet(string ScaleName, AsyncCallback __Callback, object __UserData);
        double EndGetNet(IAsyncResult __AsyncResult);
        IAsyncResult BeginGetScaleNames(AsyncCallback __Callback, object __UserData);
        string[] EndGetScaleNames(IAsyncResult __AsyncResult);
    }
}
