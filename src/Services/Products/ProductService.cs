/*
 * Manages the tenant's products, their images and an Excel export. Create and update both go
 * through Save. Save resolves the seven definition ids by tenant and type, computes SuggestedPrice
 * from five multipliers and the tenant settings, and gives a new product its sequence number and
 * code. Both then reread the product through GetByIdAsync. Products() scopes queries to the
 * caller's tenant, and Find turns a miss into a 404.
 */
using ClosedXML.Excel;
using PotterySaas.Application.Dtos.Products;
using PotterySaas.Application.Services.Coding;
using PotterySaas.Application.Services.Pricing;

namespace PotterySaas.Application.Services.Products;

public class ProductService(AppDbContext db, ICurrentTenantService current, IPriceCalculationService pricing,
    ICodeGenerationService coding, IFileStorage storage) : IProductService
{
    public async Task<List<ProductListItemDto>> GetAllAsync(ProductFilterDto filter, CancellationToken cancellationToken)
    {
        // Status and place match names exactly, and Search matches a substring of the name or the
        // code. Empty filters are skipped, and the newest products come first.
        var query = Products();
        if (!string.IsNullOrEmpty(filter.Status)) query = query.Where(p => p.StatusDefinition.Name == filter.Status);
        if (!string.IsNullOrEmpty(filter.Place)) query = query.Where(p => p.PlaceDefinition.Name == filter.Place);
        if (!string.IsNullOrEmpty(filter.Search))
            query = query.Where(p => p.Name.Contains(filter.Search) || p.Code.Contains(filter.Search));
        return await query.OrderByDescending(p => p.CreatedAt).Select(p => new ProductListItemDto(p.Id, p.Name, p.Code,
            p.SizeDefinition.Name, p.TypeDefinition.Name, p.CreatorDefinition.Name, p.PlaceDefinition.Name,
            p.StatusDefinition.Name, p.BasePrice, p.SuggestedPrice, p.FinalPrice, p.CreatedAt)).ToListAsync();
    }

    public async Task<ProductDto> GetByIdAsync(Guid id, CancellationToken cancellationToken) =>
        await Products().Where(p => p.Id == id).Select(p => new ProductDto(p.Id, p.Name, p.Code,
            p.SizeDefinition.Id, p.SizeDefinition.Name, p.TypeDefinition.Id, p.TypeDefinition.Name,
            p.MethodDefinition.Id, p.MethodDefinition.Name, p.MaterialDefinition.Id, p.MaterialDefinition.Name,
            p.CreatorDefinition.Id, p.CreatorDefinition.Name, p.PlaceDefinition.Id, p.PlaceDefinition.Name,
            p.StatusDefinition.Id, p.StatusDefinition.Name, p.HeightCm, p.DiagonalCm, p.BasePrice, p.SuggestedPrice,
            p.FinalPrice, p.CreatedAt, p.UpdatedAt, p.Images.OrderBy(i => i.SortOrder).Select(i => new ProductImageDto(i.Id, i.Angle, i.S3Url, i.SortOrder)).ToList()))
            .FirstOrDefaultAsync() ?? throw new NotFoundException("Product not found.");

    public async Task<ProductDto> CreateAsync(CreateProductDto dto, CancellationToken cancellationToken)
    {
        // Code starts empty from the entity default, and that empty Code is what tells Save to
        // assign a sequence number and code.
        var product = db.Products.Add(new Product { TenantId = current.RequireTenantId(), CreatedAt = DateTime.UtcNow }).Entity;
        await Save(product, dto);
        return await GetByIdAsync(product.Id, cancellationToken);
    }

    public async Task<ProductDto> UpdateAsync(Guid id, UpdateProductDto dto, CancellationToken cancellationToken)
    {
        // The update DTO is repacked into a CreateProductDto so Save serves both paths. The
        // existing Code is kept because it is no longer empty.
        await Save(await Find(id), new CreateProductDto(dto.Name, dto.SizeDefinitionId,
            dto.TypeDefinitionId, dto.MethodDefinitionId, dto.MaterialDefinitionId, dto.CreatorDefinitionId,
            dto.PlaceDefinitionId, dto.StatusDefinitionId, dto.HeightCm, dto.DiagonalCm, dto.BasePrice, dto.FinalPrice));
        return await GetByIdAsync(id, cancellationToken);
    }

    public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
        var product = await Find(id);
        foreach (var image in await db.ProductImages.Where(i => i.ProductId == id).ToListAsync())
            await storage.DeleteAsync(image.StorageKey);
        db.Products.Remove(product);
        await db.SaveChangesAsync();
    }

    public async Task<ProductImageDto> AddImageAsync(Guid productId, string angle, string fileName, string contentType, Stream content, CancellationToken cancellationToken)
    {
        // Confirms the product belongs to this tenant before any file is written.
        await Find(productId);
        var stored = await storage.SaveAsync(current.TenantSlug!, fileName, contentType, content);
        // SortOrder is one more than the product's highest, or 1 for its first image. The int?
        // cast makes Max yield null when there are no rows, null + 1 stays null, and ?? 1 then
        // applies. With images at 1 and 3, the next image gets 4.
        var image = db.ProductImages.Add(new ProductImage
        {
            ProductId = productId, Angle = angle, S3Url = stored.PublicUrl, StorageKey = stored.StorageKey,
            SortOrder = await db.ProductImages.Where(i => i.ProductId == productId)
                .MaxAsync(i => (int?)i.SortOrder) + 1 ?? 1
        }).Entity;
        await db.SaveChangesAsync();
        return new(image.Id, image.Angle, image.S3Url, image.SortOrder);
    }

    public async Task DeleteImageAsync(Guid productId, Guid imageId, CancellationToken cancellationToken)
    {
        await Find(productId);
        var image = await db.ProductImages.FirstOrDefaultAsync(i => i.Id == imageId && i.ProductId == productId)
            ?? throw new NotFoundException("Image not found.");
        await storage.DeleteAsync(image.StorageKey);
        db.ProductImages.Remove(image);
        await db.SaveChangesAsync();
    }

    public async Task<byte[]> ExportToExcelAsync(ProductFilterDto filter, CancellationToken cancellationToken)
    {
        // Reuses GetAllAsync, so the sheet holds exactly the rows the list would show, below one
        // header row inserted at A1.
        using var workbook = new XLWorkbook();
        var rows = (await GetAllAsync(filter, cancellationToken)).Select(p => new object?[] { p.Code, p.Name, p.SizeName,
            p.TypeName, p.CreatorName, p.PlaceName, p.StatusName, p.BasePrice, p.SuggestedPrice, p.FinalPrice, p.CreatedAt });
        workbook.AddWorksheet("Products").Cell(1, 1).InsertData(rows.Prepend(["Code", "Name", "Size", "Type", "Creator",
            "Place", "Status", "Base price", "Suggested price", "Final price", "Created at"]));
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }

    private IQueryable<Product> Products()
    {
        var tenantId = current.RequireTenantId();
        return db.Products.Where(p => p.TenantId == tenantId);
    }

    private async Task<Product> Find(Guid id) =>
        await Products().FirstOrDefaultAsync(p => p.Id == id) ?? throw new NotFoundException("Product not found.");

    private async Task Save(Product p, CreateProductDto dto)
    {
        // Each lookup must match the id, the product's tenant and the expected type, so a Status
        // id cannot stand in for a Place. The error names the type, as in "Size definition not
        // found."
        async Task<Definition> Definition(Guid id, string type) =>
            await db.Definitions.FirstOrDefaultAsync(d => d.Id == id && d.TenantId == p.TenantId && d.DefinitionType == type)
            ?? throw new NotFoundException($"{type} definition not found.");
        var size = await Definition(dto.SizeDefinitionId, "Size");
        var type = await Definition(dto.TypeDefinitionId, "Type");
        var method = await Definition(dto.MethodDefinitionId, "Method");
        var material = await Definition(dto.MaterialDefinitionId, "Material");
        var creator = await Definition(dto.CreatorDefinitionId, "Creator");
        p.PlaceDefinition = await Definition(dto.PlaceDefinitionId, "Place");
        p.StatusDefinition = await Definition(dto.StatusDefinitionId, "Status");
        // FirstAsync throws when the tenant has no settings row; tenant creation adds one.
        var settings = await db.TenantSettings.FirstAsync(s => s.TenantId == p.TenantId);
        // Only the size, type, method, material and creator multipliers go in, along with the
        // product's BasePrice, the tenant default and the rounding step.
        p.SuggestedPrice = pricing.Calculate(new(dto.BasePrice, settings.DefaultBasePrice,
            size.PriceMultiplier, type.PriceMultiplier, method.PriceMultiplier, material.PriceMultiplier,
            creator.PriceMultiplier, settings.PriceRoundingStep)).SuggestedPrice;
        (p.Name, p.SizeDefinition, p.TypeDefinition, p.MethodDefinition, p.MaterialDefinition, p.CreatorDefinition) =
            (dto.Name, size, type, method, material, creator);
        (p.HeightCm, p.DiagonalCm, p.BasePrice, p.FinalPrice, p.UpdatedAt) =
            (dto.HeightCm, dto.DiagonalCm, dto.BasePrice, dto.FinalPrice, DateTime.UtcNow);
        // Runs only on first save. The number is the tenant's highest plus one, or 1 for its first
        // product, by the same null-to-1 rule as image order. The code is built from the creator,
        // type and size prefixes in that order, plus this number.
        if (p.Code == "")
        {
            p.SequenceNumber = await Products().MaxAsync(x => (int?)x.SequenceNumber) + 1 ?? 1;
            p.Code = coding.GenerateCode(new(creator.CodePrefix, type.CodePrefix, size.CodePrefix, p.SequenceNumber));
        }
        await db.SaveChangesAsync();
    }
}
