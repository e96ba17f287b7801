using System;
using System.Collections;
using System.Drawing;
using Microsoft.Ink;
using RecoRecognizer.Component;

namespace RecoRecognizer
{
    /// <summary>
    /// Runs each stroke through the feature analyzer, then the two-piece arrow check, then the
    /// multi-stroke module.
    /// </summary>
    public class Recognizer
    {
        Strokes strokes;
        RecoComponentRecognizer cr;
        FeatureAnalyzer fa;
        RecoComponent lastResult;
        ArrayList results;
        ArrayList msrResults;
        Stroke lastStroke; //variable to keep track of last stroke and unnecessary recognition attempts
        MultiStrokeReco msr;
        bool msrReturn;

        /*
         * constructor. Pass in the proper stroke collection. Setup other variables.
         */
        public Recognizer(Strokes s)
        {
            msrReturn = false;
            strokes = s; //set the strokes to the passed in collection
            lastResult = null; //result is null
            fa = new FeatureAnalyzer(); //instantiate a new feature analyzer
            results = new ArrayList();
            msrResults = new ArrayList();
            msr = new MultiStrokeReco();
        } //end constructor

        /*
         * returns the ArrayList of results from all of the recognition attempts
         */
        public ArrayList getResults()
        {
            if (msrReturn)
                return CombineResults(results, msr.getResults());
            return results;
        } //end getResults
        
        /*
         * returns ArrayList of complete results of strokes in the stroke collection passed in
         * For bending into real recognition
         */
        public ArrayList getSelectedResults(Strokes s)
        {
            ArrayList sResults = new ArrayList();
            for (int i = 0; i < s.Count; i++) //run through all strokes
            {
                for (int j = 0; j < results.Count; j++) //for each stroke, run through all results
                {
                    // Edges, arrows and LLArrows match only when their stroke is not the first one
                    // in s.
                    if (((RecoComponent)results[j]).RecoStroke.Id == s[i].Id) //if the stroke id matches
                        if (!(i == 0 && (((RecoComponent)results[j]).RecoType == RecoComponent.RecoComponentType.Arrow ||
                            ((RecoComponent)results[j]).RecoType == RecoComponent.RecoComponentType.Edge ||
                            ((RecoComponent)results[j]).RecoType == RecoComponent.RecoComponentType.LLArrow))) //and the first stroke is not an arrow, edge, or link-layer
                            sResults.Add(results[j]); //add it to the array
                } //end for each result
            } //end for each stroke

            return sResults; //return the array
        } // end getSelectedResults

        /*
         * returns ArrayList of component results of strokes in the stroke collection passed in
         * For bending into component links
         */
        public ArrayList getSelectedComponents(Strokes s)
        {
            ArrayList sResults = new ArrayList();
            for (int i = 0; i < s.Count; i++) //run through all strokes
            {
                for (int j = 0; j < results.Count; j++) //for each stroke, run through all results
                {
                    if (((RecoComponent)results[j]).RecoStroke.Id == s[i].Id) //if the stroke id matches
                        sResults.Add(results[j]); //add it to the array

                    // A combined shape also matches any of its part strokes. It is added once per
                    // matching stroke, so a shape selected by several pieces appears several
                    // times.
                    if (((RecoComponent)results[j]).strokes != null)
                        foreach (Stroke tmp in ((RecoComponent)results[j]).strokes)
                            if (tmp.Id == s[i].Id)
                                sResults.Add(results[j]);
                } //end for each result
            } //end for each stroke

            return sResults; //return the array
        } // end getSelectedComponents

        /*
         * clear all of the proper variables to reset to a new collection
         */
        public void clearResults()
        {
            msrResults = new ArrayList();
            msr.ClearResults();
            results = new ArrayList();
        }

        /*
         * Main method of the recognizer component. Add a new stroke. Run it through the
         * feature analyzer. If the result is not unknown then need to check reco shapes
         */
        public void addStroke(Stroke s)
        {
            // Short strokes are dropped before they join strokes, so they leave no result.
            if (s.GetPoints().Length < 10) // if the stroke has too few points, it is an accident
                return; // discard it, and return

            strokes.Add(s); //add it to the collection of strokes we have
            lastStroke = s; // save last stroke
            cr = new RecoComponentRecognizer(s); //set up new component recognizer that takes in the stroke

            double hu = getHuScore(); //get the hu score and pass it into the three new try methods

            //try to recognize the stroke with the calculated bEnd features.
            RecoComponent res = fa.getResult(s, cr.getFeatures(0), hu);
            if (res.RecoType != RecoComponent.RecoComponentType.Unknown) //if result recognized, set lastResult
                lastResult = res; //then we're done

            //if we're still unknown, there is little hope in recognizing with bMid features
            if (res.RecoType == RecoComponent.RecoComponentType.Unknown)
            {
                //try to recognize the stroke with bMid features
                RecoComponent res2 = fa.getResult(s, cr.getFeatures(1), hu);
                if (res2.RecoType != RecoComponent.RecoComponentType.Unknown) //if it's recognized use the result
                    lastResult = res2; //first try to use the bMid results than just go with it anyway
                if (res2.RecoType == RecoComponent.RecoComponentType.Unknown)
                {
                    RecoComponent res3 = fa.getResult(s, cr.getFeatures(2), hu);
                    lastResult = res3;
                    //unknown confirmed, nothing to do here
                }
                else
                {
                    lastResult = res2;
                }
            }
            else
            {
                lastResult = res;
            }

            results.Add(lastResult); //add this result to the list of results
            // Must run before msr.Add. If this stroke completes a two-piece arrow, lastResult
            // becomes the arrow, and the arrow, not the check or edge, reaches the multi-stroke
            // module.
            checkForTwoPiece(results); //check for two piece arrows

            msr.Add(lastResult);
            // This is the module's own list, so removals in StrokeErased reach it until
            // clearResults replaces both.
            msrResults = msr.getResults(); //get the results from the msr processing module

        } //end method

        /*
         * return the last grabbed result from the analyzer
         */
        public RecoComponent getLastResult()
        {
            ArrayList tmp = msr.getResults();
            if (tmp.Count == 0) //no stroke kept yet
                return lastResult;
            RecoComponent msrRes = (RecoComponent) tmp[tmp.Count - 1];

            // The newest multi-stroke result wins only while msr is on and it is not a plain edge.
            if (msrRes.RecoType != RecoComponent.RecoComponentType.Edge && msrReturn)
                return msrRes;
            return lastResult;
        } // end getLastResult

        /*
         * get the hu score of the current stroke from the component recognizer
         */
        private double getHuScore()
        {
            return cr.getHuScore();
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


        /*
         * This is a simplified removal method that utilizes the built in ink removal tool
         * that checks for dirty bits
         * 
         * There will no longer need to be a variable keeping track if the user pressed undo or erased
         */
        public void StrokeErased()
        {
            ArrayList toRemove = new ArrayList();
            foreach (RecoComponent s in results)
            {
                // A result goes when its own stroke or any part stroke is deleted. Removing an
                // item twice leaves the list as after one removal.
                if (s.RecoStroke.Deleted)
                    toRemove.Add(s);
                if (s.strokes != null)
                    foreach (Stroke tmp in s.strokes)
                        if (tmp.Deleted)
                            toRemove.Add(s);
            }
            foreach (Object o in toRemove)
                results.Remove(o);

            toRemove = new ArrayList();
            foreach (RecoComponent s in msrResults)
            {
                if (s.RecoStroke.Deleted)
                    toRemove.Add(s);

                if (s.strokes != null)
                    foreach (Stroke tmp in s.strokes)
                        if (tmp.Deleted)
                            toRemove.Add(s);

            }
            foreach (Object o in toRemove)
                msrResults.Remove(o);
        }

        /*
         * // combine the single and multistroke shape results in the approrpiate way
         */
        private ArrayList CombineResults(ArrayList sing, ArrayList ms)
        {
            ArrayList res = new ArrayList();

            // Works on the results and msrResults fields. Once the multi-stroke list has entries,
            // a single result is kept only if it shares a stroke with one of them. A non-edge
            // shape built from it takes its place, added once.
            foreach (RecoComponent r in results) {
                if (msrResults.Count == 0)
                    res.Add(r);
                foreach (RecoComponent m in msrResults)
                {
                    if (m.RecoStroke == r.RecoStroke)
                    {
                        if (!res.Contains(r))
                            res.Add(r);
                    }
                    else if (m.strokes != null && m.strokes.Contains(r.RecoStroke))
                    {
                        if (m.RecoType != RecoComponent.RecoComponentType.Edge)
                        {
                            if (!res.Contains(m))
                                res.Add(m);
                        }
                        else
                        {
                            if(!res.Contains(r))
                                res.Add(r);
                        }
                    }
                }
            }
            // The order comes from RecoComponent's own comparison.
            res.Sort();
            return res;
        }

        /*
         * After recognition has occurred add two piece arrow check
         */
        public void checkForTwoPiece(ArrayList rs)
        {
            // Looks only at the last two results, with the edge and check in either order.
            int size = rs.Count;
            if (size < 2)
                return;

            double minLength;

            RecoComponent m1 = (RecoComponent)rs[size - 2];
            RecoComponent m2 = (RecoComponent)rs[size - 1];
            if (m1.RecoType == RecoComponent.RecoComponentType.Edge && m2.RecoType == RecoComponent.RecoComponentType.Check) // ed-che
            {
                minLength = findDist(m2.Tail, m2.Head);
                // The edge counts as attached when either of its ends lies within the check's
                // tail-to-head length of the check's head. A check from (0,0) to (30,40) allows 50
                // units.
                if (findDist(m1.Tail, m2.Head) < minLength || findDist(m1.Head, m2.Head) < minLength)
                {
                    // Points are joined in result order into one hidden stroke. Head comes from
                    // the check, tail from the edge.
                    Point[] pts = new Point[m1.RecoStroke.GetPoints().Length + m2.RecoStroke.GetPoints().Length];
                    m1.RecoStroke.GetPoints().CopyTo(pts, 0);
                    m2.RecoStroke.GetPoints().CopyTo(pts, m1.RecoStroke.GetPoints().Length);
                    Stroke tmp = m1.RecoStroke.Ink.CreateStroke(pts);
                    tmp.DrawingAttributes.Transparency = 0xFF;

                    RecoComponent arrow = new RecoComponent(RecoComponent.RecoComponentType.Arrow, tmp);
                    arrow.Head = m2.Head;
                    arrow.Tail = m1.Tail;
                    arrow.strokes = tmp.Ink.CreateStrokes(); // the two pieces it is built on
                    arrow.strokes.Add(m1.RecoStroke);
                    arrow.strokes.Add(m2.RecoStroke);

                    // Removes from the results field, which is the same list addStroke passes in
                    // as rs.
                    results.Remove(m1);
                    results.Remove(m2);
                    results.Add(arrow);

                    // Overrides lastResult so addStroke passes the arrow on.
                    lastResult = arrow;

                }
            }
            else if (m1.RecoType == RecoComponent.RecoComponentType.Check && m2.RecoType == RecoComponent.RecoComponentType.Edge) // che-ed
            {
                minLength = findDist(m1.Tail, m1.Head);
                if (findDist(m2.Tail, m1.Head) < minLength || findDist(m2.Head, m1.Head) < minLength)
                {
                    Point[] pts = new Point[m1.RecoStroke.GetPoints().Length + m2.RecoStroke.GetPoints().Length];
                    m1.RecoStroke.GetPoints().CopyTo(pts, 0);
                    m2.RecoStroke.GetPoints().CopyTo(pts, m1.RecoStroke.GetPoints().Length);
                    Stroke tmp = m1.RecoStroke.Ink.CreateStroke(pts);
                    tmp.DrawingAttributes.Transparency = 0xFF;

                    RecoComponent arrow = new RecoComponent(RecoComponent.RecoComponentType.Arrow, tmp);
                    arrow.Head = m1.Head;
                    arrow.Tail = m2.Tail;
                    arrow.strokes = tmp.Ink.CreateStrokes(); // the two pieces it is built on
                    arrow.strokes.Add(m1.RecoStroke);
                    arrow.strokes.Add(m2.RecoStroke);

                    results.Remove(m1);
                    results.Remove(m2);
                    results.Add(arrow);

                    lastResult = arrow;

                }
            }
        }

        /*
         * turn on the msr components
         */
        public void msrOn()
        {
            msrReturn = true;
        }

        /*
         * turn off the msr components
         */
        public void msrOff()
        {
            msrReturn = false;
        }

    }
}
