/*
 * Holds one node of an undirected graph: a point, the strokes gathered at it and a list of
 * neighbours. Adding or removing a neighbour updates both ends, and Consolidate folds another node
 * into this one by taking over its neighbours and strokes.
 */
using System;
using Microsoft.Ink;
using System.Drawing;
using System.Collections;

namespace RecoRecognizer
{
    public class GraphNode
    {
        private Strokes strokes;
        private Point p;
        private ArrayList nbrs;

        /// <summary>
        /// All we need to know is the stroke and the point
        /// </summary>
        /// <param name="s"></param>
        /// <param name="p"></param>
        public GraphNode(Point p, Stroke s)
        {
            this.p = p;
            strokes = s.Ink.CreateStrokes();
            strokes.Add(s);
            nbrs = new ArrayList();
        }

        public void addStroke(Stroke s)
        {
            if (strokes == null)
                strokes = s.Ink.CreateStrokes();
            strokes.Add(s);
        }

        /// <summary>
        /// Adds a nbr to the current graph node
        /// </summary>
        /// <param name="g">Refers to the gnode to be added</param>
        public void addNbr(GraphNode g)
        {
            // Equality is by reference. The early return on an existing neighbour stops the
            // mirrored call on g from calling back here without end.
            if (nbrs.Contains(g) || this.Equals(g))
                return;
            nbrs.Add(g);
            g.addNbr(this);
        }

        public void removeNbr(GraphNode g)
        {
            // Mirrors addNbr: the second call returns here once this node is gone from g's list.
            if (!nbrs.Contains(g))
                return;
            nbrs.Remove(g);
            g.removeNbr(this);
        }

        public void removeNbr(Point p)
        {
            Point p2;
            // Matches go into a separate list first because removeNbr changes nbrs, and changing
            // an ArrayList while foreach walks it throws.
            ArrayList toRemove = new ArrayList();
            foreach (GraphNode g in nbrs)
            {
                p2 = g.getPoint();
                if (p2.X == p.X && p2.Y == p.Y)
                {
                    toRemove.Add(g);
                }
            }
            //Very naughty, but works
            foreach (GraphNode g in toRemove)
            {
                removeNbr(g);
            }
        }

        public void removeAllNbrs()
        {
            // Always takes index 0, because each removeNbr shrinks the list.
            while (nbrs.Count > 0)
            {
                removeNbr((GraphNode)nbrs[0]);
            }
        }

        public void setPoint(Point p)
        {
            this.p = p;
        }

        public Point getPoint()
        {
            return p;
        }

        public ArrayList getNbrs()
        {
            // Returns the live list, so changes made through it skip the mirrored update on the
            // other node.
            return nbrs;
        }

        public Strokes getStrokes()
        {
            return strokes;
        }

        public void addNbrsOf(GraphNode g)
        {
            ArrayList aNb = g.getNbrs();

            foreach (GraphNode g2 in aNb)
            {
                addNbr(g2);
            }
            // After copying, g is cut off from all its neighbours, including this node if the two
            // were linked.
            g.removeAllNbrs();
        }

        public void addStrokesOf(GraphNode g)
        {
            Strokes ss = g.getStrokes();
            foreach (Stroke s in ss)
            {
                addStroke(s);
            }

        }

        public void Consolidate(GraphNode g)
        {
            addNbrsOf(g);
            // g keeps its own stroke collection; its strokes are also added here.
            addStrokesOf(g);
        }


    }

}
