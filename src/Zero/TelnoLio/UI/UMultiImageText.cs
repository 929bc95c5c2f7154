/*
 * Drives a GameObject's Text so a marked-up message can mix words, inline sprites and link spans.
 * Every change goes through Refresh: Parse turns the markup into glyphs, Layout gives each glyph a
 * line and an x offset from approximate widths and records the size, then the shown lines go into
 * the Text, an Image child is created in each sprite's slot and each link glyph's slot is stored
 * as a rectangle. A click on the GameObject is hit-tested against those rectangles. The class is
 * not a MonoBehaviour, so its owner must call Update and OnDestroy.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zero.TelnoLio.UI
{
    /// <summary>
    /// Text with inline sprites and clickable links, laid out in the width of its GameObject: the
    /// Text shows the words and a child Image sits in each sprite's slot. Markup: "&lt;img=name&gt;" puts
    /// a sprite of the common atlas in the line, "&lt;a=key&gt;words&lt;/a&gt;" makes the words a link whose
    /// click calls onClickLink(key). A character is half the font size wide (full size beyond
    /// ASCII), a sprite and a line are one font size; lines wrap at any character.
    /// </summary>
    public class UMultiImageText
    {
        public delegate void VoidStringDelegate(string link);
        public VoidStringDelegate onClickLink;

        private const string spriteAtlas = "Global_Common";

        private class Glyph
        {
            public char ch;
            public string sprite;
            public string link;
            public float x;
            public float width;
            public int line;
        }

        /// <summary>
        /// Receives the clicks on the text's GameObject.
        /// </summary>
        private class LinkClickHandler : MonoBehaviour, IPointerClickHandler
        {
            public UMultiImageText owner;

            public void OnPointerClick(PointerEventData eventData)
            {
                owner.Click(eventData.position);
            }
        }

        private RectTransform rectTrans;
        private Text text;
        private LinkClickHandler clickHandler;
        private List<Image> images = new List<Image>();
        private List<KeyValuePair<Rect, string>> links = new List<KeyValuePair<Rect, string>>();
        private string msg = "";
        private int definedLineCount = 0;
        private int totalLines = 0;
        private Vector2 size = Vector2.zero;
        private float layoutWidth = 0;

        public UMultiImageText(GameObject go)
        {
            rectTrans = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
            text = go.GetComponent<Text>() ?? go.AddComponent<Text>();
            // Added every time and removed again by OnDestroy; it forwards clicks on this
            // GameObject to Click.
            clickHandler = go.AddComponent<LinkClickHandler>();
            clickHandler.owner = this;
        }

        public float preferredWidth { get { return size.x; } }
        public float preferredHeight { get { return size.y; } }

        /// <summary>
        /// Lines of the whole message, including those cut off by setDefindLineCount.
        /// </summary>
        public int lineCount { get { return totalLines; } }

        public int fontSize
        {
            get { return text.fontSize; }
            set { text.fontSize = value; Refresh(); }
        }

        public FontStyle fontStyle
        {
            get { return text.fontStyle; }
            // No Refresh here: Layout's widths do not depend on the style.
            set { text.fontStyle = value; }
        }

        public Color Color
        {
            set { text.color = value; }
        }

        public void setAlignment(TextAnchor alignment)
        {
            text.alignment = alignment;
            Refresh();
        }

        public void setAlpha(float alpha)
        {
            Color c = text.color;
            text.color = new Color(c.r, c.g, c.b, alpha);
            foreach (Image img in images)
                img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
        }

        /// <summary>
        /// Shows at most count lines; 0 or less shows them all.
        /// </summary>
        public void setDefindLineCount(int count)
        {
            definedLineCount = count;
            Refresh();
        }

        public void resetDefindLineCount()
        {
            setDefindLineCount(0);
        }

        public void setMsg(string message)
        {
            msg = message ?? "";
            Refresh();
        }

        /// <summary>
        /// The size the message would take, without showing it.
        /// </summary>
        public Vector2 calcSize(string message)
        {
            int lines;
            float[] lineWidths;
            // Lays out with the current width, font size and line limit; the fresh glyph list
            // leaves the shown layout untouched.
            return Layout(Parse(message ?? ""), out lines, out lineWidths);
        }

        /// <summary>
        /// Lays the text out again when its width has changed, e.g. after a layout group sized it.
        /// </summary>
        public void Update()
        {
            // layoutWidth is the width at the last Refresh, so this re-lays out only after a real
            // change.
            if (rectTrans.rect.width != layoutWidth)
                Refresh();
        }

        public void OnDestroy()
        {
            ClearImages();
            links.Clear();
            onClickLink = null;
            if (clickHandler != null)
                Object.Destroy(clickHandler);
        }

        private static List<Glyph> Parse(string message)
        {
            List<Glyph> glyphs = new List<Glyph>();
            string link = null;
            for (int i = 0; i < message.Length; i++)
            {
                // Only a '<' with a later '>' can open a tag; if the text between matches no tag,
                // the '<' is kept as a character and so is the rest, so '<b>' stays visible.
                int end = message[i] == '<' ? message.IndexOf('>', i) : -1;
                string tag = end < 0 ? "" : message.Substring(i + 1, end - i - 1);
                // A sprite inside an a-span carries the link, so clicking it works too.
                if (tag.StartsWith("img="))
                    glyphs.Add(new Glyph { sprite = tag.Substring(4), link = link });
                else if (tag.StartsWith("a="))
                    link = tag.Substring(2);
                else if (tag == "/a")
                    link = null;
                else
                {
                    glyphs.Add(new Glyph { ch = message[i], link = link });
                    continue;
                }
                // Jumping to the '>' lets the loop's i++ resume just after the tag; e.g.
                // '<img=x>ab' yields the sprite x, then 'a' and 'b'.
                i = end;
            }
            return glyphs;
        }

        /// <summary>
        /// Places each glyph on its line and returns the size of the shown lines.
        /// </summary>
        private Vector2 Layout(List<Glyph> glyphs, out int lines, out float[] lineWidths)
        {
            float maxWidth = rectTrans.rect.width;
            float fs = text.fontSize;
            List<float> widths = new List<float> { 0 };
            float x = 0;
            foreach (Glyph g in glyphs)
            {
                // Example at font size 20: 'a' is 10 wide, a non-ASCII character or a sprite 20, a
                // newline 0.
                g.width = g.ch == '\n' ? 0 : (g.sprite != null || g.ch > 127 ? fs : fs * 0.5f);
                if (g.ch == '\n' || (x > 0 && x + g.width > maxWidth))
                {
                    widths.Add(0);
                    x = 0;
                }
                g.x = x;
                g.line = widths.Count - 1;
                x += g.width;
                widths[g.line] = x;
            }
            lines = glyphs.Count == 0 ? 0 : widths.Count;
            int shown = definedLineCount > 0 ? Mathf.Min(lines, definedLineCount) : lines;
            lineWidths = widths.ToArray();
            float width = 0;
            for (int i = 0; i < shown; i++)
                width = Mathf.Max(width, lineWidths[i]);
            // The height is one font size per shown line; the width is the widest shown line.
            return new Vector2(width, shown * fs);
        }

        private void Refresh()
        {
            List<Glyph> glyphs = Parse(msg);
            float[] lineWidths;
            size = Layout(glyphs, out totalLines, out lineWidths);
            layoutWidth = rectTrans.rect.width;
            ClearImages();
            links.Clear();

            Rect r = rectTrans.rect;
            float fs = text.fontSize;
            // TextAnchor runs upper-left to lower-right, so value % 3 is the column and value / 3
            // the row; e.g. MiddleCenter is 4, giving alignX 0.5 and half the free height above
            // the block.
            float alignX = (int)text.alignment % 3 * 0.5f;
            float top = r.yMax - (r.height - size.y) * ((int)text.alignment / 3 * 0.5f);
            StringBuilder shown = new StringBuilder();
            int line = 0;
            foreach (Glyph g in glyphs)
            {
                // size.y is shown lines times the font size, so this stops at the first line past
                // the limit.
                if (size.y <= g.line * fs)
                    break;
                // Line breaks are rebuilt from glyph lines: wrapped lines get an explicit '\n' and
                // a newline glyph adds only that one.
                for (; line < g.line; line++)
                    shown.Append('\n');
                // In the rect's local space: x is the aligned line start plus the glyph's offset,
                // y counts down one font size per line from top.
                Rect slot = new Rect(r.xMin + (r.width - lineWidths[g.line]) * alignX + g.x, top - (g.line + 1) * fs, g.width, fs);
                if (g.sprite != null)
                {
                    // An ideographic space, a full-width character, leaves a gap in the Text where
                    // the Image is laid.
                    shown.Append('\u3000');
                    AddImage(g.sprite, slot);
                }
                else if (g.ch != '\n')
                    shown.Append(g.ch);
                if (g.link != null)
                    links.Add(new KeyValuePair<Rect, string>(slot, g.link));
            }
            text.text = shown.ToString();
        }

        private void AddImage(string sprite, Rect slot)
        {
            GameObject go = new GameObject(sprite, typeof(RectTransform));
            RectTransform rt = (RectTransform)go.transform;
            rt.SetParent(rectTrans, false);
            rt.sizeDelta = slot.size;
            // rect coordinates and localPosition both measure from the parent's pivot, and the new
            // image's pivot is at its center by default, so the slot's center places it.
            rt.localPosition = slot.center;
            Image img = go.AddComponent<Image>();
            // Starts at the text's alpha so it matches a setAlpha made earlier.
            img.color = new Color(1, 1, 1, text.color.a);
            // The sprite may arrive later, once the atlas has loaded.
            USpriteMgr.Instance.SetImageSprite(spriteAtlas, sprite, img);
            images.Add(img);
        }

        private void ClearImages()
        {
            foreach (Image img in images)
                Object.Destroy(img.gameObject);
            images.Clear();
        }

        private void Click(Vector2 screenPos)
        {
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTrans, screenPos, null, out local);
            foreach (KeyValuePair<Rect, string> link in links)
            {
                // The first slot containing the point wins; clicks outside every link do nothing.
                if (link.Key.Contains(local))
                {
                    if (onClickLink != null)
                        onClickLink(link.Value);
                    return;
                }
            }
        }
    }
}
