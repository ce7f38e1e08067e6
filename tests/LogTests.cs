/*
 * Checks what Services.Exception writes to the trace listeners, and how an SLog record is laid
 * out, including its boundary line for each message type.
 */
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
            // The listener is removed in finally, so later trace output doesn't go into this
            // test's writer.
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

        [Fact]
        public void RecordBoundaryLineFollowsTheMessageType()
        {
            // Split on CRLF, the first line ends with the message and the third line is empty.
            string[] plain = new SLog(MessageType.Message, "hello", 0).ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
            Assert.EndsWith("hello", plain[0]);
            Assert.Equal("", plain[2]);
            // A newline inside the message is written as '-'.
            string progress = new SLog(MessageType.Progress, "step\nnext", 0).ToString();
            Assert.Contains("step-next", progress);
            Assert.Contains(new string('-', 120), progress);
            Assert.Contains(new string('*', 120), new SLog(MessageType.Exception, "", 0).ToString());
            Assert.Contains("--Empty message--", new SLog(MessageType.Exception, "", 0).ToString());
        }

        /// <summary>
        /// NoInlining keeps LogFromHere as its own stack frame, so the caller named in the log
        /// stays this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LogFromHere()
        {
            Services.Exception(new InvalidOperationException("boom"));
        }
    }
}
