// Stand-in for NGUI (not NGUI): the widgets hold what they show, the tweens and the spring move
// their object over time, the draggable panel keeps its scroll bar in step, and UIButtonMessage
// routes a click.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int refreshCount;

    /// <summary>Redraws the panel's widgets; the count tells how often.</summary>
    public void Refresh() { refreshCount++; }
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public Color color = Color.white;
}

public class UIFilledSprite : UISprite
{
    public float fillAmount = 1;
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UITexture : MonoBehaviour
{
    public Material material;
}

public class UIScrollBar : MonoBehaviour
{
    /// <summary>0 at the top, 1 at the bottom.</summary>
    public float mScroll;
}

/// <summary>Moves its object's local position to the target over the duration.</summary>
public class TweenPosition : MonoBehaviour
{
    public Vector3 from, to;
    public float duration;
    float startTime;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.startTime = Time.time;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        float t = duration > 0 ? (Time.time - startTime) / duration : 1;
        transform.localPosition = Vector3.Lerp(from, to, t);
        if (t >= 1) enabled = false;
    }
}

/// <summary>Pulses its object's scale from one size to the other and back once each duration.</summary>
public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one, to = new Vector3(1.2f, 1.2f, 1.2f);
    public float duration = 1;

    void Update()
    {
        float t = Time.time % duration / duration;
        transform.localScale = Vector3.Lerp(from, to, t < 0.5f ? t * 2 : 2 - t * 2);
    }
}

/// <summary>Springs its object's local position towards the target; a larger strength is quicker.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        spring.target = pos;
        spring.strength = strength;
        spring.enabled = true;
        return spring;
    }

    void Update()
    {
        Vector3 next = Vector3.Lerp(transform.localPosition, target, 1 - System.MathF.Exp(-strength * Time.deltaTime));
        Vector3 left = target - next;
        if (left.x * left.x + left.y * left.y + left.z * left.z < 0.01f)
        {
            next = target;
            enabled = false;
        }
        transform.localPosition = next;
    }
}

/// <summary>Scrolls its object's local y between top (scroll 0) and bottom (scroll 1), as the scene sets them.</summary>
public class UIDraggablePanel : MonoBehaviour
{
    public Transform mTrans;
    public Vector2 relativePositionOnReset;
    public UIScrollBar verticalScrollBar;
    public float top, bottom;

    void Start() { mTrans = transform; }

    void Update() { UpdateScrollbars(false); }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, top + (bottom - top) * y, p.z);
        if (updateScrollbars) UpdateScrollbars(false);
    }

    public void ResetPosition() { SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true); }

    public void UpdateScrollbars(bool recalculateBounds)
    {
        if (verticalScrollBar != null)
            verticalScrollBar.mScroll = bottom == top ? 0 : Mathf.Clamp01((transform.localPosition.y - top) / (bottom - top));
    }
}

/// <summary>A click sends functionName, with the button as its argument, to the target.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    public void OnClick() { (target ?? gameObject).SendMessage(functionName, gameObject); }
}
