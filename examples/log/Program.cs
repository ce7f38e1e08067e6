// Example: a logging client's part for PRIRETIA.ACE.LOG.Shared - writes one SLog record of the type and text
// on the command line, then logs a caught exception through LOG.Foundation.Services to the trace.
using System;
using System.Diagnostics;
using PRIRETIA.ACE.LOG.Foundation;
using PRIRETIA.ACE.LOG.Shared;

class Program
{
    static void Main(string[] args)
    {
        MessageType type = (MessageType)Enum.Parse(typeof(MessageType), args.Length > 0 ? args[0] : "Progress", true);
        Log(type, args.Length > 1 ? args[1] : "hello");

        Trace.Listeners.Add(new ConsoleTraceListener());
        try
        {
            throw new InvalidOperationException("example failure");
        }
        catch (Exception ex)
        {
            Services.Exception(ex);
        }
        Trace.Flush();
    }

    // The client's log call: the record names the method that called this one
    static void Log(MessageType type, string text)
    {
        Console.Write(new SLog(type, text, -2).ToString());
    }
}
