// Stand-in for the maker's UC framework (not rebuilt): empty managers, only for the container to register and start.
namespace UC.Domain.Managers
{
    public interface IAnalyticsManager { }
    public class AnalyticsManager : IAnalyticsManager { }

    public interface IProductUpdateManager { }
    public class ProductUpdateManager : IProductUpdateManager { }

    public interface IImportV3Manager { }
    public class ImportV3Manager : IImportV3Manager { }

    public interface IDeviceHubManager { }
    public class DeviceHubManager : IDeviceHubManager { }

    public interface IDiscoveryManager { }
    public class DiscoveryManager : IDiscoveryManager { }

    public interface IMergedCallHubManager { }
    public class MergedCallHubManager : IMergedCallHubManager { }

    public interface IAgentManager { }
    public class AgentManager : IAgentManager { }

    public interface IFavouritesManager { }
    public class FavouritesManager : IFavouritesManager { }

    public interface INotificationManager { }
    public class NotificationManager : INotificationManager { }

    public interface ILoggingManager { }
    public class LoggingManager : ILoggingManager { }

    public interface ICallHistoryManager { }
    public class CallHistoryManager : ICallHistoryManager { }

    public interface IPeerHubManager { }
    public class PeerHubManager : IPeerHubManager { }

    public interface IConfigManager { }
    public class ConfigManager : IConfigManager { }

    public interface IRecentCallsManager { }
    public class RecentCallsManager : IRecentCallsManager { }

    public interface IPreferencesManager { }
    public class PreferencesManager : IPreferencesManager { }

    public interface IAddinManager { }
    public class AddinManager : IAddinManager { }

    public interface IExtensibilityManager { }
    public class ExtensibilityManager : IExtensibilityManager { }

    public interface ICrmAddinManager { }
    public class CrmAddinManager : ICrmAddinManager { }

    public interface IProfileSettingsManager { }
    public class ProfileSettingsManager : IProfileSettingsManager { }
}
