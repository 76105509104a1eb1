using System.Net.Http.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PotterySaas.Application.Common;
using PotterySaas.Application.Dtos.Auth;
using PotterySaas.Application.Dtos.TenantSettingsDtos;
using PotterySaas.Application.Dtos.Tenants;
using PotterySaas.Infrastructure;

namespace PotterySaas.Tests;

public class ApiTests(TestApp app) : IClassFixture<TestApp>
{
    [Fact]
    public async Task SuperAdminMakesATenantWhoseAdminLogsInWithTheTextedCodeAndSetsItsSettings()
    {
        var root = await app.SuperAdmin();
        var clay = await root.PostAsJsonAsync("/api/tenants", new CreateTenantDto("Clay", "", "", "clay", "Ann", "+2")).Read<TenantDto>();
        Assert.Equal(400, await root.PostAsJsonAsync("/api/tenants", new CreateTenantDto("Again", "", "", "clay")).Status());
        await root.PutAsJsonAsync($"/api/tenants/{clay.Id}", new UpdateTenantDto("Clay 2", "", null, true));
        Assert.Contains("Clay 2", (await root.GetFromJsonAsync<List<TenantDto>>("/api/tenants"))!.Select(t => t.Name));

        var client = app.CreateClient();
        client.DefaultRequestHeaders.Add("X-Tenant", "clay");
        var phone = new { phoneNumber = "+2" };
        await client.PostAsJsonAsync("/api/auth/request-otp", phone);
        Assert.Equal(429, await client.PostAsJsonAsync("/api/auth/request-otp", phone).Status());
        Assert.Equal(400, await client.PostAsJsonAsync("/api/auth/verify-otp", new { phone.phoneNumber, code = app.Codes["+2"] + "0" }).Status());
        var admin = await app.Login("+2", "clay"); // its own request is refused; it verifies the code texted above
        Assert.Equal(403, await admin.GetAsync("/api/tenants").Status());
        await admin.PutAsJsonAsync("/api/settings", new UpdateTenantSettingsDto(40, 5, "X"));
        Assert.Equal(new(40, 5, "X"), await admin.GetFromJsonAsync<TenantSettingsDto>("/api/settings"));
    }
}

// The back end on its own database, dropped at the end; it keeps the texted codes.
public class TestApp : WebApplicationFactory<Program>, ISmsSender
{
    public readonly Dictionary<string, string> Codes = [];
    private HttpClient? superAdmin;

    public Task SendOtpAsync(string phoneNumber, string code, CancellationToken cancellationToken = default) =>
        Task.FromResult(Codes[phoneNumber] = code);

    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder
        .UseSetting("ConnectionStrings:Default", $"Host=localhost;Database=test_{Guid.NewGuid():N};Username=postgres;Password=postgres")
        .ConfigureServices(services => services.AddSingleton<ISmsSender>(this));

    public async Task<HttpClient> Login(string phone, string? slug = null)
    {
        var client = CreateClient();
        if (slug != null) client.DefaultRequestHeaders.Add("X-Tenant", slug);
        await client.PostAsJsonAsync("/api/auth/request-otp", new { phoneNumber = phone });
        var auth = await client.PostAsJsonAsync("/api/auth/verify-otp", new { phoneNumber = phone, code = Codes[phone] }).Read<AuthResultDto>();
        client.DefaultRequestHeaders.Authorization = new("Bearer", auth.Token);
        return client;
    }

    public async Task<HttpClient> SuperAdmin() => superAdmin ??= await Login("+10000000000");

    public override async ValueTask DisposeAsync()
    {
        using (var scope = Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureDeletedAsync();
        await base.DisposeAsync();
    }
}

public static class Responses
{
    public static async Task<T> Read<T>(this Task<HttpResponseMessage> response) =>
        (await (await response).EnsureSuccessStatusCode().Content.ReadFromJsonAsync<T>())!;

    public static async Task<int> Status(this Task<HttpResponseMessage> response) => (int)(await response).StatusCode;
}
