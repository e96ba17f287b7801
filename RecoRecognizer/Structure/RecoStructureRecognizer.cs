using System.Drawing;

// The base of every recognized structure: what kind it is, and the colour it is drawn in

namespace RecoRecognizer.Structure
{
    /// <summary>
    /// A recognized data structure or string
    /// </summary>
    public abstract class RecoStructureRecognizer
    {
        /// <summary>
        /// The kinds of recognized structures
        /// </summary>
        public enum RecoStructureType
        {
            /// <summary>
            /// Each subclass returns one fixed value from GetDataStructureType; STRING marks a
            /// RecoString.
            /// </summary>
            ARRAY,
            LINKEDLIST,
            TREE,
            STRING
        }

        // The colour the structure is drawn in
        public Color dataStructureColor = Color.Black;

        /// <summary>
        /// Automatically get the kind of this structure
        /// </summary>
        public abstract RecoStructureType GetDataStructureType
        {
            get;
        }
    }
}
