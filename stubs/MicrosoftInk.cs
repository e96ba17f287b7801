// Stand-in for the Tablet PC ink API (namespace Microsoft.Ink, Microsoft.Ink.dll), which only
// ships with Windows. It holds the members RECO calls: ink that makes and deletes strokes, strokes
// that keep their points, stroke collections, and a handwriting RecognizerContext that has no
// engine behind it and so recognizes nothing (an empty TopString).
using System;
using System.Collections;
using System.Drawing;

namespace Microsoft.Ink
{
    public class Ink
    {
        private int nextId = 1;

        /*
         * makes a stroke of these points, with an Id of its own, that belongs to this ink
         */
        public Stroke CreateStroke(Point[] points)
        {
            return new Stroke(this, nextId++, points);
        }

        /*
         * makes an empty collection of strokes of this ink
         */
        public Strokes CreateStrokes()
        {
            return new Strokes();
        }

        /*
         * erases the stroke: it stays as an object, marked Deleted
         */
        public void DeleteStroke(Stroke s)
        {
            s.Deleted = true;
        }
    }

    public class DrawingAttributes
    {
        public byte Transparency;
    }

    public class Stroke
    {
        private Point[] points;

        internal Stroke(Ink ink, int id, Point[] points)
        {
            Ink = ink;
            Id = id;
            this.points = (Point[])points.Clone();
            DrawingAttributes = new DrawingAttributes();
        }

        public int Id { get; private set; }
        public Ink Ink { get; private set; }
        public bool Deleted { get; internal set; }
        public DrawingAttributes DrawingAttributes { get; private set; }

        public Point[] GetPoints()
        {
            return (Point[])points.Clone();
        }

        public Point[] GetPoints(int index, int count)
        {
            Point[] part = new Point[count];
            Array.Copy(points, index, part, 0, count);
            return part;
        }

        public Point GetPoint(int index)
        {
            return points[index];
        }
    }

    public class Strokes : IEnumerable
    {
        private ArrayList list = new ArrayList();

        internal Strokes()
        {
        }

        public int Count
        {
            get { return list.Count; }
        }

        public Stroke this[int index]
        {
            get { return (Stroke)list[index]; }
        }

        public void Add(Stroke s)
        {
            list.Add(s);
        }

        public bool Contains(Stroke s)
        {
            return list.Contains(s);
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public enum RecognitionStatus
    {
        NoError
    }

    public class RecognitionResult
    {
        public string TopString { get; internal set; }
    }

    /*
     * handwriting recognizer: there is no engine here, so every result is empty
     */
    public class RecognizerContext
    {
        public Strokes Strokes { get; set; }

        public RecognitionResult Recognize(out RecognitionStatus status)
        {
            status = RecognitionStatus.NoError;
            return new RecognitionResult { TopString = "" };
        }
    }
}
