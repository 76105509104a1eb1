/*
 * Exception carrying just a message; RequireTenantId throws it when no tenant is set.
 */
namespace PotterySaas.Application.Common;

public class ForbiddenException : Exception
{
    public ForbiddenException(string message) : base(message) { }
}
