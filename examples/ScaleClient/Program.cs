// Every call of SeltaTro's ScaleService_Proxy and ScaleService_AsyncProxy, typed on stdin as the
// call's name and its arguments ("GetGross Scale", "SetTare Scale 100"); "async" before a call makes
// it through the async proxy's Begin/End pair. Each result is printed.
// Usage: mono ScaleClient.exe [host, 127.0.0.1] [port, 8095]
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using RemObjects.SDK;
using SeltaTro;

class ScaleClient
{
    static void Main(string[] args)
    {
        SuperTcpClientChannel channel = new SuperTcpClientChannel(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 8095);
        // Both proxies share the one channel, each with its own message.
        ScaleService_Proxy proxy = new ScaleService_Proxy(new BinMessage(), channel);
        ScaleService_AsyncProxy asyncProxy = new ScaleService_AsyncProxy(new BinMessage(), channel);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces count as one separator, so no argument can hold a space. A blank
            // line, or a lone "async", leaves no words and is skipped.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool async = words.Length > 0 && words[0] == "async";
            if (async) words = words.Skip(1).ToArray();
            if (words.Length == 0) continue;
            try
            {
                MethodInfo call = typeof(IScaleService).GetMethod(words[0]);
                if (call == null) throw new ArgumentException("Calls: " + string.Join(", ", typeof(IScaleService).GetMethods().Select(m => m.Name)));
                // Each parameter is converted from the next word in the invariant culture:
                // "SetTare Scale 100.5" gives "Scale" and 100.5. Too few words throw, and extra
                // words are ignored.
                object[] values = call.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                object result;
                if (async)
                {
                    MethodInfo begin = typeof(IScaleService_Async).GetMethod("Begin" + words[0]);
                    // A null callback and null user data are appended after the arguments; the End
                    // call then waits for the reply.
                    IAsyncResult pending = (IAsyncResult)begin.Invoke(asyncProxy, values.Concat(new object[] { null, null }).ToArray());
                    result = typeof(IScaleService_Async).GetMethod("End" + words[0]).Invoke(asyncProxy, new object[] { pending });
                }
                else
                    result = call.Invoke(proxy, values);
                // A void call returns null and prints "done"; a string array is joined with
                // commas.
                Console.WriteLine("{0} {1}", words[0], result is string[] ? string.Join(", ", (string[])result) : result ?? "done");
            }
            catch (Exception ex)
            {
                // Invoke wraps whatever the call throws, so the inner exception carries the
                // service's message.
                Exception inner = ex is TargetInvocationException ? ex.InnerException : ex;
                Console.WriteLine("Error {0}", inner.Message);
            }
        }
        channel.Dispose();
    }
}
