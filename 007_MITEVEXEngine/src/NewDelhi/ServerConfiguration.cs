using System.Text.Json;

namespace MITEVEX.Engine.NewDelhi;

/// <summary>
/// One engine server that the client side connects to.
/// </summary>
public interface IServerConfig
{
    string FriendlyName { get; }
    string IpAddress { get; }
    int Port { get; }
}

public record ServerConfig(string FriendlyName, string IpAddress, int Port) : IServerConfig;

/// <summary>
/// The servers listed in Servers.json beside the program, as [{"FriendlyName":..., "IpAddress":...,
/// "Port":...}]. No file means no servers.
/// </summary>
public static class ServerConfiguration
{
    private static List<IServerConfig> _serverConfigs;

    public static List<IServerConfig> ServerConfigs => _serverConfigs ??= Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Servers.json"));

    internal static List<IServerConfig> Load(string path)
    {
        if (!File.Exists(path))
            return new List<IServerConfig>();
        return (JsonSerializer.Deserialize<List<ServerConfig>>(File.ReadAllText(path)) ?? new()).Cast<IServerConfig>().ToList();
    }
}
