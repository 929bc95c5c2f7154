using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// Batches the static meshes under the active scene's roots named "CombineMeshes".
    /// </summary>
    public static class CombineMeshesUtil
    {
        public static void InitCombineMeshes()
        {
            foreach (var go in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                if (go.name == "CombineMeshes")
                    StaticBatchingUtility.Combine(go);
            }
        }
    }
}
