using System;
using System.Diagnostics;
using System.IO;
using PRIRETIA.ACE.LOG.Foundation;
using PRIRETIA.ACE.LOG.Shared;
using Xunit;

namespace PRIRETIA.Tests
{
    public class LogTests
    {
        [Fact]
        public void ServicesExceptionNamesTheMethodThatLogged()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try { LogFromHere(); }
            finally { Trace.Listeners.Remove(listener); }
            string text = writer.ToString();
            Assert.Contains("boom", text);
            Assert.Contains("Called by: PRIRETIA.Tests.LogTests::LogFromHere", text);
            Assert.Contains(" Exception ", text);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LogFromHere()
        {
            Services.Exception(new InvalidOperationException("boom"));
        }
    }
}
