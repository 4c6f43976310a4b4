namespace ExitGames.Client.GUI
{
    /// <summary>
    /// Defines the shapes used to draw gizmos.
    /// </summary>
    public enum GizmoType
    {
        /// <summary>
        /// A wire sphere.
        /// </summary>
        WireSphere,

        /// <summary>
        /// A solid sphere.
        /// </summary>
        Sphere,

        /// <summary>
        /// A wire cube.
        /// </summary>
        WireCube,

        /// <summary>
        /// A solid cube.
        /// </summary>
        Cube,
    }
}
