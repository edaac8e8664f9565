// Stand-in for Mirror in host mode: server and client are one, so a Command or ClientRpc is a direct call.
using UnityEngine;

namespace Mirror;

/// <summary>
/// Settable here; in Mirror, isLocalPlayer is read-only to scripts.
/// </summary>
public class NetworkIdentity : MonoBehaviour
{
    // Host
    public bool isLocalPlayer;
}

public class NetworkBehaviour : MonoBehaviour
{
    public bool isLocalPlayer => GetComponent<NetworkIdentity>().isLocalPlayer;
}

public class CommandAttribute : Attribute
{
    public bool requiresAuthority;
}

public class ClientRpcAttribute : Attribute;
