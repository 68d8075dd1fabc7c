using System;
using System.IO;
using Front;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    /// <summary>Runs the stand-in front, which loads the plug-in, on a script of input lines and a new configs folder.</summary>
    internal sealed class FrontRun
    {
        private readonly StringWriter _output = new StringWriter();

        public FrontRun(params string[] script)
        {
            var configsDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Front = new StandInFront(new StringReader(string.Join("\n", script)), _output, configsDirectory);
            Front.Run();
            Log = File.ReadAllText(Path.Combine(configsDirectory, "logs", "iiko-sdk-v8.log")).Replace("\r\n", "\n");
        }

        public StandInFront Front { get; }

        public string Output => _output.ToString().Replace("\r\n", "\n");

        public string Log { get; }
    }
}
