// Stand-in for the maker's UC framework (not rebuilt): empty providers, only for the container to register.
using UC.Common.Core;

namespace UC.Common.Core.Providers
{
    public class SellelioProvider : IProvider { }
    public class BoomProvider : IProvider { }
    public class WebServiceProvider : IProvider { }
    public class OciProvider : IProvider { }
    public class CloudProvider : IProvider { }
    public class LocalProvider : IProvider { }
    public class JwtProvider : IProvider { }
    public class NfonProvider : IProvider { }
    public class PartnerProvider : IProvider { }
    public class OnePassProvider : IProvider { }
}

namespace Device.Xsi
{
    public class CtiXsiProvider : IProvider { }
    public class HttpXsiProvider : IProvider { }
}

namespace Device.Telepo
{
    public class TelepoProvider : IProvider { }
}

namespace Device.Dialpad
{
    public class DialpadProvider : IProvider { }
}

namespace Device.T2600Hz
{
    public class T2600HzProvider : IProvider { }
}

namespace Device.Nec
{
    public class NecProvider : IProvider { }
}

namespace Device.Goto
{
    public class GotoProvider : IProvider { }
}

namespace Device.UcOne
{
    public class UcOneProvider : IProvider { }
}

namespace Device.FourPsa
{
    public class FourPsaProvider : IProvider { }
}

namespace Device.RingCentral
{
    public class RingCentralProvider : IProvider { }
}

namespace Device.Sip
{
    public class SipProvider : IProvider { }
}

namespace Device.PortaOne
{
    public class PortaOneProvider : IProvider { }
}

namespace Device.X2Com
{
    public class X2ComProvider : IProvider { }
}

namespace Device.UcServer
{
    public class UcServerProvider : IProvider { }
}

namespace Device.Webex
{
    public class WebexProvider : IProvider { }
}

namespace Device.NetSapiens
{
    public class NetSapiensProvider : IProvider { }
}

namespace Device.Graph
{
    public class GraphProvider : IProvider { }
}

namespace Device.Zoom
{
    public class ZoomProvider : IProvider { }
}

namespace UC.Cloud.Azure
{
    public class AzureCloudProvider : IProvider { }
}

namespace UC.Domain.Sample
{
    public class SampleProvider : IProvider { }
}
