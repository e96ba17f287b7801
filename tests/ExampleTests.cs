/*
 * Runs the example program under mono as a separate process on a strokes file. It compares the
 * program's standard output, line by line, with the expected lines. The second case first writes a
 * file whose first stroke has only three points.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Ink;
using Xunit;

namespace RecoTests
{
    public class ExampleTests
    {
        [Fact]
        public void TheExampleRecognizesTheStrokesFileAndDrawsTheResultsInAWindow()
        {
            Run("strokes.txt", "stroke 1: Square", "stroke 2: Circle", "stroke 3: Edge", "stroke 4: Edge", "stroke 5: Edge",
                "stroke 6: Edge", "stroke 7: Square", "results: Square Circle Edge Square");

            // a first stroke of fewer than 10 points is dropped, not reported as a shape
            string circle = string.Join(" ", Pen.Circle(new Ink(), 500, 500, 100).GetPoints().Select(p => p.X + "," + p.Y));
            // The file is written beside the test assembly, which is also the working directory of
            // the run, so the example finds it by its bare name.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "slip.txt"), "0,0 5,5 10,10\n" + circle + "\n");
            Run("slip.txt", "stroke 1: dropped (fewer than 10 points)", "stroke 2: Circle", "results: Circle");
        }

        static void Run(string file, params string[] expected)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "Example.exe " + file);
            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process example = Process.Start(info))
            {
                try
                {
                    foreach (string line in expected)
                        Assert.Equal(line, example.StandardOutput.ReadLine());
                    // WaitForExit returning false means the process is still running after two
                    // seconds, so the finally block then kills it.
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
