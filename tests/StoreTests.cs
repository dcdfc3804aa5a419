using System;
using Xunit;
using Xunit.Abstractions;
using UnityEngine;
using ObjectPersistence;

namespace Game.Tests
{
    public class StoreTests
    {
        readonly ITestOutputHelper output;
        public StoreTests(ITestOutputHelper o) { output = o; }

        [Fact]
        public void Scratch()
        {
            output.WriteLine(TestGame.Start());
            foreach (var line in System.IO.File.ReadAllLines("/tmp/store/cmds.txt"))
            {
                if (line.StartsWith("#")) continue;
                string r = TestGame.Do(line);
                output.WriteLine("> " + line + "\n" + r);
            }
            foreach (var e in EngineLoop.Errors) output.WriteLine("ERR " + e);
        }
    }
}
