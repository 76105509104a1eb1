/*
 * Contract that turns a User into a token string and its expiry, returned as a tuple.
 */
using PotterySaas.Domain.Entities;

namespace PotterySaas.Application.Services.Auth;

public interface IJwtTokenGenerator
{
    (string Token, DateTime ExpiresAt) GenerateToken(User user);
}
