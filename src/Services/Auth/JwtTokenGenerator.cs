/*
 * Builds the HMAC-SHA256 signed JWT returned at login. SigningKey is shared with the bearer
 * validation set up at startup, so both sides use the Jwt:Key bytes.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace PotterySaas.Application.Services.Auth;

public class JwtTokenGenerator(IConfiguration config) : IJwtTokenGenerator
{
    public (string Token, DateTime ExpiresAt) GenerateToken(User user)
    {
        var expiresAt = DateTime.UtcNow.AddMinutes(config.GetValue<int>("Jwt:ExpiresMinutes"));
        List<Claim> claims = [new("sub", user.Id.ToString()), new("role", user.Role)];
        // Tenant must be loaded with the user, as VerifyOtpAsync does with Include; otherwise the
        // tenant claims are left out.
        if (user.Tenant != null) claims.AddRange([new("tenant_id", user.Tenant.Id.ToString()), new("tenant_slug", user.Tenant.Slug)]);
        var token = new JwtSecurityToken(config["Jwt:Issuer"], null, claims, null, expiresAt,
            new SigningCredentials(SigningKey(config), SecurityAlgorithms.HmacSha256));
        return (new JwtSecurityTokenHandler().WriteToken(token), expiresAt);
    }

    public static SymmetricSecurityKey SigningKey(IConfiguration config) => new(Encoding.UTF8.GetBytes(config["Jwt:Key"]!));
}
