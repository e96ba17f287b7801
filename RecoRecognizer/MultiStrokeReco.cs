using System;
using System.Collections;
using System.Drawing;
using Microsoft.Ink;
using RecoRecognizer.Component;

namespace RecoRecognizer
{
    /// <summary>
    /// Builds a graph from the ends of edge results and replaces four edges that close into a box
    /// with one square.
    /// </summary>
    public class MultiStrokeReco
    {
        ArrayList results; //every component given, with the multi-stroke shapes in place of their parts
        ArrayList nodes; //the GraphNodes where edge ends meet

        /*
         * constructor. Start with no results and an empty graph.
         */
        public MultiStrokeReco()
        {
            results = new ArrayList();
            nodes = new ArrayList();
        }

        /*
         * returns this module's own list of results
         */
        public ArrayList getResults()
        {
            return results;
        }

        /*
         * empty the results and the graph
         */
        public void ClearResults()
        {
            results = new ArrayList();
            nodes = new ArrayList();
        }

        /*
         * Add the newest component. An edge's two ends become graph nodes, merged into
         * the nodes they fall near. If the edges then close into a box, they become a square.
         */
        public void Add(RecoComponent c)
        {
            results.Add(c);
            if (c.RecoType != RecoComponent.RecoComponentType.Edge)
                return;

            double length = findDist(c.Tail, c.Head);
            GraphNode tail = new GraphNode(c.Tail, c.RecoStroke);
            GraphNode head = new GraphNode(c.Head, c.RecoStroke);
            tail.addNbr(head);
            // Join may return an existing node that absorbed this one, and the square search must
            // start from the surviving node.
            tail = Join(tail, length);
            Join(head, length);

            checkForSquare(tail);
        } //end Add

        /*
         * merge the node into an existing node it falls near, else keep it as a new node
         * near is a quarter of the shorter of the two edges
         */
        private GraphNode Join(GraphNode n, double length)
        {
            foreach (GraphNode g in nodes)
            {
                // Near means within a quarter of the shorter of the new edge and the existing
                // node's first stroke, both measured end to end: 200 and 120 give 30. The first
                // node in range wins.
                double minLength = Math.Min(length, strokeLength(g.getStrokes()[0]));
                if (findDist(g.getPoint(), n.getPoint()) < minLength / 4)
                {
                    g.Consolidate(n);
                    return g;
                }
            }
            nodes.Add(n);
            return n;
        }

        /*
         * walk the loop from the start node: four nodes with two neighbours each, over
         * four edges still in the results, make a square
         */
        private void checkForSquare(GraphNode start)
        {
            GraphNode[] corners = new GraphNode[4];
            GraphNode prev = null;
            GraphNode cur = start;
            // Takes four steps and never goes straight back. Every node on the way needs exactly
            // two neighbours, and the walk must land on the start.
            for (int i = 0; i < 4; i++)
            {
                if (cur.getNbrs().Count != 2)
                    return;
                corners[i] = cur;
                GraphNode next = (GraphNode)cur.getNbrs()[0];
                if (next == prev)
                    next = (GraphNode)cur.getNbrs()[1];
                prev = cur;
                cur = next;
            }
            if (cur != start)
                return;

            ArrayList edges = new ArrayList();
            foreach (GraphNode g in corners)
                foreach (Stroke s in g.getStrokes())
                    foreach (RecoComponent r in results)
                        if (r.RecoStroke == s && r.RecoType == RecoComponent.RecoComponentType.Edge && !edges.Contains(r))
                            edges.Add(r);
            // Needs exactly four distinct edge results. Edges already merged into a square are
            // gone from results and no longer count.
            if (edges.Count != 4)
                return;

            ArrayList all = new ArrayList();
            Stroke first = ((RecoComponent)edges[0]).RecoStroke;
            Strokes parts = first.Ink.CreateStrokes();
            foreach (RecoComponent r in edges)
            {
                all.AddRange(r.RecoStroke.GetPoints());
                parts.Add(r.RecoStroke);
                results.Remove(r);
            }
            // Holds all four edges' points in one stroke. The originals stay in parts, so erasing
            // any of them removes the square.
            Stroke tmp = first.Ink.CreateStroke((Point[])all.ToArray(typeof(Point)));
            // 0xFF is full transparency, so the merged stroke is not drawn.
            tmp.DrawingAttributes.Transparency = 0xFF;

            RecoComponent square = new RecoComponent(RecoComponent.RecoComponentType.Square, tmp);
            square.strokes = parts;
            square.Pts = new Point[] { corners[0].getPoint(), corners[1].getPoint(), corners[2].getPoint(), corners[3].getPoint() };
            results.Add(square);
        } //end checkForSquare

        /*
         * the distance from the first to the last point of a stroke
         */
        private double strokeLength(Stroke s)
        {
            // Chord length, not path length.
            Point[] pts = s.GetPoints();
            return findDist(pts[0], pts[pts.Length - 1]);
        }

        /*
         * Finds the distance from A to B
         */
        private double findDist(Point a, Point b)
        {
            double xd = a.X - b.X;
            double yd = a.Y - b.Y;
            return Math.Sqrt(xd * xd + yd * yd);
        }
    }
}
