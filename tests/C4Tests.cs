/*
 * Exercises CCCCom through both of its interfaces. A Host passed in through
 * IC4Runtime.SetCCCReference answers the IC4User calls, and the user side reports connected only
 * once the runtime side sets Connected. FireEvent must reach RuntimeEvent subscribers but must not
 * pass on an exception that one of them throws. User calls made before any reference is set throw
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using C4;
using Xunit;

namespace PRIRETIA.Tests
{
    public class C4Tests
    {
        // The host's own object, handed in as the bridge's caller does
        private sealed class Host : ICOM
        {
            /// <summary>
            /// Unknown ids read as the empty string, and SetValue answers "OK:" plus the id, so
            /// each reply shows it came from this object.
            /// </summary>
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
            public string GetValue(string id) { return Values.TryGetValue(id, out string v) ? v : ""; }
            public string SetValue(string id, string value) { Values[id] = value; return "OK:" + id; }
            public string[] GetConfig() { return new List<string>(Values.Keys).ToArray(); }
        }

        [Fact]
        public void BridgeForwardsToTheHostAndFiresEvents()
        {
            CCCCom com = new CCCCom();
            IC4Runtime runtime = com;
            IC4User user = com;
            Host host = new Host();
            Assert.True(runtime.SetCCCReference(host));
            Assert.False(user.IsConnected());
            runtime.Connected = true;
            Assert.True(user.IsConnected());

            Assert.Equal("OK:Contrast", user.SetValue("Contrast", "75"));
            Assert.Equal("75", user.GetValue("Contrast"));
            Assert.Equal(new[] { "Contrast" }, user.GetConfig());

            List<string> events = new List<string>();
            com.RuntimeEvent += e => events.Add(e);
            runtime.FireEvent("Applied");
            Assert.Equal(new[] { "Applied" }, events);
            // Returning null from InitializeLifetimeService gives the object an unlimited remoting
            // lease.
            Assert.Null(com.InitializeLifetimeService());
        }

        [Fact]
        public void FailingSubscriberDoesNotReachTheHostAndNoReferenceThrows()
        {
            CCCCom com = new CCCCom();
            com.RuntimeEvent += e => throw new InvalidOperationException(e);
            ((IC4Runtime)com).FireEvent("x");
            Assert.Throws<NullReferenceException>(() => ((IC4User)com).GetValue("a"));
        }
    }
}
