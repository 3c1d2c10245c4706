/*
 * Adds Windows Firewall exceptions through the HNetCfg COM objects for the RALTATO SQL Server
 * instance. AddSqlServerExceptions reads the instance's SQLPath from the registry. It then
 * registers the server executable and the browser as authorized applications in the current
 * profile, and returns true. Any exception, including a missing registry key, yields false.
 */
using System;

namespace Raltato
{
    internal class clsFirewall
    {
        private static void ExceptionToFirewall(string imageFileName, string name)
        {
            Type fwMgrType = Type.GetTypeFromProgID("HNetCfg.FwMgr");
            NetFwTypeLib.INetFwMgr mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(fwMgrType);

            NetFwTypeLib.INetFwPolicy policy = mgr.LocalPolicy;
            NetFwTypeLib.INetFwProfile profile = policy.CurrentProfile;

            // With throwOnError false, an unregistered ProgID gives null, and CreateInstance then
            // throws; the caller catches this.
            Type appType = Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication", false);
            NetFwTypeLib.INetFwAuthorizedApplication app = (NetFwTypeLib.INetFwAuthorizedApplication)Activator.CreateInstance(appType);
            app.Name = name;
            app.ProcessImageFileName = imageFileName;
            app.Enabled = true;
            // Together with NET_FW_SCOPE_ALL, the asterisk admits any remote address.
            app.RemoteAddresses = "*";
            app.Scope = NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL;

            profile.AuthorizedApplications.Add(app);
        }

        private static void ExceptionToFirewall(string title, int portNo, NetFwTypeLib.NET_FW_IP_PROTOCOL_ proto)
        {
            Type fwOpenPortType = Type.GetTypeFromProgID("HNetCfg.FWOpenPort");
            Type fwMgrType = Type.GetTypeFromProgID("HNetCfg.FwMgr");
            NetFwTypeLib.INetFwMgr mgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(fwMgrType);

            NetFwTypeLib.INetFwPolicy policy = mgr.LocalPolicy;
            NetFwTypeLib.INetFwProfile profile = policy.CurrentProfile;

            NetFwTypeLib.INetFwOpenPort port = Activator.CreateInstance(fwOpenPortType) as NetFwTypeLib.INetFwOpenPort;
            port.Name = title;
            port.Port = portNo;
            port.Scope = NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
            port.Protocol = proto;
            // The port is opened for both IPv4 and IPv6 in the current profile.
            port.IpVersion = NetFwTypeLib.NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;

            profile.GloballyOpenPorts.Add(port);
        }

        public static bool AddSqlServerExceptions()
        {
            try
            {
                Microsoft.Win32.RegistryKey serverRoot = Microsoft.Win32.Registry.LocalMachine;
                // If the key is absent, OpenSubKey returns null and the GetValue call throws,
                // ending in false. The using statement covers the whole if, so the key is disposed
                // after the return.
                using (Microsoft.Win32.RegistryKey serverKey = serverRoot.OpenSubKey("Software\\Microsoft\\Microsoft SQL Server\\RALTATO\\Setup"))
                if (serverKey.GetValue("SQLPath") != null)
                {
                    string drive = Environment.ExpandEnvironmentVariables("%SystemDrive%");
                    if (drive == string.Empty)
                    {
                        drive = "C:";
                    }
                    string sqlPath = serverKey.GetValue("SQLPath").ToString();
                    // For example, an SQLPath of D:\SQL\MSSQL gives
                    // D:\SQL\MSSQL\Binn\sqlservr.exe.
                    ExceptionToFirewall(System.IO.Path.Combine(sqlPath, "Binn\\sqlservr.exe"), "SQL Server 2005 Express");
                    // This path comes from the system drive, not SQLPath; drive C: gives
                    // C:\Program Files\Microsoft SQL Server\90\Shared\sqlbrowser.exe.
                    ExceptionToFirewall(drive + "\\Program Files\\Microsoft SQL Server\\90\\Shared\\sqlbrowser.exe", "SQL Server Browser");
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
