using System.Security.Cryptography;
using Microsoft.EntityFrameworkCore;
using PotterySaas.Application.Common;
using PotterySaas.Application.Dtos.Auth;
using PotterySaas.Domain.Entities;
using PotterySaas.Infrastructure;

namespace PotterySaas.Application.Services.Auth;

public class AuthService(AppDbContext db, ISmsSender sms, IJwtTokenGenerator jwt) : IAuthService
{
    public async Task RequestOtpAsync(Guid? tenantId, string phoneNumber, CancellationToken cancellationToken = default)
    {
        if (!await db.Users.AnyAsync(u => u.TenantId == tenantId && u.PhoneNumber == phoneNumber, cancellationToken))
            throw new NotFoundException("No user has this phone number.");
        var now = DateTime.UtcNow;
        if (await db.OtpCodes.AnyAsync(o => o.TenantId == tenantId && o.PhoneNumber == phoneNumber
                && o.CreatedAt > now.AddSeconds(-60), cancellationToken))
            throw new RateLimitException("Wait a minute before asking for another code.");

        var code = RandomNumberGenerator.GetInt32(1_000_000).ToString("D6");
        db.OtpCodes.Add(new OtpCode
        {
            TenantId = tenantId, PhoneNumber = phoneNumber, Code = code, CreatedAt = now, ExpiresAt = now.AddMinutes(2)
        });
        await db.SaveChangesAsync(cancellationToken);
        await sms.SendOtpAsync(phoneNumber, code, cancellationToken);
    }

    public async Task<AuthResultDto> VerifyOtpAsync(Guid? tenantId, string phoneNumber, string code, CancellationToken cancellationToken = default)
    {
        var otp = await db.OtpCodes
            .Where(o => o.TenantId == tenantId && o.PhoneNumber == phoneNumber && !o.IsUsed && o.ExpiresAt > DateTime.UtcNow)
            .OrderByDescending(o => o.CreatedAt)
            .FirstOrDefaultAsync(cancellationToken);
        if (otp == null || otp.Code != code)
            throw new BusinessRuleException("The code is wrong or has expired.");
        otp.IsUsed = true;
        await db.SaveChangesAsync(cancellationToken);

        var user = await db.Users.Include(u => u.Tenant)
            .FirstAsync(u => u.TenantId == tenantId && u.PhoneNumber == phoneNumber, cancellationToken);
        var (token, expiresAt) = jwt.GenerateToken(user);
        return new AuthResultDto(token, expiresAt,
            new UserDto(user.Id, user.TenantId, user.FullName, user.PhoneNumber, user.Role));
    }
}
