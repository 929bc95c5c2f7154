/*
 * Holds the data of one timed camera action: its kind, times, callback and the from and to values
 * interpolated each frame. It has no methods, so whatever runs the action fills and reads these
 * fields.
 */
using System;
using UnityEngine;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// 相机的一个定时动作: GameCameraManager.Cat() 每帧按它插值
    /// </summary>
    public class CameraAction
    {
        public enum CameraActionType
        {
            移动,
            自旋,
            公旋,
            移动_自旋,
            公旋_自旋
        }

        public CameraActionType cat;
        public CameraState toCs;
        public bool init = false;
        public Action callBack;

        public float startTime, endTime, time, pow = 1f;
        public float dis, length, angle;

        public Vector3 to, from, dir, centerV, axis;
        public Transform centerT;

        public Vector3 toOffset, fromOffset;
        public float toVer, toHor, toRot, toFov, toLen;
        public float fromVer, fromHor, fromRot, fromFov, fromLen;
    }
}
