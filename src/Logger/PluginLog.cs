/*
 * Supplies the fixed name strings and the reference date that the licence check in TestDataPlugin
 * depends on. The combined name is the settings key under which the licence text is stored. The
 * two shorter names are appended to the key material when a host is hashed. The date property is
 * the moment against which a licence expiry is compared.
 */
using System;
using Nop.Core;

namespace MelveVo.Plugin.Misc.GooglePaginationTag.Logger
{
        public abstract class PluginLog
        {
                public static string SystemName
                {
                        get
                        {
                                return "MelveVo.Plugin.Misc.GooglePaginationTag";
                        }
                }

                public static string SystemName2
                {
                        get
                        {
                                return "MelveVo.GooglePagination";
                        }
                }

                public static string SystemName2All
                {
                        get
                        {
                                return "MelveVo.GooglePaginationAll";
                        }
                }

                public static string SystemName3
                {
                        get
                        {
                                // Joins SystemName and SystemName2 with a dot. RefreshRegister
                                // reads the licence setting under this combined key, so renaming
                                // either part leaves previously stored values unreachable.
                                return SystemName + "." + SystemName2;
                        }
                }

                public static DateTime NopCommerceReleaseDate
                {
                        get
                        {
                                // Three known platform version strings map to fixed dates. Any
                                // other version string, including one formatted differently, falls
                                // through to the current UTC time, so the expiry check then runs
                                // against today.
                                string version = Nop.Core.NopVersion.CurrentVersion;
                                if (version == "3.70")
                                {
                                        return new DateTime(2017, 3, 15);
                                }
                                else if (version == "3.80")
                                {
                                        return new DateTime(2017, 11, 9);
                                }
                                else if (version == "4.0.0")
                                {
                                        return new DateTime(2016, 8, 3);
                                }
                                return DateTime.UtcNow;

                        }
                }


        }
}
