/*
 * Holds playback settings for one animation and a speed modifier stack whose current value is the
 * product of up to four multipliers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PelroTo
{
	#region Member
	public class AnimationDefine
	{
		public string				name;
		public float				speed;
		public float				normalizedTime;
		public WrapMode				wrapMode;
		
		public bool					isCrossFade;
		public float				crossFadeTime;
		
		public bool					queueMode;
		
		/// <summary>
		/// Defaults are normal speed, start at time zero, no cross-fade (a 0.2 fade if one is
		/// enabled later), and no queueing.
		/// </summary>
		public void Reset()
		{
			name				= string.Empty;
			speed				= 1.0f;
			normalizedTime		= 0.0f;
			wrapMode			= WrapMode.Default;
			isCrossFade			= false;
			crossFadeTime		= 0.2f;
			queueMode			= false;
		}
	}
	
	/// <summary>
	/// http://docs.unity3d.com/Documentation/ScriptReference/AnimationState.html
	/// http://docs.unity3d.com/Documentation/Components/class-Animation.html
	/// http://unity3d.com/support/documentation/ScriptReference/AnimationState.html
	/// http://unity3d.com/support/documentation/ScriptReference/Animation.html
	/// </summary>
	class ModSpeedStack
	{
		/// <summary>
		/// Null while empty, in which case the product is 1.
		/// </summary>
		private List<float>			m_valueStack		= null;
		
		private float				m_curValue			= 1.0f;
		
		public ModSpeedStack()
		{
		}
		
		public float value
		{
			get
			{
				return m_curValue;
			}
		}
		
		/// <summary>
		/// Deep-copies the stack, so a later Add or Remove on either instance leaves the other
		/// unchanged.
		/// </summary>
		public void CopyFrom(ModSpeedStack other)
		{
			m_curValue	= other.m_curValue;
			m_valueStack	= null;
			
			if (other.m_valueStack != null)
			{
				m_valueStack = new List<float>(other.m_valueStack.Count);
				
				for (int i = 0; i < other.m_valueStack.Count; ++i)
				{
					m_valueStack.Add(other.m_valueStack[i]);
				}
			}
		}
		
		/// <summary>
		/// Recomputes the product from 1. For example, 0.5 and 2 on the stack give 1 × 0.5 × 2 =
		/// 1.0.
		/// </summary>
		public float UpdateValue()
		{
			m_curValue = 1.0f;
			
			if (m_valueStack != null)
			{
				for (int i = 0; i < m_valueStack.Count; ++i)
				{
					m_curValue *= m_valueStack[i];
				}
			}
			
			return m_curValue;
		}
		
		public float Add(float speed)
		{
			if (m_valueStack == null)
			{
				m_valueStack = new List<float>();
			}
			
			// A fifth value is ignored, but the product is still recomputed and returned.
			if (m_valueStack.Count < 4)
			{
				m_valueStack.Add(speed);
			}
			
			return UpdateValue();
		}
		
		public float Remove(float speed)
		{
			if (m_valueStack != null)
			{
				// Removes only the first equal value, so the same float passed to Add has to be
				// passed back.
				m_valueStack.Remove(speed);
				
				if (m_valueStack.Count == 0)
				{
					m_valueStack = null;
				}
			}
			
			return UpdateValue();
		}
		
		/// <summary>
		/// Sets value directly, but the stack is emptied, so the next Add, Remove or UpdateValue
		/// starts again from 1. For example, Reset(0.5) followed by Add(2) gives 2.
		/// </summary>
		public void Reset(float value)
		{
			m_curValue	= value;
			m_valueStack	= null;
		}
	}
	#endregion
}
