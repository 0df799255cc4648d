/*
 * Exception types that the HTTP and token helpers throw to signal no login, a rejected token, a
 * blocked country, or a server error body.
 */
using System;

namespace Tizen.TV.Service.Ambient.Util
{
    class NotLoggedInException : Exception
    {
        public NotLoggedInException() : base()
        {

        }
    }

    class TokenInvalidException : Exception
    {
        public TokenInvalidException() : base()
        {

        }
    }

    class UnSupportedCountryException : Exception
    {
        public UnSupportedCountryException() : base()
        {

        }
    }

    class ErrorCodeException : Exception
    {
        public ErrorCodeException(string er) : base(er)
        {

        }
    }
}
