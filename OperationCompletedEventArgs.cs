/*
 * Event arguments that carry the IAsyncResult of a finished asynchronous operation, set by the
 * constructor and readable or replaceable afterwards.
 */
using System;

namespace Avatar_Showdown
{
    class OperationCompletedEventArgs : EventArgs
    {
        private IAsyncResult asyncResult;

        public IAsyncResult AsyncResult
        {
            get { return asyncResult; }
            set { asyncResult = value; }
        }

        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }
    }
}
