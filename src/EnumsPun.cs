/// <summary>
/// PayloadEncryption is 0 and DatagramEncryption is explicitly 10. Members added later continue
/// numbering from 11.
/// </summary>
public enum EncryptionMode
{
    PayloadEncryption,
    DatagramEncryption = 10,
}

/// <summary>
/// Byte keys for encryption data. Mode, Secret1 and Secret2 must keep distinct values.
/// </summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}

/// <summary>
/// Available logging levels for PhotonNetwork. Default: ErrorsOnly.
/// </summary>
public enum PhotonLogLevel
{
    /// <summary>Show only errors. Minimal output. Note: Some might be "runtime errors" which you have to expect.</summary>
    ErrorsOnly,
    /// <summary>Logs some of the workflow, calls and results.</summary>
    Informational,
    /// <summary>Every available log call gets into the console/log. Only use for debugging.</summary>
    Full
}

/// <summary>Defines which players in a room get an event.
/// </summary>
/// <remarks>Byte values are important. They get send as operation parameter.</remarks>
public enum ReceiverGroup : byte
{
    /// <summary>All other players in the same room get this event.</summary>
    Others = 0,
    /// <summary>All players in the same room get this event, including the sender.</summary>
    All,
    /// <summary>Only the MasterClient of the room gets this event.</summary>
    MasterClient,
}

/// <summary>
/// The byte values 0 to 3 come from the declaration order, so members must not be reordered.
/// </summary>
public enum JoinMode : byte
{
    /// <summary>Joins a room as player. Fails for not existing rooms.</summary>
    Default,
    /// <summary>If the room exists, this becomes a regular join (as player). If the room does not exist, it is created and the join then is also as player (not spectator!).</summary>
    CreateIfNotExists,
    /// <summary>
    /// Joins (as player or spectator) or re-joins a room. Useful for PlayerTTL and EmptyRoomTTL > 0.
    /// Use this for cases when: you want to join the room only once or when you have used up any PlayerTTl and EmptyRomTTL.
    /// </summary>
    JoinOrRejoin,
    /// <summary>
    /// Re-joins a room (fails for none existing rooms). Works only while PlayerTTL has not passed (room has to be in-active).
    /// Use this for cases when: you want to rejoin after a lost connection and you are know you have not passed PlayerTTL. Else use JoinOrRejoin.
    /// </summary>
    RejoinOnly,
}
