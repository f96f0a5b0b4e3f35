// Stand-in for the Discord Game SDK's Result codes and the exception that carries one.
using System;

namespace Discord
{
    public enum Result
    {
        Ok = 0,
        ServiceUnavailable = 1,
        InvalidVersion = 2,
        InternalError = 4,
        NotFound = 9,
        NotRunning = 27
    }

    public class ResultException : Exception
    {
        public readonly Result Result;

        public ResultException(Result result) : base(result.ToString())
        {
            Result = result;
        }
    }
}
