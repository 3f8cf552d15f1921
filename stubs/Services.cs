// Stand-in for the maker's UC framework (not rebuilt): plain set-up types that only let Program and Bootstrapper run; nothing is sent, opened or served.
using System.Collections.Generic;
using UC.Analytics.AppCenter;
using UC.Common.Addin;
using UC.Common.Analytics;
using UC.Common.Application;
using UC.Common.Branding;
using UC.Common.Cloud;
using UC.Common.Core;
using UC.Common.CrmAddin.Persistence;
using UC.Common.IO;
using UC.Common.Localization;
using UC.Common.Networking;
using UC.Common.OAuth;
using UC.Common.Storage;
using UC.Localization;

namespace UC.Common.Platform
{
    public class Platform
    {
        public static void Initialize(Platform platform) { }
    }
}

namespace UC.Common.Windows.Platform
{
    public class WindowsPlatform : UC.Common.Platform.Platform
    {
        public static WindowsPlatform Default { get; } = new WindowsPlatform();
    }
}

namespace UC.Common.Analytics
{
    public static class Analyst
    {
        public static void Initialize(PrefixedAnalyticsEngine engine) { }
    }

    public class PrefixedAnalyticsEngine
    {
        public PrefixedAnalyticsEngine(PreferencesAnalyticsEngine engine) { }
    }

    public class PreferencesAnalyticsEngine
    {
        public PreferencesAnalyticsEngine(AppCenterAnalyticsEngine engine) { }
    }
}

namespace UC.Analytics.AppCenter
{
    public class AppCenterAnalyticsEngine
    {
        public AppCenterAnalyticsEngine(string appSecret) { }
    }
}

namespace UC.Common.Branding
{
    public interface IBranding { }

    public static class Branding
    {
        public static void Load(IBranding branding) { }
    }

    public class BrandingHub : IBranding
    {
        public BrandingHub(IEnumerable<IBranding> brandings) { }
    }

    public class OptimizedResourceBranding : IBranding
    {
        public OptimizedResourceBranding(FileName fileName) { }
    }

    public class ApplicationInfoBranding : IBranding
    {
        public static ApplicationInfoBranding LoadFromString(string content)
        {
            return new ApplicationInfoBranding();
        }
    }
}

namespace UC.Common.Localization
{
    public static class AreaProvider
    {
        public static void Initialize(CachedAreaProvider provider) { }
    }

    public class CachedAreaProvider
    {
        public CachedAreaProvider(SqliteAreaProvider provider) { }
    }

    public static class Translator
    {
        public static void Initialize(SqliteTranslatorProvider provider) { }
    }
}

namespace UC.Localization
{
    public class SqliteAreaProvider
    {
        public SqliteAreaProvider(string databasePath)
        {
            DatabasePath = databasePath;
        }

        public string DatabasePath { get; }
    }

    public class SqliteTranslatorProvider
    {
        public SqliteTranslatorProvider(string databasePath)
        {
            DatabasePath = databasePath;
        }

        public string DatabasePath { get; }
    }
}

namespace UC.Common.Networking
{
    public class HttpClientFactory
    {
        public static HttpClientFactory Default { get; set; }
    }

    public class PreferencesHttpClientFactory : HttpClientFactory { }

    public class TcpClientFactory
    {
        public static TcpClientFactory Default { get; set; }
    }

    public class PreferencesTcpClientFactory : TcpClientFactory { }
}

namespace UC.Common.Application
{
    public class VersionCheckerService
    {
        public static void Initialize(VersionCheckerService service) { }
    }
}

namespace UC.Common.Windows
{
    public class WindowsDefaultVersionCheckerService : VersionCheckerService { }
}

namespace UC.Common.OAuth
{
    public class OAuthProvider
    {
        public static void Initialize(OAuthProvider provider) { }
    }
}

namespace UC.Common.Windows.OAuth
{
    public class WindowsOAuthProvider : OAuthProvider { }
}

namespace UC.Common.Storage
{
    public interface IKeyValueStorageFactory { }

    public class FileKeyValueStorageFactory : IKeyValueStorageFactory
    {
        public FileKeyValueStorageFactory(FileName folder) { }
    }
}

namespace UC.Common.Core
{
    public interface ICallbackFactory { }

    public interface IProvider { }
}

namespace UC.Common.Windows.CrmAddins
{
    public class WindowsCallbackFactory : ICallbackFactory { }
}

namespace UC.Extensibility.Pipes.NetFramework
{
    public class NetFrameworkNamedPipesServer { }
}

namespace UC.Extensibility.WebServer.Default
{
    public class DefaultWebServer
    {
        public static DefaultWebServer FromBranding()
        {
            return new DefaultWebServer();
        }
    }
}

namespace UC.Common.Addin
{
    public interface IAddin { }

    public interface IAddinHost { }
}

namespace UC.AddinHost
{
    public class DefaultAddinHost : IAddinHost { }
}

namespace UC.Domain
{
    public class UcSession { }
}

namespace UC.Common.Cloud
{
    public interface IDiscoveryService
    {
        bool Discover(string productCode);
    }

    public interface ICloudService { }

    // Stands in for the maker's discovery server, the product's licence-like gate: it refuses every product code.
    public class EncryptedDefaultDiscoveryServiceWithFallback : IDiscoveryService
    {
        public bool Discover(string productCode)
        {
            return false;
        }
    }
}

namespace UC.Cloud.Azure
{
    public class AzureCloudService : ICloudService { }
}

namespace UC.Common.CrmAddin.Persistence
{
    public interface ICachePersisitence { }

    public class DefaultCachePersistence : ICachePersisitence { }

    public class SqliteCrmCachePersistence : ICachePersisitence { }
}
