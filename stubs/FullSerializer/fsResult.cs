// Stand-in for the FullSerializer library: the outcome of a (de)serialization step.
using System;

namespace FullSerializer
{
    public struct fsResult
    {
        private bool failed;
        private string message;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string message)
        {
            return new fsResult { failed = true, message = message };
        }

        public bool Succeeded { get { return !failed; } }
        public bool Failed { get { return failed; } }

        /// <summary>Fails when either part failed; messages are joined.</summary>
        public static fsResult operator +(fsResult a, fsResult b)
        {
            string joined = a.message == null ? b.message : b.message == null ? a.message : a.message + "\n" + b.message;
            return new fsResult { failed = a.failed || b.failed, message = joined };
        }

        /// <summary>Throws on failure, returns this result otherwise.</summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (failed)
            {
                throw new Exception("FullSerializer: " + message);
            }
            return this;
        }
    }
}
