/*
 * Positional record with value equality, holding a token, its expiry time and the user.
 */
namespace PotterySaas.Application.Dtos.Auth;

public record AuthResultDto(
    string Token,
    DateTime ExpiresAt,
    UserDto User
);
