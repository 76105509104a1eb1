/*
 * Positional record of a stored customer, with its id and creation time.
 */
namespace PotterySaas.Application.Dtos.Customers;

public record CustomerDto(
    Guid Id,
    string Name,
    string PhoneNumber,
    DateTime CreatedAt
);
