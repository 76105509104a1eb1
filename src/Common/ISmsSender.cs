/*
 * Contract for sending a code to a phone number by SMS.
 */
namespace PotterySaas.Application.Common;

public interface ISmsSender
{
    Task SendOtpAsync(string phoneNumber, string code, CancellationToken cancellationToken = default);
}
