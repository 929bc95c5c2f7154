namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// What MapItem.StartLoad loads: the scene bundle (its last path segment is the scene name), the
    /// navmesh, the navmesh links and the minimap; an empty path is skipped.
    /// </summary>
    public class MapData
    {
        public string MapPath;
        public string NavMeshPath;
        public string NavMeshLinkPath;
        public string MinimapPath;
        public System.Action CallBack;
        // the map's navmesh replaces the path finder's graph (cleared again on dispose)
        public bool EffectNavMesh = true;
        // the loaded scene becomes the active scene
        public bool AfterLoadActive = true;
    }
}
