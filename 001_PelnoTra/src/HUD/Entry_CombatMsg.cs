/*
 * Holds one floating combat message: its target GameObject, the texture that draws its text, the
 * attack result and the move direction. Timing is a start time plus a stay delay, which together
 * give movementStart.
 */
using UnityEngine;

namespace HUD
{
	public class Entry_CombatMsg
	{
	    public float time;
	    public float stay;	    //长停留时间；
	    public Transform rootTran;
	    public GameObject m_tranTarget
	    {
	        get
	        {
	            return this._tranTarget;	
	        }
	        set
	        {
	            this._tranTarget = value;	
	            // Caches the transform in rootTran whenever the target is set, so value must be
	            // non-null.
	            this.rootTran = this._tranTarget.transform;	    
	        }
	    }
	    private GameObject _tranTarget;
	    public UIArrayTexture arrayTexture = null;
	    public uint attResults = 0;
		
	    public CombatMsgDir m_dir = CombatMsgDir.TopRight;
	    public EasyMath.PreSettingAnimeCurve preSettingAnimeCurve;
	   
	    public float movementStart
	    {
	        get
	        {
	            // Example: a time of 2.0 and a stay of 0.5 give a movement start of 2.5.
	            return this.time + this.stay;	
	        }
	        
	    }
	    public void SetBaseInfo(string rootName, float startTime,uint attResult, float delayTime, CombatMsgDir moveDir)
	    {
	        // Renaming is skipped when no target is assigned, but the timing and direction fields
	        // are set regardless.
	        if (_tranTarget != null)
	        {
	            _tranTarget.name = rootName;
	        }	      
	        this.time = startTime;
	        this.stay = delayTime;
	        this.attResults = attResult;
	        this.m_dir = moveDir;
	    }
	    
	    public void SetMessage(string content, Color color)
	    {
	        // The text is ignored when no texture is attached.
	        if (this.arrayTexture != null)
	        {
	            this.arrayTexture.SetStrContent(content, color);   
	        }     
	    }
	}
}
