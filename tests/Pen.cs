using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Ink;
using Xunit;

// WinForms under Mono wants one thread at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RecoTests
{
    /*
     * draws made-up pen strokes: a pen slows down at corners, so the points crowd there
     */
    static class Pen
    {
        public static Stroke Lines(Ink ink, params int[] xy)
        {
            List<Point> pts = new List<Point>();
            pts.Add(new Point(xy[0], xy[1]));
            // Each segment adds 20 points after the single start point, so n corners give 1 +
            // 20(n-1) points, e.g. 21 for one line.
            for (int i = 2; i + 1 < xy.Length; i += 2)
                for (int k = 1; k <= 20; k++)
                {
                    // Eases from 0 to 1 so points crowd at both ends of each segment: k=1 gives t
                    // of about 0.006, k=10 gives 0.5.
                    double t = (1 - Math.Cos(Math.PI * k / 20)) / 2;
                    pts.Add(new Point((int)Math.Round(xy[i - 2] + (xy[i] - xy[i - 2]) * t), (int)Math.Round(xy[i - 1] + (xy[i + 1] - xy[i - 1]) * t)));
                }
            return ink.CreateStroke(pts.ToArray());
        }

        public static Stroke Circle(Ink ink, int cx, int cy, int r)
        {
            // k=40 repeats the k=0 point so the circle closes; coordinates are truncated, not
            // rounded.
            Point[] pts = new Point[41];
            for (int k = 0; k <= 40; k++)
                pts[k] = new Point((int)(cx + r * Math.Cos(Math.PI * k / 20)), (int)(cy + r * Math.Sin(Math.PI * k / 20)));
            return ink.CreateStroke(pts);
        }
    }
}
