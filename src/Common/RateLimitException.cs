/*
 * Exception type that passes its single message to the base Exception.
 */
namespace PotterySaas.Application.Common;

public class RateLimitException : Exception
{
    public RateLimitException(string message) : base(message) { }
}
