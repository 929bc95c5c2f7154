using System;
using UnityEngine;
using Zero.Plugins.Common;

namespace Zero.Plugins.Utils
{
    /// <summary>
    /// Watches the screen size; Update calls the callbacks when it changed since the last check.
    /// </summary>
    public static class ScreenResizeHelper
    {
        private static Action _callbacks = null;

        public static int width { get; private set; } = Screen.width;
        public static int height { get; private set; } = Screen.height;

        /// <summary>
        /// True when the screen is not wider than the design resolution, so the width decides the
        /// scale.
        /// </summary>
        public static bool isFitWidth
        {
            get
            {
                return (float)width / height <=
                    (float)DriverConfig.GameResolutionWidth / DriverConfig.GameResolutionHeight;
            }
        }

        public static void Update()
        {
            if (Screen.width == width && Screen.height == height) return;
            width = Screen.width;
            height = Screen.height;
            _callbacks?.Invoke();
        }

        public static void AddCallback(Action callback)
        {
            _callbacks += callback;
        }

        public static void RemoveCallback(Action callback)
        {
            _callbacks -= callback;
        }
    }
}
