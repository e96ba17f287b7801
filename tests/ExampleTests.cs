using System;
using System.Diagnostics;
using Xunit;

namespace RecoTests
{
    public class ExampleTests
    {
        [Fact]
        public void TheExampleRecognizesTheStrokesFileAndDrawsTheResultsInAWindow()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "Example.exe strokes.txt");
            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process example = Process.Start(info))
            {
                try
                {
                    string[] expected = { "Square", "Circle", "Edge", "Edge", "Edge", "Edge", "Square" };
                    for (int i = 0; i < expected.Length; i++)
                        Assert.Equal("stroke " + (i + 1) + ": " + expected[i], example.StandardOutput.ReadLine());
                    Assert.Equal("results: Square Circle Edge Square", example.StandardOutput.ReadLine());
                    Assert.False(example.WaitForExit(2000)); // the window stays open
                }
                finally
                {
                    if (!example.HasExited)
                        example.Kill();
                }
            }
        }
    }
}
