/*
 * Exception type holding only a message, handed to the base Exception.
 */
namespace PotterySaas.Application.Common;

public class NotFoundException : Exception
{
    public NotFoundException(string message) : base(message) { }
}
