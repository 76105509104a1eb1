/*
 * Positional record pairing a phone number with a code, compared by value.
 */
namespace PotterySaas.Application.Dtos.Auth;

public record OtpVerifyDto(
    string PhoneNumber,
    string Code
);
