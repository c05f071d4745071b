/*
 * Shows and saves the plugin's admin settings for the store scope picked in the admin area. The
 * GET action loads the settings for that scope and fills the view model, adding the store URL and
 * registration state of a newly built TestDataPlugin. The POST action copies the form onto the
 * loaded settings, saves them, writes the serial number under the licence key, and then renders
 * the page through the GET action.
 */
using MelveVo.Plugin.Misc.GooglePaginationTag.Logger;
using MelveVo.Plugin.Misc.GooglePaginationTag.Models;
using Microsoft.AspNetCore.Mvc;
using Nop.Core;
using Nop.Services.Configuration;

namespace MelveVo.Plugin.Misc.GooglePaginationTag.Controllers
{
    /// <summary>
    /// Admin settings page behind GetConfigurationPageUrl()
    /// </summary>
    [Area("Admin")]
    public class GooglePaginationTagController : Controller
    {
        private readonly ISettingService _settingService;

        private readonly IStoreContext _storeContext;

        public GooglePaginationTagController(ISettingService settingService, IStoreContext storeContext)
        {
            _settingService = settingService;
            _storeContext = storeContext;
        }

        public IActionResult Settings()
        {
            var storeScope = _storeContext.ActiveStoreScopeConfiguration;
            var settings = _settingService.LoadSetting<GooglePaginationTagSettings>(storeScope);
            var testDataPlugin = new TestDataPlugin();

            var model = new GooglePaginationTagSettingsModel
            {
                ActiveStoreScopeConfiguration = storeScope,
                Enabled = settings.Enabled,
                Enabled_OverrideForStore = storeScope > 0 && _settingService.SettingExists(settings, x => x.Enabled, storeScope),
                showDebugInfo = settings.showDebugInfo,
                SerialNumber = settings.SerialNumber,
                StoreUrl = testDataPlugin.StoreUrl,
                IsRegisted = testDataPlugin.IsRegisted
            };

            return View("~/Views/Settings.cshtml", model);
        }

        [HttpPost]
        public IActionResult Settings(GooglePaginationTagSettingsModel model)
        {
            var storeScope = _storeContext.ActiveStoreScopeConfiguration;
            var settings = _settingService.LoadSetting<GooglePaginationTagSettings>(storeScope);
            settings.Enabled = model.Enabled;
            settings.showDebugInfo = model.showDebugInfo;
            settings.SerialNumber = model.SerialNumber;

            // Enabled is kept for the store in scope only when its override is set; otherwise the
            // store's own value is dropped and the value is saved for all stores.
            if (storeScope > 0 && model.Enabled_OverrideForStore)
            {
                _settingService.SaveSetting(settings, x => x.Enabled, storeScope);
            }
            else
            {
                // Removes the store's own entry so the store falls back to the all-stores value
                // saved next; with scope 0 it removes the all-stores entry that the next line
                // writes again.
                _settingService.DeleteSetting(settings, x => x.Enabled, storeScope);
                _settingService.SaveSetting(settings, x => x.Enabled);
            }
            // These two are saved without a store id, so they apply to all stores even while a
            // store is in scope.
            _settingService.SaveSetting(settings, x => x.showDebugInfo);
            _settingService.SaveSetting(settings, x => x.SerialNumber);

            // The licence check reads the serial number under this key.
            _settingService.SetSetting(PluginLog.SystemName3, model.SerialNumber);

            // Runs the GET action within this request, so the store scope from the query is kept
            // and the page shows what was just stored.
            return Settings();
        }
    }
}
