// Small factory the scene builders share: objects, texts, images, buttons, placeholders.
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
    /// <summary>
    /// Deactivation comes last, so the object is set up while still active; Unity throws on a tag
    /// that is not defined in the project.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, bool active = true, string tag = null, int layer = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        if (tag != null) go.tag = tag;
        go.layer = layer;
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var go = Obj(name, parent);
        // A new object holds only its Transform, so the lookup finds something only when T is
        // Transform or a base of it. Otherwise T is added, and any Awake it has runs before the
        // object is deactivated.
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (!active) go.SetActive(false);
        return c;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        var i = Add<Image>(name, parent);
        // The sprite is loaded from Resources under the object's own name; with no such sprite it
        // is null.
        i.sprite = Sprite(name);
        return i;
    }

    public static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var b = Add<Button>(name, parent);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Sprite Sprite(string name) => Resources.Load<Sprite>(name);

    public static BoxCollider2D Box(GameObject go, float w, float h)
    {
        var c = go.GetComponent<BoxCollider2D>() ?? go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        return c;
    }
}
