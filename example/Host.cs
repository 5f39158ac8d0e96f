// The host's shared helpers: building scene objects in code and filling inspector fields.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class Host
{
    // A new object named name under parent (a root object when parent is null).
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A new child object carrying a T.
    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    // Fills c's null inspector fields (public or [SerializeField]) of plain UI types (NGUI widgets,
    // tweens, GameObject, Transform) with new children (of under, else of c) named after the field;
    // null arrays and lists become empty, as Unity serializes them.
    public static T Fill<T>(T c, GameObject under = null) where T : Component
    {
        GameObject p = under ?? c.gameObject;
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(all))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.IsNotSerialized || f.GetValue(c) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(GameObject)) f.SetValue(c, Child(p, f.Name));
                else if (ft == typeof(Transform)) f.SetValue(c, Child(p, f.Name).transform);
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.Namespace == null && ft.Assembly == typeof(GameObject).Assembly)
                    f.SetValue(c, Child(p, f.Name).AddComponent(ft));
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(c, Activator.CreateInstance(ft));
            }
        return c;
    }

    // The booster shop's panel rows (heal, shield, kill, weapon), each with its selector hidden.
    public static void BoosterRows(ShopBoosterUI shop)
    {
        shop.shopBooster.AddComponent<UIPanel>();
        shop.healItem = BoosterRow(shop.shopBooster, "heal");
        shop.shieldItem = BoosterRow(shop.shopBooster, "shield");
        shop.killItem = BoosterRow(shop.shopBooster, "kill");
        shop.weaponItem = BoosterRow(shop.shopBooster, "weapon");
    }

    static BoosterItem BoosterRow(GameObject parent, string name)
    {
        BoosterItem b = Add<BoosterItem>(parent, name + "Item");
        b.gameObject.AddComponent<UISprite>();
        Fill(b).selector.SetActive(false);
        return b;
    }
}

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("menu", MenuScene.Build);
        Engine.RegisterScene("tutorial", GameplayScenes.BuildTutorial);
        Engine.RegisterScene("gameplay", GameplayScenes.BuildGameplay);
    }
}
