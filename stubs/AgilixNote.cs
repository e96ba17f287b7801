// Stand-in for the Agilix ink note control (Agilix.Ink.Note.Note): a plain Windows Forms panel
// that RecoRenderer draws on through CreateGraphics, Width and Height.
using System.Windows.Forms;

namespace Agilix.Ink.Note
{
    public class Note : Panel
    {
    }
}
