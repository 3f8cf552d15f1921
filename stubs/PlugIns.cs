// Stand-in for the maker's UC framework (not rebuilt): the plug-in contracts and one plug-in of each kind for TypeEnumerator; the legacy add-in host only stands in.
using System;
using UC.Common.CrmAddin;
using UC.Common.Device;
using UC.Common.Presentation;
using UC.CrmAddin.Common;
using UC.CrmAddin.Common.Presentation;
using UC.CrmAddin.Integration;

namespace UC.Common.Device
{
    public enum DeviceType { Sip, Graph }

    public interface IDevice { }

    public class DeviceAttribute : Attribute
    {
        public DeviceAttribute(DeviceType deviceType)
        {
            DeviceType = deviceType;
        }

        public DeviceType DeviceType { get; }
    }

    public interface IDeviceFactory
    {
        IDevice CreateDeviceByType(DeviceType dt);
    }
}

namespace Device.Sip
{
    [Device(DeviceType.Sip)]
    public class SipDevice : IDevice { }
}

namespace Device.Graph
{
    [Device(DeviceType.Graph)]
    public class GraphDevice : IDevice { }
}

namespace UC.Common.CrmAddin
{
    public interface ICrmAddin { }

    public class CrmAddinInfo
    {
        public CrmAddinType Type { get; set; }
    }

    public interface ICrmAddinFactory
    {
        ICrmAddin CreateCrmAddin(Type addinType, string id);
        ICrmAddin CreateLegacyCrmAddin(CrmAddinType infoType, string addinId);
    }
}

namespace UC.CrmAddin.Integration
{
    public class CrmAddinType
    {
        public string TypeFullName { get; set; }
    }
}

namespace UC.CrmAddin.Common
{
    public class CrmAddinAttribute : Attribute { }
}

namespace UC.CrmAddin.Common.Presentation
{
    public class FragmentDescriptionAttribute : Attribute
    {
        public FragmentDescriptionAttribute(ConfigFragmentType fragmentType)
        {
            FragmentType = fragmentType;
        }

        public ConfigFragmentType FragmentType { get; }
    }
}

namespace UC.CrmAddin.Identity
{
    [CrmAddin]
    public class IdentityCrmAddin : ICrmAddin
    {
        public IdentityCrmAddin(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}

namespace UC.CrmAddin.Identity.Presentation
{
    [FragmentDescription(ConfigFragmentType.Identity)]
    public class IdentityConfigFragment : IFragment { }

    public class IdentityConfigFragmentPresenter : IFragmentPresenter<IdentityConfigFragment>
    {
        public IdentityConfigFragmentPresenter(IViewPresenter parent)
        {
            Parent = parent;
        }

        public IViewPresenter Parent { get; }
    }
}

namespace CrmAddin.Legacy
{
    public static class WindowsLegacyClient
    {
        public static CrmAddinInfo[] EnumerateAddinsSync()
        {
            // There is no Windows legacy add-in host here, so there is nothing to enumerate.
            return new CrmAddinInfo[0];
        }
    }

    public class LegacyAddin : ICrmAddin
    {
        public LegacyAddin(CrmAddinType type, string id)
        {
            Type = type;
            Id = id;
        }

        public CrmAddinType Type { get; }
        public string Id { get; }
    }
}
