// Helpers for the scene builders: objects, labels, pictures, buttons wired as the editor would wire them,
// and fields filled by reflection.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(string name, GameObject parent, string sprite = null)
    {
        Image image = Obj(name, parent).AddComponent<Image>();
        image.sprite = Art(sprite);
        return image;
    }

    /// <summary>Blank art named as the asset would be.</summary>
    public static Sprite Art(string name)
    {
        if (name == null) return null;
        var sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    /// <summary>A button whose onClick calls target's public method, as wired in the editor.</summary>
    public static Button Button(string name, GameObject parent, UnityEngine.Object target, string method, string label = null)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (target != null) button.onClick.AddPersistentListener(target, method);
        if (label != null) Label(name + "Text", go, label);
        return button;
    }

    /// <summary>The scene's controller with the analytics component it logs to.</summary>
    public static T Manager<T>(string objectName) where T : SceneManager
    {
        GameObject go = Obj(objectName);
        GoogleAnalyticsV3 ga = go.AddComponent<GoogleAnalyticsV3>();
        T manager = go.AddComponent<T>();
        manager.googleAnalytics = ga;
        return manager;
    }

    public static void Set(object target, string field, object value)
    {
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (f == null) throw new ArgumentException(target.GetType().Name + " has no field " + field);
        f.SetValue(target, value);
    }

    public static object Get(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// For each named field of target, an object of that name under parent, holding what the field's
    /// type needs (a Text, an Image, a Transform or a plain GameObject).
    /// </summary>
    public static void Fields(object target, GameObject parent, params string[] names)
    {
        foreach (string name in names)
        {
            FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) throw new ArgumentException(target.GetType().Name + " has no field " + name);
            GameObject go = Obj(name, parent);
            if (f.FieldType == typeof(Text)) f.SetValue(target, go.AddComponent<Text>());
            else if (f.FieldType == typeof(Image)) f.SetValue(target, go.AddComponent<Image>());
            else if (f.FieldType == typeof(Transform)) f.SetValue(target, go.transform);
            else f.SetValue(target, go);
        }
    }
}
