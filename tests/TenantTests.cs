using System.Net;
using System.Net.Http.Json;
using PotterySaas.Application.Dtos.Tenants;
using PotterySaas.Application.Dtos.TenantSettingsDtos;

namespace PotterySaas.Tests;

public class TenantTests(TestApp app) : IClassFixture<TestApp>
{
    [Fact]
    public async Task SuperAdminManagesTenantsAndTheirAdminsOnlyTheirSettings()
    {
        var root = await app.Login(TestApp.SuperAdminPhone);
        var created = await root.PostAsJsonAsync("/api/tenants", new CreateTenantDto("Clay", "Clay Co", "", "clay", "Ann", "+201"));
        var tenant = (await created.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<TenantDto>())!;
        (await root.PostAsJsonAsync("/api/tenants", new CreateTenantDto("Kiln", "Kiln", "", "kiln", "Bo", "+202"))).EnsureSuccessStatusCode();
        Assert.Equal(HttpStatusCode.BadRequest,
            (await root.PostAsJsonAsync("/api/tenants", new CreateTenantDto("Again", "", "", "clay"))).StatusCode);
        var updated = await root.PutAsJsonAsync($"/api/tenants/{tenant.Id}", new UpdateTenantDto("Clay 2", "Brand", null, false));
        var renamed = (await updated.Content.ReadFromJsonAsync<TenantDto>())!;
        Assert.Equal(("Clay 2", false), (renamed.Name, renamed.IsActive));
        Assert.Equal(2, (await root.GetFromJsonAsync<List<TenantDto>>("/api/tenants"))!.Count);

        var clay = await app.Login("+201", "clay");
        var kiln = await app.Login("+202", "kiln");
        Assert.Equal(HttpStatusCode.Forbidden, (await clay.GetAsync("/api/tenants")).StatusCode);
        Assert.Equal(new TenantSettingsDto(null, 1, null), await clay.GetFromJsonAsync<TenantSettingsDto>("/api/settings"));
        (await clay.PutAsJsonAsync("/api/settings", new UpdateTenantSettingsDto(40, 5, "X"))).EnsureSuccessStatusCode();
        Assert.Equal(new TenantSettingsDto(40, 5, "X"), await clay.GetFromJsonAsync<TenantSettingsDto>("/api/settings"));
        Assert.Equal(new TenantSettingsDto(null, 1, null), await kiln.GetFromJsonAsync<TenantSettingsDto>("/api/settings"));
    }
}
