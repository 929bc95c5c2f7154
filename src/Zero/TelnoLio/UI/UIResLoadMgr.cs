using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zero.TelnoLio.Base;

namespace Zero.TelnoLio.UI
{
    /// <summary>
    /// Loads the UI font and the first loading view at start, before the rest of the resources.
    /// </summary>
    public class UIResLoadMgr
    {
        private static UIResLoadMgr _instance = null;

        public static UIResLoadMgr Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new UIResLoadMgr();
                }
                return _instance;
            }
        }

        private ResItem _fontItem = null;

        /// <summary>
        /// The UI font, given to every view text that has none.
        /// </summary>
        public Font font
        {
            get { return null != _fontItem ? _fontItem.res as Font : null; }
        }

        public IEnumerator IEPrepareFont(string fontPath)
        {
            return IELoad(fontPath, (item) => _fontItem = item);
        }

        /// <summary>
        /// Puts an instance of the view under URoot/Canvas and hands it to GameLoadingView, with the callback
        /// for when the view hides itself.
        /// </summary>
        public IEnumerator IEPrepareLoadView(string viewPath, Action autoHideCallback)
        {
            ResItem viewItem = null;
            yield return IELoad(viewPath, (item) => viewItem = item);

            GameObject prefab = null != viewItem ? viewItem.res as GameObject : null;
            if (null == prefab)
            {
                ZLogger.Error("UIResLoadMgr: no loading view {0}", viewPath);
                yield break;
            }

            GameObject canvas = GameObject.Find("URoot/Canvas");
            GameObject view = UnityEngine.Object.Instantiate(prefab, null != canvas ? canvas.transform : null);
            view.name = prefab.name;
            foreach (var text in view.GetComponentsInChildren<Text>(true))
            {
                if (null == text.font)
                {
                    text.font = font;
                }
            }
            GameLoadingView.Instance.SetViewGO(view);
            GameLoadingView.Instance.SetAutoHideCallback(autoHideCallback);
        }

        /// <summary>
        /// Loads at High priority and waits until the item (null on failure) is handed over.
        /// </summary>
        private IEnumerator IELoad(string path, Action<ResItem> onLoaded)
        {
            bool done = false;
            ResManager.Instance.LoadRes(path, (r) =>
            {
                onLoaded(r.item);
                done = true;
            }, null, LoadPriority.High);
            while (!done)
            {
                yield return null;
            }
        }
    }
}
