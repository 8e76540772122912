/*
 * Plays a sprite-sheet animation on a UITexture by moving its uvRect across a ColNums × RowNums
 * grid of cells. Start sizes one cell and shows the first one, and Update steps BeginIndex one
 * cell each ClipTime, counting a loop at each wrap.
 */
using UnityEngine;

public class UIFrameAnimation : UITexture
{
	public int ColNums = 1;
	public int RowNums = 1;
	public Texture2D targetTexture;
	public int FrameFps;
	public int BeginIndex;
	public int LoopNums;
	public bool isReversedOrder;
	public int Width;
	public int Height;
	
	private int CurrentLoopNums;
	private float ClipTime;
	private float LastTime;
	private float xItemOffset;
	private float yItemOffset;
	private Rect localRect = new Rect();
	
	private void Awake ()
	{
		base.Awake();
	}
	
	private void Start ()
	{
		base.Start();
		this.LastTime = Time.time;
		this.CurrentLoopNums = 0;
		if(this.FrameFps != 0)
		{
			// When FrameFps is 0, ClipTime stays 0 and a new frame is shown on every Update.
			this.ClipTime = 1.0f / this.FrameFps;
		}
		this.xItemOffset = 1.0f / this.ColNums;
		this.yItemOffset = 1.0f / this.RowNums;
		this.material.mainTexture = this.targetTexture;
		Vector2 startUv;
		if(this.isReversedOrder == false)
		{
			startUv.x = 0;
			// UV y counts from the bottom, so the normal order starts at the top-left cell. The
			// reversed order starts at the bottom-right.
			startUv.y = this.yItemOffset * (this.RowNums - 1);
		}
		else
		{
			startUv.x = this.xItemOffset * (this.ColNums - 1);
			startUv.y = 0;
		}
		this.localRect.x = startUv.x;
		this.localRect.y = startUv.y;
		this.localRect.width = this.xItemOffset;
		this.localRect.height = this.yItemOffset;
		this.uvRect = this.localRect;
		this.width = this.Width;
		this.height = this.Height;
	}
	
	void Update ()
	{
		 float currentTime = Time.time;
		if(currentTime - this.LastTime >= this.ClipTime)
		{
			// LoopNums 0 means the animation loops without end.
			if(this.CurrentLoopNums < this.LoopNums || LoopNums == 0)
			{
				this.LastTime = Time.time;
				
				// Despite the names, rowIndex is the column and colIndex is the row. Example: with
				// 4 columns, 2 rows and BeginIndex 5, the column is 1 and the row is 1, giving x
				// 0.25 and y 0 in normal order, or x 0.5 and y 0.5 in reversed order.
				int rowIndex =  this.BeginIndex % this.ColNums;
				int colIndex = this.BeginIndex / this.ColNums;
				// These reset an out-of-range index to 0, for example when BeginIndex was set past
				// the last cell.
				rowIndex = rowIndex >= this.ColNums ? 0 : rowIndex;
				colIndex = colIndex >= this.RowNums ? 0 : colIndex;
				Vector2 startUv;
				if(this.isReversedOrder == false)
				{
					startUv.x = rowIndex * this.xItemOffset;
					startUv.y = (this.RowNums - colIndex - 1) * this.yItemOffset;
				}
				else
				{
					startUv.x = (this.ColNums - rowIndex - 1) * this.xItemOffset;
					startUv.y = colIndex * this.yItemOffset;
				}
				this.localRect.x = startUv.x;
				this.localRect.y = startUv.y;
				this.localRect.width = this.xItemOffset;
				this.localRect.height = this.yItemOffset;
				this.uvRect = this.localRect;
				this.BeginIndex ++;
				if(this.BeginIndex == this.ColNums*this.RowNums)
				{
					this.BeginIndex = 0;
					this.CurrentLoopNums ++;
				}
			}
		}
	}
	
	protected override void OnFinish ()
	{
		base.OnFinish();
	}
	
	public bool IsFrameAnimationStop( )
	{
		if(this.LoopNums != 0 && this.CurrentLoopNums == this.LoopNums)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Subtracts one once the loop count reaches LoopNums. For example, LoopNums 3 reports 2 at the
	/// end, and LoopNums 0 with no loops yet reports -1.
	/// </summary>
	public int GetCurrentPlayNums( )
	{
		if(this.CurrentLoopNums == this.LoopNums)
			return this.CurrentLoopNums - 1;
		else
			return this.CurrentLoopNums;
	}
}
