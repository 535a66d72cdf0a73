/*
 * Exception type that HttpUtil4Api throws for configuration and service-name lookup failures.
 */
using System;

namespace Alvorio.Minonor.Api.ztb.api.client.exception
{
    public class ApiClientException : System.Exception
    {
        public ApiClientException() : base()
        {

        }

        public ApiClientException(string message) : base(message)
        {
        
        }

    }
}
