using System.Media;
using Microsoft.Ink;
using RecoRecognizer;
using RecoRecognizer.Structure;

// A nice AWESOME RECOGNIZER structure to hold linked List-like stuff

namespace RecoRecognizer.Structure
{
    /// <summary>
    /// Select elements and try to turn them into a Linked List
    /// </summary>
    public class RecoLinkedList : RecoStructureRecognizer
    {
        /// <summary>
        /// Stored as given; it is not counted from the nodes, and nothing here keeps it in step
        /// with head or tail.
        /// </summary>
        private int length;
        private LinkedListNode head;
        private LinkedListNode tail;

        /// <summary>
        /// I know what linked lists are
        /// </summary>
        public class LinkedListNode
        {
            // The data for the particular node
            public RecoStructureRecognizer data;
            /// <summary>
            /// Nodes link forward only; the list keeps no back pointers.
            /// </summary>
            public LinkedListNode next;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public RecoLinkedList()
        {
            length = 0;
            head = null;
            tail = null;
        }

        /// <summary>
        /// Constructs a standard length linked List
        /// </summary>
        /// <param name="linkedListSize"></param>
        public RecoLinkedList(int linkedListSize)
        {
            // The size only sets length; no nodes are created, so head and tail start null
            // whatever the size.
            length = linkedListSize;
            head = null;
            tail = null;
        }

        /// <summary>
        /// Automatically set/get the Linked List Head
        /// </summary>
        public LinkedListNode LinkedListHead
        {
            // Setting the head does not touch tail or length; callers keep all three consistent,
            // as the renderer test does by pointing the tail at head.next.
            set
            {
                head = value;
            }

            get
            {
                return head;
            }
        }

        /// <summary>
        /// Automatically set/get the Linked List Tail
        /// </summary>
        public LinkedListNode LinkedListTail
        {
            set
            {
                tail = value;
            }

            get
            {
                return tail;
            }
        }

        /// <summary>
        /// Automatically get the kind of this structure
        /// </summary>
        public override RecoStructureType GetDataStructureType
        {
            get
            {
                return RecoStructureType.LINKEDLIST;
            }
        }

        /// <summary>
        /// Automatically set/get the length 
        /// </summary>
        public int Length
        {
            set
            {
                length = value;
            }

            get
            {
                return length;
            }

        }
    }
}
