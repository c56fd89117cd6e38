// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceInvalidOperationException: what the local store throws when an operation cannot be done (an insert of an id that is already there).
using System;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceInvalidOperationException : InvalidOperationException
    {
        public MobileServiceInvalidOperationException(string message)
            : base(message)
        {
        }
    }
}
