/*
 * Drives the admin settings page through the shared host and checks the licence check against the
 * setting service. The first test reads the installed labels and values on the page. It then posts
 * the form for all stores and for store 1 with its override, and checks both the page and whether
 * the storefront still renders link tags. The second test writes serial numbers directly under the
 * licence key and reads the error message and registration state of a new TestDataPlugin.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.GooglePaginationTag.Logger;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Services.Configuration;
using Xunit;

[Collection("host")]
public class SettingsPageTests : HostTests
{
    private const string SettingsUrl = "/Admin/GooglePaginationTag/Settings";

    public SettingsPageTests(WebApplicationFactory<Program> factory) : base(factory)
    {
    }

    private static bool IsChecked(string html, string id)
    {
        // Matches only when the checked attribute comes before the id inside the tag.
        return Regex.IsMatch(html, "<input checked=\"checked\"[^>]* id=\"" + id + "\"");
    }

    private static Dictionary<string, string> Form(bool enabled, bool overrideForStore = false)
    {
        return new Dictionary<string, string>
        {
            ["Enabled"] = enabled.ToString(),
            ["Enabled_OverrideForStore"] = overrideForStore.ToString(),
            ["showDebugInfo"] = "false",
            ["SerialNumber"] = ""
        };
    }

    [Fact]
    public async Task ShowsTheInstalledLabelsAndValuesAndSavesForAllStoresOrOneStore()
    {
        await Reinstall();
        var html = await Client.GetStringAsync(SettingsUrl);
        Assert.All(new[] { ">Enabled<", ">Show debug info<", ">Serial number<", ">Store URL<", "http:localhost", "not registered" }, text => Assert.Contains(text, html));
        Assert.True(IsChecked(html, "Enabled"));

        await Post(SettingsUrl, Form(enabled: false));
        // Disabled for all stores: page 2 of a list, which has both a previous and a next page,
        // now shows no tags.
        Assert.Empty(await Links("/category/1?pagenumber=2"));

        await Post(SettingsUrl, Form(enabled: true));
        // Enables for all stores first, then disables for store 1 only; the reply is the page
        // rendered again for store 1.
        html = await Post(SettingsUrl + "?storeScope=1", Form(enabled: false, overrideForStore: true));
        Assert.False(IsChecked(html, "Enabled"));
        Assert.True(IsChecked(html, "Enabled_OverrideForStore"));
        // Without storeScope the page shows the all-stores value, which is still enabled.
        Assert.True(IsChecked(await Client.GetStringAsync(SettingsUrl), "Enabled"));
        // The storefront loads settings for store 1, so that store's own disabled value hides the
        // tags.
        Assert.Empty(await Links("/category/1?pagenumber=2"));
    }

    [Fact]
    public void LicenceCheckRefusesTheSerialNumbers()
    {
        var settingService = Factory.Services.GetRequiredService<ISettingService>();

        // Written directly under the licence key, as the settings POST also does; each new
        // TestDataPlugin reads the value when it is built.
        settingService.SetSetting(PluginLog.SystemName3, "101122444101");
        var licence = new TestDataPlugin();
        Assert.Equal("bad expire date", licence.ErrorMessage);
        Assert.False(licence.IsRegisted);

        settingService.SetSetting(PluginLog.SystemName3, "101122444103");
        licence = new TestDataPlugin();
        Assert.Equal("", licence.ErrorMessage);
        Assert.False(licence.IsRegisted);
    }
}
