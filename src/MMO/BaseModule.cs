/*
 * Module that advances the resource, time and screen-resize helpers every frame. It also keeps a
 * CanvasScaler's width/height match in step with ScreenResizeHelper.isFitWidth. SetCanvasScale
 * applies the match at once and registers a resize callback, which Destroy removes.
 */
using System;
using Zero.Plugins.Utils;
using Zero.TelnoLio.Base;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using Zero.TelnoLio.Global;
using Zero.TelnoLio.Game;
using ClientNet;
using ProtoRef.UI;
using Zero.Resource.CSV;
using Object = UnityEngine.Object;

namespace MMO
{
    //为了屏幕适配而编写的一个模块
    public class BaseModule : CAppModule
    {
        CanvasScaler _canvasScaler = null;
        public override void Init( )
        {
      
        }

        public override void Destroy( )
        {
            //从回调里面移除
            ScreenResizeHelper.RemoveCallback(UpdateCanvasScale);
        }

        public override void Update( )
        {
            ResManager.Instance.Update();

            TimeHelper.Update();

            //屏幕变化的处理
            ScreenResizeHelper.Update();
        }

        //设置像素画布缩放
        public void SetCanvasScale( CanvasScaler cs )
        {
            _canvasScaler = cs;
            // A null scaler is stored, but nothing is applied or registered.
            if( _canvasScaler != null )
            {
                UpdateCanvasScale();
                ScreenResizeHelper.AddCallback(UpdateCanvasScale);
            }
        }

        //更新画布缩放，确保屏幕分辨率改变画布能跟随变化
        void UpdateCanvasScale( )
        {
            // A matchWidthOrHeight of 0 scales the canvas by width and 1 scales it by height, so
            // the canvas matches width only when fitting width.
            if( !ScreenResizeHelper.isFitWidth )
            {
                _canvasScaler.matchWidthOrHeight = 1f;
            }
            else
            {
                _canvasScaler.matchWidthOrHeight = 0f;
            }
        }
    }
}
