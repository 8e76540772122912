/*
 * Tears down HUD entries: for a combat message it destroys the target GameObject and clears the
 * texture and stay. It then sets the caller's variable to null.
 */
using UnityEngine;

namespace HUD
{
	public class DestroyEntry
	{
	    public static void Destroy(ref Entry_CombatMsg entry)
	    {
	        if (entry != null)
	        {
	            DoDestroy(entry.m_tranTarget);
	            entry.arrayTexture = null;
	            entry.stay = 0;
	        }
	        // This runs even when the entry was already null, so the caller's reference always
	        // ends up null.
	        entry = null;
	    }
	    
	    public static void Destroy(ref Entry_CharaMsg entry)
	    {
	        entry = null;
	    }

	    private static void DoDestroy(GameObject go)
	    {
	        if (go != null)
	        {
	            GameObject.Destroy(go);
	        }
	    }
	}
	
}
