using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Agilix.Ink.Note;
using Microsoft.Ink;
using RecoGraphics;
using RecoRecognizer;
using RecoRecognizer.Component;
using RecoRecognizer.Structure;

namespace RecoExample
{
    /*
     * Example: recognizes the strokes of a file (one stroke a line, points x,y separated by spaces),
     * prints what each stroke became and the results, then draws the names of the shapes in a window
     */
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Ink ink = new Ink();
            Strokes kept = ink.CreateStrokes(); //the Recognizer adds each stroke it keeps to this collection
            Recognizer reco = new Recognizer(kept);
            reco.msrOn(); //join separately drawn edges into shapes

            int n = 0;
            foreach (string line in File.ReadAllLines(args.Length > 0 ? args[0] : "strokes.txt"))
            {
                string[] xy = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (xy.Length == 0)
                    continue;
                Point[] pts = new Point[xy.Length];
                for (int i = 0; i < xy.Length; i++)
                {
                    string[] p = xy[i].Split(',');
                    pts[i] = new Point(int.Parse(p[0]), int.Parse(p[1]));
                }
                Stroke stroke = ink.CreateStroke(pts);
                reco.addStroke(stroke);
                Console.WriteLine("stroke " + (++n) + ": " + (kept.Contains(stroke) ? reco.getLastResult().RecoType.ToString() : "dropped (fewer than 10 points)"));
            }

            ArrayList results = reco.getResults();
            RecoArray names = new RecoArray(results.Count);
            for (int i = 0; i < results.Count; i++)
                names.Elements[i] = new RecoString(((RecoComponent)results[i]).RecoType.ToString());
            Console.Write("results:");
            foreach (RecoString s in names.Elements)
                Console.Write(" " + s.RecoTheString);
            Console.WriteLine();

            Form form = new Form();
            form.Text = "RECO";
            form.ClientSize = new Size(600, 200);
            Note note = new Note();
            note.Dock = DockStyle.Fill;
            form.Controls.Add(note);
            form.Show();

            RecoRenderer renderer = new RecoRenderer(note);
            renderer.setRecognizedDataStructure(names);
            note.Paint += delegate { renderer.redraw(); }; //draw again when the window repaints
            renderer.drawDataStructure();
            Application.Run(form);
        }
    }
}
