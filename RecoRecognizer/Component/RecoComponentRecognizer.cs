/*
 * Finds corner points and a circle score for a single ink stroke. The constructor caches the
 * stroke's points and the length of each step between neighbouring points. getFeatures runs one of
 * three segmenters, each returning an ascending or pre-ordered array of point indices. The
 * segmenters combine three tests: speed minima (small steps), a straightness test comparing path
 * length to chord length, and the point farthest from a chord. getHuScore fits a circle by
 * intersecting perpendicular bisectors of sampled chords and caches the resulting score in
 * huScore.
 */
using System;
using System.Drawing;
using Microsoft.Ink;

namespace RecoRecognizer.Component {
	public class RecoComponentRecognizer {
		private Stroke s;
		private Point[] pts;
		private double[] distance;
		private double huScore = 0;

		public RecoComponentRecognizer (Stroke s) {
			this.s = s;
			pts = s.GetPoints();
			// distance[i] is the step from point i to i+1. A stroke with no points would make this
			// length negative and throw, so at least one point is required.
			distance = new double[pts.Length - 1];
			for (int i=0; i < (pts.Length - 1); i++)
				distance[i] = findDist (i, i+1);
		}
		public int[] getFeatures () {return getFeatures(0);}
		/// <summary>
		/// Index 1 selects slowPlusCorner, index 2 selects rShowCorner2, and 0 or any other value
		/// selects slowPlusCorner2.
		/// </summary>
		public int[] getFeatures (int index) {
			if (index == 0)
				return analyzeSPC2 ();
			if (index == 1)
				return analyzeSPC1 ();
			if (index == 2)
				return analyzeRCF2 ();
			return analyzeSPC2 ();
		}
		public Point[] getHuPoints () {return HoughTransform ();}
		public double getHuScore () {
			// A score of zero means not yet computed, so a true zero score is recomputed on every
			// call.
			if (huScore == 0)
				HoughTransform ();
			return huScore;
		}
		private int[] analyzeSPC2 () {
			return slowPlusCorner2 (0, s.GetPoints().Length);
		}
		private int[] analyzeSPC1() {
			return slowPlusCorner (0, s.GetPoints().Length);
		}
		private int[] analyzeRCF2 () {
			return rShowCorner2 (0, s.GetPoints().Length, 4);
		}

		/// <summary>
		/// Spans of 10 indices or fewer always count as straight. Otherwise the summed steps from a
		/// to b-1 are compared with the chord from a to b-1. With a chord of 100, a path of 103 and
		/// a factor of 1.02, 103 &lt; 102 is false, so the span is not a line.
		/// </summary>
		private bool isLine (int a, int b, double factor) {
			if (Math.Abs(b - a) <= 10)
				return true;
			double totalDist = findDist (a, b - 1);
			double distTraveled = 0;
			for (int i=a+1; i < b; i++)
				distTraveled += distance[i-1];
			return (distTraveled < factor * totalDist);
		}

		// return the index of the farthest point from the a-b line 
		private int findCorner (int a, int b) {
			// Each point's distance from the chord is |AP|·sqrt(1−cos²). For A=(0,0), B=(10,0) and
			// P=(5,3): dot=50 and |AP|²=34, giving sqrt(34)·sqrt(1−2500/3400)=3.0. This returns 0
			// when no point lies off the chord, and b must be a valid index.
			if (Math.Abs(b - a) < 8)
				return -1;
			Point A = new Point(pts[a].X, pts[a].Y);
			Point B = new Point(pts[b].X, pts[b].Y);
			Point AB = new Point(B.X - A.X, B.Y - A.Y);
			double len_AB_2 = (AB.X * AB.X) + (AB.Y * AB.Y);
			double maxDist = 0;
			int maxIndex = 0;
			for (int i=a+1; i < b; i++) {
				Point AP = new Point(pts[i].X - A.X, pts[i].Y - A.Y);
				double dot = (AB.X * AP.X) + (AB.Y * AP.Y);
				double precos2 = (AP.X * AP.X + AP.Y * AP.Y) * len_AB_2;
				double P;
				if (precos2 != 0)
					P = Math.Sqrt(AP.X * AP.X + AP.Y * AP.Y) * Math.Sqrt (1 - (dot * dot) / precos2);
				else
					P = 0;
				if (P > maxDist) {
					maxIndex = i;
					maxDist = P;
				}
			}
			return maxIndex;
		}
		/// <summary>
		/// The mean is the sum of squared steps in the span divided by the stroke's whole point
		/// count. A minimum is recorded when a below-mean step is later followed by an above-mean
		/// one, up to nine times, and the last minimum is then appended. Slot 0 ends one past the
		/// last filled slot, so recording two minima gives spt[0]=4 with slots 1 to 3 filled.
		/// </summary>
		private int[] findLastSlowdown (int a, int b) {
			int[] spt = new int[40];
            if (b - a <= 0)
            {
                return null;
            }
			double mean = 0;
			double e;
			double total = pts.Length;
			for (int i = a + 1; i < b; i++) {
				int edx = pts[i-1].X - pts[i].X;
				int edy = pts[i-1].Y - pts[i].Y;
				e = edx * edx + edy * edy;
				mean += e;
			}
			mean /= total;
			double min = mean + 1;
			int pt = 0;
			int k = 1;
			for (int i = a+1; i < b; i++) {
				int edx = pts[i-1].X - pts[i].X;
				int edy = pts[i-1].Y - pts[i].Y;
				e = edx * edx + edy * edy;
				if (e < min) {
					min = e;
					pt = i;
				}
				if (e > mean && min < mean) {
					if (k < 10) {
						spt[k] = pt + a;
						k++;
						min = mean + 1;
					}
				}
			}
			spt[k] = pt;
			k++;
			spt[0] = k;
			return (spt);
		}

		// return the indices of the corner points
		private int[] rShowCorner (int a, int b, int depth) {
			// The result is not sorted: x comes first, then the left half's corners, then the
			// right half's. Depth 0 returns only the single farthest point, and spans that are
			// short or straight at 1.02 contribute nothing.
			if (depth < 0 || (Math.Abs(b - a) < 10))
				return null;
			int[] corner1;
			int[] corner2;
			int[] corner;
			int corner1Length = 0;
			int corner2Length = 0;
			if (isLine(a, b, 1.02))
				return null;
			int x = findCorner (a, b);
			if (depth == 0) {
				int[] XX = new int[1];
				XX [0] = x;
				return XX;
			}
			corner1 = rShowCorner (a, x, depth - 1);
			corner2 = rShowCorner (x, b, depth - 1);
			if (corner1 != null)
				corner1Length = corner1.Length;
			if (corner2 != null)
				corner2Length = corner2.Length;
			corner = new int[corner1Length + corner2Length + 1];
			corner[0] = x;
			if (corner1 != null)
				corner1.CopyTo (corner, 1);
			if (corner2 != null)
				corner2.CopyTo (corner, 1 + corner1Length);
			return corner;
		}

		// 0 -> start point
		// <num> -> end-point
		private int[] slowPlusCorner (int a, int b) {
			// a and b only gate the length check; the work uses the whole stroke. A nearly
			// straight stroke yields [1, last]. Otherwise the slowdown array goes into a
			// zero-padded buffer, its count slot becomes 3 and the last index is appended, and
			// mergeAndSort drops the padding zeros.
			if (Math.Abs(b - a) < 10)
				return null;
			int[] points;
			int[] pts1;
			int numPoints = 0;
			int total = pts.Length;
			if (isLine (0, total, 1.1)) {
				int[] I2 = new int[2];
				I2[0] = 1;
				I2[1] = pts.Length - 1;
				return I2;
			}
			pts1 = new int[120];
			points = findLastSlowdown (0, total);
			if (points != null) {
				numPoints = points[0];
				points.CopyTo (pts1, 0);
				pts1[0] = 3;
				pts1[numPoints] = pts.Length - 1;
				numPoints++;
				if (pts1[1] < pts1[0]) {
					int tmp = pts1[1];
					pts1[1] = pts1[0];
					pts1[0] = tmp;
				}
			}
			return mergeAndSort (pts1);
		}

		// output array is sorted and does not contain duplicates
		private int[] mergeAndSort (int[] pts) {
			// Sorts in place by insertion, mutating the caller's array. Any neighbour pair closer
			// than 5% of the summed neighbour gaps collapses to its midpoint, and the lower slot
			// becomes 0. All zeros are then removed, so index 0 never appears in the output.
			int i;
			int A;
			int k;
			for (i = 0; i < pts.Length; i++) {
				A = pts[i];
				k = i;
				while (k > 0 && pts[k-1] > A) {
					pts[k] = pts[k-1];
					--k;
				}
				pts[k] = A;
			}
			double totalDist = 0;
			for (i = 1; i < pts.Length; i++)
				totalDist += findDist (pts[i-1], pts[i]);
			for (i = 1; i < pts.Length; i++) {
				if (findDist (pts[i-1], pts[i]) < 0.05 * totalDist && pts[i-1] != 0) {
					pts[i] = (pts[i] + pts[i-1]) / 2;
					pts[i-1] = 0;
				}
			}
			A = pts.Length;
			for (i=0; i < pts.Length; i++)
				if (pts[i] == 0)
					A--;
			int[] pts1 = new int[A];
			A = 0;
			for (i=0; i < pts.Length; i++)
				if (pts[i] != 0) {
					pts1[A] = pts[i];
					A++;
				}
			return pts1;
		}

		private double findDist (int a, int b) {
			Point A = s.GetPoint (a);
			Point B = s.GetPoint (b);
			double distX = B.X - A.X;
			double distY = B.Y - A.Y;
			return (Math.Sqrt(distX*distX + distY*distY));
		}

		// append b to a in a new array
		private int[] merge (int[] a, int[] b) {
			// A null argument counts as empty.
			int pt = 0;
			int k = 0;	
			if (a != null)
				pt = a.Length;
			if (b != null)
				k = b.Length;
			int[] m = new int[pt+k];
			if (a != null)
				a.CopyTo (m, 0);
			if (b != null)
				b.CopyTo (m, pt);
			return m;
		}

		// 0 -> start point
		// <num> -> end-point
		private int[] slowPlusCorner2 (int a, int b) {
			// The local pts shadows the field, but isLine and findCorner still use stroke-wide
			// indices, which match only when a is 0. The slowdown entries shift down one slot, and
			// the unfilled slot after them becomes the stroke's last index. The loop splits the
			// first non-straight segment at its farthest point and re-sorts, stopping when every
			// segment is straight at 1.05 or after 2001 passes.
			if (Math.Abs(b - a) < 8)
				return null;
			Point[] pts = s.GetPoints(a, b - a);
			int[] pts1, points1;
			int[] corner;
			int numPoints = 0;
			int total = pts.Length;
			if (isLine (0, total, 1.1)) {
				int[] I2 = new int[2];
				I2[0] = 1;
				I2[1] = pts.Length - 1;
				return I2;
			}
			pts1 = new int[120];
			corner = new int[1];
			points1 = findLastSlowdown (0, total);
			if (points1 != null) {
				numPoints = points1[0];
				for (int i = 1; i <= numPoints; i++) {
					pts1[i - 1] = points1[i];
				}
				pts1[points1[0] - 1] = s.GetPoints().Length - 1;
				pts1 = mergeAndSort (pts1);
				bool allLines;
				int kk = 0;
				while (true) {
					if (kk > 2000)
						break;
					kk++;
					// see if every part is a line
					allLines = true;
					for (int i = 1; i < pts1.Length; i++) {
						if (!isLine (pts1[i-1], pts1[i], 1.05) && (pts1[i] - pts1[i-1] >= 10)) {
							allLines = false;
							corner = new int[1];
							corner[0] = findCorner (pts1[i-1], pts1[i]);
							break;
						}
					}
					if (allLines)
						break;
					pts1 = mergeAndSort (merge (pts1, corner));
				}
			}
			return mergeAndSort (pts1);
		}
	
		private int[] rShowCorner2 (int a, int b, int depth) {
			if (Math.Abs(b - a) < 10)
				return null;
			int[] pp = new int[100];
			// Index 1 stands for the start, and slot 99 is the last one a corner can fill.
			pp[0] = 1;
			int i, j, cnt = 1;
			Point[] pts = s.GetPoints(a, b - a);
			double lineSum = 0;
			for (i = 1; i < pts.Length; i++)
				lineSum += findDist (i-1,i);
			for (i = 0; i < pts.Length - 1; i++) {
				for (j = i+1; j < pts.Length; j++) {
					// The search takes the first j whose chord reaches 5% of the path and whose
					// span bends beyond 1.04. The corner is then taken from a window widened by 5
					// points before and 7 after, clamped to the stroke.
					if (findDist (i,j) >= 0.05 * lineSum && !isLine (i,j,1.04)) {
						pp[cnt] = findCorner (Math.Max(0,i-5), Math.Min(j+7,pts.Length-1));
						cnt++;
						break;
					}
				}
				// The next scan starts at j. If no j qualified, j equals pts.Length and the outer
				// loop ends.
				i = j-1;
			}
			pp[cnt] = pts.Length - 1;
			int[] pp1 = new int[cnt+1];
			for (i=0; i <= cnt; i++)
				pp1[i] = pp[i];
			return (pp1);
		}

		private Point[] HoughTransform() {
			Point[] pts = s.GetPoints();
			Point[] pointTrial = new Point[11];
			Point[] chosenPoints = new Point[55];
			int count = 0;
			int i, k;
			double xc=0, yc=0;
			double[] lS = new double[55];

			// Eleven samples are evenly spaced between 20% and 70% of the stroke. With 100 points
			// the indices are 20, 25, … up to 70.
			double start = pts.Length*0.2;
			double end  = pts.Length*0.7;
			double sampleRate = (end-start)/10;
		 
			// creating sample set
			for (i=0; i<11; i++)
				pointTrial[i] = pts[(int)(i*sampleRate+start)];

			xc = pointTrial[1].X;
			yc = pointTrial[1].Y;
			for (i=2; i<11; i++) {
				xc += pointTrial[i].X;
				yc += pointTrial[i].Y;
				for (k=i-1; k>0; k--) {	// calculate intersections
					Point mid1 = new Point((pointTrial[i-1].X+pointTrial[i].X)/2, (pointTrial[i-1].Y+pointTrial[i].Y)/2);
					Point mid2 = new Point((pointTrial[k-1].X+pointTrial[k].X)/2, (pointTrial[k-1].Y+pointTrial[k].Y)/2);
					// create slope-line 1
					Point sl1 = new Point(mid1.X-(pointTrial[i].Y-mid1.Y), mid1.Y+(pointTrial[i].X-mid1.X));
					// create slope-line 2
					Point sl2 = new Point(mid2.X-(pointTrial[k].Y-mid2.Y), mid2.Y+(pointTrial[k].X-mid2.X));
					chosenPoints[count] = findIntersection(mid1, sl1, mid2, sl2);
					count++;
				}
			}
			// The centroid averages only samples 1 to 10, because sample 0 is never added.
			xc/=10;
			yc/=10;
			double totalDist = 0;
			for (i=1; i < 11; i++)
				totalDist += Math.Sqrt ((pointTrial[i].X - xc) * (pointTrial[i].X - xc) + (pointTrial[i].Y - yc) * (pointTrial[i].Y - yc));
			for (i=0; i < count; i++)
				lS[i] = (chosenPoints[i].X - xc)*(chosenPoints[i].X - xc) + (chosenPoints[i].Y-yc)*(chosenPoints[i].Y-yc);
			lS = sortAndReturn (lS);
			totalDist /= 10;
			huScore = 0;
			// The loops yield 1+2+…+9=45 intersections, so the 42 smallest squared distances to
			// the centroid are summed. That sum is divided by 42 times the mean sample radius.
			// Bisectors meeting near the centroid, as on a circle, give a low score.
			count = (int)(0.95 * count);
			for (i=0; i < count; i++)
				huScore += lS[i];
			huScore /= (count * totalDist);
			return chosenPoints;
		}
		
		private Point findIntersection (Point p1, Point p2, Point p3, Point p4) {
			// Each line is written as a·x+b·y=c through its two points and solved by Cramer's
			// rule. Parallel lines get a tiny determinant, so they yield very large coordinates
			// instead of dividing by zero.
			double a1 = p1.Y-p2.Y;
			double b1 = p2.X-p1.X;
			double c1 = a1*p1.X+b1*p1.Y;
			
			double a2 = p3.Y-p4.Y;
			double b2 = p4.X-p3.X;
			double c2 = a2*p3.X+b2*p3.Y;
		
			double sectionY, sectionX, det;
			det = a1*b2-a2*b1;
			if (det == 0)
				det = 0.00001;
			sectionX = (b2*c1-b1*c2)/det;
			sectionY = (a1*c2-a2*c1)/det;
			return new Point ((int)sectionX, (int)sectionY);
		}

		private double[] sortAndReturn (double[] scores) {
			// This is an ascending insertion sort that leaves zeros where they are. Since 0 is
			// never greater than a positive value, a zero also stops later values moving past it,
			// so the ten unused trailing slots stay at the end.
			for (int i = 0; i < scores.Length; i++) {
				double A = scores[i];
				int k = i;
				while ((k > 0) && (scores[k-1] > A) && (A != 0)) {
					scores[k] = scores[k-1];
					--k;
				}
				scores[k] = A;
			}
			return scores;
		}
	}
}
