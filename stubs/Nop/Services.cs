// Stand-in for the shop's Nop.Services: only the members that the plugin and the host call, rows kept in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using Nop.Core.Configuration;
using Nop.Core.Data;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Nop.Core.Plugins;

namespace Nop.Services.Cms
{
    public interface IWidgetPlugin : IPlugin
    {
        IList<string> GetWidgetZones();

        void GetPublicViewComponent(string widgetZone, out string viewComponentName);
    }
}

namespace Nop.Services.Common
{
    public interface IMiscPlugin : IPlugin
    {
    }
}

namespace Nop.Services.Events
{
    public interface IConsumer<T>
    {
        void HandleEvent(T eventMessage);
    }
}

namespace Nop.Services.Configuration
{
    public interface ISettingService
    {
        T LoadSetting<T>(int storeId = 0) where T : ISettings, new();

        void SaveSetting<T>(T settings) where T : ISettings;

        void SaveSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings;

        bool SettingExists<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId) where T : ISettings;

        void DeleteSetting<T>() where T : ISettings;

        void DeleteSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId) where T : ISettings;

        void SetSetting<T>(string key, T value, int storeId = 0);

        T GetSettingByKey<T>(string key, T defaultValue = default);
    }

    /// <summary>
    /// Values kept as JSON under "TypeName.PropertyName" and a store id; store id 0 holds the value for all stores
    /// </summary>
    public class SettingService : ISettingService
    {
        /// <summary>
        /// Keys compare case-sensitively here, while nopCommerce lowercases setting names, so keys
        /// that differ only in case are separate entries in this stub.
        /// </summary>
        private readonly ConcurrentDictionary<(string Key, int StoreId), string> _settings = new ConcurrentDictionary<(string Key, int StoreId), string>();

        public T LoadSetting<T>(int storeId = 0) where T : ISettings, new()
        {
            var settings = new T();
            foreach (var property in typeof(T).GetProperties())
            {
                var key = typeof(T).Name + "." + property.Name;
                if (_settings.TryGetValue((key, storeId), out var value) || _settings.TryGetValue((key, 0), out value))
                    property.SetValue(settings, JsonSerializer.Deserialize(value, property.PropertyType));
            }
            return settings;
        }

        public void SaveSetting<T>(T settings) where T : ISettings
        {
            foreach (var property in typeof(T).GetProperties())
                SetSetting(typeof(T).Name + "." + property.Name, property.GetValue(settings));
        }

        public void SaveSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings
        {
            SetSetting(GetSettingKey(keySelector), keySelector.Compile()(settings), storeId);
        }

        public bool SettingExists<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId) where T : ISettings
        {
            return _settings.ContainsKey((GetSettingKey(keySelector), storeId));
        }

        public void DeleteSetting<T>() where T : ISettings
        {
            foreach (var key in _settings.Keys.Where(key => key.Key.StartsWith(typeof(T).Name + ".")))
                _settings.TryRemove(key, out _);
        }

        public void DeleteSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId) where T : ISettings
        {
            _settings.TryRemove((GetSettingKey(keySelector), storeId), out _);
        }

        public void SetSetting<T>(string key, T value, int storeId = 0)
        {
            // Stores the value as JSON, while nopCommerce stores the string that the value type's
            // converter gives.
            _settings[(key, storeId)] = JsonSerializer.Serialize<object>(value);
        }

        public T GetSettingByKey<T>(string key, T defaultValue = default)
        {
            return _settings.TryGetValue((key, 0), out var value) ? JsonSerializer.Deserialize<T>(value) : defaultValue;
        }

        private static string GetSettingKey<T, TPropType>(Expression<Func<T, TPropType>> keySelector)
        {
            return typeof(T).Name + "." + ((MemberExpression)keySelector.Body).Member.Name;
        }
    }
}

namespace Nop.Services.Localization
{
    public interface ILanguageService
    {
        IList<Language> GetAllLanguages(bool showHidden = false, int storeId = 0, bool loadCacheableCopy = true);
    }

    public class LanguageService : ILanguageService
    {
        private readonly IRepository<Language> _languageRepository;

        public LanguageService(IRepository<Language> languageRepository)
        {
            _languageRepository = languageRepository;
        }

        public IList<Language> GetAllLanguages(bool showHidden = false, int storeId = 0, bool loadCacheableCopy = true)
        {
            // All three arguments are ignored and every language is returned, while nopCommerce
            // leaves out unpublished languages unless showHidden is set and can filter by store.
            return _languageRepository.Table.OrderBy(language => language.Id).ToList();
        }
    }

    public interface ILocalizationService
    {
        LocaleStringResource GetLocaleStringResourceByName(string resourceName, int languageId, bool logIfNotFound = true);

        void InsertLocaleStringResource(LocaleStringResource localeStringResource);

        void UpdateLocaleStringResource(LocaleStringResource localeStringResource);
    }

    public class LocalizationService : ILocalizationService
    {
        private readonly IRepository<LocaleStringResource> _localeStringResourceRepository;

        public LocalizationService(IRepository<LocaleStringResource> localeStringResourceRepository)
        {
            _localeStringResourceRepository = localeStringResourceRepository;
        }

        public LocaleStringResource GetLocaleStringResourceByName(string resourceName, int languageId, bool logIfNotFound = true)
        {
            // logIfNotFound is ignored; nopCommerce logs a warning when it is true and nothing
            // matches.
            return _localeStringResourceRepository.Table.FirstOrDefault(resource => resource.LanguageId == languageId
                && resource.ResourceName.Equals(resourceName, StringComparison.InvariantCultureIgnoreCase));
        }

        public void InsertLocaleStringResource(LocaleStringResource localeStringResource)
        {
            _localeStringResourceRepository.Insert(localeStringResource);
        }

        public void UpdateLocaleStringResource(LocaleStringResource localeStringResource)
        {
            // The repository holds the row itself, so the caller's change is already stored.
        }
    }
}

namespace Nop.Services.Stores
{
    public interface IStoreService
    {
        IList<Store> GetAllStores(bool loadCacheableCopy = true);
    }

    public class StoreService : IStoreService
    {
        private readonly IRepository<Store> _storeRepository;

        public StoreService(IRepository<Store> storeRepository)
        {
            _storeRepository = storeRepository;
        }

        public IList<Store> GetAllStores(bool loadCacheableCopy = true)
        {
            // Ordered by id alone, while nopCommerce orders stores by display order first.
            return _storeRepository.Table.OrderBy(store => store.Id).ToList();
        }
    }
}
