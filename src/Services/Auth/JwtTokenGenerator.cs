using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using PotterySaas.Domain.Entities;

namespace PotterySaas.Application.Services.Auth;

public class JwtTokenGenerator(IConfiguration config) : IJwtTokenGenerator
{
    public (string Token, DateTime ExpiresAt) GenerateToken(User user)
    {
        var expiresAt = DateTime.UtcNow.AddMinutes(config.GetValue<int>("Jwt:ExpiresMinutes"));
        var claims = new List<Claim> { new("sub", user.Id.ToString()), new("role", user.Role) };
        if (user.Tenant != null)
        {
            claims.Add(new("tenant_id", user.Tenant.Id.ToString()));
            claims.Add(new("tenant_slug", user.Tenant.Slug));
        }
        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(config["Jwt:Key"]!));
        var token = new JwtSecurityToken(config["Jwt:Issuer"], null, claims, null, expiresAt,
            new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
        return (new JwtSecurityTokenHandler().WriteToken(token), expiresAt);
    }
}
