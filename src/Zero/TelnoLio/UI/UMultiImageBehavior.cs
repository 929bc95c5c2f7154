/*
 * Wraps a UMultiImageText built on this GameObject and forwards text, style, size, alpha and
 * link-click calls to it, along with its per-frame Update and OnDestroy. Init must run first. The
 * size and line-count getters and the line-count setters return 0 or do nothing before Init, but
 * setMsg, setAlignment, fontSize, fontStyle, calcSize and the link methods use imageText directly.
 * setLayoutElement copies the text's preferred size into an optional LayoutElement so parent
 * layout groups can size this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zero.TelnoLio.UI
{
public class UMultiImageBehavior : MonoBehaviour
{
    private UMultiImageText imageText;
    private LayoutElement layoutElement;
    public RectTransform rectTrans;

    /// <summary>
    /// Returns 0 until Init has created the text object.
    /// </summary>
    public float preferredHeight
    {
        get
        {
            float height = 0;
            if (imageText != null)
                height = imageText.preferredHeight;
            return height;
        }
    }

    public float preferredWidth
    {
        get
        {
            float width = 0;
            if (imageText != null)
                width = imageText.preferredWidth;
            return width;
        }
    }

    public void Init()
    {
        rectTrans = gameObject.GetComponent<RectTransform>();
        layoutElement = gameObject.GetComponent<LayoutElement>();
        // Every forwarding member below depends on this instance, so Init must precede them.
        imageText = new UMultiImageText(gameObject);
    }

    public void setAlignment(TextAnchor alignment)
    {
        imageText.setAlignment(alignment);
    }

    public void setAlpha(float alpha)
    {
        imageText.setAlpha(alpha);
    }

    public void Color(Color color)
    {
        imageText.Color = color;
    }

    public int lineCount
    {
        get
        {
            int lineCount = 0;
            if (imageText != null)
                lineCount = imageText.lineCount;
            return lineCount;
        }
    }

    /// <summary>
    /// Forwards the line-count setting when Init has run; before that the call is ignored.
    /// </summary>
    public void setDefindLineCount(int count)
    {
        if (imageText != null)
            imageText.setDefindLineCount(count);
    }

    public void resetDefindLineCount()
    {
        if (imageText != null)
            imageText.resetDefindLineCount();
    }

    public int fontSize
    {
        get { return imageText.fontSize; }
        set { imageText.fontSize = value; }
    }

    public FontStyle fontStyle
    {
        get { return imageText.fontStyle; }
        set { imageText.fontStyle = value; }
    }

    public void setMsg(string msg)
    {
        imageText.setMsg(msg);
    }

    public Vector2 calcSize(string msg)
    {
        return imageText.calcSize( msg);
    }

    /// <summary>
    /// Only the height follows the text. The width stays as the anchors define it.
    /// </summary>
    private void setWidthHight()
    {
        rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, preferredHeight);
    }

    /// <summary>
    /// Copies the text's current preferred width and height. Nothing happens if this GameObject has
    /// no LayoutElement.
    /// </summary>
    public void setLayoutElement()
    {
        if (layoutElement != null)
        {
            layoutElement.preferredWidth = preferredWidth;
            layoutElement.preferredHeight = preferredHeight;
        }
    }

    public void AddLinkCallback(UMultiImageText.VoidStringDelegate cb)
    {
        imageText.onClickLink += cb;
    }

    public void RemoveLinkCallback(UMultiImageText.VoidStringDelegate cb)
    {
        // Returns early when no callback has been registered.
        if (imageText.onClickLink == null) return;
        imageText.onClickLink -= cb;
    }

    public void ClearLinkCallback()
    {
        if (imageText.onClickLink == null) return;
        imageText.onClickLink = null;
    }

    /// <summary>
    /// Unity calls this every frame. Forwarding it keeps the text object's per-frame work running,
    /// and it is skipped before Init.
    /// </summary>
    public void  Update()
    {
        if (imageText != null)
            imageText.Update();
    }

    /// <summary>
    /// Forwards destruction to the text object if Init created one.
    /// </summary>
    void OnDestroy()
    {
        if (imageText != null)
            imageText.OnDestroy();
    }
}
}
