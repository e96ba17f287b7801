using System;
using System.Media;
using Microsoft.Ink;
using RecoRecognizer;
using RecoRecognizer.Structure;

// A nice AWESOME RECOGNIZER structure to hold array-like stuff

namespace RecoRecognizer.Structure
{
    /// <summary>
    /// Select elements and try to turn them into an Array
    /// </summary>
    public class RecoArray : RecoStructureRecognizer
    {
        /// <summary>
        /// Setting Length does not resize elements, so Length and Elements.Length can differ after
        /// construction.
        /// </summary>
        private int length;
        private RecoStructureRecognizer[] elements;

        /// <summary>
        /// Default constructor
        /// sets length to 0
        /// sets elements to null
        /// </summary>
        public RecoArray()
        {
            length = 0;
            elements = null;
        }

        /// <summary>
        /// Constructs a standard length array
        /// </summary>
        /// <param name="arraySize"></param>
        public RecoArray(int arraySize)
        {
            length = arraySize;

            // For an arraySize of 0 or less the loop never runs and elements stays null, as with
            // the default constructor.
            for (int i = 0; i < length; i++)
            {
                elements = new RecoStructureRecognizer[length];
            }
        }

        /// <summary>
        /// Automatically get the kind of this structure
        /// </summary>
        public override RecoStructureType GetDataStructureType
        {
            get
            {
                return RecoStructureType.ARRAY;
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


        /// <summary>
        /// Automatically get the array elements
        /// </summary>
        public RecoStructureRecognizer[] Elements
        {
            // Returns the array itself, not a copy, so writing into it fills this structure; there
            // is no setter to replace it.
            get
            {
                return elements;
            }
        }

    }
}
