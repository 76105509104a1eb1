/*
 * Carries one invoice line's input: which product, at what price.
 */
using System;

namespace PotterySaas.Application.Dtos.Invoices
{
    public record InvoiceItemInputDto(
        Guid ProductId,
        decimal Price
    );
}
