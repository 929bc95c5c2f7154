/*
 * Tests the UI widgets one at a time. Each test builds a small RectTransform tree, adds one widget
 * and feeds it pointer events by hand: fog erased into a mask texture, a snapping horizontal list,
 * a paged scroll view, a chat line with sprites and links, a draggable photo and timed sprite
 * animations. Host.Frame advances the scene between events, and Drag ties each drag step to one
 * frame, so a drag's speed depends on its frame count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.UI;

namespace TelnoLio.Tests
{
    public class UiWidgetTests : TestScene
    {
        /// <summary>
        /// Creates a sized RectTransform and parents it with worldPositionStays false, so its local
        /// layout is kept. A null parent leaves it at the scene root.
        /// </summary>
        static RectTransform Rect(string name, Transform parent, float w, float h)
        {
            var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rt.SetParent(parent, false);
            rt.sizeDelta = new Vector2(w, h);
            return rt;
        }

        // a finger moving evenly from one screen point to another, one step a frame
        static void Drag(GameObject go, Vector2 from, Vector2 to, int frames)
        {
            // One event object serves the whole drag, with pressPosition fixed at the start. Each
            // step runs a frame before moving, so n steps span n frames, and step i sits at i/n of
            // the way, ending exactly at to.
            var e = new PointerEventData(EventSystem.current) { position = from, pressPosition = from };
            ExecuteEvents.Execute(go, e, ExecuteEvents.beginDragHandler);
            for (int i = 1; i <= frames; i++)
            {
                Host.Frame();
                e.position = from + (to - from) * ((float)i / frames);
                ExecuteEvents.Execute(go, e, ExecuteEvents.dragHandler);
            }
            ExecuteEvents.Execute(go, e, ExecuteEvents.endDragHandler);
        }

        [Fact]
        public void EraseClearsATileShapedHole()
        {
            var go = new GameObject("Fog", typeof(RectTransform));
            var image = go.AddComponent<Image>();
            // The Image needs a material of its own, because the mask is read back below from that
            // material's _RendTex texture.
            image.material = new Material((Shader)null);
            var fog = go.AddComponent<UIEraserTexture>();
            fog.Reset(10, 10);
            fog.Erase(0.5f, 0.5f, 100, 100, 10, 10);

            // centre (32,32), box 27..36 with the corners cut along slope Rate from y 29 and 35
            var mask = (Texture2D)image.material.GetTexture("_RendTex");
            for (int x = 27; x < 37; x++)
                Assert.Equal(0f, mask.GetPixel(x, 32).r);
            Assert.Equal(1f, mask.GetPixel(26, 32).r);
            Assert.Equal(1f, mask.GetPixel(27, 27).r);
            Assert.Equal(1f, mask.GetPixel(36, 36).r);
            Assert.Equal(0f, mask.GetPixel(32, 27).r);
            // GetTexturePixels is row-major with a width of 64, so index 32 + 36*64 is pixel
            // (32,36), which lies inside the cleared box.
            Assert.Equal(0f, fog.GetTexturePixels()[32 + 36 * 64].r);
        }

        [Fact]
        public void HorizontalFlingSnapsToAnItem()
        {
            var view = Rect("List", null, 300, 100);
            var content = Rect("Content", view, 2000, 100);
            for (int i = 0; i < 20; i++)
                Rect("Item" + i, content, 100, 100).gameObject.AddComponent<LayoutElement>().preferredWidth = 100;
            var list = view.gameObject.AddComponent<USmoothScrollView>();
            list.vertical = false;
            list.SetContent(content);

            // 60 px left in 0.2 s: rate 6, a fling that carries the content to 6.39 items, snapped to 6
            Drag(view.gameObject, new Vector2(200, 50), new Vector2(140, 50), 6);
            Host.Frames(60);
            Assert.Equal(-600f, content.localPosition.x, 3);
            Assert.Equal(7, list.GetIndex());
        }

        [Fact]
        public void DragSwitchesToTheNearestPage()
        {
            var pager = Rect("Pager", null, 300, 200);
            var viewport = Rect("Viewport", pager, 300, 200);
            var content = Rect("Content", viewport, 900, 200);
            var scroll = pager.gameObject.AddComponent<ScrollRect>();
            scroll.content = content;
            scroll.viewport = viewport;
            var pages = pager.gameObject.AddComponent<USwitchScrollView>();
            int ended = -1;
            pages.onEndDrag = p => ended = p;
            Host.Frames(60);
            // Left untouched, the pager must rest on its first page.
            Assert.Equal(0f, scroll.horizontalNormalizedPosition, 3);

            // a third of the way along: pages sit at 0, 0.5 and 1, so it settles on the second
            Drag(pager.gameObject, new Vector2(250, 100), new Vector2(50, 100), 5);
            Host.Frames(60);
            Assert.Equal(1, ended);
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);

            pages.SetViewPage(3);
            Host.Frames(60);
            Assert.Equal(1f, scroll.horizontalNormalizedPosition, 3);

            // a fourth page comes in while it rests on the second: pages sit at 0, 1/3, 2/3 and 1
            pages.SetViewPage(2);
            // The content grows to 1200 after the second page is chosen, so the range becomes 900
            // and that page moves to 300/900 = 1/3. The position must follow the page rather than
            // stay at 0.5.
            content.sizeDelta = new Vector2(1200, 200);
            Host.Frames(60);
            Assert.Equal(1f / 3, scroll.horizontalNormalizedPosition, 3);
        }

        [Fact]
        public void LinkClickReachesTheCallback()
        {
            var rt = Rect("Chat", null, 400, 100);
            var chat = rt.gameObject.AddComponent<UMultiImageBehavior>();
            chat.Init();
            string clicked = null;
            chat.AddLinkCallback(key => clicked = key);
            USpriteMgr.Instance.SetAtlasBasePath("Zero/UI/Atlas/");
            chat.setMsg("Hi <img=main_task_pro> go <a=shop>to shop</a>");
            Host.Frames(2);
            // The <img=...> tag becomes a child Image that shows the sprite of that name, taken
            // from the atlas base path set above.
            Assert.Equal("main_task_pro", rt.GetChild(0).GetComponent<Image>().sprite.name);
            Assert.Equal(1, chat.lineCount);
            Assert.Equal(112f, chat.preferredWidth);

            // font 14: "Hi " 21 + the sprite 14 + " go " 28 put the link at x 63..112 of the top line
            var e = new PointerEventData(EventSystem.current) { position = new Vector2(-200 + 20, 43) };
            ExecuteEvents.Execute(rt.gameObject, e, ExecuteEvents.pointerClickHandler);
            Assert.Null(clicked);
            e.position = new Vector2(-200 + 80, 43);
            ExecuteEvents.Execute(rt.gameObject, e, ExecuteEvents.pointerClickHandler);
            Assert.Equal("shop", clicked);
        }

        [Fact]
        public void PhotoFollowsTheDrag()
        {
            var show = Rect("Photo", null, 300, 200);
            var content = Rect("Content", Rect("ViewPoint", show, 300, 200), 300, 600);
            Rect("Pic", content, 300, 600).gameObject.AddComponent<LayoutElement>().minHeight = 600;
            show.gameObject.AddComponent<ScrollRect>().content = content;
            var photo = show.gameObject.AddComponent<UPhotoShow>();
            photo.SetCamera(Camera.main);
            Host.Frames(60);
            float y = content.localPosition.y;

            var e = new PointerEventData(EventSystem.current) { position = new Vector2(10, 10), pressPosition = new Vector2(10, 10) };
            ExecuteEvents.Execute(show.gameObject, e, ExecuteEvents.beginDragHandler);
            e.position = new Vector2(10, 60);
            ExecuteEvents.Execute(show.gameObject, e, ExecuteEvents.dragHandler);
            // While the drag lasts, the content follows the finger one for one: 50 px up moves it
            // 50 up.
            Assert.Equal(y + 50, content.localPosition.y, 3);

            // eased back, the pass goes on from where the drag began
            ExecuteEvents.Execute(show.gameObject, e, ExecuteEvents.endDragHandler);
            // Twelve frames after release the content must be back within 5 px of where it rested.
            Host.Frames(12);
            Assert.InRange(content.localPosition.y, y, y + 5);
        }

        [Fact]
        public void EachAnimationKeepsItsIntervalAndStartsAtFrameZero()
        {
            USpriteMgr.Instance.SetAtlasBasePath("Zero/UI/Atlas/");
            string[] names = { "common_jindutiao_di_xiao", "main_task_pro" };
            var fast = new GameObject("Fast").AddComponent<UIImageAnimation>();
            var slow = new GameObject("Slow").AddComponent<UIImageAnimation>();
            fast.SetSpritesInfo("Global_Common", names, 0.1f, true);
            slow.SetSpritesInfo("Global_Common", names, 10f, true);
            // At the 0.2 s that the fling test gives six frames, the fast animation passes two 0.1
            // s intervals and wraps its two sprites back to the first. The 10 s one is still
            // before its first interval, and its Image is expected to stay disabled.
            for (int i = 0; i < 6; i++)
            {
                TimeHelper.Update();
                Host.Frame();
            }
            Assert.Equal(names[0], fast.GetComponent<Image>().sprite.name);
            Assert.False(slow.GetComponent<Image>().enabled);
        }
    }
}
