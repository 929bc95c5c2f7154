/*
 * A lazily created singleton caching sprite atlases by name. LoadAtlas creates an Atlas entry on
 * the first request and starts a ResManager bundle load; callers arriving while it loads queue
 * their callbacks, which all run once the sprites dictionary is filled, and later callers run at
 * once. SetImageSprite records each request as the image's latest, shows the placeholder from an
 * already loaded atlas, and applies the wanted sprite only if the request is still the latest when
 * its atlas is ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zero.TelnoLio.Base;

namespace Zero.TelnoLio.UI
{
    /// <summary>
    /// Sprite atlases: each atlas is the bundle atlasBasePath + name holding its sprites. Atlases load once and
    /// stay. An image whose atlas is still loading shows the prepared placeholder sprite; when several
    /// requests for one image overlap, only the last one is applied.
    /// </summary>
    public class USpriteMgr
    {
        private static USpriteMgr _instance = null;

        public static USpriteMgr Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new USpriteMgr();
                }
                return _instance;
            }
        }

        class Atlas
        {
            public Dictionary<string, Sprite> sprites = null;
            public List<Action> onLoaded = new List<Action>();
        }

        class SpriteRequest
        {
            public Image image;
            public string atlasName;
            public string spriteName;
            public Action onSet;
        }

        private string _atlasBasePath = "";
        private Dictionary<string, Atlas> _atlases = new Dictionary<string, Atlas>();
        /// <summary>
        /// Holds only pending requests: ApplySprite removes an image's entry when that image's
        /// latest request is applied.
        /// </summary>
        private Dictionary<Image, SpriteRequest> _lastRequests = new Dictionary<Image, SpriteRequest>();

        public void SetAtlasBasePath(string path)
        {
            _atlasBasePath = path;
        }

        /// <summary>
        /// Loads every atlas named; onEach after each one, onAll once all are in.
        /// </summary>
        public void PrepareAtlas(string[] atlasNames, string[] preinstantAtlasNames, Action onAll, Action onEach)
        {
            var names = new List<string>(atlasNames);
            names.AddRange(preinstantAtlasNames);
            // The callbacks share left; each finished atlas counts it down and the one reaching
            // zero calls onAll. Already loaded atlases call back inside this loop, and a name
            // given twice is counted twice.
            int left = names.Count;
            if (left == 0 && null != onAll)
            {
                onAll();
            }
            foreach (var name in names)
            {
                LoadAtlas(name, () =>
                {
                    if (null != onEach) onEach();
                    if (--left == 0 && null != onAll) onAll();
                });
            }
        }

        public Sprite GetSprite(string atlasName, string spriteName)
        {
            Atlas atlas;
            Sprite sprite = null;
            // A null or unknown atlas, one still loading or a missing sprite all give null, so
            // with no placeholder named the image is cleared until its sprite is set.
            if (null != atlasName && null != spriteName && _atlases.TryGetValue(atlasName, out atlas) && null != atlas.sprites)
            {
                atlas.sprites.TryGetValue(spriteName, out sprite);
            }
            return sprite;
        }

        public void SetImageSprite(string atlasName, string spriteName, Image image, string prepareAtlas = null, string prepareName = null, Action onSet = null)
        {
            if (null == image)
            {
                return;
            }
            var req = new SpriteRequest { image = image, atlasName = atlasName, spriteName = spriteName, onSet = onSet };
            _lastRequests[image] = req;
            image.sprite = GetSprite(prepareAtlas, prepareName);
            // With the atlas already loaded this applies the sprite before returning.
            LoadAtlas(atlasName, () => ApplySprite(req));
        }

        private void ApplySprite(SpriteRequest req)
        {
            SpriteRequest last;
            // An older request finishing after a newer one for the same image is dropped.
            if (!_lastRequests.TryGetValue(req.image, out last) || last != req)
            {
                return;
            }
            _lastRequests.Remove(req.image);
            // Unity's overloaded == makes a destroyed Image equal null, so nothing is set on it.
            if (null == req.image)
            {
                return;
            }

            Sprite sprite = GetSprite(req.atlasName, req.spriteName);
            if (null == sprite)
            {
                // onSet is not called when the sprite is missing.
                ZLogger.Error("USpriteMgr: no sprite {0} in atlas {1}", req.spriteName, req.atlasName);
                return;
            }
            req.image.sprite = sprite;
            if (null != req.onSet)
            {
                req.onSet();
            }
        }

        private void LoadAtlas(string atlasName, Action onLoaded)
        {
            Atlas atlas;
            if (_atlases.TryGetValue(atlasName, out atlas))
            {
                if (null != atlas.sprites)
                {
                    onLoaded();
                }
                else
                {
                    atlas.onLoaded.Add(onLoaded);
                }
                return;
            }

            atlas = new Atlas();
            atlas.onLoaded.Add(onLoaded);
            // Stored before the load starts, so requests made meanwhile join this entry's queue
            // rather than starting a second load.
            _atlases[atlasName] = atlas;
            ResManager.Instance.LoadRes(LoadParam.ABLoadParam(_atlasBasePath + atlasName, (r) =>
            {
                // Filled even when the bundle failed to load, so the atlas counts as loaded but
                // empty and is never retried.
                atlas.sprites = new Dictionary<string, Sprite>();
                if (null != r.item)
                {
                    foreach (var sprite in (r.item.basicRes as AssetBundle).LoadAllAssets<Sprite>())
                    {
                        // Keyed by sprite name; a later sprite with the same name replaces the
                        // earlier.
                        atlas.sprites[sprite.name] = sprite;
                    }
                }
                var actions = atlas.onLoaded;
                atlas.onLoaded = new List<Action>();
                foreach (var action in actions)
                {
                    action();
                }
            }));
        }
    }
}
