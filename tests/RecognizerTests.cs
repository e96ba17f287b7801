/*
 * Checks the Recognizer on strokes drawn by Pen: single strokes by kind, an edge and a check
 * merged into an arrow, four edges merged into a square while msr is on, selections, and erasing.
 * Each test gets a new instance, so its Ink and Recognizer start empty. Add returns the kind of
 * the last result, which after a merge is the merged shape. Kinds lists the results' kinds in
 * order, so a whole results list can be compared at once.
 */
using System.Collections;
using System.Drawing;
using Microsoft.Ink;
using RecoRecognizer;
using RecoRecognizer.Component;
using Xunit;
using Kind = RecoRecognizer.Component.RecoComponent.RecoComponentType;

namespace RecoTests
{
    public class RecognizerTests
    {
        Ink ink = new Ink();
        Recognizer reco;

        public RecognizerTests()
        {
            reco = new Recognizer(ink.CreateStrokes());
        }

        Kind Add(Stroke s)
        {
            reco.addStroke(s);
            return reco.getLastResult().RecoType;
        }

        static Kind[] Kinds(ArrayList results)
        {
            Kind[] kinds = new Kind[results.Count];
            for (int i = 0; i < kinds.Length; i++)
                kinds[i] = ((RecoComponent)results[i]).RecoType;
            return kinds;
        }

        Strokes Select(params Stroke[] picked)
        {
            Strokes sel = ink.CreateStrokes();
            foreach (Stroke s in picked)
                sel.Add(s);
            return sel;
        }

        [Fact]
        public void SingleStrokesAreClassifiedByTheirShape()
        {
            // Pen.Lines puts 20 points on each segment after the first point, so every stroke here
            // has at least 21 points and none is dropped; the Square has four segments, 81 points,
            // and closes back at (0,0).
            Assert.Equal(Kind.Circle, Add(Pen.Circle(ink, 500, 500, 100)));
            Assert.Equal(Kind.Edge, Add(Pen.Lines(ink, 0, 0, 300, 100)));
            Assert.Equal(Kind.Square, Add(Pen.Lines(ink, 0, 0, 300, 0, 300, 300, 0, 300, 0, 0)));
            Assert.Equal(Kind.ArrayThingy, Add(Pen.Lines(ink, 0, 0, 0, 100, 400, 100, 400, 0)));
            Assert.Equal(Kind.LLCell, Add(Pen.Lines(ink, 0, 0, 200, 0, 200, 100, 0, 100, 0, 0, 0, 50, 200, 50)));
            Assert.Equal(Kind.LLArrow, Add(Pen.Lines(ink, 0, 0, 80, 0, 53, 75, 203, 75, 174, 103, 185, 65, 205, 99)));
            Assert.Equal(Kind.Arrow, Add(Pen.Lines(ink, 0, 0, 300, 0, 240, -60, 240, 60, 300, 0)));
            Assert.Equal(Kind.Check, Add(Pen.Lines(ink, 1000, 1000, 1100, 1100, 1200, 900)));
            Assert.Equal(Kind.Unknown, Add(Pen.Lines(ink, 0, 0, 50, 200, 100, 0, 150, 200, 200, 0, 250, 200)));
            // nine results for nine strokes: none of these merges with an earlier one.
            Assert.Equal(9, reco.getResults().Count);

            // corners from the stroke's first point, with a point mid-side to merge away
            Stroke box = Pen.Lines(ink, 0, 0, 300, 0, 300, 300, 0, 300, 0, 0);
            // Point 20k of a Lines stroke ends segment k, so 20, 40 and 60 are (300,0), (300,300)
            // and (0,300), and 80 is back at (0,0); 30 is the middle of the right side, t = 0.5,
            // at (300,150).
            double hu = new RecoComponentRecognizer(box).getHuScore();
            Assert.Equal(Kind.Square, new FeatureAnalyzer().getResult(box, new[] { 0, 20, 30, 40, 60, 80 }, hu).RecoType);
        }

        [Fact]
        public void AStrokeOfFewerThanTenPointsIsDropped()
        {
            foreach (int n in new[] { 9, 10 })
            {
                // nine and then ten points, 30 apart on a line; only the ten-point stroke is kept,
                // as the point count of the single result shows.
                Point[] pts = new Point[n];
                for (int i = 0; i < n; i++)
                    pts[i] = new Point(i * 30, 0);
                reco.addStroke(ink.CreateStroke(pts));
            }
            Assert.Equal(10, ((RecoComponent)Assert.Single(reco.getResults())).RecoStroke.GetPoints().Length);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnEdgeAndACheckAtItsEndBecomeOneArrow(bool checkFirst)
        {
            Stroke edge = Pen.Lines(ink, 0, 0, 300, 0);
            Stroke check = Pen.Lines(ink, 250, -30, 300, 0, 250, 30);
            // the check's tip at (300,0) is the edge's end, so whichever stroke comes second turns
            // both into one fully transparent arrow from about x 0 to about x 300; when the edge
            // comes first, the arrow keeps the edge's tail.
            Assert.Equal(checkFirst ? Kind.Check : Kind.Edge, Add(checkFirst ? check : edge));
            Point tail = reco.getLastResult().Tail;
            Assert.Equal(Kind.Arrow, Add(checkFirst ? edge : check));

            RecoComponent arrow = (RecoComponent)Assert.Single(reco.getResults());
            Assert.Equal(arrow, reco.getLastResult());
            Assert.InRange(arrow.Head.X, 295, 300);
            Assert.InRange(arrow.Tail.X, 0, 5);
            if (!checkFirst)
                Assert.Equal(tail, arrow.Tail);
            Assert.Equal(0xFF, arrow.RecoStroke.DrawingAttributes.Transparency);
        }

        [Fact]
        public void ACheckAwayFromTheEdgeStaysACheck()
        {
            Add(Pen.Lines(ink, 0, 0, 300, 0));
            Assert.Equal(Kind.Check, Add(Pen.Lines(ink, 750, -30, 800, 0, 750, 30)));
            Assert.Equal(new[] { Kind.Edge, Kind.Check }, Kinds(reco.getResults()));
        }

        /// <summary>
        /// Four sides of a 300 box. With gap 0 the ends at each corner lie within about 7 of each
        /// other; gap 100 shifts the right side so that its upper end (405,5) is about 105 from the
        /// top side's end (300,0).
        /// </summary>
        void DrawBox(int gap)
        {
            Add(Pen.Lines(ink, 0, 0, 300, 0));
            Add(Pen.Lines(ink, 300 + gap, 300, 305 + gap, 5));
            Add(Pen.Lines(ink, 300, 300 + gap, 0, 295 + gap));
            Add(Pen.Lines(ink, -3, 300, 0, 5 + gap));
        }

        [Fact]
        public void FourEdgesThatCloseIntoABoxBecomeOneSquare()
        {
            reco.msrOn();
            Add(Pen.Circle(ink, 1000, 1000, 100));
            DrawBox(0);

            // the four edges give way to one Square holding their strokes and four corner points,
            // while the circle drawn before them is untouched.
            RecoComponent square = reco.getLastResult();
            Assert.Equal(Kind.Square, square.RecoType);
            Assert.Equal(4, square.strokes.Count);
            Assert.Equal(4, square.Pts.Length);
            Assert.Equal(0xFF, square.RecoStroke.DrawingAttributes.Transparency);
            Assert.Equal(new[] { Kind.Circle, Kind.Square }, Kinds(reco.getResults()));

            // turning msr off puts the four edges back in place of the square.
            reco.msrOff();
            Assert.Equal(Kind.Edge, reco.getLastResult().RecoType);
            Assert.Equal(new[] { Kind.Circle, Kind.Edge, Kind.Edge, Kind.Edge, Kind.Edge }, Kinds(reco.getResults()));
        }

        [Fact]
        public void EdgesThatDoNotCloseIntoABoxStayEdges()
        {
            reco.msrOn();
            DrawBox(100);
            Assert.Equal(Kind.Edge, reco.getLastResult().RecoType);
            Assert.Equal(new[] { Kind.Edge, Kind.Edge, Kind.Edge, Kind.Edge }, Kinds(reco.getResults()));

            // three edges meeting end to end close a triangle, not a box, and stay edges.
            reco.clearResults();
            Add(Pen.Lines(ink, 0, 0, 300, 0));
            Add(Pen.Lines(ink, 300, 0, 150, 260));
            Add(Pen.Lines(ink, 150, 260, 0, 0));
            Assert.Equal(new[] { Kind.Edge, Kind.Edge, Kind.Edge }, Kinds(reco.getResults()));
        }

        [Fact]
        public void SelectionSkipsALeadingLineAndFindsShapesBuiltOnAStroke()
        {
            Stroke circle = Pen.Circle(ink, 1000, 1000, 100);
            Stroke edge = Pen.Lines(ink, 0, 0, 300, 0);
            Stroke check = Pen.Lines(ink, 250, -30, 300, 0, 250, 30);
            Add(circle);
            Add(Pen.Lines(ink, 2000, 0, 2300, 0));
            Stroke line = reco.getLastResult().RecoStroke;

            // with the line selected first, getSelectedResults leaves it out; selected after the
            // circle, it is kept; getSelectedComponents keeps both, in selection order.
            Assert.Equal(new[] { Kind.Circle }, Kinds(reco.getSelectedResults(Select(line, circle))));
            Assert.Equal(new[] { Kind.Circle, Kind.Edge }, Kinds(reco.getSelectedResults(Select(circle, line))));
            Assert.Equal(new[] { Kind.Edge, Kind.Circle }, Kinds(reco.getSelectedComponents(Select(line, circle))));

            Add(edge);
            Add(check);
            // the check is now part of the arrow: it has no result of its own, but
            // getSelectedComponents finds the arrow built on it.
            Assert.Empty(reco.getSelectedResults(Select(check)));
            Assert.Equal(new[] { Kind.Arrow }, Kinds(reco.getSelectedComponents(Select(check))));
        }

        [Fact]
        public void AnErasedStrokeTakesTheResultsBuiltOnItAlong()
        {
            reco.StrokeErased();
            Assert.Null(reco.getLastResult());
            reco.msrOn();
            Stroke circle = Pen.Circle(ink, 1000, 1000, 100);
            Stroke edge = Pen.Lines(ink, 0, 1000, 300, 1000);
            Add(circle);
            Add(edge);
            Add(Pen.Lines(ink, 250, 970, 300, 1000, 250, 1030));
            DrawBox(0);
            // the results are now a circle, an arrow and a square, and side is one of the square's
            // four strokes.
            Stroke side = ((RecoComponent)reco.getResults()[reco.getResults().Count - 1]).strokes[0];

            ink.DeleteStroke(circle);
            ink.DeleteStroke(edge);
            ink.DeleteStroke(side);
            // deleting the circle, the arrow's edge and one box side removes all three results,
            // leaving the other three sides as edges, also after msr is turned off.
            reco.StrokeErased();
            Assert.Equal(new[] { Kind.Edge, Kind.Edge, Kind.Edge }, Kinds(reco.getResults()));
            reco.msrOff();
            Assert.Equal(new[] { Kind.Edge, Kind.Edge, Kind.Edge }, Kinds(reco.getResults()));

            reco.clearResults();
            Assert.Empty(reco.getResults());
        }

        [Fact]
        public void HandwritingGoesThroughTheRecognizerContext()
        {
            Strokes written = Select(Pen.Lines(ink, 0, 0, 10, 50, 20, 0));
            // both constructors give an empty string, which is what RecognizerContext.Recognize
            // always returns.
            Assert.Equal("", new RecoHandWriting(written).GetRecoHandWritingResult);
            RecoHandWriting hw = new RecoHandWriting();
            hw.SetStrokes(written);
            Assert.Equal("", hw.GetRecoHandWritingResult);
        }
    }
}
