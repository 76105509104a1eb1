/*
 * Positional record with a single phone number field and value equality.
 */
namespace PotterySaas.Application.Dtos.Auth;

public record OtpRequestDto(
    string PhoneNumber
);
