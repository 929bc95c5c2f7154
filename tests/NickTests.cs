using MMO;
using MMO.NickUI;
using MMO.SC;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.UI;

namespace TelnoLio.Tests
{
    public class NickTests : TestScene
    {
        readonly Transform _nickLayer;

        // UMain's Duck module runs the units and the pads each frame
        public NickTests()
        {
            USpriteMgr.Instance.SetAtlasBasePath("Zero/UI/Atlas/");
            _nickLayer = GameObject.Find("URoot/Canvas/NickLayer").transform;
        }

        SCV Unit(Vector3 at)
        {
            SCV scv = SCVMgr.Instance.GenSCV(SCDefine.SCVType);
            scv.BindCollider(1);
            scv.pos = at;
            return scv;
        }

        // the pad's screen point through the UI camera against the unit's head through the main camera
        static void AssertOverHead(SCV scv, Transform padRoot)
        {
            Vector3 head = Camera.main.WorldToScreenPoint(scv.headGo.transform.position);
            Vector3 pad = NickMgr.Instance.ui.WorldToScreenPoint(padRoot.position);
            Assert.Equal(head.x, pad.x, 2);
            Assert.Equal(head.y, pad.y, 2);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void PadShowsNameAndHpOverItsUnit(int type)
        {
            // an atlas loads once a process: a fresh sprite manager, so the badge arrives after the pad is built
            typeof(USpriteMgr).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            USpriteMgr.Instance.SetAtlasBasePath("Zero/UI/Atlas/");
            SCV scv = Unit(new Vector3(1, 0, 10));
            BaseNickPad pad = NickMgr.Instance.BindHeadPad(scv, type);
            dynamic plate = pad;
            plate.SetShow(new[] { true, true, false, false, false, false, false, false, false });
            plate.SetText("Hero");
            plate.SetBlood(1f, 0f);
            plate.SetRealm(8104, 8141, 2f);
            Host.Frames(10);

            Transform root = _nickLayer.Find("HeadPadLayer").GetChild(0);
            Transform prefab = root.GetChild(0);
            Transform name = prefab.GetChild(1).GetChild(0);
            Assert.Equal("Hero", type == 0 ? name.GetComponent<Text>().text : name.GetComponent<TextMeshProUGUI>().text);
            Assert.True(name.gameObject.activeInHierarchy);
            AssertOverHead(scv, root);
            // the name row sits on the 15 high blood bar and is as high as the badge, the taller of the two
            Assert.Equal(15 + prefab.GetChild(1).GetChild(1).GetComponent<RectTransform>().sizeDelta.y / 2, prefab.GetChild(1).localPosition.y, 3);

            plate.SetBlood(0.25f, 0.2f);
            scv.pos = new Vector3(-3, 1, 12);
            Host.Frames(15);
            Assert.Equal(0.25f, prefab.GetChild(0).GetChild(1).GetComponent<Slider>().value, 3);
            AssertOverHead(scv, root);

            // a shown icon grows and a shown bubble gets a longer message: the bubble stays on the icon
            plate.SetShow(5, true);
            plate.SetShow(8, true);
            plate.SetIcon(8101, 8111, 1f);
            plate.SetCloud("hi", 50f);
            Host.Frames(5);
            plate.SetIcon(8101, 8111, 2f);
            Host.Frames(5);
            AssertBubbleOn(prefab, 5);
            plate.SetCloud("hi\nthere", 50f);
            Host.Frames(1);
            AssertBubbleOn(prefab, 5);
        }

        // the bubble's bottom edge is the top edge of the slot below it
        static void AssertBubbleOn(Transform prefab, int slot)
        {
            Vector2 below = prefab.GetChild(slot).GetChild(0).GetComponent<RectTransform>().sizeDelta;
            Vector2 bubble = prefab.GetChild(8).GetChild(0).GetComponent<RectTransform>().sizeDelta;
            Assert.Equal(prefab.GetChild(slot).localPosition.y + below.y / 2, prefab.GetChild(8).localPosition.y - bubble.y / 2, 3);
        }

        [Fact]
        public void PooledPadShowsGuildAndBubbleAndKeepsOneEffect()
        {
            SCV scv = Unit(new Vector3(0, 0, 10));
            // a pad still loading goes back to the pool with an effect and a health bar: the next unit gets neither
            NickPad1 pad = (NickPad1)NickMgr.Instance.BindHeadPad(scv, 1);
            pad.SetEffect(8003);
            pad.SetBlood(0.3f, 0f);
            NickMgr.Instance.Clear();
            pad = (NickPad1)NickMgr.Instance.BindHeadPad(scv, 1);
            pad.SetShow(new[] { true, true, true, true, true, true, true, true, true });
            pad.SetIcon1(8101, 8111, 1f);
            Host.Frames(10);
            Transform prefab = _nickLayer.Find("HeadPadLayer").GetChild(0).GetChild(0);
            Assert.Equal(0, prefab.GetChild(6).childCount);
            Assert.Equal(1f, prefab.GetChild(0).GetChild(1).GetComponent<Slider>().value, 3);
            NickMgr.Instance.Clear();
            pad = (NickPad1)NickMgr.Instance.BindHeadPad(scv, 1);
            pad.SetShow(new[] { true, true, true, true, true, true, true, true, true });
            pad.SetText3("Guild");
            pad.SetCloud("hello", 5f);
            pad.SetEffect(8003);
            Host.Frames(5);
            pad.SetEffect(8003);
            Host.Frames(5);

            Assert.True(prefab.GetChild(3).gameObject.activeInHierarchy);
            Assert.True(prefab.GetChild(8).localPosition.y > prefab.GetChild(3).localPosition.y);
            // the earlier unit's decoration leaves no gap: nothing stands between the guild and the bubble
            AssertBubbleOn(prefab, 3);
            Assert.Equal(1, prefab.GetChild(5).childCount);
            Assert.Equal(1, prefab.GetChild(6).childCount);
        }

        [Fact]
        public void FlyingNumberAnimatesAndReturnsToPool()
        {
            for (int d = 0; d < 10; d++) NickMgr.Instance.InitSprite(100 + d, "Nick_Num", "num_" + d);
            Host.Frames(3);
            Vector3 hit = new Vector3(0, 2, 10);
            // an unregistered digit sprite fails this number only
            Assert.ThrowsAny<System.Exception>(() => NickMgr.Instance.FlyNum(7, 500, 0, hit, Vector3.right, 0, 0, 0, 2));
            Transform flyPad = _nickLayer.Find("FightFlyPad");
            int before = flyPad.childCount;

            NickMgr.Instance.FlyNum(305, 100, 0, hit, Vector3.right, 0, 0, 0, 2);
            Transform one = flyPad.GetChild(flyPad.childCount - 1);
            Assert.Equal(3, one.childCount);
            Host.Frames(5);
            Vector3 start = one.localPosition;
            Host.Frames(25);
            Assert.True(one.localPosition.x > start.x && one.localPosition.y > start.y);
            Host.Frames(30);
            Assert.Equal(before, flyPad.childCount);
            Assert.Equal(0, one.childCount);
        }
    }
}
