/*
 * Entity classes stored through the database context. Most of them carry a TenantId, and the
 * services filter on it so each tenant reads only its own rows. A product points at seven
 * Definition rows, one per DefinitionType, and their multipliers and code prefixes drive its
 * suggested price and code. An invoice links a customer to products, each item with its own price.
 */
namespace PotterySaas.Domain.Entities;

public class Tenant
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public string BrandName { get; set; } = "";
    public string LogoUrl { get; set; } = "";
    /// <summary>
    /// Made unique by the context's index. It arrives as the X-Tenant header or the tenant_slug
    /// claim, and it is passed to file storage when images are saved.
    /// </summary>
    public string Slug { get; set; } = "";
    public DateTime CreatedAt { get; set; }
    public bool IsActive { get; set; }
}

public class TenantSettings
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public decimal? DefaultBasePrice { get; set; }
    public decimal PriceRoundingStep { get; set; }
    public string? CodePattern { get; set; }
}

public class User
{
    public Guid Id { get; set; }
    /// <summary>
    /// Null for the super admin seeded at startup; users created with a tenant get its id.
    /// </summary>
    public Guid? TenantId { get; set; }
    public Tenant? Tenant { get; set; }
    public string FullName { get; set; } = "";
    public string PhoneNumber { get; set; } = "";
    /// <summary>
    /// Compared as plain text: "SuperAdmin" for the seeded user, "Admin" for a tenant admin created
    /// along with its tenant.
    /// </summary>
    public string Role { get; set; } = "";
}

public class OtpCode
{
    public Guid Id { get; set; }
    public Guid? TenantId { get; set; }
    public string PhoneNumber { get; set; } = "";
    /// <summary>
    /// Six digits, zero-padded. It is valid until ExpiresAt, which is set two minutes after
    /// CreatedAt, and it is spent once IsUsed is set.
    /// </summary>
    public string Code { get; set; } = "";
    public DateTime CreatedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public bool IsUsed { get; set; }
}

public class Definition
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    /// <summary>
    /// Matched exactly. Product saving looks up "Size", "Type", "Method", "Material", "Creator",
    /// "Place" and "Status".
    /// </summary>
    public string DefinitionType { get; set; } = "";
    public string Name { get; set; } = "";
    /// <summary>
    /// Goes into the price calculation only for size, type, method, material and creator
    /// definitions.
    /// </summary>
    public decimal PriceMultiplier { get; set; }
    public string CodePrefix { get; set; } = "";
    public int SortOrder { get; set; }
    public bool IsActive { get; set; }
}

public class Product
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string Name { get; set; } = "";
    public string Code { get; set; } = "";
    public int SequenceNumber { get; set; }
    public Definition SizeDefinition { get; set; } = null!;
    public Definition TypeDefinition { get; set; } = null!;
    public Definition MethodDefinition { get; set; } = null!;
    public Definition MaterialDefinition { get; set; } = null!;
    public Definition CreatorDefinition { get; set; } = null!;
    public Definition PlaceDefinition { get; set; } = null!;
    public Definition StatusDefinition { get; set; } = null!;
    public decimal HeightCm { get; set; }
    public decimal DiagonalCm { get; set; }
    /// <summary>
    /// Passed, together with the tenant's DefaultBasePrice, to the calculation that yields
    /// SuggestedPrice. FinalPrice is taken as given and never computed.
    /// </summary>
    public decimal? BasePrice { get; set; }
    public decimal SuggestedPrice { get; set; }
    public decimal? FinalPrice { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public List<ProductImage> Images { get; set; } = [];
}

public class ProductImage
{
    public Guid Id { get; set; }
    public Guid ProductId { get; set; }
    public string Angle { get; set; } = "";
    public string S3Url { get; set; } = "";
    public string StorageKey { get; set; } = "";
    public int SortOrder { get; set; }
}

public class Customer
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string Name { get; set; } = "";
    public string PhoneNumber { get; set; } = "";
    public DateTime CreatedAt { get; set; }
}

public class Invoice
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public Guid CustomerId { get; set; }
    public Customer Customer { get; set; } = null!;
    public DateTime Date { get; set; }
    public decimal TotalPrice { get; set; }
    /// <summary>
    /// "Issued" on creation and "Canceled" after cancellation. TotalPrice is the sum of the item
    /// prices at creation.
    /// </summary>
    public string Status { get; set; } = "";
    public DateTime? CanceledAt { get; set; }
    public Guid? CanceledByUserId { get; set; }
    public Guid CreatedByUserId { get; set; }
    public List<InvoiceItem> Items { get; set; } = [];
}

public class InvoiceItem
{
    public Guid Id { get; set; }
    public Guid ProductId { get; set; }
    public Product Product { get; set; } = null!;
    public decimal Price { get; set; }
}
