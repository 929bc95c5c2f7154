using UnityEngine;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// The owner of a load request: its distance to tr decides which waiting request the Duck
    /// loader serves first.
    /// </summary>
    public interface ILen
    {
        float GetLen(Transform tr);
    }
}
