/*
 * Drives the whole back end through HTTP, one scenario per test, against a real PostgreSQL
 * database. TestApp hosts the app in memory and puts itself in as the SMS sender, so each texted
 * one-time code lands in Codes. Login replays request and verify with that code to get a client
 * that carries a bearer token. Most tests start from Shop, which makes a fresh tenant with its own
 * definitions so that counts and product codes don't mix across tests. The super-admin client is
 * made once and reused. Read and Status turn a pending response into a parsed body or a bare
 * status code.
 */
using System.Net.Http.Json;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PotterySaas.Application.Common;
using PotterySaas.Application.Dtos.Auth;
using PotterySaas.Application.Dtos.Customers;
using PotterySaas.Application.Dtos.Dashboard;
using PotterySaas.Application.Dtos.Definitions;
using PotterySaas.Application.Dtos.Invoices;
using PotterySaas.Application.Dtos.Products;
using PotterySaas.Application.Dtos.TenantSettingsDtos;
using PotterySaas.Application.Dtos.Tenants;
using PotterySaas.Infrastructure;

namespace PotterySaas.Tests;

/// <summary>
/// xUnit makes one TestApp for this class and shares it, so all these tests run on one database and
/// one Codes dictionary; each keeps apart by making its own tenant.
/// </summary>
public class ApiTests(TestApp app) : IClassFixture<TestApp>
{
    [Fact]
    public async Task SuperAdminMakesATenantWhoseAdminLogsInWithTheTextedCodeAndSetsItsSettings()
    {
        var root = await app.SuperAdmin();
        // The fourth argument is the slug that the X-Tenant header names below, and the last is
        // the phone of the tenant's admin.
        var clay = await root.PostAsJsonAsync("/api/tenants", new CreateTenantDto("Clay", "", "", "clay", "Ann", "+2")).Read<TenantDto>();
        // Reusing the slug "clay" is expected to be refused with 400.
        Assert.Equal(400, await root.PostAsJsonAsync("/api/tenants", new CreateTenantDto("Again", "", "", "clay")).Status());
        await root.PutAsJsonAsync($"/api/tenants/{clay.Id}", new UpdateTenantDto("Clay 2", "", null, true));
        Assert.Contains("Clay 2", (await root.GetFromJsonAsync<List<TenantDto>>("/api/tenants"))!.Select(t => t.Name));

        var client = app.CreateClient();
        client.DefaultRequestHeaders.Add("X-Tenant", "clay");
        var phone = new { phoneNumber = "+2" };
        await client.PostAsJsonAsync("/api/auth/request-otp", phone);
        // A second request for the same phone straight after the first is expected to be
        // rate-limited.
        Assert.Equal(429, await client.PostAsJsonAsync("/api/auth/request-otp", phone).Status());
        // Appending "0" makes the texted code wrong, so verification must fail.
        Assert.Equal(400, await client.PostAsJsonAsync("/api/auth/verify-otp", new { phone.phoneNumber, code = app.Codes["+2"] + "0" }).Status());
        var admin = await app.Login("+2", "clay"); // its own request is refused; it verifies the code texted above
        // A tenant admin is expected to be forbidden from the super admin's tenant list.
        Assert.Equal(403, await admin.GetAsync("/api/tenants").Status());
        await admin.PutAsJsonAsync("/api/settings", new UpdateTenantSettingsDto(40, 5, "X"));
        Assert.Equal(new(40, 5, "X"), await admin.GetFromJsonAsync<TenantSettingsDto>("/api/settings"));
    }

    [Fact]
    public async Task DefinitionsAreListedByTypeInOrderChangedAndDeleted()
    {
        var (admin, _) = await app.Shop();
        var small = await TestApp.Define(admin, "Size", "Small");
        await TestApp.Define(admin, "Size", "Big");
        await TestApp.Define(admin, "Type");
        // The -1 in the update puts Tiny ahead of the definitions that Define made with 0.
        await admin.PutAsJsonAsync($"/api/definitions/{small}", new UpdateDefinitionDto("Tiny", 2, "T", -1, true));
        // Only Size definitions come back, including "S" from Shop. Big is expected before S even
        // though S was made first.
        Assert.Equal(["Tiny", "Big", "S"], (await admin.GetFromJsonAsync<List<DefinitionDto>>("/api/definitions?type=Size"))!.Select(d => d.Name));
        await admin.DeleteAsync($"/api/definitions/{small}");
        Assert.Equal(404, await admin.DeleteAsync($"/api/definitions/{small}").Status());
    }

    [Fact]
    public async Task ProductsArePricedCodedFilteredExportedGivenImagesAndDeleted()
    {
        var (admin, vase) = await app.Shop();
        // With no product price and no tenant default yet, creation must fail with 400.
        vase = vase with { BasePrice = null };
        Assert.Equal(400, await admin.PostAsJsonAsync("/api/products", vase).Status());
        // This sets the tenant default price to 20 and the rounding step to 5. The first product
        // then falls back to it: 20 × 1.5 × 2 × 1.1 = 66, rounded up to 70. Jug's own 4 gives
        // 13.2, rounded up to 15.
        await admin.PutAsJsonAsync("/api/settings", new UpdateTenantSettingsDto(20, 5, null));
        var first = await admin.PostAsJsonAsync("/api/products", vase).Read<ProductDto>();
        var jug = await admin.PostAsJsonAsync("/api/products", vase with { Name = "Jug", BasePrice = 4 }).Read<ProductDto>();
        var bowl = await admin.PutAsJsonAsync($"/api/products/{first.Id}", vase with { Name = "Bowl" }).Read<ProductDto>();
        // The code joins the Creator, Type and Size prefixes (AB, V, S) with a per-prefix counter,
        // and renaming keeps the existing code.
        Assert.Equal(("ABVS-0001", 70m, "ABVS-0002", 15m, "ABVS-0001"), (first.Code, first.SuggestedPrice, jug.Code, jug.SuggestedPrice, bowl.Code));
        // "02" only matches Jug's code ABVS-0002.
        Assert.Equal("Jug", (await admin.GetFromJsonAsync<List<ProductListItemDto>>("/api/products?status=Available&search=02"))!.Single().Name);
        var sheet = new XLWorkbook(new MemoryStream(await admin.GetByteArrayAsync("/api/products/export?search=02"))).Worksheet(1);
        // The export has a header row; column 9 is expected to hold Jug's suggested price.
        Assert.Equal(("Code", "ABVS-0002", 15m), (sheet.Cell(1, 1).GetString(), sheet.Cell(2, 1).GetString(), sheet.Cell(2, 9).GetValue<decimal>()));
        // The form sends an "angle" text field and a two-byte file under the field name "file".
        var form = new MultipartFormDataContent { { new StringContent("front"), "angle" }, { new ByteArrayContent([1, 2]), "file", "a.jpg" } };
        var image = await admin.PostAsync($"/api/products/{jug.Id}/images", form).Read<ProductImageDto>();
        // The returned URL is fetched through the same client and must give back the uploaded
        // bytes.
        Assert.Equal([1, 2], await admin.GetByteArrayAsync(image.S3Url));
        await admin.DeleteAsync($"/api/products/{jug.Id}/images/{image.Id}");
        Assert.Equal(404, await admin.GetAsync(image.S3Url).Status());
        await admin.DeleteAsync($"/api/products/{jug.Id}");
        Assert.Equal(404, await admin.GetAsync($"/api/products/{jug.Id}").Status());
    }

    [Fact]
    public async Task CustomersAreFoundByPhoneAndInvoicesIssuedListedAndCanceledOnce()
    {
        var (admin, vase) = await app.Shop();
        var a = await admin.PostAsJsonAsync("/api/products", vase).Read<ProductDto>();
        Assert.Equal(404, await admin.GetAsync("/api/customers?phone=5").Status());
        var eve = await admin.PostAsJsonAsync("/api/customers", new CreateCustomerDto("Eve", "5")).Read<CustomerDto>();
        Assert.Equal(eve.Id, (await admin.GetFromJsonAsync<CustomerDto>("/api/customers?phone=5"))!.Id);
        // An invoice with no items is rejected.
        Assert.Equal(400, await admin.PostAsJsonAsync("/api/invoices", new CreateInvoiceDto("7", "Max", [])).Status());

        // Two lines on the same product are allowed; the expected total 7 is 3 + 4.
        var invoice = await admin.PostAsJsonAsync("/api/invoices", new CreateInvoiceDto("7", "Max", [new(a.Id, 3), new(a.Id, 4)])).Read<InvoiceDto>();
        Assert.Equal((7m, "Max", a.Code), (invoice.TotalPrice, invoice.CustomerName, invoice.Items[0].ProductCode));
        Assert.Equal(2, (await admin.GetFromJsonAsync<List<InvoiceListItemDto>>("/api/invoices"))!.Single().ItemCount);
        var url = $"/api/invoices/{invoice.Id}";
        await admin.PostAsync(url + "/cancel", null);
        Assert.Equal("Canceled", (await admin.GetFromJsonAsync<InvoiceDto>(url))!.Status);
        // Canceling an already canceled invoice gives 400.
        Assert.Equal(400, await admin.PostAsync(url + "/cancel", null).Status());
    }

    [Fact]
    public async Task DashboardCountsTheTenantsProducts()
    {
        var (admin, vase) = await app.Shop();
        // Three products go in: two Available and one Sold.
        var sold = vase with { StatusDefinitionId = await TestApp.Define(admin, "Status", "Sold") };
        foreach (var product in new[] { vase, vase, sold }) await admin.PostAsJsonAsync("/api/products", product);
        var summary = (await admin.GetFromJsonAsync<DashboardSummaryDto>("/api/dashboard"))!;
        Assert.Equal(3, summary.TotalProductCount);
        Assert.Equal([new("Available", 2), new("Sold", 1)], summary.ProductCountByStatus.OrderBy(s => s.StatusName));
        // Only the two Available products count toward creator Ann, who comes from Shop.
        Assert.Equal([new CreatorAvailableCountDto("Ann", 2)], summary.AvailableByCreator);
    }
}

// The back end on its own database, dropped at the end; it keeps the texted codes.
public class TestApp : WebApplicationFactory<Program>, ISmsSender
{
    /// <summary>
    /// Keyed by phone number; a later code for the same phone replaces the earlier one.
    /// </summary>
    public readonly Dictionary<string, string> Codes = [];
    private HttpClient? superAdmin;

    /// <summary>
    /// Records the code instead of texting it.
    /// </summary>
    public Task SendOtpAsync(string phoneNumber, string code, CancellationToken cancellationToken = default) =>
        Task.FromResult(Codes[phoneNumber] = code);

    /// <summary>
    /// Each factory instance gets a database with a new random name, so runs don't share data; a
    /// PostgreSQL server on localhost with these credentials is required. Registering this instance
    /// as ISmsSender after the app's own services makes it the one resolved.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder
        .UseSetting("ConnectionStrings:Default", $"Host=localhost;Database=test_{Guid.NewGuid():N};Username=postgres;Password=postgres")
        .ConfigureServices(services => services.AddSingleton<ISmsSender>(this));

    /// <summary>
    /// Without a slug no X-Tenant header is sent, which the super-admin login uses.
    /// </summary>
    public async Task<HttpClient> Login(string phone, string? slug = null)
    {
        var client = CreateClient();
        if (slug != null) client.DefaultRequestHeaders.Add("X-Tenant", slug);
        await client.PostAsJsonAsync("/api/auth/request-otp", new { phoneNumber = phone });
        // This reads whatever code Codes holds for the phone. If the request above was refused,
        // that is the code from the earlier request.
        var auth = await client.PostAsJsonAsync("/api/auth/verify-otp", new { phoneNumber = phone, code = Codes[phone] }).Read<AuthResultDto>();
        client.DefaultRequestHeaders.Authorization = new("Bearer", auth.Token);
        return client;
    }

    /// <summary>
    /// ??= logs in only on the first call and returns the same client afterwards.
    /// </summary>
    public async Task<HttpClient> SuperAdmin() => superAdmin ??= await Login("+10000000000");

    // A new tenant's admin and a product priced 10 of new definitions: multipliers 1.5 × 2 × 1.1, code ABVS.
    public async Task<(HttpClient, CreateProductDto)> Shop()
    {
        // A new slug per call gives each test its own tenant. Every shop admin uses phone +3, and
        // Login reads its code right after requesting it.
        var slug = Guid.NewGuid().ToString("N");
        await (await SuperAdmin()).PostAsJsonAsync("/api/tenants", new CreateTenantDto(slug, "", "", slug, "", "+3"));
        var admin = await Login("+3", slug);
        return (admin, new("Vase", await Define(admin, "Size", "S", 1.5m, "S"), await Define(admin, "Type", "V", 2, "V"),
            await Define(admin, "Method"), await Define(admin, "Material"), await Define(admin, "Creator", "Ann", 1.1m, "AB"),
            await Define(admin, "Place", "Shop"), await Define(admin, "Status", "Available"), 30, 20, 10, null));
    }

    /// <summary>
    /// The defaults give a multiplier of 1 and no prefix, so plain definitions don't change price
    /// or code.
    /// </summary>
    public static async Task<Guid> Define(HttpClient admin, string type, string name = "Ann", decimal multiplier = 1, string prefix = "") =>
        (await admin.PostAsJsonAsync("/api/definitions", new CreateDefinitionDto(type, name, multiplier, prefix, 0, true)).Read<DefinitionDto>()).Id;

    /// <summary>
    /// The database is deleted through the app's own context while the services still exist, which
    /// is why this runs before base.DisposeAsync.
    /// </summary>
    public override async ValueTask DisposeAsync()
    {
        using (var scope = Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureDeletedAsync();
        await base.DisposeAsync();
    }
}

public static class Responses
{
    /// <summary>
    /// EnsureSuccessStatusCode throws on any non-success status, so a failed step stops the test
    /// here.
    /// </summary>
    public static async Task<T> Read<T>(this Task<HttpResponseMessage> response) =>
        (await (await response).EnsureSuccessStatusCode().Content.ReadFromJsonAsync<T>())!;

    /// <summary>
    /// Unlike Read, this never throws on an error status, so tests can assert 400, 403, 404 or 429.
    /// </summary>
    public static async Task<int> Status(this Task<HttpResponseMessage> response) => (int)(await response).StatusCode;
}
