using System;
using System.Media;
using Microsoft.Ink;
using RecoRecognizer;
using RecoRecognizer.Structure;

// A nice AWESOME RECOGNIZER structure to hold strings

namespace RecoRecognizer.Structure
{
    /// <summary>
    /// Holds a recognized string
    /// </summary>
    public class RecoString : RecoStructureRecognizer
    {
        // String is the string containing the text
        // for the recognized string
        private String recoString; 
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public RecoString()
        {
            // With no text given, RecoTheString returns null, and there is no setter to fill it
            // later.
            recoString = null;
        }

        /// <summary>
        /// Sets the private recoString to the recognized string
        /// </summary>
        /// <param name="recoString"></param>
        public RecoString(String recoString)
        {
            // Stored as given, null included; the text cannot be changed after construction.
            this.recoString = recoString; 
        }

        /// <summary>
        /// Automatically get the kind of this structure
        /// </summary>
        public override RecoStructureType GetDataStructureType
        {
            get
            {
                return RecoStructureType.STRING;
            }
        }

        /// <summary>
        /// Automatically get the recognized string
        /// </summary>
        public String RecoTheString
         {
             get
             {
                 return recoString;
             }
         }
    }
}
