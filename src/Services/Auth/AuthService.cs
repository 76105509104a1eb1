/*
 * Logs users in with one-time codes sent by SMS. RequestOtpAsync checks that the phone belongs to
 * a user of the given tenant, allows one code per phone per minute, stores a six-digit code valid
 * for two minutes and sends it. VerifyOtpAsync accepts only the newest unused, unexpired code,
 * marks it used and returns a JWT with the user's details.
 */
using System.Security.Cryptography;
using PotterySaas.Application.Dtos.Auth;

namespace PotterySaas.Application.Services.Auth;

public class AuthService(AppDbContext db, ISmsSender sms, IJwtTokenGenerator jwt) : IAuthService
{
    public async Task RequestOtpAsync(Guid? tenantId, string phoneNumber, CancellationToken cancellationToken)
    {
        if (!await db.Users.AnyAsync(u => u.TenantId == tenantId && u.PhoneNumber == phoneNumber))
            throw new NotFoundException("No user has this phone number.");
        var now = DateTime.UtcNow;
        // Counts codes from the last 60 seconds whether used or not, so a second request 30
        // seconds after the first gets a 429.
        if (await db.OtpCodes.AnyAsync(o => o.TenantId == tenantId && o.PhoneNumber == phoneNumber && o.CreatedAt > now.AddSeconds(-60)))
            throw new RateLimitException("Ask again in a minute.");

        // GetInt32 draws 0 to 999999 from a cryptographic generator, and D6 pads the result, so 42
        // becomes 000042.
        var code = RandomNumberGenerator.GetInt32(1_000_000).ToString("D6");
        db.OtpCodes.Add(new OtpCode { TenantId = tenantId, PhoneNumber = phoneNumber, Code = code, CreatedAt = now, ExpiresAt = now.AddMinutes(2) });
        await db.SaveChangesAsync();
        await sms.SendOtpAsync(phoneNumber, code);
    }

    public async Task<AuthResultDto> VerifyOtpAsync(Guid? tenantId, string phoneNumber, string code, CancellationToken cancellationToken)
    {
        // Only the newest live code is compared. After two requests, the older code is rejected
        // even while it is unexpired.
        var otp = await db.OtpCodes
            .Where(o => o.TenantId == tenantId && o.PhoneNumber == phoneNumber && !o.IsUsed && o.ExpiresAt > DateTime.UtcNow)
            .OrderByDescending(o => o.CreatedAt).FirstOrDefaultAsync();
        if (otp == null || otp.Code != code)
            throw new BusinessRuleException("The code is wrong or has expired.");
        // Marked used before the token is issued, so the same code cannot log in twice.
        otp.IsUsed = true;
        await db.SaveChangesAsync();

        var user = await db.Users.Include(u => u.Tenant).FirstAsync(u => u.TenantId == tenantId && u.PhoneNumber == phoneNumber);
        var (token, expiresAt) = jwt.GenerateToken(user);
        return new(token, expiresAt, new(user.Id, user.TenantId, user.FullName, user.PhoneNumber, user.Role));
    }
}
