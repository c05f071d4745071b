/*
 * Checks, through the shared host, what installing and uninstalling the plugin leave behind and
 * how its locale text import behaves. Each test begins with Reinstall, so it sees freshly
 * installed settings, widget entry and texts. The services it inspects come from the host's root
 * provider, so they are the same singletons that the requests use. The tests check that install
 * stores defaults, activates the widget and adds every text in both languages, and that uninstall
 * removes these and stops the tags. They also check that Update only fills in missing texts while
 * Install overwrites them, and that the import log is written only with debug on.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.GooglePaginationTag;
using MelveVo.Plugin.Misc.GooglePaginationTag.Logger;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Data;
using Nop.Core.Domain.Cms;
using Nop.Core.Domain.Localization;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Xunit;

[Collection("host")]
public class InstallTests : HostTests
{
    /// <summary>
    /// The texts checked in each test; the second test edits the first one and deletes the last one
    /// in one language.
    /// </summary>
    private static readonly string[] ResourceNames =
    {
        "Admin.MelveVo.Plugin.Misc.GooglePaginationTag.Settings.Enabled",
        "Admin.MelveVo.Plugin.Misc.GooglePaginationTag.Settings.showDebugInfo",
        "Admin.MelveVo.Plugin.Misc.GooglePaginationTag.Settings.SerialNumber",
        "Admin.MelveVo.Plugin.Misc.GooglePaginationTag.Settings.StoreUrl"
    };

    public InstallTests(WebApplicationFactory<Program> factory) : base(factory)
    {
    }

    /// <summary>
    /// Resolves from the host's root provider, so the objects are the singletons that the requests
    /// also use.
    /// </summary>
    private T Get<T>() => Factory.Services.GetRequiredService<T>();

    private LocaleStringResource Text(string resourceName, int languageId)
    {
        return Get<ILocalizationService>().GetLocaleStringResourceByName(resourceName, languageId, false);
    }

    [Fact]
    public async Task InstallSavesSettingsWidgetAndTextsAndUninstallRemovesThem()
    {
        // Reinstall returns the install endpoint's reply, which is the plugin's configuration page
        // URL.
        Assert.Equal("http://localhost/Admin/GooglePaginationTag/Settings", await Reinstall());
        var settings = Get<ISettingService>().LoadSetting<GooglePaginationTagSettings>(1);
        Assert.True(settings.Enabled);
        Assert.Equal("", settings.SerialNumber);
        Assert.False(settings.showDebugInfo);
        Assert.Contains("MelveVo.Plugin.Misc.GooglePaginationTag", Get<ISettingService>().LoadSetting<WidgetSettings>(1).ActiveWidgetSystemNames);
        // Each text must exist in both languages the host inserted, ids 1 and 2.
        Assert.All(ResourceNames, name => Assert.All(new[] { 1, 2 }, languageId => Assert.NotNull(Text(name, languageId))));

        await Post("/Admin/Plugin/Uninstall");
        // Page 2 of a list has both a previous and a next page, so an empty result means the
        // uninstalled plugin adds no tags there.
        Assert.Empty(await Links("/category/1?pagenumber=2"));
        Assert.DoesNotContain("MelveVo.Plugin.Misc.GooglePaginationTag", Get<ISettingService>().LoadSetting<WidgetSettings>(1).ActiveWidgetSystemNames);
        // Checks that the all-stores entry for Enabled is gone; settings is passed only for its
        // type.
        Assert.False(Get<ISettingService>().SettingExists(settings, x => x.Enabled, 0));
        Assert.All(ResourceNames, name => Assert.Null(Text(name, 1)));
    }

    [Fact]
    public async Task UpdateAddsOnlyMissingTextsInstallOverwritesAndBlankMaskDeletesNothing()
    {
        await Reinstall();
        var repository = Get<IRepository<LocaleStringResource>>();
        // The repository hands out the stored objects themselves, so this assignment changes the
        // stored text without an update call.
        Text(ResourceNames[0], 1).ResourceValue = "Changed by the shop owner";
        // Removes the Store URL text in language 2 only, leaving exactly one missing text for
        // Update to add back.
        repository.Delete(Text(ResourceNames[3], 2));

        var localeResources = new InstallLocaleResources(GooglePaginationTagDefaults.ResourcesPath);
        // Update adds only missing texts, so the edited value survives and the deleted one
        // returns.
        localeResources.Update();
        Assert.Equal("Changed by the shop owner", Text(ResourceNames[0], 1).ResourceValue);
        Assert.Equal("Store URL", Text(ResourceNames[3], 2).ResourceValue);

        // Install, unlike Update, writes every text again and so resets the edited one.
        localeResources.Install();
        Assert.Equal("Enabled", Text(ResourceNames[0], 1).ResourceValue);

        var count = repository.Table.Count();
        // Uninstalling with a blank argument must leave the row count unchanged.
        localeResources.UnInstall(" ");
        Assert.Equal(count, repository.Table.Count());
    }

    [Fact]
    public async Task ImportWritesTheDebugLogOnlyWithDebugOn()
    {
        await Reinstall();
        // The logger here only supplies the log file's path and clears the file, so the checks
        // start with no file.
        var logger = new ZENDATRALogger(true);
        logger.ClearLogFile();

        // With the second argument false, the import leaves no log file behind.
        new InstallLocaleResources(GooglePaginationTagDefaults.ResourcesPath, false).Install();
        Assert.False(File.Exists(logger.GetLogFilePath()));

        new InstallLocaleResources(GooglePaginationTagDefaults.ResourcesPath, true).Install();
        // The log file sits in the host's App_Data folder, which the host creates at start.
        Assert.EndsWith(Path.Combine("App_Data", "GooglePaginationTag.log"), logger.GetLogFilePath());
        Assert.Contains("Added Language String Resource <" + ResourceNames[0] + ">", File.ReadAllText(logger.GetLogFilePath()));

        // Clearing deletes the file rather than emptying it, so later tests start without one.
        logger.ClearLogFile();
        Assert.False(File.Exists(logger.GetLogFilePath()));
    }
}
