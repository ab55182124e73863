using System;
using System.Collections;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

namespace ButtonsGame.Tests
{
    public class Probe : GameTest
    {
        readonly ITestOutputHelper output;
        public Probe(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Run1() { Run(Script()); }
        [Fact]
        public void Run2() { Run(Script()); }

        IEnumerable Script()
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            int frames = 0;
            yield return Until(() => { frames++; return Top is Welcome; }, "welcome", 20);
            output.WriteLine("welcome after " + sw.Elapsed + " frames " + frames + " active " + Game.IsActive + " thread " + Environment.CurrentManagedThreadId);
            yield return ToMainMenu();
            output.WriteLine("main menu after " + sw.Elapsed + Describe() + " dev " + Game.storageDeviceManager.Device);
            yield return Choose("Play");
            yield return Until(() => Gameplay != null, "gameplay", 20);
            output.WriteLine("gameplay after " + sw.Elapsed + Describe());
        }
    }
}
