using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.FileProviders;
using Microsoft.IdentityModel.Tokens;
using PotterySaas.Application.Common;
using PotterySaas.Application.Dtos.Auth;
using PotterySaas.Application.Dtos.TenantSettingsDtos;
using PotterySaas.Application.Dtos.Tenants;
using PotterySaas.Application.Services.Auth;
using PotterySaas.Application.Services.Tenants;
using PotterySaas.Application.Services.TenantSettingsService;
using PotterySaas.Domain.Entities;
using PotterySaas.Infrastructure;
using PotterySaas.Stubs;

var builder = WebApplication.CreateBuilder(args);
var config = builder.Configuration;
var services = builder.Services;
services.AddDbContext<AppDbContext>(o => o.UseNpgsql(config.GetConnectionString("Default")));
services.AddScoped<ICurrentTenantService, CurrentTenantService>();
services.AddSingleton<ISmsSender, SmsSenderStub>();
services.AddSingleton<LocalFileStorage>();
services.AddSingleton<IFileStorage>(sp => sp.GetRequiredService<LocalFileStorage>());
services.AddSingleton<IJwtTokenGenerator, JwtTokenGenerator>();
services.AddScoped<IAuthService, AuthService>();
services.AddScoped<ITenantService, TenantService>();
services.AddScoped<ITenantSettingsService, TenantSettingsService>();
services.AddAuthorization();
services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o =>
{
    o.MapInboundClaims = false;
    o.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = config["Jwt:Issuer"],
        ValidateAudience = false,
        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(config["Jwt:Key"]!))
    };
});

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
    db.Database.EnsureCreated();
    if (!db.Users.Any(u => u.Role == "SuperAdmin"))
    {
        db.Users.Add(new User
        {
            PhoneNumber = config["SuperAdmin:PhoneNumber"]!, FullName = config["SuperAdmin:FullName"] ?? "", Role = "SuperAdmin"
        });
        db.SaveChanges();
    }
}

var uploads = app.Services.GetRequiredService<LocalFileStorage>().Root;
Directory.CreateDirectory(uploads);
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(uploads), RequestPath = "/uploads" });
app.Use(async (context, next) =>
{
    try { await next(); }
    catch (Exception e) when (e is BusinessRuleException or ForbiddenException or NotFoundException or RateLimitException)
    {
        context.Response.StatusCode = e switch
        {
            BusinessRuleException => 400, ForbiddenException => 403, NotFoundException => 404, _ => 429
        };
        await context.Response.WriteAsJsonAsync(new { error = e.Message });
    }
});
app.UseAuthentication();
app.Use(async (context, next) =>
{
    var current = context.RequestServices.GetRequiredService<ICurrentTenantService>();
    var user = context.User;
    if (user.Identity?.IsAuthenticated == true)
    {
        current.SetUser(Guid.Parse(user.FindFirstValue("sub")!), user.FindFirstValue("role"));
        if (user.FindFirstValue("tenant_id") is { } tenantId)
            current.SetTenant(Guid.Parse(tenantId), user.FindFirstValue("tenant_slug"));
    }
    else if (context.Request.Headers["X-Tenant"].FirstOrDefault() is { } slug)
    {
        var tenant = await context.RequestServices.GetRequiredService<AppDbContext>().Tenants
            .FirstOrDefaultAsync(t => t.Slug == slug) ?? throw new NotFoundException($"No tenant '{slug}'.");
        current.SetTenant(tenant.Id, tenant.Slug);
    }
    await next();
});
app.UseAuthorization();

var api = app.MapGroup("/api");
api.MapPost("/auth/request-otp", (OtpRequestDto dto, IAuthService auth, ICurrentTenantService current) =>
    auth.RequestOtpAsync(current.TenantId, dto.PhoneNumber));
api.MapPost("/auth/verify-otp", (OtpVerifyDto dto, IAuthService auth, ICurrentTenantService current) =>
    auth.VerifyOtpAsync(current.TenantId, dto.PhoneNumber, dto.Code));

var secured = api.MapGroup("").RequireAuthorization();
secured.MapGet("/tenants", (ITenantService tenants) => tenants.GetAllAsync());
secured.MapPost("/tenants", (CreateTenantDto dto, ITenantService tenants) => tenants.CreateAsync(dto));
secured.MapPut("/tenants/{id}", (Guid id, UpdateTenantDto dto, ITenantService tenants) => tenants.UpdateAsync(id, dto));

secured.MapGet("/settings", (ITenantSettingsService settings) => settings.GetAsync());
secured.MapPut("/settings", (UpdateTenantSettingsDto dto, ITenantSettingsService settings) => settings.UpdateAsync(dto));

app.Run();
