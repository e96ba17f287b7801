/*
 * Turns a Microsoft.Ink Strokes collection into its top recognized string using a
 * RecognizerContext, keeping the text and status from the latest run; if the context cannot be
 * built it stays null and SetStrokes does nothing.
 */
using System;
using Microsoft.Ink;
namespace RecoRecognizer
{
    public class RecoHandWriting
    {
        private RecognizerContext rc;
        private String result;
        private RecognitionStatus recoStatus;
        
        /// <summary>
        /// Leaves result null until SetStrokes succeeds.
        /// </summary>
        public RecoHandWriting()
        {
            try
            {         
               rc = new RecognizerContext();
            }
            catch
            {
                rc = null;
            }

        }

        public RecoHandWriting(Strokes s)
        {
           try
            {          
               rc = new RecognizerContext();
               rc.Strokes = s;
               // Recognizes at once, so any failure here leaves result empty rather than null.
               result = rc.Recognize(out recoStatus).TopString;

            }
           catch
           {
               rc = null;
               result = "";
           }
        }

        public void SetStrokes(Strokes s)
        {
            if(rc != null)
            {
                rc.Strokes = s;
                // Overwrites both result and recoStatus.
                result = rc.Recognize(out recoStatus).TopString;
            }
                
        }

        public String GetRecoHandWritingResult
        {
            get
            {
                return result;
            }
        }

        private String GetRecoHandWritingResultStatus
        {
            get
            {
                return recoStatus.ToString();
            }
        }

    }

}
