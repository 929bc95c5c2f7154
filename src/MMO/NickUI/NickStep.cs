/*
 * Describes one motion level: phase count and per-phase times, speeds and scale curves.
 */
using UnityEngine;

namespace MMO.NickUI
{
    public class NickStep
    {
        #region fields
        public int step;
        public float[] time;
        public Vector3[] speed;
        public float[,] scale;
        public float fadeTime;
        #endregion
    }
}
