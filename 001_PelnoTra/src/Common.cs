/*
 * Queues asynchronous asset-bundle loads and runs them one at a time through a fixed series of
 * steps. Callers build an AsyncActionItem with an operation delegate and one or more result
 * callbacks, then Add it. Each Update call moves only the head item forward by at most one step:
 * WWW request, bundle, object load, then finish. The finish step passes the result to the
 * callbacks and moves the item to the manager's unload list. UpdateAll instead treats every item
 * as a timed delay and pauses Update through a shared delay flag. IsLoading lets callers find an
 * in-flight item for a path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DelegateLink = System.Collections.Generic.LinkedList<AsyncActionItem>;

/// <summary>
/// One pending load: the operation the queue calls at several steps, the callbacks waiting for its
/// result, and the WWW request, bundle and bundle request it creates along the way.
/// </summary>
public class AsyncActionItem
{
    /// <summary>
    /// Result callbacks keyed by a load index. Remove(uint) drops one by that key, and the finish
    /// step passes each one the loaded object and bundle.
    /// </summary>
    public Dictionary<uint, Action<UnityEngine.Object,AssetBundle>>    m_dicActionRets = new Dictionary<uint, Action<UnityEngine.Object,AssetBundle>>();
	/// <summary>
	/// The queue calls this at the WWW step, at the bundle step only for LoadBundle items, and at
	/// the object step. Its bool result is never read.
	/// </summary>
	public Func<AsyncActionItem,bool>   m_funcOp    = null;
	public object           m_context       = null;
	public float            m_createTime    = 0;
    public bool             m_invalid       = false;
	/// <summary>
	/// Once this is set, the next Update moves the item to the finish step, whatever step it was
	/// on.
	/// </summary>
	public bool			    m_finish 	    = false;
    // download data
    public WWW              m_wwwRequest    = null;
    public AssetBundle      m_assetBundle   = null;
    public AssetBundleRequest m_bundleRequest = null;
    public AresResources.FileClasses m_fileClasses = null;
    public string m_assetPath = null;
    public UnityEngine.Object m_retObject = null;
	public AsyncActionType  m_eActionType   = AsyncActionType.LoadObject;
	public AsyncActionStep  m_asyncStep     = AsyncActionStep.AsyncloadWWW;
	public float   		    m_delayFinishLength = 0;
	public float            m_delayedFinishTime = 0;
    /// <summary>
    /// When false, Reset and DisposeForUnloadAsyncAction drop the bundle reference without
    /// unloading it.
    /// </summary>
    public bool m_willUnloadBundle = true;
    public void Finish(){
        m_finish = true;
    }
    /// <summary>
    /// Releases what the item holds and restores defaults. It leaves m_dicActionRets null, so a
    /// reused item needs a new dictionary before callbacks are added; Update drops a head item
    /// whose dictionary is null.
    /// </summary>
    public void Reset(){
		m_invalid		= false;
		m_finish		= false;
		m_funcOp		= null;
		m_context 		= null;
		m_createTime	= 0;
		m_delayFinishLength = 0;
		m_delayedFinishTime = 0;
        m_eActionType = AsyncActionType.LoadObject;

        m_fileClasses = null;
        m_retObject = null;
        m_asyncStep = AsyncActionStep.AsyncloadWWW;
            m_dicActionRets.Clear();
		m_dicActionRets = null;
        if (m_wwwRequest != null){
            m_wwwRequest.Dispose();
            m_wwwRequest = null;
        }
        if (m_assetBundle != null){
            // Unload(false) frees the bundle but keeps any objects already loaded from it.
            if (m_willUnloadBundle)
                m_assetBundle.Unload(false);
            m_assetBundle = null;
        }
        m_bundleRequest = null;
        m_willUnloadBundle = true;
    }
    /// <summary>
    /// Matches on the original path of the file being loaded, and returns false while no file info
    /// is set.
    /// </summary>
    public bool IsLoading(string fullPath){
        if (m_fileClasses == null)
            return false;
        return m_fileClasses.m_originPath == fullPath;
    }
}

public class AsyncActionQueue
{
    public ulong            m_channel = 99999999UL;

    /// <summary>
    /// Created on the first Add; every other member treats null as an empty queue.
    /// </summary>
    protected DelegateLink    m_delegateLink = null;
    public float           m_delayTime = 0;
    public float           m_delayLength = 0;
    bool                    m_delayFlag = false;
    
    /// <summary>
    /// The asset type passed to LoadAsync, indexed by the integer value of the item's file type.
    /// Entries 11 and 12 are UIAtlas and UIFont; the rest are UnityEngine.Object.
    /// </summary>
    private static Type[]	_ccc = new Type[] {
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UIAtlas),
		typeof(UIFont),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object),
		typeof(UnityEngine.Object)
	};

	/// <summary>
	/// Appends to the tail, so items run in the order they were added. A null action is not queued
	/// and only logs a failure.
	/// </summary>
	public virtual void    Add(AsyncActionItem action) 
    {
        bool bRet = false;
        if (action != null)
        {
            if (m_delegateLink == null)
                m_delegateLink = new DelegateLink();

                m_delegateLink.AddLast(action);
             
            bRet = true;
        }
        if (bRet == false)
        {
			action = null;
            Common.ULogFile.sharedInstance.LogEx("RunningLog", "Insert async load resource action failed.");
        }
    }

	/// <summary>
	/// Removes the action only when it is the head, compared by reference. An action anywhere else
	/// in the queue stays in place.
	/// </summary>
	public virtual void    Remove(AsyncActionItem action) 
	{ 
        if (m_delegateLink != null && m_delegateLink.First != null && m_delegateLink.First.Value == action)
        {
            m_delegateLink.RemoveFirst();
            action = null;
        }
	}

    /// <summary>
    /// Removes the callback with this index from the first item after the head that holds it; the
    /// head is skipped because it is mid-load. An item left with no callbacks is reset and
    /// unlinked. Example: an item holding indexes 4 and 7 keeps loading after Remove(4) and is
    /// dropped after Remove(7).
    /// </summary>
    public virtual bool    Remove(uint asyncloadIndex) 
    {
        bool bRet = false;
        if (m_delegateLink != null && m_delegateLink.First != null)
        {
            LinkedListNode<AsyncActionItem> tmpNode = m_delegateLink.First.Next;
            LinkedListNode<AsyncActionItem> tmpNextNode = null;
            while (tmpNode != null)
            {
                if (tmpNode.Value.m_dicActionRets.Remove(asyncloadIndex))
                {
                    if (tmpNode.Value.m_dicActionRets.Count == 0)
                    {
                        tmpNode.Value.Reset();
                        m_delegateLink.Remove(tmpNode);
                    }
                    bRet = true;
                    break;
                }
                tmpNextNode = tmpNode.Next;
                tmpNode = tmpNextNode;
                tmpNextNode = null;
            }
        }
        return bRet;
    }
    
	/// <summary>
	/// Unlinks every item without marking or releasing any of them.
	/// </summary>
	public virtual void    ClearAction() 
	{ 
        if (m_delegateLink != null)
            m_delegateLink.Clear();
	}

    /// <summary>
    /// Marks every item invalid before unlinking it, so code still holding an item can see it was
    /// abandoned. Bundles and requests are not released here.
    /// </summary>
    public virtual void Dispose()
    {
        if (m_delegateLink != null)
        {
            LinkedListNode<AsyncActionItem> tmpNode = m_delegateLink.First;
            LinkedListNode<AsyncActionItem> tmpNextNode = null;
            while (tmpNode != null)
            {
                if (tmpNode.Value != null)
                    tmpNode.Value.m_invalid = true;
                tmpNextNode = tmpNode.Next;
                tmpNode = tmpNextNode;
                tmpNextNode = null;
            }
            m_delegateLink.Clear();
        }
    }

	/// <summary>
	/// Works only on the head item, one step per call, so a load spans several frames.
	/// </summary>
	public void    Update(float deltaTime) 
	{
        // While the delay flag is set, the call only adds up time. With m_delayTime 0.5 and 0.2 s
        // ticks, the third call reaches 0.6 and clears the flag, and the fourth call goes back to
        // processing.
        if (m_delayFlag)
        {
            m_delayLength += deltaTime;
            if (m_delayLength >= this.m_delayTime)
            {
                m_delayLength = 0;
                m_delayFlag = false;
            }
        }
        else
        {
            if (m_delegateLink != null && m_delegateLink.First != null)
            {
                AsyncActionItem delegateAction = m_delegateLink.First.Value;
                // A head item with no operation or no callbacks is dropped without running, one
                // per call.
                if (delegateAction == null || delegateAction.m_funcOp == null
                    || delegateAction.m_dicActionRets == null || delegateAction.m_dicActionRets.Count == 0)
                {
                    m_delegateLink.RemoveFirst();
                    return;
                }

                // This catches items finished by a throwing operation or by the bundle step, as
                // well as the normal path.
                if (delegateAction.m_finish)
                    delegateAction.m_asyncStep = AsyncActionStep.Finish;
                if (delegateAction != null)
                {
                    if (delegateAction.m_asyncStep == AsyncActionStep.AsyncloadWWW)
                    {
                        RunAsyncloadWWW(delegateAction);
                        
                        // Moves to the bundle step even when the operation threw and finished the
                        // item. A finished item goes to the finish step on the next tick, so it
                        // still runs its callbacks and leaves the head.
                        delegateAction.m_asyncStep = AsyncActionStep.AsyncloadBundle;
                    }
                    else if (delegateAction.m_asyncStep == AsyncActionStep.AsyncloadBundle)
                    {
                        RunAsyncloadBundle(delegateAction);
                    }
                    else if (delegateAction.m_asyncStep == AsyncActionStep.AsyncloadObject)
                    {
                        RunAsyncloadObject(delegateAction);
                    }
                    else if (delegateAction.m_asyncStep == AsyncActionStep.Finish)
                    {
                        ResourcesUtils.HandleModelAnim(delegateAction);
                        Action<UnityEngine.Object, AssetBundle> firstAction = null;
                        if (delegateAction.m_dicActionRets != null)
                        {
                            // Copies the values into a list. Only the first one the dictionary
                            // yields runs now; the rest are queued on
                            // ResourcesManager.m_unLockedAction with the same object and bundle.
                            List<Action<UnityEngine.Object, AssetBundle>> _listActions = new List<System.Action<UnityEngine.Object, AssetBundle>>(delegateAction.m_dicActionRets.Values);
                            for (int j = 0; j < _listActions.Count; ++j)
                            {
                                Action<UnityEngine.Object, AssetBundle> curAction = _listActions[j];
                                if (j == 0)
                                {
                                    firstAction = curAction;
                                }
                                else
                                {
                                    UnlockedActionParams actParam = new UnlockedActionParams();
                                    actParam.m_action = curAction;
                                    actParam.m_retObject = delegateAction.m_retObject;
                                    actParam.m_retBundle = delegateAction.m_assetBundle;
                                    ResourcesManager.m_unLockedAction.AddLast(actParam);
                                }
                            }
                        }

                        // The finally makes sure the item leaves the head and reaches the unload
                        // list even if the first callback throws, so the queue does not stall on
                        // it.
                        try
                        {
                            Common.Root.RunAction(firstAction, delegateAction.m_retObject, delegateAction.m_assetBundle);
                        }
                        finally
                        {
                            ResourcesManager.sharedInstance.m_listUnloadAsyncAction.Add(delegateAction);
                            m_delegateLink.RemoveFirst();
                        }
                        return;
                    }
                }
            }
        }
	}

	/// <summary>
	/// Treats each item as a timer rather than a load. Unfinished items add up Time.deltaTime
	/// through RunAsyncFinishObject. A finished item is reset, its node value is cleared and the
	/// delay flag pauses Update for m_delayTime. So an item takes one call to finish, one to reset
	/// and one to be unlinked.
	/// </summary>
	public void    UpdateAll(float deltaTime) 
	{
        if (m_delegateLink != null)
        {
            LinkedListNode<AsyncActionItem> tmpNode = m_delegateLink.First;
            LinkedListNode<AsyncActionItem> tmpNextNode = null;
            while (tmpNode != null)
            {
                if (tmpNode.Value != null)
                {
                    if (!tmpNode.Value.m_finish)
                    {
                        RunAsyncFinishObject(tmpNode.Value);
                    }
                    else
                    {
                        tmpNode.Value.Reset();
                        tmpNode.Value = null;
                        m_delayFlag = true;
                    }
                }
                else
                {
                    // A node whose value is already null is unlinked, and the walk stops for this
                    // call.
                    m_delegateLink.Remove(tmpNode);
                    return;
                }
                tmpNextNode = tmpNode.Next;
                tmpNode = tmpNextNode;
                tmpNextNode = null;
            }
        }
	}

    /// <summary>
    /// Unlike Dispose, this releases what each item holds. Owned bundles are unloaded with Unload(false)
    /// and WWW requests are disposed, but the m_wwwRequest field is kept, so Reset later disposes
    /// it again.
    /// </summary>
    public void DisposeForUnloadAsyncAction()
    {
        if (m_delegateLink != null)
        {
            LinkedListNode<AsyncActionItem> tmpNode = m_delegateLink.First;
            LinkedListNode<AsyncActionItem> tmpNextNode = null;
            while (tmpNode != null)
            {
                if (tmpNode.Value != null)
                {
                    if(tmpNode.Value.m_assetBundle != null)
                    {
                        if (tmpNode.Value.m_willUnloadBundle)
                            tmpNode.Value.m_assetBundle.Unload(false);
                        tmpNode.Value.m_assetBundle = null;
                    }
                    if(tmpNode.Value.m_wwwRequest != null)
                    {
                        tmpNode.Value.m_wwwRequest.Dispose();
                    }
                    // Marked invalid, as Dispose does, so anything still holding the item can tell
                    // it was abandoned.
                    tmpNode.Value.m_invalid = true;
                }
                tmpNextNode = tmpNode.Next;
                tmpNode = tmpNextNode;
                tmpNextNode = null;
            }
            m_delegateLink.Clear();
        }
    }

    /// <summary>
    /// Scans from the head and returns the first item whose file path matches. A null or empty
    /// path, or no queue, gives false and a null item.
    /// </summary>
    public bool IsLoading(string fullPath, out AsyncActionItem outActionItem){
        
        bool retBool = false;
        outActionItem = null;
        if (string.IsNullOrEmpty(fullPath))
            return retBool;
        if (m_delegateLink == null)
            return retBool;

        LinkedListNode<AsyncActionItem> tmpNode = m_delegateLink.First;
        while (tmpNode != null)
        {
            if (tmpNode.Value != null && tmpNode.Value.IsLoading(fullPath))
            {
                outActionItem = tmpNode.Value;
                retBool = true;
                break;
            }
            tmpNode = tmpNode.Next;
        }
        return retBool;
    }

    /// <summary>
    /// Runs the operation only if it has not already started a request, so the load is not started
    /// twice. A throwing operation finishes the item instead of blocking the queue.
    /// </summary>
    private void RunAsyncloadWWW(AsyncActionItem delegateAction)
    {
        if (delegateAction.m_wwwRequest != null || delegateAction.m_bundleRequest != null)
            return;
        try
        {
            delegateAction.m_funcOp(delegateAction);
        }
        catch (Exception)
        {
            delegateAction.Finish();
        }
    }

    /// <summary>
    /// Waits until a bundle exists, either set directly by the operation or taken from a completed
    /// WWW request with no bundle request yet. Until then it returns without changing the step, so
    /// Update polls again next tick.
    /// </summary>
    private void RunAsyncloadBundle(AsyncActionItem delegateAction)
    {
        bool bRet = false;
        if(delegateAction.m_assetBundle != null){
            bRet = true;
        }else if (delegateAction.m_wwwRequest != null){
            bRet = delegateAction.m_wwwRequest.isDone && delegateAction.m_bundleRequest == null;
            if(bRet)
                delegateAction.m_assetBundle = delegateAction.m_wwwRequest.assetBundle;
        }
        if(bRet){
            try
            {
                // LoadBundle items need only the bundle: the operation runs once more and the item
                // finishes.
                if (delegateAction.m_eActionType == AsyncActionType.LoadBundle)
                {
                    delegateAction.m_funcOp(delegateAction);
                    delegateAction.Finish();
                }
                else
                {
                    if(delegateAction.m_assetBundle != null)
                    {
                        // Starts loading the asset at the original path, with the type taken from
                        // _ccc. A bundle that is still null after the WWW request finished ends
                        // the item with no result.
                        delegateAction.m_bundleRequest = delegateAction.m_assetBundle.LoadAsync(delegateAction.m_fileClasses.m_originPath, _ccc[(int)delegateAction.m_fileClasses.m_type]);
                    }else
                    {
                        delegateAction.Finish();
                    }
                }
                return;
            }
            catch (Exception)
            {
                delegateAction.Finish();
                return;
            }
            finally
            {
                // Runs on both the normal and the exception return, so the item always reaches the
                // object step once the bundle is ready. Update then sends finished items to the
                // finish step.
                delegateAction.m_asyncStep = AsyncActionStep.AsyncloadObject;
            }
        }
    }

    /// <summary>
    /// Polls the bundle request. Once it is done, the operation runs to collect the result, and the
    /// step becomes Finish even if the operation throws. An item with no request was already
    /// finished, so Update moves it on.
    /// </summary>
    private void RunAsyncloadObject(AsyncActionItem delegateAction)
    {
		if (delegateAction.m_bundleRequest != null 
            && delegateAction.m_bundleRequest.isDone 
	        && delegateAction.m_bundleRequest.progress == 1.0f)
        {
            try
            {
                delegateAction.m_funcOp(delegateAction);
            }
            finally
            {
                delegateAction.m_asyncStep = AsyncActionStep.Finish;
            }
        }
    }
    
	/// <summary>
	/// Finishes the item once the summed frame time goes past m_delayFinishLength. With 0.5 and 0.2
	/// s frames, it finishes on the third call at 0.6; with a length of 0, it finishes on the first
	/// call.
	/// </summary>
	private void RunAsyncFinishObject(AsyncActionItem delegateAction)
	{
		delegateAction.m_delayedFinishTime+=Time.deltaTime;
		if(delegateAction.m_delayFinishLength < delegateAction.m_delayedFinishTime)
		{
			delegateAction.Finish();
		}
	}

    /// <summary>
    /// Coroutine that waits for the end of the current frame, then invokes the action; a null
    /// action is skipped.
    /// </summary>
    IEnumerator AsyncRunAction(System.Action action)
    {
        yield return new WaitForEndOfFrame();
        if (action != null)
            action();
    }

    public int Count
    {
        get
        {
            // Zero before the first Add.
            return m_delegateLink != null ? m_delegateLink.Count : 0;
        }
    }
}
