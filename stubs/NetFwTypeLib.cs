// Stand-in for the Windows Firewall COM interop assembly (NetFwTypeLib, hnetcfg.dll): the
// interfaces and enums that clsFirewall uses, declared from its calls. There is no firewall
// service here and no COM class behind these types, so clsFirewall.AddSqlServerExceptions
// returns false.
namespace NetFwTypeLib
{
    public enum NET_FW_SCOPE_ { NET_FW_SCOPE_ALL }

    public enum NET_FW_IP_VERSION_ { NET_FW_IP_VERSION_ANY }

    public enum NET_FW_IP_PROTOCOL_ { NET_FW_IP_PROTOCOL_TCP, NET_FW_IP_PROTOCOL_UDP }

    public interface INetFwMgr
    {
        INetFwPolicy LocalPolicy { get; }
    }

    public interface INetFwPolicy
    {
        INetFwProfile CurrentProfile { get; }
    }

    public interface INetFwProfile
    {
        INetFwAuthorizedApplications AuthorizedApplications { get; }
        INetFwOpenPorts GloballyOpenPorts { get; }
    }

    public interface INetFwAuthorizedApplications
    {
        void Add(INetFwAuthorizedApplication app);
    }

    public interface INetFwOpenPorts
    {
        void Add(INetFwOpenPort port);
    }

    public interface INetFwAuthorizedApplication
    {
        string Name { set; }
        string ProcessImageFileName { set; }
        bool Enabled { set; }
        string RemoteAddresses { set; }
        NET_FW_SCOPE_ Scope { set; }
    }

    public interface INetFwOpenPort
    {
        string Name { set; }
        int Port { set; }
        NET_FW_SCOPE_ Scope { set; }
        NET_FW_IP_PROTOCOL_ Protocol { set; }
        NET_FW_IP_VERSION_ IpVersion { set; }
    }
}
