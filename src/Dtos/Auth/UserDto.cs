/*
 * Positional record of a user; TenantId is nullable, so a user may have none.
 */
namespace PotterySaas.Application.Dtos.Auth;

public record UserDto(
    Guid Id,
    Guid? TenantId,
    string FullName,
    string PhoneNumber,
    string Role
);
