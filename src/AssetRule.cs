/*
 * Declares serializable settings groups for textures, FBX models and bundles, and a component that
 * holds one of each, so the values can be edited on a GameObject and stored with it. Each group
 * and each nested FBX section has its own enable flag. Nothing here reads the values, so their
 * effect lies with whatever code inspects the component.
 */
using UnityEngine;


[System.Serializable]
public class TextureRule
{
    /// <summary>
    /// Top-level groups default to disabled, while the nested FBX sections default to enabled.
    /// </summary>
    public bool enable = false;

    public MaxTextureSize maxSize = MaxTextureSize._512;

    public bool mipmapEnabled = true;

    public bool isReadable = false;

    public bool noAlpha = true;
}

[System.Serializable]
public class FBXRule
{
    public bool enable = false;

    [System.Serializable]    
    public class ModelSettings
    {
        public bool enable = true;

        public bool isReadable = false;

        public bool optimiseMesh = true;

        public bool importBlendShapes = false;

        public bool importMaterials = false;

        [System.Serializable]
        public class CheckRedundantDatas
        {
            public bool nonUV1 = true;

            public bool colors = true;
        }
        public CheckRedundantDatas checkRedundantDatas = new CheckRedundantDatas();
    }
    public ModelSettings modelSettings = new ModelSettings();


    [System.Serializable]
    public class RigSettings
    {
        public bool enable = true;

        public bool optimizeGameObjects = false;
    }
    public RigSettings rigSettings = new RigSettings();


    [System.Serializable]
    public class AnimSettings
    {
        public bool enable = true;

        public bool autoSetImportAnimation = true;

        public bool autoSetComppression = true;

        public bool autoSetLoop = true;

        public bool autoSetRootMotion = true;

        public GameObject autoUpdateAvatarMask = null;
    }
    public AnimSettings animSettings = new AnimSettings();
}

[System.Serializable]
public class BundleRule
{
    public bool enable = false;

    public string bundleName = "other";
}


/// <summary>
/// ExecuteInEditMode makes Unity run this component's callbacks in the editor as well, though it
/// defines none itself.
/// </summary>
[ExecuteInEditMode]
public class AssetRule : MonoBehaviour
{
    public TextureRule texRule;

    public FBXRule fbxRule;

    public BundleRule bundleRule;
}
