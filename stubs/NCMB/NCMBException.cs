// Stand-in for NCMB.NCMBException (NIFCLOUD mobile backend SDK): the error a backend call hands to
// its callback, with the server's error code (e.g. "E401002") and message.
using System;

namespace NCMB
{
    public class NCMBException : Exception
    {
        public NCMBException(string errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }

        public string ErrorMessage
        {
            get { return Message; }
        }
    }
}
