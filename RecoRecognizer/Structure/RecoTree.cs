using System.Collections;
using System.Drawing;
using System.Media;
using Microsoft.Ink;
using RecoRecognizer;
using RecoRecognizer.Structure;

// A nice AWESOME RECOGNIZER structure to hold tree-like stuff

namespace RecoRecognizer.Structure
{
    /// <summary>
    /// Select elements and try to turn them into a Tree
    /// </summary>
    public class RecoTree : RecoStructureRecognizer
    {
        private TreeNode root;
        /// <summary>
        /// Stored as given; it is not counted from the nodes under root.
        /// </summary>
        private int size;

        /// <summary>
        /// I know what trees are
        /// </summary>
        public class TreeNode
        {
            // The data for the particular node
            public RecoStructureRecognizer data;
            /// <summary>
            /// Starts null and holds TreeNode entries untyped, so readers cast them back and must
            /// allow for a null list.
            /// </summary>
            public ArrayList children;
            /// <summary>
            /// Nothing in this class sets it; it stays an empty Rectangle unless a caller fills it.
            /// </summary>
            public Rectangle boundingBox;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public RecoTree()
        {
            size = 0;
            root = null;
        }

        /// <summary>
        /// Constructs a standard size tree
        /// </summary>
        /// <param name="treeSize"></param>
        public RecoTree(int treeSize)
        {
            // The size only sets size; no nodes are created, so root stays null.
            size = treeSize;
            root = null;
        }

        /// <summary>
        /// Automatically set/get the tree root
        /// </summary>
        public TreeNode TreeRoot
        {
            set
            {
                root = value;
            }

            get
            {
                return root;
            }

        }
        /// <summary>
        /// Automatically get the kind of this structure
        /// </summary>
        public override RecoStructureType GetDataStructureType
        {
            get
            {
                return RecoStructureType.TREE;
            }
        }

        /// <summary>
        /// Automatically set/get the tree size
        /// </summary>
        public int TreeSize
        {
            set
            {
                size = value;
            }

            get
            {
                return size;
            }
        }
        
    }


}
