using UnityEngine;

[ExecuteInEditMode]
public class RenderDepthTex : MonoBehaviour
{
    //策划用来切换 depthTextureMode 用的。

    public DepthTextureMode depthTextureMode = DepthTextureMode.Depth;
    /// <summary>
    /// Start applies the public field to this camera; in the editor Update also applies it to the
    /// camera being rendered.
    /// </summary>
    private void Start()
    {
        var camera = GetComponent<Camera>();
        if (null != camera)
            camera.depthTextureMode = depthTextureMode;
    }

    void Update()
    {
        // Camera.current is only meaningful during rendering callbacks, so outside them this may
        // be null and nothing happens.
        if (Application.isEditor)
        {
            if (null != Camera.current)
            {
                var c = Camera.current;
                if (c.depthTextureMode != depthTextureMode)
                    c.depthTextureMode = depthTextureMode;
            }
        }
    }
}
