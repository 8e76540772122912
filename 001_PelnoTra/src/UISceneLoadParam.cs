/*
 * Holds the resource path, scene class and transition callback for loading a UI scene.
 */
using System;


public class UISceneLoadParam
{
    public string resourcePath = string.Empty;
    public Type classOverride = typeof(UIScene);
    public UIScene.TransitionDelegate onTransition = null;
}
