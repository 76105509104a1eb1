using System.Collections.Concurrent;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PotterySaas.Application.Common;
using PotterySaas.Application.Dtos.Auth;
using PotterySaas.Infrastructure;

namespace PotterySaas.Tests;

/// <summary>
/// The back end over HTTP on a database of its own, dropped at the end; it keeps the texted codes.
/// </summary>
public class TestApp : WebApplicationFactory<Program>, ISmsSender
{
    public const string SuperAdminPhone = "+10000000000";
    public readonly ConcurrentDictionary<string, string> Codes = new();

    public Task SendOtpAsync(string phoneNumber, string code, CancellationToken cancellationToken = default)
    {
        Codes[phoneNumber] = code;
        return Task.CompletedTask;
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:Default",
            $"Host=localhost;Database=pottery_test_{Guid.NewGuid():N};Username=postgres;Password=postgres");
        builder.ConfigureServices(services => services.AddSingleton<ISmsSender>(this));
    }

    /// <summary>
    /// Logs in by phone, with header X-Tenant when a slug is given, and returns a client with the token.
    /// </summary>
    public async Task<HttpClient> Login(string phone, string? slug = null)
    {
        var client = CreateClient();
        if (slug != null) client.DefaultRequestHeaders.Add("X-Tenant", slug);
        (await client.PostAsJsonAsync("/api/auth/request-otp", new { phoneNumber = phone })).EnsureSuccessStatusCode();
        var verify = await client.PostAsJsonAsync("/api/auth/verify-otp", new { phoneNumber = phone, code = Codes[phone] });
        var auth = await verify.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<AuthResultDto>();
        client.DefaultRequestHeaders.Remove("X-Tenant");
        client.DefaultRequestHeaders.Authorization = new("Bearer", auth!.Token);
        return client;
    }

    public override async ValueTask DisposeAsync()
    {
        using (var scope = Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureDeletedAsync();
        await base.DisposeAsync();
    }
}
