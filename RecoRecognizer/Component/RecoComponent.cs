/*
 * Holds one recognized drawing element: its classified type, source stroke or strokes, confidence,
 * text, end points, point list, color and a list of integer ids. Instances order themselves by
 * that id list, or by their stroke's id when either side has no list, so collections of them can
 * be sorted.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using Microsoft.Ink;

namespace RecoRecognizer.Component {
	public class RecoComponent : System.IComparable {
		private double m_confidence;
		private Stroke m_stroke;
		private RecoComponentType m_recoType;
		private string m_stringContent;
		private Point m_Tail;
		private Point m_Head;
		private Point[] m_pts;
		private Color m_color;
		private ArrayList m_id;
		private Strokes m_strokes;

		public enum RecoComponentType
		{
			Circle,	// 0
			Edge,	// 1
			Square,	// 2
			Arrow,	// 3
			Unknown, // 4
			String, // 5
			ArrayThingy, // 6
			LLCell, // 7
			LLArrow, // 8
			Check // 9
		}

		/// <summary>
		/// Only the type is set here: Unknown, with every reference field left null.
		/// </summary>
		public RecoComponent() {
			m_recoType = RecoComponentType.Unknown;
		}
		public RecoComponent(RecoComponentType type, Stroke s) {
			m_recoType = type;
			m_stroke = s;
		}

        /// <summary>
        /// Null sorts before this instance, and any object that is not a RecoComponent compares
        /// equal. When either side has no Id list, both RecoStroke values must be non-null because
        /// their ids are compared instead. Otherwise the lists compare element by element and the
        /// shorter list wins on a shared prefix: [1,2] against [1,2,0] returns -1.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if(obj == null) 
            {
                return 1;
            }
            else if(obj is RecoComponent) 
            {
                RecoComponent rc = (RecoComponent) obj;

                ArrayList o1 = this.Id;
                ArrayList o2 = rc.Id;

                if(this.Id == null || rc.Id == null)
                {
                    if(this.RecoStroke.Id < rc.RecoStroke.Id)
                    {
                        return(-1);
                    }
                    else if(this.RecoStroke.Id > rc.RecoStroke.Id)
                    {
                        return(1);
                    }
                    else
                    {
                        return(0);
                    }
                }

                // Each element is unboxed as an int, so an Id list holding any other type throws
                // here.
                for(int i = 0; i < o1.Count && i < o2.Count; i++)
                {
                    if((int) o1[i] < (int) o2[i])
                        return(-1);
                    else if((int) o1[i] > (int) o2[i])
                        return(1);
                }

                if(o1.Count < o2.Count)
                    return(-1);
                else if(o1.Count > o2.Count)
                    return(1);
            }

            return(0);
        }


		public double Confidence {
			get {return m_confidence;}
			set {m_confidence = value;}
		}
		public Stroke RecoStroke {
			get {return m_stroke;}
			set {m_stroke = value;}
		}
		public RecoComponentType RecoType {
			get {return m_recoType;}
			set {m_recoType = value;}
		}
		public string StringContent {
			get {return m_stringContent;}
			set {m_stringContent = value;}
		}
		public Color Color {
			get {return m_color;}
			set {m_color = value; }
		}
		public Point Tail {
			get {return m_Tail;}
			set {m_Tail = value;}
		}
		public Point Head {
			get {return m_Head;}
			set {m_Head = value;}
		}
		public Point[] Pts {
			get {return m_pts;}
			set {m_pts = value;}
		}
		/// <summary>
		/// The id list is stored as given, and CompareTo reads it directly.
		/// </summary>
		public ArrayList Id{
			get {return m_id;}
			set {m_id = value;}
		}
		public Strokes strokes {
			get {return m_strokes;}
			set {m_strokes = value;}
		}
	}
}
