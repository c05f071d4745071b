// Stand-in for the shop's Nop.Core: only the members that the plugin and the host call, rows kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Nop.Core
{
    public interface IWebHelper
    {
        string GetStoreLocation();

        string GetStoreHost(bool useSsl);
    }

    public class WebHelper : IWebHelper
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public WebHelper(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public string GetStoreLocation()
        {
            var request = _httpContextAccessor.HttpContext?.Request;
            // Leaves out the request's path base, which nopCommerce's web helper appends after the
            // host.
            return request == null ? "" : GetStoreHost(request.IsHttps);
        }

        public string GetStoreHost(bool useSsl)
        {
            var request = _httpContextAccessor.HttpContext?.Request;
            return request == null ? "" : (useSsl ? "https" : "http") + "://" + request.Host + "/";
        }
    }

    /// <summary>
    /// Store scope being edited in the admin area: the request's ?storeScope=N, 0 (all stores) when absent
    /// </summary>
    public interface IStoreContext
    {
        int ActiveStoreScopeConfiguration { get; }
    }

    public class StoreContext : IStoreContext
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public StoreContext(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public int ActiveStoreScopeConfiguration
        {
            get
            {
                // Read from the query string on every call, while nopCommerce keeps the admin's
                // chosen scope per customer and returns 0 when fewer than two stores exist.
                int.TryParse(_httpContextAccessor.HttpContext?.Request.Query["storeScope"].ToString(), out var storeScope);
                return storeScope;
            }
        }
    }

    public static class CommonHelper
    {
        /// <summary>
        /// Root folder that "~/" maps onto: the folder the host runs from
        /// </summary>
        public static string BaseDirectory { get; set; } = AppContext.BaseDirectory;

        public static string MapPath(string path)
        {
            return Path.Combine(BaseDirectory, path.TrimStart('~', '/'));
        }
    }

    public static class NopVersion
    {
        public const string CurrentVersion = "4.10";
    }

    public class NopException : Exception
    {
        public NopException(string message) : base(message)
        {
        }
    }
}

namespace Nop.Core.Configuration
{
    public interface ISettings
    {
    }
}

namespace Nop.Core.Domain.Cms
{
    public class WidgetSettings : Configuration.ISettings
    {
        public List<string> ActiveWidgetSystemNames { get; set; } = new List<string>();
    }
}

namespace Nop.Core.Domain.Localization
{
    public class Language
    {
        public int Id { get; set; }
    }

    public class LocaleStringResource
    {
        public int LanguageId { get; set; }

        public string ResourceName { get; set; }

        public string ResourceValue { get; set; }
    }
}

namespace Nop.Core.Domain.Stores
{
    public class Store
    {
        public int Id { get; set; }

        public string Url { get; set; }

        public string SecureUrl { get; set; }
    }
}

namespace Nop.Core.Data
{
    public interface IRepository<T>
    {
        IQueryable<T> Table { get; }

        void Insert(T entity);

        void Delete(T entity);
    }

    /// <summary>
    /// The rows of one type, kept in memory and shared by every service that reads or writes them
    /// </summary>
    public class Repository<T> : IRepository<T>
    {
        private readonly List<T> _rows = new List<T>();

        public IQueryable<T> Table
        {
            get
            {
                // Gives a copy of the list at the time of the call, not a live query over a
                // database as in nopCommerce; the row objects themselves are shared.
                lock (_rows)
                    return _rows.ToList().AsQueryable();
            }
        }

        public void Insert(T entity)
        {
            lock (_rows)
                _rows.Add(entity);
        }

        public void Delete(T entity)
        {
            lock (_rows)
                _rows.Remove(entity);
        }
    }
}

namespace Nop.Core.Infrastructure
{
    /// <summary>
    /// Resolves from the current request's services while a request runs, else from the host's
    /// </summary>
    public class EngineContext
    {
        private readonly IServiceProvider _services;

        private EngineContext(IServiceProvider services)
        {
            _services = services;
        }

        public static EngineContext Current { get; private set; }

        public static void Create(IServiceProvider services)
        {
            Current = new EngineContext(services);
        }

        public T Resolve<T>()
        {
            var httpContext = _services.GetService<IHttpContextAccessor>()?.HttpContext;
            return (httpContext?.RequestServices ?? _services).GetService<T>();
        }
    }
}

namespace Nop.Core.Plugins
{
    public class PluginDescriptor
    {
        public string SystemName { get; set; }
    }

    public interface IPlugin
    {
        PluginDescriptor PluginDescriptor { get; set; }

        string GetConfigurationPageUrl();

        void Install();

        void Uninstall();
    }

    public abstract class BasePlugin : IPlugin
    {
        public PluginDescriptor PluginDescriptor { get; set; }

        public virtual string GetConfigurationPageUrl()
        {
            return null;
        }

        /// <summary>
        /// Does nothing here, while nopCommerce's base plugin marks the plugin as installed, and
        /// its Uninstall marks it as uninstalled.
        /// </summary>
        public virtual void Install()
        {
        }

        public virtual void Uninstall()
        {
        }
    }
}
