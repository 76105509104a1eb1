/*
 * Two-step code login contract: RequestOtpAsync for a phone number, then VerifyOtpAsync with the
 * code, which returns a token, its expiry and the user. tenantId may be null in both calls.
 */
using PotterySaas.Application.Dtos.Auth;

namespace PotterySaas.Application.Services.Auth;

public interface IAuthService
{
    Task RequestOtpAsync(Guid? tenantId, string phoneNumber, CancellationToken cancellationToken = default);
    Task<AuthResultDto> VerifyOtpAsync(Guid? tenantId, string phoneNumber, string code, CancellationToken cancellationToken = default);
}
