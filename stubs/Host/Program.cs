// Stand-in for the shop that loads the plugin: registers the shop's services in memory with one store and
// two languages, loads the plugin from its plugin.json, serves the storefront lists and the admin's
// install, uninstall and plugin area.
using System.IO;
using System.Text.Json;
using MelveVo.Plugin.Misc.GooglePaginationTag;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Data;
using Nop.Core.Domain.Cms;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Nop.Core.Infrastructure;
using Nop.Core.Plugins;
using Nop.Services.Cms;
using Nop.Services.Configuration;
using Nop.Services.Events;
using Nop.Services.Localization;
using Nop.Services.Stores;
using Nop.Web.Framework.Events;
using Nop.Web.Framework.Mvc.Models;

const int currentStoreId = 1;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
services.AddHttpContextAccessor();
services.AddSingleton(typeof(IRepository<>), typeof(Repository<>));
services.AddSingleton<IWebHelper, WebHelper>();
services.AddSingleton<IStoreContext, StoreContext>();
services.AddSingleton<ISettingService, SettingService>();
services.AddSingleton<ILanguageService, LanguageService>();
services.AddSingleton<ILocalizationService, LocalizationService>();
services.AddSingleton<IStoreService, StoreService>();
// WidgetSettings and the plugin's settings are loaded for the fixed store 1 on each request, while
// nopCommerce loads settings for the request's current store.
services.AddScoped(provider => provider.GetRequiredService<ISettingService>().LoadSetting<WidgetSettings>(currentStoreId));
services.AddScoped(provider => provider.GetRequiredService<ISettingService>().LoadSetting<GooglePaginationTagSettings>(currentStoreId));

var descriptor = JsonSerializer.Deserialize<PluginDescriptor>(File.ReadAllText(CommonHelper.MapPath("~/Plugins/Misc.GooglePaginationTag/plugin.json")));
services.AddSingleton<IWidgetPlugin>(provider => new GooglePaginationTagPlugin(provider.GetRequiredService<IWebHelper>()) { PluginDescriptor = descriptor });
services.AddScoped<IConsumer<ModelPrepared<BaseNopModel>>, ModelPreparedEventConsumer>();
services.AddControllersWithViews().AddApplicationPart(typeof(GooglePaginationTagPlugin).Assembly);

var app = builder.Build();
EngineContext.Create(app.Services);
app.Services.GetRequiredService<IRepository<Store>>().Insert(new Store { Id = currentStoreId, Url = "http://127.0.0.1:5080/" });
app.Services.GetRequiredService<IRepository<Language>>().Insert(new Language { Id = 1 });
app.Services.GetRequiredService<IRepository<Language>>().Insert(new Language { Id = 2 });
Directory.CreateDirectory(CommonHelper.MapPath("~/App_Data"));

app.MapPost("/Admin/Plugin/Install", (IWidgetPlugin plugin) =>
{
    plugin.Install();
    return plugin.GetConfigurationPageUrl();
});
app.MapPost("/Admin/Plugin/Uninstall", (IWidgetPlugin plugin) => plugin.Uninstall());
app.MapControllerRoute("admin", "{area:exists}/{controller}/{action}");
app.MapControllers();
app.Run();

public partial class Program
{
}
