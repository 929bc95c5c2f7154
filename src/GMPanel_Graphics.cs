/*
 * GM commands that change GPU and rendering settings. Each reads its numeric arguments from
 * mCurArgs, where index 0 is the command word, writes a QualitySettings, RenderSettings or camera
 * value, and reports the value read back through SetCurResult.
 */
using Zero.TelnoLio;
using Zero.TelnoLio.Base;
using UnityEngine;
using System;
using Zero.TelnoLio.IO;

partial class GMPanel
{
    #region GPU
    private void SetMasterTextureLv()
    {
        // Parsed with Convert.ToInt32, so a missing or non-numeric argument throws instead of
        // leaving the limit unchanged.
        int lv = Convert.ToInt32(mCurArgs[1]);

        QualitySettings.masterTextureLimit = lv;
        SetCurResult("设置完毕，当前：" + QualitySettings.masterTextureLimit);
    }

    private void SwitchVSync()
    {
        // Cycles 0, 1, 2, 0: from 2 the sum is 3, which wraps to 0.
        QualitySettings.vSyncCount = (QualitySettings.vSyncCount + 1) % 3;
        SetCurResult("当前 vSyncCount：" + QualitySettings.vSyncCount);
    }
    #endregion GPU

    private void ToogleDepthTexture()
    {
        mDepthTextureMode = mDepthTextureMode == DepthTextureMode.Depth ? DepthTextureMode.None : DepthTextureMode.Depth;

        Camera[] cams = FindObjectsOfType<Camera>();
        foreach (Camera cam in cams)
            cam.depthTextureMode = mDepthTextureMode;

        SetCurResult("设置完毕，当前：" + mDepthTextureMode);
    }

    private void SetFog()
    {
        bool enable = Convert.ToInt32(mCurArgs[1]) == 1;
        float startDistance = Convert.ToSingle(mCurArgs[2]);
        float endDistance = Convert.ToSingle(mCurArgs[3]);

        RenderSettings.fog = enable;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogStartDistance = startDistance;
        RenderSettings.fogEndDistance = endDistance;

        SetCurResult("设置完毕，当前：" + RenderSettings.fog + ", " + RenderSettings.fogStartDistance + ", " + RenderSettings.fogEndDistance);
    }
}
