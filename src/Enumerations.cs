using UnityEngine;

/// <summary>Option to define how the ownership of PhotonViews is passed between players.</summary>
public enum OwnershipOption
{
    /// <summary>Ownership can't be transfered.</summary>
    Fixed,
    /// <summary>Ownership can be taken over, what overrides a current owner.</summary>
    Takeover,
    /// <summary>Ownership might be takenover by a request.</summary>
    Request
}


/// <summary>Options for synchronizing Transforms, which can be controlled per PhotonView.</summary>
public enum OnSerializeTransform
{
    /// <summary>Position Vector3 only</summary>
    OnlyPosition,
    /// <summary>Rotation Quaternion only</summary>
    OnlyRotation,
    /// <summary>Only Scale Vector3</summary>
    OnlyScale,
    /// <summary>Position and Rotation of Transform</summary>
    PositionAndRotation,
    /// <summary>Position, Rotation and Scale of the Transform</summary>
    All
}

/// <summary>Options for synchronizing Rigidbody or Rigidbody2D physics components, which can be controlled per PhotonView.</summary>
public enum OnSerializeRigidBody
{
    /// <summary>Only velocity. This is enough for most cases.</summary>
    OnlyVelocity,
    /// <summary>Only angularVelocity. Less common to be needed.</summary>
    OnlyAngularVelocity,
    /// <summary>Both velocity and angularVelocity.</summary>
    All
}

/// <summary>Options for the authentication mode.</summary>
public enum AuthModeOption
{
    /// <summary>
    /// No values are given, so the order fixes them as 0, 1 and 2. Inserting a member shifts the
    /// later ones.
    /// </summary>
    Auth,
    AuthOnce,
    AuthOnceWss
}

/// <summary>Options for how a PhotonView sends its updates.</summary>
public enum ViewSynchronization
{
    /// <summary>Send no updates.</summary>
    Off,
    /// <summary>Use Delta compression when sending updates.</summary>
    ReliableDeltaCompressed,
    /// <summary>Send updates unreliably.</summary>
    Unreliable,
    /// <summary>Send updates unreliably but only if the data changed since the last update.</summary>
    UnreliableOnChange,
}

/// <summary>Type of the server-instance a client connects to or is currently using.</summary>
public enum ServerConnection
{
    /// <summary>Currently using the Master Server to connect to available rooms.</summary>
    MasterServer,
    /// <summary>Currently using a Game Server to connect to a room and play.</summary>
    GameServer,
    /// <summary>Currently using a NameServer Server to connect to an app and get a Master Server.</summary>
    NameServer
}

/// <summary>PUN's current connection state.</summary>
public enum ConnectionState
{
    /// <summary>Not connected</summary>
    Disconnected,
    /// <summary>Connecting</summary>
    Connecting,
    /// <summary>Connected</summary>
    Connected,
    /// <summary>Disconnecting</summary>
    Disconnecting,
    /// <summary>Initializing the application</summary>
    InitializingApplication,
}

/// <summary>
/// Defines how a room is entered.
/// </summary>
internal enum JoinType
{
    /// <summary>
    /// Implicit values 0 to 3 follow the declaration order.
    /// </summary>
    CreateRoom,
    JoinRoom,
    JoinRandomRoom,
    JoinOrCreateRoom
}

/// <summary>Lobby type defines how Photon matchmaking treats rooms in a lobby.</summary>
public enum LobbyType : byte
{
    /// <summary>The default lobby type.</summary>
    Default = 0,
    /// <summary>A lobby that uses SQL-like filters for matchmaking.</summary>
    SqlLobby = 2,
    /// <summary>A lobby for asynchronous random matchmaking.</summary>
    AsyncRandomLobby = 3
}

/// <summary>Modes for how JoinRandomRoom look up rooms.</summary>
/// \ingroup publicApi
public enum MatchmakingMode : byte
{
    /// <summary>Tries to fill rooms to a maximum, unless a room's matchmaking mode is set to something else than FillRoom.</summary>
    FillRoom = 0,

    /// <summary>Goes through the list of rooms one after another.</summary>
    SerialMatching = 1,

    /// <summary>Chooses a room by random.</summary>
    RandomMatching = 2
}

/// <summary>Flags for the kind of properties a key belongs to.</summary>
[System.Flags]
public enum PropertyTypeFlag : byte
{
    /// <summary>
    /// GameAndActor is Game | Actor (1 | 2), so a bitwise test for either flag also matches it.
    /// </summary>
    None = 0,
    Game = 1,
    Actor = 2,
    GameAndActor = 3
}

/// <summary>
/// A component implementing this has its state streamed by a PhotonView. The same method writes
/// when stream.isWriting and reads otherwise, and reads must follow the write order.
/// </summary>
public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

/// <summary>
/// Lets PUN take instances from a pool and hand them back, instead of creating and destroying them.
/// </summary>
public interface IPunPrefabPool
{
    /// <summary>Called when PUN needs to Instantiate a prefab. The PrefabId (also known as name) is used as resource to pool.</summary>
    /// <remarks>Ideally, the result's name equals prefabId. PUN checks and errors if not.</remarks>
    /// <param name="prefabId">A string to find the prefab to deliver as clone. Usually the same as PhotonView.prefabName (shown in brackets in Editor).</param>
    /// <param name="position">Where to position the clone at.</param>
    /// <param name="rotation">Rotation to use for the clone.</param>
    /// <returns>A GameObject with PhotonView component to identify by viewID.</returns>
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    /// <summary>Called when PUN needs to destroy an instance. Most likely put it back in a pool, if that is what you do with released instances.</summary>
    /// <param name="gameObject">The instance to destroy.</param>
    void Destroy(GameObject gameObject);
}
