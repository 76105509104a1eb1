/*
 * Positional record with the name and phone number for a new customer.
 */
namespace PotterySaas.Application.Dtos.Customers;

public record CreateCustomerDto(
    string Name,
    string PhoneNumber
);
