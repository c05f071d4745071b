/*
 * Decides whether the plugin is registered for this installation by reading an encoded licence
 * string from settings and checking it against the store hosts. The constructor calls
 * RefreshRegister, which resets the public state, loads the setting and hands off to UpdateData.
 * UpdateData may strip a dated header from the string, then normalizes store URLs with
 * GetOnlyStoreUrl and asks TryHost whether the digit string Oee builds for a host matches the
 * rest. The outcome is left in StoreUrl, IsRegisted, IsExpired and ErrorMessage, which callers
 * read after construction or after calling RefreshRegister again.
 */
using System;
using System.Linq;
using System.Text;
using Nop.Core;
using Nop.Core.Infrastructure;
using Nop.Services.Configuration;
using Nop.Services.Stores;

namespace MelveVo.Plugin.Misc.GooglePaginationTag.Logger
{
        public class TestDataPlugin
        {
                /// <summary>
                /// Trimmed licence text from settings, or empty when the setting is unset or blank.
                /// UpdateData reads it but never writes it back.
                /// </summary>
                private string CommonData;

                public string StoreUrl;
                public bool IsRegisted;
                public bool IsExpired;
                public string ErrorMessage;

                public TestDataPlugin()
                {
                        ErrorMessage = "";
                        RefreshRegister();
                }


                /// <summary>
                /// Can be called again to re-evaluate after the setting changes. Every flag is
                /// reset first, so results from an earlier run do not carry over into this one.
                /// </summary>
                public void RefreshRegister()
                {
                        StoreUrl = "http://localhost";
                        IsRegisted = false;
                        IsExpired = false;
                        ErrorMessage = "";

                        var settingService = EngineContext.Current.Resolve<ISettingService>();
                        // With no setting service the defaults stand: not registered, not expired,
                        // and a localhost URL.
                        if (settingService == null)
                        {
                                return;
                        }

                        string cmm = settingService.GetSettingByKey(PluginLog.SystemName3, "");

                        // Whitespace-only values are treated as empty before trimming.
                        if (string.IsNullOrWhiteSpace(cmm))
                        {
                                cmm = "";
                        }

                        CommonData = cmm.Trim();

                        UpdateData();
                }

                string GetOnlyStoreUrl(string url)
                {
                        if (url == null) url = "http://localhost";

                        url = url.Trim().ToLower();
                        if (url.StartsWith("/"))
                        {
                                url = url.Substring(1);
                        }
                        url = url.Replace("// ", "");
                        url = url.Replace("//", "");
                        if (url.EndsWith("/"))
                        {
                                url = url.Substring(0, url.Length - 1);
                        }
                        if (url.StartsWith("www."))
                        {
                                url = url.Substring(4);
                        }
                        if (string.IsNullOrEmpty(url))
                        {
                                url = "http://localhost";
                        }
                        // This is a side effect: a bare localhost host counts as registered on its
                        // own. As a result, UpdateData returns right after its store loop whenever
                        // any normalized store URL is exactly localhost.
                        if (url.Equals("localhost"))
                        {
                                IsRegisted = true;
                        }
                        return url.Trim();
                }

                /// <summary>
                /// Applies the licence to the stores. The dated header is honoured only when the
                /// text has the expected prefix, at least 12 characters and licence type 01 or 02.
                /// Otherwise the whole text is matched as the hash, with an empty key.
                /// </summary>
                private void UpdateData()
                {
                        string a1 = CommonData;

                        string okDdmmYyyy1 = "";

                        if (!string.IsNullOrWhiteSpace(a1) && a1.StartsWith("1011224441") && a1.Length >= 12)
                        {
                                // Characters 10 and 11 hold the licence type.
                                string licenseType = a1.Substring(10, 2);
                                if (licenseType.Equals("01") || licenseType.Equals("02"))
                                {
                                        int day = 0;
                                        int month = 0;
                                        int year = 0;

                                        // The day, month and year fields are read from positions
                                        // 2, 4 and 6. A non-numeric or zero field records an
                                        // error, but host matching below still runs with the whole
                                        // text and an empty key.
                                        if (!int.TryParse(a1.Substring(2, 2), out day)
                                                || !int.TryParse(a1.Substring(4, 2), out month)
                                                || !int.TryParse(a1.Substring(6, 4), out year))
                                        {
                                                IsRegisted = false;
                                                ErrorMessage = "No license";
                                        }
                                        else if (day == 0 || month == 0 || year == 0)
                                        {
                                                IsRegisted = false;
                                                ErrorMessage = "bad license date";
                                        }
                                        else
                                        {
                                                // Each field is stored with a fixed offset, which is
                                                // removed here before the date is built.
                                                day -= 36;
                                                month -= 32;
                                                year -= 4136;

                                                DateTime? rel = null;
                                                try
                                                {
                                                        // Values that are out of range after the offsets
                                                        // make the DateTime constructor throw. The exception
                                                        // is caught and reported as a bad expire date.
                                                        rel = new DateTime(year, month, day);
                                                }
                                                catch
                                                {
                                                        rel = null;
                                                }

                                                if (!rel.HasValue)
                                                {
                                                        ErrorMessage = "bad expire date";
                                                        IsRegisted = false;
                                                }
                                                else
                                                {
                                                        // A licence runs for one year from the decoded date,
                                                        // plus two days of grace. When the platform version
                                                        // is known, it is compared with the reference date
                                                        // rather than the clock.
                                                        var expired = rel.Value.AddYears(1);

                                                        if (expired.AddDays(2) < PluginLog.NopCommerceReleaseDate)
                                                        {
                                                                ErrorMessage = "license is expired";
                                                                IsRegisted = false;
                                                                IsExpired = true;
                                                        }
                                                        else
                                                        {
                                                                // Type 02 is registered regardless of host. StoreUrl
                                                                // becomes the first store's raw Url, or else its
                                                                // SecureUrl, and the method ends. If that store has
                                                                // neither, matching continues below with the flag
                                                                // already set, so the early return after the loop is
                                                                // taken.
                                                                if (licenseType.Equals("02"))
                                                                {
                                                                        IsRegisted = true;
                                                                        var store = EngineContext.Current.Resolve<IStoreService>().GetAllStores(true).FirstOrDefault();
                                                                        if (store != null)
                                                                        {
                                                                                if (!string.IsNullOrWhiteSpace(store.Url))
                                                                                {
                                                                                        StoreUrl = store.Url;
                                                                                        return;
                                                                                }
                                                                                if (!string.IsNullOrWhiteSpace(store.SecureUrl))
                                                                                {
                                                                                        StoreUrl = store.SecureUrl;
                                                                                        return;
                                                                                }
                                                                        }
                                                                }

                                                                // For type 01, and for the type 02 fallthrough, the
                                                                // header is dropped. The decoded date in ddMMyyyy
                                                                // form then becomes the key prefix passed to
                                                                // TryHost.
                                                                a1 = a1.Substring(12);
                                                                okDdmmYyyy1 = rel.Value.ToString("ddMMyyyy");
                                                        }
                                                }
                                        }
                                }
                        }

                        var storeService = EngineContext.Current.Resolve<IStoreService>();
                        // For each store, the Url and then the SecureUrl are normalized and tried,
                        // and the first match stops the loop. If nothing matches, StoreUrl keeps
                        // the last host that was tried.
                        foreach (var store in storeService.GetAllStores(true))
                        {
                                if (!string.IsNullOrWhiteSpace(store.Url))
                                {
                                        StoreUrl = GetOnlyStoreUrl(store.Url);
                                        if (TryHost(StoreUrl.ToCharArray(), a1, okDdmmYyyy1))
                                        {
                                                IsRegisted = true;
                                                break;
                                        }
                                }
                                if (!string.IsNullOrWhiteSpace(store.SecureUrl))
                                {
                                        StoreUrl = GetOnlyStoreUrl(store.SecureUrl);
                                        if (TryHost(StoreUrl.ToCharArray(), a1, okDdmmYyyy1))
                                        {
                                                IsRegisted = true;
                                                break;
                                        }
                                }
                        }

                        if (IsRegisted)
                        {
                                return;
                        }

                        // When no store matched, the host of the current request is tried as a
                        // last resort.
                        var webHelper = EngineContext.Current.Resolve<IWebHelper>();
                        StoreUrl = GetOnlyStoreUrl(webHelper.GetStoreHost(false));
                        if (TryHost(StoreUrl.ToCharArray(), a1, okDdmmYyyy1))
                        {
                                IsRegisted = true;
                        }
                }


                /// <summary>
                /// Produces one decimal digit per input character. Each character is XORed with the
                /// key character at the same index, or with 0x46 past the end of the key, and only
                /// the last digit of the numeric result is kept. For example, 'a' (97) XOR 'b' (98)
                /// is 3, giving "3", and 'a' XOR 'A' (65) is 32, giving "2". The output has the
                /// same length as dataIn.
                /// </summary>
                string Oee(char[] dataIn, char[] cle)
                {
                        StringBuilder str = new StringBuilder();
                        string strXORCrypte = "";
                        int c = 0;

                        for (short i = 0; i < dataIn.Length; i++)
                        {
                                if (i < cle.Length)
                                {
                                        c = dataIn[i] ^ cle[i];
                                }
                                else
                                {
                                        c = dataIn[i] ^ 0x46;
                                }
                                strXORCrypte = c.ToString();

                                str.Append(strXORCrypte.Last());
                        }
                        return str.ToString();
                }



                /// <summary>
                /// Hashes the host twice: once with the key plus SystemName2 and once with the key
                /// plus SystemName2All. It accepts if either digit string equals the stored hash,
                /// ignoring case. With an empty key, only the name strings serve as key.
                /// </summary>
                bool TryHost(char[] strHostN, string hash, string key)
                {
                        if (Oee(strHostN, (key + PluginLog.SystemName2).ToCharArray()).Equals(hash, StringComparison.InvariantCultureIgnoreCase))
                        {
                                return true;
                        }
                        else if (Oee(strHostN, string.Concat(key, PluginLog.SystemName2All).ToCharArray()).Equals(hash, StringComparison.InvariantCultureIgnoreCase))
                        {
                                return true;
                        }
                        return false;
                }
        }
}
