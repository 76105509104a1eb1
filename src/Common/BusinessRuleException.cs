/*
 * Exception type that carries only a message, passed to the base Exception.
 */
namespace PotterySaas.Application.Common;

public class BusinessRuleException : Exception
{
    public BusinessRuleException(string message) : base(message) { }
}
