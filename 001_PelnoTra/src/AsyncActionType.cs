/// <summary>
/// What an asynchronous load delivers: an object from a bundle, or the bundle itself.
/// </summary>
public enum AsyncActionType
{
    LoadObject = 0,
    LoadBundle,
    LoadAssetBundle,
}

/// <summary>
/// Steps of an asynchronous load, in order.
/// </summary>
public enum AsyncActionStep
{
    AsyncloadWWW = 0,
    AsyncloadBundle,
    AsyncloadObject,
    Finish,
}
