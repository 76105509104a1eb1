using System.Net;
using System.Net.Http.Json;
using PotterySaas.Application.Dtos.Auth;

namespace PotterySaas.Tests;

public class AuthTests(TestApp app) : IClassFixture<TestApp>
{
    [Fact]
    public async Task SuperAdminLogsInWithTheTextedCode()
    {
        var client = app.CreateClient();
        var phone = new { phoneNumber = TestApp.SuperAdminPhone };
        Assert.Equal(HttpStatusCode.NotFound,
            (await client.PostAsJsonAsync("/api/auth/request-otp", new { phoneNumber = "+19999" })).StatusCode);
        (await client.PostAsJsonAsync("/api/auth/request-otp", phone)).EnsureSuccessStatusCode();
        Assert.Equal(HttpStatusCode.TooManyRequests, (await client.PostAsJsonAsync("/api/auth/request-otp", phone)).StatusCode);

        var code = app.Codes[TestApp.SuperAdminPhone];
        var wrong = await client.PostAsJsonAsync("/api/auth/verify-otp",
            new { phoneNumber = TestApp.SuperAdminPhone, code = code == "000000" ? "111111" : "000000" });
        Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
        var verify = await client.PostAsJsonAsync("/api/auth/verify-otp", new { phoneNumber = TestApp.SuperAdminPhone, code });
        var auth = (await verify.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<AuthResultDto>())!;
        Assert.Equal("SuperAdmin", auth.User.Role);
        Assert.True(auth.ExpiresAt > DateTime.UtcNow);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/api/tenants")).StatusCode);
        client.DefaultRequestHeaders.Authorization = new("Bearer", auth.Token);
        (await client.GetAsync("/api/tenants")).EnsureSuccessStatusCode();
    }
}
