// Stand-in for the maker's UC framework (not rebuilt): UcEnvironment, TypeEnumerator and the extensions do real work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UC.Common.Addin;
using UC.Common.CrmAddin;
using UC.Common.Device;
using UC.CrmAddin.Common;
using UC.CrmAddin.Common.Presentation;
using UC.CrmAddin.Integration;

namespace UC.Common
{
    public static class UcEnvironment
    {
        public static bool IsMemoryCache { get; set; }
        public static bool TapiConfiguration { get; set; }
        public static bool NoUi { get; set; }
        public static bool NoCloudConfig { get; set; }
        public static string PartnerUser { get; set; }
        public static string PartnerPreviousUser { get; set; }
        public static string PartnerApiAddress { get; set; }
        public static string PartnerTel { get; set; }
        public static string ProductCodeOverride { get; set; }
        public static bool Verbose { get; set; }
        public static bool NewAccessCode { get; set; }
        public static bool DisableBusyLight { get; set; }
        public static string PipeNameOverride { get; set; }
        public static bool UseGraph { get; set; }

        public static void LoadDiscoveredBranding()
        {
            // Nothing to load: the discovery stand-in refuses every product code, so no branding is ever discovered here.
        }
    }

    public class TypeEntry
    {
        public Type Type { get; set; }
    }

    public class DeviceTypeEntry : TypeEntry
    {
        public DeviceType DeviceType { get; set; }
    }

    public class CrmAddinTypeEntry : TypeEntry
    {
        public CrmAddinInfo Info { get; set; }
    }

    public class ConfigFragmentTypeEntry : TypeEntry
    {
        public FragmentDescriptionAttribute FragmentDescription { get; set; }
    }

    public static class TypeEnumerator
    {
        public static List<DeviceTypeEntry> Devices { get; private set; }
        public static List<CrmAddinTypeEntry> CrmAddins { get; private set; }
        public static List<ConfigFragmentTypeEntry> ConfigFragments { get; private set; }
        public static List<TypeEntry> Addins { get; private set; }

        public static void Initialize()
        {
            var types = typeof(TypeEnumerator).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract).ToList();
            Devices = (from t in types
                let device = t.GetCustomAttribute<DeviceAttribute>()
                where device != null
                select new DeviceTypeEntry { Type = t, DeviceType = device.DeviceType }).ToList();
            CrmAddins = (from t in types
                where t.IsDefined(typeof(CrmAddinAttribute))
                select new CrmAddinTypeEntry { Type = t, Info = new CrmAddinInfo { Type = new CrmAddinType { TypeFullName = t.FullName } } }).ToList();
            ConfigFragments = (from t in types
                let description = t.GetCustomAttribute<FragmentDescriptionAttribute>()
                where description != null
                select new ConfigFragmentTypeEntry { Type = t, FragmentDescription = description }).ToList();
            Addins = (from t in types
                where typeof(IAddin).IsAssignableFrom(t)
                select new TypeEntry { Type = t }).ToList();
        }
    }
}

namespace UC.Common.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool Contains(this string value, string part, StringComparison comparison)
        {
            return value.IndexOf(part, comparison) >= 0;
        }
    }

    public static class TypeExtensions
    {
        public static bool IsTheGenericType(this Type type, Type openGeneric)
        {
            return type.GetGenericArgumentsEx(openGeneric) != null;
        }

        public static Type[] GetGenericArgumentsEx(this Type type, Type openGeneric)
        {
            var constructed = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == openGeneric);
            for (var t = type; constructed == null && t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == openGeneric)
                {
                    constructed = t;
                }
            }
            return constructed?.GetGenericArguments();
        }
    }
}
