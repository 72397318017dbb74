// Stand-in for NCMB.NCMBException (NIFCLOUD mobile backend SDK): the error a backend call hands to
// its callback, with the server's message (its error code, e.g. "E401002", is not kept).
using System;

namespace NCMB
{
    public class NCMBException : Exception
    {
        public NCMBException(string errorCode, string errorMessage) : base(errorMessage)
        {
        }

        public string ErrorMessage
        {
            get { return Message; }
        }
    }
}
