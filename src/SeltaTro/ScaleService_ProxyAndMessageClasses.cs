/*
 * Client-side access to a remote scale service over the RemObjects SDK, offered as a blocking
 * proxy, a Begin/End asynchronous proxy with the same operations, and a factory returning the
 * blocking one. Every blocking call runs one fixed sequence on a message from __GetMessage. It
 * names library "ScaleLibrary", the active interface and the operation, writes the named
 * parameters, finalizes, dispatches over the client channel, reads the "Result" field back from
 * that same message and clears it. The asynchronous proxy splits this sequence at the dispatch.
 * Parameter names, their order and their wire types must match what the server expects.
 */
using System.CodeDom.Compiler;

using System;
using RemObjects.SDK;

namespace SeltaTro
{
    /// <summary>
    /// Blocking proxy for IScaleService: each method returns only after the channel's Dispatch call
    /// has come back, and return values are read from the message that carried the request.
    /// </summary>
    public class ScaleService_Proxy : RemObjects.SDK.Proxy, IScaleService, RemObjects.SDK.IROService
    {
        /// <summary>
        /// Pairs an explicit message format with a client channel; the base class keeps them and
        /// supplies __GetMessage and __ClientChannel used by every call below.
        /// </summary>
        public ScaleService_Proxy(RemObjects.SDK.IMessage aMessage, RemObjects.SDK.IClientChannel aClientChannel) : 
                base(aMessage, aClientChannel)
        {
        }
        
        /// <summary>
        /// Same as above, but hands the base class a name it can use in place of the default from
        /// __GetInterfaceName when building requests.
        /// </summary>
        public ScaleService_Proxy(RemObjects.SDK.IMessage aMessage, RemObjects.SDK.IClientChannel aClientChannel, string aOverrideInterfaceName) : 
                base(aMessage, aClientChannel, aOverrideInterfaceName)
        {
        }
        
        /// <summary>
        /// Takes message and channel from an IRemoteService object instead of passing them
        /// separately.
        /// </summary>
        public ScaleService_Proxy(RemObjects.SDK.IRemoteService aRemoteService) : 
                base(aRemoteService)
        {
        }
        
        public ScaleService_Proxy(RemObjects.SDK.IRemoteService aRemoteService, string aOverrideInterfaceName) : 
                base(aRemoteService, aOverrideInterfaceName)
        {
        }

        /// <summary>
        /// Default interface name written into requests; it has to equal the name the server
        /// registers for this service.
        /// </summary>
        protected override string __GetInterfaceName()
        {
			return ("ScaleService");
        }

        /// <summary>
        /// Parameterless call: nothing is written between InitializeRequestMessage and
        /// FinalizeMessage, so the request carries only library, interface and method names.
        /// </summary>
        public virtual bool Ping()
        {
            IMessage __Msg = this.__GetMessage();
            // Initialization must come first: it resets the message for a new request and records
            // the target, and every Write call after it adds to that request.
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "Ping");
            // Closes the request; no parameters may be written after this point, so all Write
            // calls must sit above it.
            __Msg.FinalizeMessage();
            // Sends the request and blocks until the reply is in __Msg; the reply's fields replace
            // the request's, which is why Result is read from the same object.
            this.__ClientChannel.Dispatch(__Msg);
            bool Result;
            // "Result" must match the server's result field name, and ReadBoolean must match its
            // wire type, or the read fails.
            Result = __Msg.ReadBoolean("Result");
            // Clear empties the message only after Result has been copied into the local, so the
            // returned value is unaffected.
            __Msg.Clear();
            return Result;
        }

        public virtual double GetGross(string ScaleName)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetGross");
            // The scale name travels as an ANSI string field named "ScaleName"; every scale
            // operation here uses that same name and format.
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            double Result;
            // Read as a double; GetTare and GetNet use the same read.
            Result = __Msg.ReadDouble("Result");
            __Msg.Clear();
            return Result;
        }

        public virtual string GetUnits(string ScaleName)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetUnits");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            string Result;
            Result = __Msg.ReadAnsiString("Result");
            __Msg.Clear();
            return Result;
        }

        public virtual double GetTare(string ScaleName)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetTare");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            double Result;
            Result = __Msg.ReadDouble("Result");
            __Msg.Clear();
            return Result;
        }

        /// <summary>
        /// No value comes back, but the call still dispatches and waits for the reply before
        /// clearing, so SetTare returns only after the server has answered.
        /// </summary>
        public virtual void SetTare(string ScaleName, double Value)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "SetTare");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            // Parameters are written by name in this order, ScaleName then Value, matching the
            // operation's declared signature.
            __Msg.WriteDouble("Value", Value);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            __Msg.Clear();
        }

        public virtual void AutoTare(string ScaleName)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "AutoTare");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            __Msg.Clear();
        }

        public virtual void ZeroScale(string ScaleName)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "ZeroScale");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            __Msg.Clear();
        }

        /// <summary>
        /// Sends only the operation name; like Ping it writes no parameters.
        /// </summary>
        public virtual void Reboot()
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "Reboot");
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            __Msg.Clear();
        }

        public virtual bool ReadInput(string Id)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "ReadInput");
            __Msg.WriteAnsiString("Id", Id);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            bool Result;
            Result = __Msg.ReadBoolean("Result");
            __Msg.Clear();
            return Result;
        }

        /// <summary>
        /// Writes the input/output Id as an ANSI string and the desired State as a boolean, then
        /// waits for the reply without reading anything from it.
        /// </summary>
        public virtual void SetOutput(string Id, bool State)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "SetOutput");
            __Msg.WriteAnsiString("Id", Id);
            __Msg.WriteBoolean("State", State);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            __Msg.Clear();
        }

        /// <summary>
        /// The Password argument is written as a plain ANSI string field, and the string the server
        /// replies with is returned unchanged.
        /// </summary>
        public virtual string StartVNC(string Password)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "StartVNC");
            __Msg.WriteAnsiString("Password", Password);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            string Result;
            Result = __Msg.ReadAnsiString("Result");
            __Msg.Clear();
            return Result;
        }

        public virtual string StopVNC()
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "StopVNC");
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            string Result;
            Result = __Msg.ReadAnsiString("Result");
            __Msg.Clear();
            return Result;
        }

        public virtual double GetNet(string ScaleName)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetNet");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            double Result;
            Result = __Msg.ReadDouble("Result");
            __Msg.Clear();
            return Result;
        }

        public virtual string[] GetScaleNames()
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetScaleNames");
            __Msg.FinalizeMessage();
            this.__ClientChannel.Dispatch(__Msg);
            string[] Result;
            // Arrays have no dedicated reader, so the generic Read takes the target type and the
            // element format; with AnsiString each name is streamed like the other string fields,
            // and the object returned is cast to string[].
            Result = ((string[])(__Msg.Read("Result", typeof(string[]), RemObjects.SDK.StreamingFormat.AnsiString)));
            __Msg.Clear();
            return Result;
        }
    }

    /// <summary>
    /// Factory that hides the concrete proxy type behind IScaleService.
    /// </summary>
    public class CoScaleService
    {
        /// <summary>
        /// Exposes only the two constructor forms without an interface-name override; callers
        /// needing an override name construct ScaleService_Proxy directly.
        /// </summary>
        public static IScaleService Create(RemObjects.SDK.IMessage aMessage, RemObjects.SDK.IClientChannel aClientChannel)
        {
			return (new ScaleService_Proxy(aMessage, aClientChannel));
        }

        public static IScaleService Create(RemObjects.SDK.IRemoteService aRemoteService)
        {
			return (new ScaleService_Proxy(aRemoteService));
        }
    }
    
    /// <summary>
    /// Asynchronous proxy: each operation is split into Begin, which builds and dispatches the
    /// request and returns at once, and End, which reads the reply from the IAsyncResult that Begin
    /// returned.
    /// </summary>
    public class ScaleService_AsyncProxy : RemObjects.SDK.AsyncProxy, IScaleService_Async, RemObjects.SDK.IROService_Async, RemObjects.SDK.IROService
    {
        public ScaleService_AsyncProxy(RemObjects.SDK.IMessage aMessage, RemObjects.SDK.IClientChannel aClientChannel) : 
                base(aMessage, aClientChannel)
        {
        }
        
        public ScaleService_AsyncProxy(RemObjects.SDK.IMessage aMessage, RemObjects.SDK.IClientChannel aClientChannel, string aOverrideInterfaceName) : 
                base(aMessage, aClientChannel, aOverrideInterfaceName)
        {
        }
        
        public ScaleService_AsyncProxy(RemObjects.SDK.IRemoteService aRemoteService) : 
                base(aRemoteService)
        {
        }
        
        public ScaleService_AsyncProxy(RemObjects.SDK.IRemoteService aRemoteService, string aOverrideInterfaceName) : 
                base(aRemoteService, aOverrideInterfaceName)
        {
        }




        /// <summary>
        /// Same default name as the blocking proxy, so both target the same server interface.
        /// </summary>
        protected override string __GetInterfaceName()
        {
			return ("ScaleService");
        }

        
        /// <summary>
        /// Builds the request exactly as Ping does but hands it to AsyncDispatch, passing the
        /// caller's callback and state object through untouched.
        /// </summary>
        public virtual IAsyncResult BeginPing(AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "Ping");
            __Msg.FinalizeMessage();
            // The returned IAsyncResult carries __Msg; it is the only link to the reply, so it
            // must be kept and passed to the matching End method.
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        /// <summary>
        /// Pass the result from BeginPing; the Boolean "Result" field is then read from the message
        /// it carries, and the message is cleared afterwards.
        /// </summary>
        public virtual bool EndPing(IAsyncResult __AsyncResult)
        {
            // The explicit interface cast throws InvalidCastException for an IAsyncResult that
            // does not implement IClientAsyncResult, such as one not produced by this channel's
            // AsyncDispatch.
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            bool Result;
            Result = __Msg.ReadBoolean("Result");
            __Msg.Clear();
            return Result;
        }

        
        public virtual IAsyncResult BeginGetGross(string ScaleName, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetGross");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual double EndGetGross(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            double Result;
            // Read as a double, same as the blocking GetGross.
            Result = __Msg.ReadDouble("Result");
            __Msg.Clear();
            return Result;
        }

        
        public virtual IAsyncResult BeginGetUnits(string ScaleName, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetUnits");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual string EndGetUnits(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            string Result;
            Result = __Msg.ReadAnsiString("Result");
            __Msg.Clear();
            return Result;
        }

        
        public virtual IAsyncResult BeginGetTare(string ScaleName, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetTare");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual double EndGetTare(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            double Result;
            Result = __Msg.ReadDouble("Result");
            __Msg.Clear();
            return Result;
        }

        
        public virtual IAsyncResult BeginSetTare(string ScaleName, double Value, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "SetTare");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.WriteDouble("Value", Value);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        /// <summary>
        /// Operations without a result still need their End call; here it only clears the message
        /// carried by the async result.
        /// </summary>
        public virtual void EndSetTare(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            __Msg.Clear();
        }

        
        public virtual IAsyncResult BeginAutoTare(string ScaleName, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "AutoTare");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual void EndAutoTare(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            __Msg.Clear();
        }

        
        public virtual IAsyncResult BeginZeroScale(string ScaleName, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "ZeroScale");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual void EndZeroScale(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            __Msg.Clear();
        }


        
        public virtual IAsyncResult BeginReboot(AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "Reboot");
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual void EndReboot(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            __Msg.Clear();
        }

        
        public virtual IAsyncResult BeginReadInput(string Id, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "ReadInput");
            // The Id is the only parameter and goes out as an ANSI string, as in the blocking
            // ReadInput.
            __Msg.WriteAnsiString("Id", Id);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual bool EndReadInput(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            bool Result;
            Result = __Msg.ReadBoolean("Result");
            __Msg.Clear();
            return Result;
        }

        
        public virtual IAsyncResult BeginSetOutput(string Id, bool State, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "SetOutput");
            // Id then State, in the same order and wire types as the blocking SetOutput.
            __Msg.WriteAnsiString("Id", Id);
            __Msg.WriteBoolean("State", State);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual void EndSetOutput(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            __Msg.Clear();
        }

        
        public virtual IAsyncResult BeginStartVNC(string Password, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "StartVNC");
            __Msg.WriteAnsiString("Password", Password);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual string EndStartVNC(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            string Result;
            Result = __Msg.ReadAnsiString("Result");
            __Msg.Clear();
            return Result;
        }

        
        public virtual IAsyncResult BeginStopVNC(AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "StopVNC");
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual string EndStopVNC(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            string Result;
            Result = __Msg.ReadAnsiString("Result");
            __Msg.Clear();
            return Result;
        }

        
        public virtual IAsyncResult BeginGetNet(string ScaleName, AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetNet");
            __Msg.WriteAnsiString("ScaleName", ScaleName);
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual double EndGetNet(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            double Result;
            Result = __Msg.ReadDouble("Result");
            __Msg.Clear();
            return Result;
        }

        
        public virtual IAsyncResult BeginGetScaleNames(AsyncCallback __Callback, object __UserData)
        {
            IMessage __Msg = this.__GetMessage();
            __Msg.InitializeRequestMessage(this.__ClientChannel, "ScaleLibrary", __GetActiveInterfaceName(), "GetScaleNames");
            __Msg.FinalizeMessage();
            return this.__ClientChannel.AsyncDispatch(__Msg, __Callback, __UserData);
        }
        
        public virtual string[] EndGetScaleNames(IAsyncResult __AsyncResult)
        {
            IMessage __Msg = ((RemObjects.SDK.IClientAsyncResult)(__AsyncResult)).Message;
            string[] Result;
            // Same typed array read as the blocking GetScaleNames, taken from the message inside
            // the async result.
            Result = ((string[])(__Msg.Read("Result", typeof(string[]), RemObjects.SDK.StreamingFormat.AnsiString)));
            __Msg.Clear();
            return Result;
        }
    }
}
