/*
 * Configures the web host, seeds the database and maps the API endpoints onto the service classes.
 * At startup, services are registered by convention, the schema is created and a super admin is
 * added. Two middlewares then run on each request. The first turns the domain exceptions into JSON
 * errors with status codes; the second copies the caller's user and tenant, from token claims or
 * an X-Tenant header, into the scoped current-tenant service. Routes under /api need
 * authorization, except the two anonymous OTP endpoints.
 */
using System.Security.Claims;
using Microsoft.Extensions.FileProviders;
using PotterySaas.Application.Dtos.Auth;
using PotterySaas.Application.Dtos.Customers;
using PotterySaas.Application.Dtos.Definitions;
using PotterySaas.Application.Dtos.Invoices;
using PotterySaas.Application.Dtos.Products;
using PotterySaas.Application.Dtos.TenantSettingsDtos;
using PotterySaas.Application.Dtos.Tenants;
using PotterySaas.Application.Services.Auth;
using PotterySaas.Application.Services.Customers;
using PotterySaas.Application.Services.Dashboard;
using PotterySaas.Application.Services.Definitions;
using PotterySaas.Application.Services.Invoices;
using PotterySaas.Application.Services.Products;
using PotterySaas.Application.Services.TenantSettingsService;
using PotterySaas.Application.Services.Tenants;
using PotterySaas.Stubs;

var builder = WebApplication.CreateBuilder(args);
var config = builder.Configuration;
var services = builder.Services;
services.AddDbContext<AppDbContext>(o => o.UseNpgsql(config.GetConnectionString("Default")));
services.AddScoped<ICurrentTenantService, CurrentTenantService>();
services.AddSingleton<ISmsSender, SmsSenderStub>();
// Built eagerly rather than resolved from the container, so that its Root can be created and
// served as the upload folder after the app is built.
var files = new LocalFileStorage(config);
services.AddSingleton<IFileStorage>(files);
// Each service stands beside its interface I{Name}.
foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => t.Namespace?.Contains(".Services") == true))
    if (type.GetInterface("I" + type.Name) is { } contract) services.AddScoped(contract, type);
services.AddAuthorization();
// Tokens are checked against the configured issuer and the same key that JwtTokenGenerator signs
// with. Audience is not validated because tokens are issued without one.
services.AddAuthentication().AddJwtBearer(o =>
{
    // Keeps the short claim names such as sub and role, so the tenant middleware can read them as
    // written.
    o.MapInboundClaims = false;
    o.TokenValidationParameters = new()
    {
        ValidIssuer = config["Jwt:Issuer"], ValidateAudience = false,
        IssuerSigningKey = JwtTokenGenerator.SigningKey(config)
    };
});

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
    // Creates the schema from the model when the database does not exist; it applies no
    // migrations.
    db.Database.EnsureCreated();
    // Adds a tenantless super admin from configuration only when none exists, so restarts add no
    // duplicates.
    if (!db.Users.Any(u => u.Role == "SuperAdmin"))
        db.Users.Add(new User { PhoneNumber = config["SuperAdmin:PhoneNumber"]!, FullName = config["SuperAdmin:FullName"]!, Role = "SuperAdmin" });
    db.SaveChanges();
}

// The folder must exist before the file provider is built over it. Files under it are served at
// /uploads.
Directory.CreateDirectory(files.Root);
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(files.Root), RequestPath = "/uploads" });
// Maps the four domain exceptions to 400, 403, 404 and 429 with an { error } body. Any other
// exception passes through unchanged.
app.Use(async (context, next) =>
{
    try { await next(); }
    catch (Exception e) when (e is BusinessRuleException or ForbiddenException or NotFoundException or RateLimitException)
    {
        context.Response.StatusCode = e switch { BusinessRuleException => 400, ForbiddenException => 403, NotFoundException => 404, _ => 429 };
        await context.Response.WriteAsJsonAsync(new { error = e.Message });
    }
});
// The host runs authentication before these, so the token's claims are read here.
app.Use(async (context, next) =>
{
    // The service is scoped, so the values set here are the ones that services resolved later in
    // this request see.
    var current = context.RequestServices.GetRequiredService<ICurrentTenantService>();
    var user = context.User;
    // A signed-in caller's tenant comes only from the token. The X-Tenant header is read only when
    // there is no sub claim, as before login.
    if (user.FindFirstValue("sub") is { } userId)
    {
        current.SetUser(Guid.Parse(userId), user.FindFirstValue("role"));
        if (user.FindFirstValue("tenant_id") is { } tenantId)
            current.SetTenant(Guid.Parse(tenantId), user.FindFirstValue("tenant_slug"));
    }
    else if (context.Request.Headers["X-Tenant"].FirstOrDefault() is { } slug)
    {
        // An unknown slug ends the request with a 404 through the error middleware before any
        // endpoint runs.
        var tenant = await context.RequestServices.GetRequiredService<AppDbContext>().Tenants
            .FirstOrDefaultAsync(t => t.Slug == slug) ?? throw new NotFoundException($"No tenant '{slug}'.");
        current.SetTenant(tenant.Id, tenant.Slug);
    }
    await next();
});

var api = app.MapGroup("/api").RequireAuthorization();
// Callers have no token yet, so the tenant can come only from the X-Tenant header.
api.MapPost("/auth/request-otp", (OtpRequestDto dto, IAuthService auth, ICurrentTenantService current) =>
    auth.RequestOtpAsync(current.TenantId, dto.PhoneNumber)).AllowAnonymous();
api.MapPost("/auth/verify-otp", (OtpVerifyDto dto, IAuthService auth, ICurrentTenantService current) =>
    auth.VerifyOtpAsync(current.TenantId, dto.PhoneNumber, dto.Code)).AllowAnonymous();

api.MapGet("/tenants", (ITenantService tenants) => tenants.GetAllAsync());
api.MapPost("/tenants", (CreateTenantDto dto, ITenantService tenants) => tenants.CreateAsync(dto));
api.MapPut("/tenants/{id}", (Guid id, UpdateTenantDto dto, ITenantService tenants) => tenants.UpdateAsync(id, dto));

api.MapGet("/settings", (ITenantSettingsService settings) => settings.GetAsync());
api.MapPut("/settings", (UpdateTenantSettingsDto dto, ITenantSettingsService settings) => settings.UpdateAsync(dto));

// type is bound from the query string and must equal DefinitionType exactly.
api.MapGet("/definitions", (string type, IDefinitionService definitions) => definitions.GetAllAsync(type));
api.MapPost("/definitions", (CreateDefinitionDto dto, IDefinitionService definitions) => definitions.CreateAsync(dto));
api.MapPut("/definitions/{id}", (Guid id, UpdateDefinitionDto dto, IDefinitionService definitions) =>
    definitions.UpdateAsync(id, dto));
api.MapDelete("/definitions/{id}", (Guid id, IDefinitionService definitions) => definitions.DeleteAsync(id));

api.MapGet("/products", ([AsParameters] ProductFilterDto filter, IProductService products) => products.GetAllAsync(filter));
api.MapGet("/products/export", async ([AsParameters] ProductFilterDto filter, IProductService products) =>
    Results.File(await products.ExportToExcelAsync(filter),
        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "products.xlsx"));
api.MapGet("/products/{id}", (Guid id, IProductService products) => products.GetByIdAsync(id));
api.MapPost("/products", (CreateProductDto dto, IProductService products) => products.CreateAsync(dto));
api.MapPut("/products/{id}", (Guid id, UpdateProductDto dto, IProductService products) => products.UpdateAsync(id, dto));
api.MapDelete("/products/{id}", (Guid id, IProductService products) => products.DeleteAsync(id));
api.MapPost("/products/{id}/images", async (Guid id, HttpRequest request, IProductService products) =>
{
    // Expects a multipart form carrying the upload in a field named file and the angle as a text
    // field.
    var form = await request.ReadFormAsync();
    var file = form.Files["file"]!;
    return await products.AddImageAsync(id, form["angle"].ToString(), file.FileName, file.ContentType, file.OpenReadStream());
});
api.MapDelete("/products/{id}/images/{imageId}", (Guid id, Guid imageId, IProductService products) =>
    products.DeleteImageAsync(id, imageId));

// phone is bound from the query string; a missing customer becomes a 404 rather than an empty
// body.
api.MapGet("/customers", async (string phone, ICustomerService customers) =>
    await customers.FindByPhoneAsync(phone) ?? throw new NotFoundException("No customer has this phone number."));
api.MapPost("/customers", (CreateCustomerDto dto, ICustomerService customers) => customers.CreateAsync(dto));

api.MapGet("/invoices", (IInvoiceService invoices) => invoices.GetAllAsync());
api.MapGet("/invoices/{id}", (Guid id, IInvoiceService invoices) => invoices.GetByIdAsync(id));
api.MapPost("/invoices", (CreateInvoiceDto dto, IInvoiceService invoices, ICurrentTenantService current) =>
    invoices.CreateAsync(dto, current.UserId!.Value));
api.MapPost("/invoices/{id}/cancel", (Guid id, IInvoiceService invoices, ICurrentTenantService current) =>
    invoices.CancelAsync(id, current.UserId!.Value));

api.MapGet("/dashboard", (IDashboardService dashboard) => dashboard.GetSummaryAsync());

app.Run();
