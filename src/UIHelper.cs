/*
 * Extension and static helpers for walking a transform hierarchy: finding objects by name, moving
 * children, changing layers and passing tagged objects to binder callbacks. Searches and binders
 * recurse depth-first in child order, starting with the object itself. The binders pass an
 * object's name without its tag prefix as the key; ShopViewController's BindDataText receives keys
 * such as Gold this way.
 */
using System;
using UnityEngine;

// UIHelper assistant class that easy find UI
public static class UIHelper
{
    public static void ChangeLayerRecursively(this Transform thisTransform, int layer)
    {
        thisTransform.gameObject.layer = layer;
        for (int i = 0; i < thisTransform.childCount; i++)
        {
            Transform child = thisTransform.GetChild(i);
            ChangeLayerRecursively(child, layer);
        }
    }

    public static Transform SearchChildTransform(this Transform thisTransform, string targetName)
    {
        // This is a pre-order depth-first search. The first match wins, including thisTransform
        // itself, and null means no match anywhere in the subtree.
        if (thisTransform.name == targetName)
            return thisTransform;

        for (int i = 0; i < thisTransform.childCount; i++)
        {
            Transform find = SearchChildTransform(thisTransform.GetChild(i), targetName);
            if (find != null)
                return find;
        }
        return null;
    }

    public static GameObject SearchChildGameObject(this GameObject thisGameObject, string targetName)
    {
        Transform find = thisGameObject.transform.SearchChildTransform(targetName);
        if (find != null)
            return find.gameObject;
        return null;
    }

    public static void MoveChildrenTo(this GameObject thisGameObject, GameObject targetGameObject, bool resetPosition = true)
    {
        Transform thisTransform = thisGameObject.transform;
        Transform targetTransform = targetGameObject.transform; ;

        // Each pass takes child 0, because reparenting removes it from this transform and shifts
        // the rest down; the loop ends when no children are left. Assigning parent keeps the world
        // position unless resetPosition sets the local position to zero.
        while (thisTransform.childCount > 0)
        {
            Transform target = thisTransform.GetChild(0);
            target.parent = targetTransform;

            if (resetPosition)
            {
                target.localPosition = Vector3.zero;
            }
        }
    }

    public static T SearchComponent<T>(this GameObject thisGameObject, string targetName) where T : Component
    {
        GameObject find = thisGameObject.SearchChildGameObject(targetName);
        if (find != null)
        {
            T component = find.GetComponent<T>();
            // Falls back to the found object's children when the object itself lacks the
            // component.
            if (component == null)
                component = find.GetComponentInChildren<T>();
            return component;
        }

        return null;
    }

    static bool iphone5Checked = false;
    static bool isIphone5 = false;
    public static bool IsIPhone5
    {
        get
        {
            // The iPhone 5 check runs once, and later reads return the cached result even if the
            // screen size changes.
            if (iphone5Checked == false)
            {
                iphone5Checked = true;

                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if( (Screen.width == 640 && Screen.height == 1136)
                        ||(Screen.width == 1136 && Screen.height == 640)){
                            isIphone5 = true;
                        }
                }
            }

            return isIphone5;
        }
    }
    
    public static void BindLocalImages(Transform transform, Action<GameObject, string> imageBinder = null)
    {
        string name = transform.name;
        // Substring(12) removes the 12-character "[LocalImage]" tag. Children are searched as
        // well, including those under a tagged object.
        if (name.StartsWith("[LocalImage]"))
        {
            if (imageBinder != null)
                imageBinder(transform.gameObject, name.Substring(12));
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            BindLocalImages(child, imageBinder);
        }
    }

    public static void BindDataItems(Transform transform, Action<GameObject, string> textBinder, Action<GameObject, string> imageBinder = null)
    {
        string name = transform.name;
        // Prefix lengths 11 and 10 match "[DataImage]" and "[DataText]". For example,
        // "[DataText]Rose" calls textBinder with the key "Rose".
        if (name.StartsWith("[DataImage]"))
        {
            if (imageBinder != null)
                imageBinder(transform.gameObject, name.Substring(11));
        }
        else if (name.StartsWith("[DataText]"))
        {
            if (textBinder != null)
                textBinder(transform.gameObject, name.Substring(10));
        }


        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            BindDataItems(child, textBinder, imageBinder);
        }
    }
}
