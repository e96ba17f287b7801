/*
 * Shows a 400 by 500 form filled by a Note and has a RecoRenderer draw a structure on it. It then
 * copies the Note's area of the screen into a bitmap and tests pixels there. Look must follow each
 * drawing call, because Drawn reads only the last copy. The checks need a live display with the
 * window uncovered, and each test disposes its own form.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Agilix.Ink.Note;
using RecoGraphics;
using RecoRecognizer.Structure;
using Xunit;

namespace RecoTests
{
    /*
     * draws on a Note shown in a window and reads the pixels back from the screen;
     * on a 400 wide Note an array of three one-letter cells has its cells at x = 162, 187, 212, y = 40, 25 square
     */
    public class RendererTests : System.IDisposable
    {
        Form form = new Form();
        Note note = new Note();
        RecoRenderer renderer;
        Bitmap shot;

        public RendererTests()
        {
            form.ClientSize = new Size(400, 500);
            note.Dock = DockStyle.Fill;
            form.Controls.Add(note);
            form.Show();
            // lets the form handle its pending show and layout messages, so the Note has its
            // docked size before the renderer is made.
            Application.DoEvents();
            renderer = new RecoRenderer(note);
        }

        public void Dispose()
        {
            form.Dispose();
        }

        void Look()
        {
            Application.DoEvents();
            // CopyFromScreen works in screen coordinates, so the Note's client area is converted
            // first; bitmap pixel (0,0) is then the Note's top-left corner.
            Rectangle r = note.RectangleToScreen(note.ClientRectangle);
            shot = new Bitmap(r.Width, r.Height);
            using (Graphics g = Graphics.FromImage(shot))
                g.CopyFromScreen(r.Location, Point.Empty, r.Size);
        }

        // whether any pixel around (x, y) is drawn on
        bool Drawn(int x, int y)
        {
            // a 3 by 3 block gives one pixel of slack either way, and a pixel counts as drawn when
            // it is darker than half brightness.
            for (int i = x - 1; i <= x + 1; i++)
                for (int j = y - 1; j <= y + 1; j++)
                    if (shot.GetPixel(i, j).GetBrightness() < 0.5)
                        return true;
            return false;
        }

        static RecoArray Array(params RecoStructureRecognizer[] elements)
        {
            RecoArray array = new RecoArray(elements.Length);
            elements.CopyTo(array.Elements, 0);
            return array;
        }

        void Draw(RecoStructureRecognizer s)
        {
            renderer.setRecognizedDataStructure(s);
            renderer.drawDataStructure();
            Look();
        }

        [Fact]
        public void AnArrayIsDrawnWithANestedStructureSmallerUnderItsPointerArrow()
        {
            Draw(Array(new RecoString("a"), Array(new RecoString("b"), new RecoString("c")), new RecoString("d")));
            // with cells at x 162, 187 and 212, y 40, each 25 square, these points lie on the top
            // edge, on the bottom edge at y 65, and on the outer sides at x 162 and 237.
            Assert.True(Drawn(170, 40) && Drawn(230, 65) && Drawn(162, 50) && Drawn(237, 50));
            // below the middle cell, whose centre is at x 199.5, lies the pointer arrow.
            Assert.True(Drawn(199, 100));
            // the smaller nested array has its top and bottom at y 132 and 147 and a side at x
            // 221, with nothing at x 230 or at y 160.
            Assert.True(Drawn(196, 132) && Drawn(196, 147) && Drawn(221, 140));
            Assert.False(Drawn(230, 140) || Drawn(199, 160) || Drawn(300, 300));
        }

        [Fact]
        public void ALinkedListIsDrawnAsNodesAndArrowsWithASlashInTheTail()
        {
            RecoLinkedList list = new RecoLinkedList(2);
            list.LinkedListHead = new RecoLinkedList.LinkedListNode();
            list.LinkedListHead.data = new RecoString("x");
            list.LinkedListHead.next = new RecoLinkedList.LinkedListNode();
            list.LinkedListHead.next.data = new RecoString("y");
            list.LinkedListTail = list.LinkedListHead.next;
            Draw(list);
            Assert.True(Drawn(145, 40) && Drawn(145, 60) && Drawn(145, 80) && Drawn(225, 80));
            Assert.True(Drawn(190, 70) && Drawn(210, 50));
            Assert.True(Drawn(240, 70));
            Assert.False(Drawn(160, 70));
        }

        [Fact]
        public void ATreeIsDrawnAsRoundNodesWithLinesToTheChildren()
        {
            RecoTree tree = new RecoTree(3);
            tree.TreeRoot = new RecoTree.TreeNode();
            tree.TreeRoot.data = new RecoString("r");
            tree.TreeRoot.children = new ArrayList();
            foreach (string name in new[] { "k", "m" })
            {
                RecoTree.TreeNode child = new RecoTree.TreeNode();
                child.data = new RecoString(name);
                tree.TreeRoot.children.Add(child);
            }
            Draw(tree);
            // the root is at (200,40) and the children at (130,115) and (270,115), joined by lines
            // through (172,85) and (227,85); the point between those lines, (200,85), stays blank.
            Assert.True(Drawn(200, 40) && Drawn(130, 115) && Drawn(270, 115));
            Assert.True(Drawn(172, 85) && Drawn(227, 85));
            Assert.False(Drawn(187, 43) || Drawn(200, 85));

            // a node holding a nested structure still has its children measured and their strings drawn
            tree.TreeRoot.data = Array(new RecoString("z"));
            ((RecoTree.TreeNode)tree.TreeRoot.children[1]).data = new RecoString("mmmmm");
            Draw(tree);
            // with the root holding an array and the second child's string longer, ink still shows
            // at (102,115) and (129,115) on the children's row.
            Assert.True(Drawn(102, 115) && Drawn(129, 115));
        }

        [Fact]
        public void ZoomAndPanMoveTheDrawingAndResetBringsItBack()
        {
            Draw(Array(new RecoString("a"), new RecoString("b"), new RecoString("c")));
            // zoomed in, the left side at (162,50) is still drawn, but the top edge has moved off
            // (170,40).
            renderer.zoomIn();
            Look();
            Assert.True(Drawn(162, 50));
            Assert.False(Drawn(170, 40));

            renderer.resetTransformation();
            renderer.translateRight();
            renderer.translateDown();
            Look();
            // after a reset and one step right and down, (152,32) is dark; one step left and up
            // clears it and shows the left side at (162,42).
            Assert.True(Drawn(152, 32));
            renderer.translateLeft();
            renderer.translateUp();
            Look();
            Assert.False(Drawn(152, 32));
            Assert.True(Drawn(162, 42));

            renderer.clearScreen();
            Look();
            Assert.False(Drawn(162, 42));
        }

        [Fact]
        public void ZoomingInStopsAtTheMaximumZoomFactor()
        {
            Draw(Array(new RecoString("a"), new RecoString("b"), new RecoString("c")));
            // after eleven zoomIn calls, the drawing at the capped zoom reaches (300,372).
            for (int i = 0; i <= 10; i++)
                renderer.zoomIn();
            Look();
            Assert.True(Drawn(300, 372));
        }
    }
}
