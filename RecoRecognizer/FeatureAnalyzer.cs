/*
 * Classifies one ink stroke as a shape (circle, edge, check, square, arrow, LLCell, LLArrow,
 * ArrayThingy or Unknown) from a list of stroke-point indices and the score hu. getResult stores
 * the stroke, the indices and the score in fields, derives the circle and closed flags and the
 * interior angle at each index, then calls symbolFind. symbolFind picks shape tests by how many
 * indices there are; each test scores the shared angles array with clamped Gaussian terms. It
 * returns the first shape that passes its threshold, and otherwise drops one index, merges close
 * indices and calls itself on the shorter list. Every helper reads the fields set in getResult, so
 * getResult must run first, and one instance holds the state of only one stroke at a time.
 */
using System;
using Microsoft.Ink;
using System.Drawing;
using System.Collections;
using RecoRecognizer.Component;

namespace RecoRecognizer
{
	public class FeatureAnalyzer
	{
        /*****************START Feature Analyzer inline variables*****************/
		private Microsoft.Ink.Stroke s;
        /// <summary>
        /// Indices into the stroke's points that mark candidate corners; symbolFind and
        /// mergeAndSort overwrite this array in place when they drop or merge indices.
        /// </summary>
        private int[] pts;
        /// <summary>
        /// angles[i] is the interior angle in degrees at pts[i+1], between the segments to pts[i]
        /// and pts[i+2]; the shape tests read it by position.
        /// </summary>
        private double[] angles;
        private double hu;
        /// <summary>
        /// circle, medCircle and badCircle are nested thresholds on hu, so every circle is also a
        /// medCircle and every medCircle a badCircle.
        /// </summary>
        private bool circle;
        private bool closed;
        private bool badCircle;
        private bool medCircle;
        /// <summary>
        /// Built once per getResult call; its type and confidence carry across the recursive
        /// symbolFind calls, so a weak candidate recorded early stays unless a later branch
        /// overwrites it.
        /// </summary>
        private RecoComponent ans;
        /******************END Feature Analyzer inline variables******************/

		/// <summary>
        /// Default constructor
		/// </summary>
		public FeatureAnalyzer()
		{
         
		}
		
		/// <summary>
		/// Finds the distance between two points on a particular stroke
        /// In this case, the points are the indices of an array that will be supplied int he future
		/// </summary>
		/// <param name="a">Index of pt 1</param>
		/// <param name="b">Index of pt 2</param>
		/// <returns>Returns the distance</returns>
		private double findDist(int a, int b)
		{	
            // Grab it from the stroke
			Point p1 = s.GetPoint(a);
			Point p2 = s.GetPoint(b);
			
			double deltaX = p2.X - p1.X;
			double deltaY = p2.Y - p1.Y;
			
			// Plain Euclidean distance in ink units; every ratio and threshold below is built on
			// it.
			return Math.Sqrt(deltaX*deltaX + deltaY*deltaY);
		}

        /// <summary>
        /// Starts the last version of my turning function
        /// </summary>
        /// <returns></returns>
        public RecoComponent getResult(Microsoft.Ink.Stroke s, int[] pts, double hu)
        {
            // Returns before any field is set, so the stroke gets Unknown without any angles being
            // computed.
            if (pts.Length < 2)
            {
                RecoComponent ans = new RecoComponent(RecoComponent.RecoComponentType.Unknown, s);
                return ans;
            }

            this.s = s;
            this.pts=pts;
            this.hu=hu;
           
            circle = hu<800;
            medCircle = hu<4000;
            badCircle = hu<12000;
            // Compares the path length from point 1 to the last point with their straight
            // distance; a stroke that comes back near its start gives a large ratio. Strokes with
            // at most twelve points hit isLine's short-span value of 10000 and so always count as
            // closed.
            closed = isLine(1,s.GetPoints().Length-1)>9;
            // One angle per interior index: 5 indices give 3 angles, at pts[1], pts[2] and pts[3].
            angles = new double[pts.Length-2];
            for(int i=2; i<pts.Length;i++)
            {
                angles[i-2]=angle(pts[i-2],pts[i-1],pts[i]);
            }
            ans = new RecoComponent();
            ans.RecoStroke=s;
            return symbolFind(this.pts);
        }

        /// <summary>
        /// Given 2 points, it determines how line-like we are
        /// </summary>
        /// <param name="a">first point</param>
        /// <param name="b">second point</param>
        /// <returns>doulbe is it a line between a and b</returns>
        private double isLine(int a, int b)
        {
            // Spans of ten or fewer stroke points return 10000, far above every line threshold, so
            // short spans never count as straight.
            if(Math.Abs(b-a)<=10)
                return 10000;
            double total=findDist(a,b);
            double sum = 0;
            // Adds up segment lengths between consecutive stroke points from a onward, then
            // divides by the chord from a to b: a straight run gives about 1.0, a half circle
            // about 1.57, and a loop back to its start a very large value.
            for (int i = a + 1; i < b; i++)
            {
                sum += findDist(i - 1, i);
            }
            return sum/total;
        }

        private RecoComponent symbolFind(int[] pts)
        {
            Point[] ps=new Point[pts.Length];
            for(int a=0; a<pts.Length;a++)
            {
                ps[a]=s.GetPoint(pts[a]);                
            }

            // A round, closed stroke is taken as a circle before any test that depends on the
            // index count.
            if (circle && closed)
            {
                ans.RecoType = RecoComponent.RecoComponentType.Circle;
                ans.Pts = ps;
                ans.Confidence=1;
                return ans;
            }
            // Reachable only after merging in a recursive call has cut the list below two indices.
            if (pts.Length<2)
            {
                ans.RecoType = RecoComponent.RecoComponentType.Unknown;
                ans.Pts = ps;
                return ans;
            }
            if (pts.Length == 2)
            {
                // Two indices make an edge when the path is under 2.5 times the chord; the tail is
                // the first point and the head the last.
                if (isLineOrArc(pts) < 2.5)
                {
                    ans.RecoType = RecoComponent.RecoComponentType.Edge;
                    ans.Tail = s.GetPoint(pts[0]);
                    ans.Head = s.GetPoint(pts[pts.Length - 1]);
                    ans.Pts = ps;
                    ans.Confidence=1;
                    return ans;
                }
            }
            
            if (pts.Length == 3)
            {
                // A check needs an interior angle within 35 degrees of 45 (so between 10 and 80)
                // and two nearly straight legs; the second branch loosens the straightness limit
                // from 1.05 to 1.2 and gives the same result.
                if (Math.Abs(angle(pts[0], pts[1], pts[2]) - 45) < 35 && isLine(pts[0], pts[1]) < 1.05 && isLine(pts[1], pts[2]) < 1.05)
                {
                    ans.RecoType = RecoComponent.RecoComponentType.Check;
                    ans.Head = s.GetPoint(pts[1]);
                    ans.Tail = s.GetPoint(pts[0]);
                    ans.Pts = ps;
                    ans.Confidence=1;
                    return ans;
                }
                else if (Math.Abs(angle(pts[0], pts[1], pts[2]) - 45) < 35 && isLine(pts[0], pts[1]) < 1.2 && isLine(pts[1], pts[2]) < 1.2)
                {
                    ans.RecoType = RecoComponent.RecoComponentType.Check;
                    ans.Head = s.GetPoint(pts[1]);
                    ans.Tail = s.GetPoint(pts[0]);
                    ans.Pts = ps;
                    ans.Confidence=1;
                    return ans;
                }
            }
			
			if (pts.Length == 4)
			{
				// Four indices give two angles. A score above 0.1 is accepted at once; a lower one
				// only replaces ans's type and confidence if it beats the stored confidence, and
				// testing continues.
				double val=isArrayThingy(pts);
				if(val>0.1)
				{
					ans.RecoType = RecoComponent.RecoComponentType.ArrayThingy;
                    ans.Pts = ps;
                    ans.Confidence=val;
                    return ans;
				}
				else if(val>ans.Confidence)
				{
					ans.Confidence=val;
					ans.RecoType = RecoComponent.RecoComponentType.ArrayThingy;				
				}
			}
			
            if (pts.Length == 5)
            {
               
				// Five indices give three angles; the square is tried before the arrow, each with
				// the accept-or-record rule used for four indices.
				double val=isSquare(pts);
				if(val>0.1)
				{
					ans.RecoType = RecoComponent.RecoComponentType.Square;
					ans.Pts = ps;
					ans.Confidence=val;
					return ans;
				}
				else if(val>ans.Confidence)
				{
					ans.Confidence=val;
					ans.RecoType = RecoComponent.RecoComponentType.Square;				
				}
				
				val=isArrow(pts);
				if(val>0.1)
				{
					ans.RecoType = RecoComponent.RecoComponentType.Arrow;
                    ans.Head = s.GetPoint(pts[1]);
                    ans.Tail = s.GetPoint(pts[0]);
                    ans.Pts = ps;
                    ans.Confidence=val;
                    return ans;
				}
				else if(val>ans.Confidence)
				{
					ans.Confidence=val;
					ans.RecoType = RecoComponent.RecoComponentType.Arrow;				
				}
            }
            // Because this follows the polygon tests, a closed stroke with hu under 4000 that
            // scored above 0.1 as a square or arrow keeps that type.
            if (medCircle && closed)
            {
                ans.RecoType = RecoComponent.RecoComponentType.Circle;
                ans.Pts = ps;
                ans.Confidence=1;
                return ans;
            }
            if (pts.Length == 7)
            {
					
				// Seven indices give five angles; LLCell is tried before LLArrow, whose head is
				// the fourth index.
				double val=isLLCell(pts);
				if(val>0.1)
				{
					ans.RecoType = RecoComponent.RecoComponentType.LLCell;
                    ans.Pts = ps;
                    ans.Confidence=val;
                    return ans;
				}
				else if(val>ans.Confidence)
				{
					ans.Confidence=val;
					ans.RecoType = RecoComponent.RecoComponentType.LLCell;				
				}
				
				val=isLLArrow(pts);
				if(val>0.1)
				{
					ans.RecoType = RecoComponent.RecoComponentType.LLArrow;
                    ans.Head = s.GetPoint(pts[3]);
                    ans.Tail = s.GetPoint(pts[0]);
                    ans.Pts = ps;
                    ans.Confidence=val;
                    return ans;
				}
				else if(val>ans.Confidence)
				{
					ans.Confidence=val;
					ans.RecoType = RecoComponent.RecoComponentType.LLArrow;				
				}
 			
			}
            // Circle at 0.75 for any stroke with hu under 800, or for a rougher closed one with
            // fewer than six indices.
            if (circle || (badCircle && closed && pts.Length<6))
            {
                ans.RecoType = RecoComponent.RecoComponentType.Circle;
                ans.Pts = ps;
                ans.Confidence=0.75;
                return ans;
            }
            // Finds the first interior index that lies on a nearly straight path between its
            // neighbours (ratio under 1.05) or is fewer than ten stroke points from either
            // neighbour.
            for (int a = 1; a < pts.Length - 1; a++)
            {
                if ((isLine(pts[a - 1], pts[a + 1]) < 1.05) ||
                    (pts[a] - pts[a - 1] < 10 || pts[a + 1] - pts[a] < 10))
                {
                    // The -1 makes mergeAndSort sort it to the front and drop it, and it also
                    // changes the caller's array. Each recursion removes at least one index, so
                    // the recursion ends, at the latest when fewer than two are left.
                    pts[a]=-1;
                    int[] b = mergeAndSort(pts);
                    for(int i=2; i<b.Length;i++)
                    {
                        // Refreshes only the first b.Length-2 angles; entries past that keep their
                        // values from the longer list.
                        angles[i-2]=angle(b[i-2],b[i-1],b[i]);
                    }
                    return symbolFind(b);
                }       
            }
            
            // Rough closed circle at 0.5, reached only when no interior index could be dropped.
            if (badCircle && closed)
            {
                ans.RecoType = RecoComponent.RecoComponentType.Circle;
                ans.Pts = ps;
                ans.Confidence=0.5;
                return ans;
            }
            // The whole stroke is an edge at 0.9 if its first-to-last path is under 2.5 times its
            // chord.
            if (isLineOrArc(pts) < 2.5)
            {
                ans.RecoType = RecoComponent.RecoComponentType.Edge;
                ans.Tail = s.GetPoint(pts[0]);
                ans.Head = s.GetPoint(pts[pts.Length - 1]);
                ans.Pts = ps;
                ans.Confidence=0.9;
                return ans;
            }
            // No test passed: Unknown with confidence 0, replacing any weaker candidate recorded
            // above.
            ans.RecoType = RecoComponent.RecoComponentType.Unknown;		
            ans.Pts = ps;
            ans.Confidence=0;
            return ans;
        }

        private double angle(int a, int b, int c)
        {
            Point p1 = s.GetPoint(a);
            Point p2 = s.GetPoint(b);
            Point p3 = s.GetPoint(c);
            Point p4 = new Point(p2.X - p1.X, p2.Y - p1.Y);
            Point p5 = new Point(p3.X-p2.X, p3.Y-p2.Y);

            double bottom=p4.X*p5.X + p4.Y*p5.Y;
            // Cosine of the turn between segments p1→p2 and p2→p3; if two of the points coincide
            // this is 0/0, theta becomes NaN and every comparison on it is false.
            bottom /=(Math.Sqrt(p4.X*p4.X+p4.Y*p4.Y)*Math.Sqrt(p5.X*p5.X+p5.Y*p5.Y));
            // Turns the turning angle into the interior angle: going straight on gives 180, a
            // right-angle corner gives 90, and doubling back gives 0.
            double theta = 180-180/Math.PI*Math.Acos(bottom);

            return theta;
        }

        private int[] mergeAndSort(int[] pts)
        {
            int val;
            int i,j;
            // Ascending insertion sort in place, so indices marked -1 end up first.
            for (i = 0; i < pts.Length; i++)
            {
                val = pts[i];
                j = i;
                while ((j > 0) && (pts[j - 1] > val))
                {
                    pts[j] = pts[j - 1];
                    j -= 1;
                }
                pts[j] = val;
            }

            // Total path length along the sorted indices; a leading -1 is measured from stroke
            // point 0.
            double sumP=0;
            for (i = 1; i < pts.Length; i++)
            {
                sumP+=findDist(Math.Max(pts[i-1],0),pts[i]);
            }
            // Merges an index into the next one when they are closer than 5% of that total: the
            // later index moves to their midpoint using integer division, and the earlier one is
            // marked -1. For example, 40 and 44 become 42.
            for (i = 1; i < pts.Length; i++)
            {
                if (pts[i - 1] >= 0 && findDist(pts[i - 1], pts[i]) < 0.05 * sumP)
                {
                    pts[i] = (pts[i] + pts[i - 1]) / 2;
                    pts[i - 1] = -1;
                }
            }
            // Counts the survivors, then copies every non-negative index, in order, into a new
            // array.
            int numKept=pts.Length;
            for(i = 0; i < pts.Length; i++)
            {
                if (pts[i] < 0)
                    numKept--;
            }
            int[] returns=new int[numKept];
            numKept=0;
            for(i = 0; i < pts.Length; i++)
            {
                if(pts[i]>=0)
                {
                    returns[numKept]=pts[i];
                   numKept++;
                }
            }
            
            return returns;
        }

        private double isSquare(int[] pts)
        {
            // Each term is a normal curve centred on 90 degrees with standard deviation 10, scaled
            // by 60, so it peaks near 2.39. After clamping to 1, any angle within about 13 degrees
            // of 90 scores 1, and at 30 degrees off the term falls to about 0.027.
            double line1Confidence = 60 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[0] - 90) * (angles[0] - 90) / 200);
            double line2Confidence = 60 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[1] - 90) * (angles[1] - 90) / 200);
            double line3Confidence = 60 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[2] - 90) * (angles[2] - 90) / 200);
            // A product of the clamped terms, so one poor corner pulls the whole score down.
            double Confidence = Math.Min(line1Confidence, 1) * Math.Min(line2Confidence, 1) * Math.Min(line3Confidence, 1);
            return Confidence;
        }
		private double isArrow(int[] pts)
		{
            // Same curve shape, centred on 45 degrees with standard deviation 20; it peaks near
            // 1.20, so the clamp reaches 1 within about 12 degrees of 45.
            double line1Confidence = 60 * (1 / (20 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[0] - 45) * (angles[0] - 45) / 800);
            double line2Confidence = 60 * (1 / (20 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[1] - 45) * (angles[1] - 45) / 800);
            // This term uses the product of the second and third angles, not a distance from 45.
            double line3Confidence = 60 * (1 / (20 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[1] * angles[2]) / 800);
            double line4Confidence = 60 * (1 / (20 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[2] - 45) * (angles[2] - 45) / 800);

            double Confidence1 = Math.Min(line1Confidence, 1) * Math.Min(line2Confidence, 1) * Math.Min(line4Confidence, 1);
            double Confidence2 = Math.Min(line1Confidence, 1) * Math.Min(line3Confidence, 1) * Math.Min(line4Confidence, 1);
            // Sum of two products that share the first and last terms, so the score can reach 2.
            return Confidence1 + Confidence2;
		}
        private double isLLCell(int[] pts)
        {
            // Five corner terms like isSquare's but scaled by 70, which peaks near 2.79.
            double line1Confidence = 70 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[0] - 90) * (angles[0] - 90) / 200);
            double line2Confidence = 70 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[1] - 90) * (angles[1] - 90) / 200);
            double line3Confidence = 70 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[2] - 90) * (angles[2] - 90) / 200);
            double line4Confidence = 70 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[3] - 90) * (angles[3] - 90) / 200);
            double line5Confidence = 70 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[4] - 90) * (angles[4] - 90) / 200);

            ArrayList confidences = new ArrayList();
            confidences.Add(line1Confidence);
            confidences.Add(line2Confidence);
            confidences.Add(line3Confidence);
            confidences.Add(line4Confidence);
            confidences.Add(line5Confidence);
            // Sorting ascending and multiplying the top three clamped terms ignores the two worst
            // corners.
            confidences.Sort();
            double Confidence = Math.Min((double)confidences[4], 1) * Math.Min((double)confidences[3], 1) * Math.Min((double)confidences[2], 1);
            return Confidence;
        }
        private double isLLArrow(int[] pts)
        {
            // Gate terms on the first two angles, centred on 70 degrees with standard deviation
            // 30, peaking near 1.73.
            double line1Confidence = 130 * (1 / (30 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[0] - 70) * (angles[0] - 70) / 1800);
            double line2Confidence = 130 * (1 / (30 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[1] - 70) * (angles[1] - 70) / 1800);
            double line4ConfidenceTriangle1 = 70 * (1 / (15 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-Math.Pow((angles[0] - 45), 2) / 450);
            double line2ConfidenceTriangle1 = 70 * (1 / (15 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-Math.Pow((angles[1] - 45), 2) / 450);
            double line3ConfidenceTriangle2 = 70 * (1 / (15 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-Math.Pow((angles[2] - 45), 2) / 510);
            double line2ConfidenceTriangle2 = 70 * (1 / (15 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-Math.Pow((angles[2] - 45), 2) / 450);
            double line5Confidence = 70 * (1 / (15 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-Math.Pow((angles[3] - 30), 2) / 450);
            double line6Confidence = 70 * (1 / (15 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-Math.Pow((angles[4] - 45), 2) / 450);

           
            // triangle1 scores angles 0 to 2 and triangle2 scores angles 2 to 4, each against 45
            // degrees (30 for the fourth angle) with standard deviation 15.
            double triangle1Confidence=Math.Min(line4ConfidenceTriangle1, 1) * Math.Min(line2ConfidenceTriangle1, 1) *Math.Min(line3ConfidenceTriangle2, 1);
            double triangle2Confidence=Math.Min(line2ConfidenceTriangle2, 1) * Math.Min(line5Confidence, 1) * Math.Min(line6Confidence, 1);
            // When the gate passes, the two triangle scores are summed, up to 2. Otherwise the
            // gate product, at most 0.1, is returned, which symbolFind can only record, never
            // accept.
            if (Math.Min(line1Confidence, 1) * Math.Min(line2Confidence, 1) > 0.1)
                return triangle1Confidence + triangle2Confidence;
            return Math.Min(line1Confidence, 1) * Math.Min(line2Confidence, 1);

        }
		
		private double isLineOrArc(int[] pts)
		{
            // Judges only the span from the first index to the last, whatever lies between.
            return isLine(pts[0], pts[pts.Length-1]);
		}
		
		
		private double isArrayThingy(int[]pts)
		{
            // The two corners of a four-index stroke, scored the same way as in isSquare.
            double line1Confidence= 60 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[0] - 90) * (angles[0] - 90) / 200);
            double line2Confidence =60 * (1 / (10 * Math.Sqrt(2 * Math.PI))) * Math.Exp(-(angles[1] - 90) * (angles[1] - 90) / 200);
			double Confidence = Math.Min(line1Confidence, 1) * Math.Min(line2Confidence, 1);
			return Confidence; 
		}
    }
}
