/*
 * Keeps per-cell passability grids for a PathGridComponent on the same object, indexed [row,
 * column], where true means passable. An automatically baked grid and a grid of manual flags are
 * combined by MergeOutput into the merged grid that IsBlockPassable reads. From the merged grid it
 * derives a byte weight per cell: the number of blocked or off-grid cells around it. The arrays
 * must first be allocated by UpdatePathGridData or ResetBakedData. OnDrawGizmos draws the chosen
 * layers as flat cubes at each cell's stored height.
 */
using UnityEngine;

/// <summary>
/// 可编辑的固定大小图片网格寻路包围盒达成新工具
/// </summary>
[RequireComponent(typeof(PathGridComponent))]
public class PathBlockComponent : MonoBehaviour
{
	#region inspect variables
	public PathGridComponent m_gird;
	public bool m_showWeightInfo;

	public bool m_showMergedInfo;
	public bool m_showBakeInfo = true;

	public bool m_showBlockInfo;
	public bool m_showUserBlockInfo = true;

	/// <summary>
	/// Offsets relative to this object's height until Start adds transform.position.y, after which
	/// both hold world heights.
	/// </summary>
	public float m_bakeHeightRangeMin = -2.0f;
	public float m_bakeHeightRangeMax = 50.0f;

	// 权重烘培相关, 计算单位格子周围多少格子是可阻挡类型
	public int m_weightRadius = DefaultWeightRadius;

	// 自动计算的烘培相关
	public bool[,] m_bakePathGridOutput;
	// 寻路组件实际使用的结果
	public bool[,] m_mergedPathGrid;
	// 寻路权重图数据
	public byte[,] m_mergedWeightPathGrid;
	// 人工修正图数据
	public UserPathFlag[,] m_userPathGridOutput;

	public float[,] m_heightMap;

	/// <summary>
	/// Manual override for one cell: AddBlock forces the merged cell impassable, RemoveBlock forces
	/// it passable, and None keeps the baked value.
	/// </summary>
	public enum UserPathFlag : byte
	{
		None			=	0,
		AddBlock		=	1,
		RemoveBlock		=	2,
	}

	/// <summary>
	/// Default power width. for weight path grid data
	/// </summary>
	public const int DefaultWeightRadius = 1;

	/// <summary>
	/// saved row cache
	/// </summary>
	public int numberOfRows
	{
		get;
		set;
	}

	/// <summary>
	/// saved column cache
	/// </summary>
	public int numberOfColumns
	{
		get;
		set;
	}

	/// <summary>
	/// Weights the radius.
	/// </summary>
	/// <value>The radius.</value>
	public int weightRadius
	{
		get
		{
			return this.m_weightRadius;
		}
		set
		{
			this.m_weightRadius = value;
			if (this.m_weightRadius <= 0 || this.m_weightRadius > 16)
			{
				this.m_weightRadius = PathBlockComponent.DefaultWeightRadius;
			}
		}
	}
	#endregion

	#region function interface define
	void Awake()
	{
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		this.m_gird = this.gameObject.GetComponent<PathGridComponent>();
		// Zeroing the cached size means the first UpdatePathGridData or ResetBakedData call sees a
		// size change, unless the grid itself has zero rows or columns.
		this.numberOfRows = 0;
		this.numberOfColumns = 0;
		this.m_bakeHeightRangeMin += this.transform.position.y;
		this.m_bakeHeightRangeMax += this.transform.position.y;
	}


	/// <summary>
	/// Sets the user flag.
	/// </summary>
	/// <param name="column">Column.</param>
	/// <param name="row">Row.</param>
	/// <param name="flag">Flag.</param>
	public void SetUerBlockFlag(int column, int row, UserPathFlag flag = UserPathFlag.AddBlock)
	{
		if (row < 0 || row >= this.m_gird.m_numberOfRows)
		{
			return;
		}

		if (column < 0 || column >= this.m_gird.m_numberOfColumns)
		{
			return;
		}

		this.m_userPathGridOutput[row, column] = flag;
	}

	/// <summary>
	/// Applies the user flags over the baked grid cell by cell and then rebuilds every weight,
	/// because a cell's weight depends on its neighbours. Does nothing if the merged grid has not
	/// been allocated.
	/// </summary>
	public void MergeOutput()
	{
		if (this.m_mergedPathGrid != null)
		{
			for (int r = 0; r < this.m_gird.m_numberOfRows; r++)
			{
				for (int c = 0; c < this.m_gird.m_numberOfColumns; c++)
				{
					switch (this.m_userPathGridOutput[r, c])
					{
						case UserPathFlag.None:
							this.m_mergedPathGrid[r, c] = this.m_bakePathGridOutput[r, c];
							break;
						case UserPathFlag.AddBlock:
							this.m_mergedPathGrid[r, c] = false;
							break;
						case UserPathFlag.RemoveBlock:
							this.m_mergedPathGrid[r, c] = true;
							break;
					}
				}
			}

			this.UpdateWeightPathGridData();
		}
	}

	public void ClearBakedData()
	{
		if (this.m_bakePathGridOutput != null)
		{
			for (int r = 0; r < this.m_gird.m_numberOfRows; ++r)
			{
				for (int c = 0; c < this.m_gird.m_numberOfColumns; ++c)
				{
					// Every cell becomes passable again; the merged grid is unchanged until
					// MergeOutput runs.
					this.m_bakePathGridOutput[r, c] = true;
				}
			}
		}
	}

	public void ClearUserData()
	{
		if (this.m_bakePathGridOutput != null)
		{
			for (int r = 0; r < this.m_gird.m_numberOfRows; ++r)
			{
				for (int c = 0; c < this.m_gird.m_numberOfColumns; ++c)
				{
					this.m_userPathGridOutput[r, c] = UserPathFlag.None;
					// Copies the baked value straight through, so the merged grid matches what
					// MergeOutput gives with no flags. Weights are not rebuilt.
					this.m_mergedPathGrid[r, c] = this.m_bakePathGridOutput[r, c];
				}
			}
		}
	}

	public void ClearMergedData()
	{
		if (this.m_bakePathGridOutput != null)
		{
			for (int r = 0; r < this.m_gird.m_numberOfRows; ++r)
			{
				for (int c = 0; c < this.m_gird.m_numberOfColumns; ++c)
				{
					this.m_mergedPathGrid[r, c] = true;
				}
			}
		}
	}

	/// <summary>
	/// Discards baked results. If the grid size changed since the last call, it delegates to
	/// UpdatePathGridData, which also discards user flags. Otherwise it allocates fresh,
	/// all-passable baked and merged arrays and a zeroed height map, and keeps the existing user
	/// flags.
	/// </summary>
	public void ResetBakedData()
	{
		this.m_mergedPathGrid = null;
		this.m_bakePathGridOutput = null;

		this.m_gird = this.gameObject.GetComponent<PathGridComponent>();
		if (this.m_gird != null)
		{
			// if grid number changed, we need update the whole _grid 	
			bool bChanged = numberOfRows != this.m_gird.m_numberOfRows || numberOfColumns != this.m_gird.m_numberOfColumns;

			this.numberOfColumns = this.m_gird.m_numberOfColumns;
			this.numberOfRows = this.m_gird.m_numberOfRows;

			if (bChanged)
			{
				this.UpdatePathGridData();
			}
			else
			{
				this.m_bakePathGridOutput = new bool[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
				this.m_mergedPathGrid = new bool[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
				this.m_heightMap = new float[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];

				for (int r = 0; r < this.m_gird.m_numberOfRows; r++)
				{
					for (int c = 0; c < this.m_gird.m_numberOfColumns; c++)
					{
						this.m_bakePathGridOutput[r, c] = true;
						this.m_mergedPathGrid[r, c] = true;
					}
				}
			}
		}
	}

	/// <summary>
	///  Updates the path grid data.
	/// </summary>
	public void UpdatePathGridData()
	{
		this.m_bakePathGridOutput = null;
		this.m_mergedPathGrid = null;
		this.m_userPathGridOutput = null;

		this.m_gird = this.gameObject.GetComponent<PathGridComponent>();
		if (this.m_gird != null)
		{
			// if grid number changed, we need update the whole _grid 	
			bool bChanged = numberOfRows != this.m_gird.m_numberOfRows || numberOfColumns != this.m_gird.m_numberOfColumns;

			this.numberOfColumns = this.m_gird.m_numberOfColumns;
			this.numberOfRows = this.m_gird.m_numberOfRows;

			this.m_bakePathGridOutput = new bool[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
			this.m_userPathGridOutput = new UserPathFlag[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
			this.m_heightMap = new float[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
			this.m_mergedPathGrid = new bool[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
			this.m_heightMap = new float[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
			
			for (int r = 0; r < this.m_gird.m_numberOfRows; r++)
			{
				for (int c = 0; c < this.m_gird.m_numberOfColumns; c++)
				{
					this.m_bakePathGridOutput[r, c] = true;
					this.m_userPathGridOutput[r, c] = UserPathFlag.None;
					this.m_mergedPathGrid[r, c] = true;
					this.m_heightMap[r, c] = float.MinValue;
				}
			}
		}
	}

	/// <summary>
	/// Determines whether this instance is block passable specified rowPos columnPos.
	/// </summary>
	/// <returns><c>true</c> if this instance is block passable specified rowPos columnPos; otherwise, <c>false</c>.</returns>
	/// <param name="rowPos">Row position.</param>
	/// <param name="columnPos">Column position.</param>
	public bool IsBlockPassable(int rowPos, int columnPos)
	{
		bool bBlockPassable = true;
		// Cells outside the grid count as impassable, which CalBlockWeight relies on to weigh edge
		// cells.
		if (rowPos < 0 || columnPos < 0 || rowPos >= this.m_gird.m_numberOfRows || columnPos >= this.m_gird.m_numberOfColumns)
		{
			bBlockPassable = false;
		}
		else 
		{
			bBlockPassable = this.m_mergedPathGrid[rowPos, columnPos];
		}
		
		return bBlockPassable;
	}

	/// <summary>
	/// Calculates the block weight.
	/// This called when merge the pathfind grid data, 
	/// because we need run-time to run this function, we prefer cache the results in bake stage.
	/// PER-BLOCK CALLED.
	/// </summary>
	/// <param name="rowPos">Row position.</param>
	/// <param name="columnPos">Column position.</param>
	/// <param name="nCalRange">N cal range.</param>
	public byte CalBlockWeight(int rowPos, int columnPos, int nCalRange)
	{
		byte weightValue = 0;
		
		// caculate the range's start and end row and column
		int startRow = (rowPos - nCalRange);
		int startCol = (columnPos - nCalRange);
		int endRow = (rowPos + nCalRange);
		int endCol = columnPos + nCalRange;
		
		// check single row's block
		int blockRangeCount = 0;
		int allCheckedBlocks = 0;
		
		for (int rowRange = startRow; rowRange <= endRow; rowRange++)
		{
			for (int colRange = startCol; colRange <= endCol; colRange++)
			{
				allCheckedBlocks++;

				if (rowRange == rowPos && colRange == columnPos)
				{
					continue;
				}

				blockRangeCount++;
				
				// check if this is an obstacle
				if (!this.IsBlockPassable(rowRange, colRange) && weightValue < byte.MaxValue)
				{
					weightValue++;
				}
			}
		}
		
		return weightValue;
	}

	/// <summary>
	/// Recomputes a single cell's weight. A weight grid of the wrong size is first replaced by a
	/// zeroed one, so the other cells read 0 until a full update.
	/// </summary>
	public void UpdateWeightPathGridData(int rowPos, int columnPos)
	{
		if (this.m_mergedWeightPathGrid == null
			|| this.m_mergedWeightPathGrid.GetLength(0) != this.m_gird.m_numberOfRows
			|| this.m_mergedWeightPathGrid.GetLength(1) != this.m_gird.m_numberOfColumns)
		{
			this.m_mergedWeightPathGrid = new byte[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
		}

		// exit if we had a wrong columnPos or row pos
		if (rowPos < 0 || columnPos < 0 || rowPos >= this.m_gird.m_numberOfRows || columnPos >= this.m_gird.m_numberOfColumns)
		{
			return;
		}

		this.m_mergedWeightPathGrid[rowPos, columnPos] = this.CalBlockWeight(rowPos, columnPos, this.m_weightRadius);
	}

	/// <summary>
	/// Updates the weight path grid data.
	/// This function called after merged, in the case of path grid changed.
	/// </summary>
	public void UpdateWeightPathGridData()
	{
		if (this.m_mergedWeightPathGrid == null
			|| this.m_mergedWeightPathGrid.GetLength(0) != this.m_gird.m_numberOfRows
			|| this.m_mergedWeightPathGrid.GetLength(1) != this.m_gird.m_numberOfColumns)
		{
			this.m_mergedWeightPathGrid = new byte[this.m_gird.m_numberOfRows, this.m_gird.m_numberOfColumns];
		}
		
		for (int row = 0; row < this.m_gird.m_numberOfRows; row++)
		{
			for (int col = 0; col < this.m_gird.m_numberOfColumns; col++)
			{
				this.m_mergedWeightPathGrid[row, col] = this.CalBlockWeight(row, col, this.m_weightRadius);
			}
		}
	}

	/// <summary>
	/// Raises the draw gizmos event.
	/// </summary>
	public void OnDrawGizmos()
	{
		if (this.m_gird != null)
		{
			Vector3 startPos = this.transform.position;
			// Cubes are three quarters of a cell wide and a tenth of that tall, so neighbouring
			// cells stay visually separate.
			float fTunning = this.m_gird.m_cellSize * 0.75f;

			Vector3 blockScale = new Vector3(fTunning, fTunning / 10, fTunning);

			if (!this.m_showBlockInfo)
			{
				// Layered view: baked blocks in yellow, user flags in magenta (add) or green
				// (remove), and merged blocks in red. Later layers are drawn over earlier ones in
				// the same cell.
				for (int r = 0; r < this.m_gird.m_numberOfRows; r++)
				{
					for (int c = 0; c < this.m_gird.m_numberOfColumns; c++)
					{
						if (this.m_showBakeInfo && this.m_bakePathGridOutput != null && !this.m_bakePathGridOutput[r, c])
						{
							Gizmos.color = Color.yellow;
							// Rows run along world z and columns along x from this object's
							// position. The cube sits at the cell centre, so with cell size 2
							// column 3 is at x + 7, and its height comes from the height map.
							Gizmos.DrawCube(new Vector3(startPos.x + c * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f, this.m_heightMap[r, c], startPos.z + r * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f), blockScale);
						}

						if (this.m_showUserBlockInfo && this.m_userPathGridOutput != null && this.m_userPathGridOutput[r, c] != UserPathFlag.None)
						{
							if (this.m_userPathGridOutput[r, c] == UserPathFlag.AddBlock)
							{
								Gizmos.color = Color.magenta;
							}
							else if (this.m_userPathGridOutput[r, c] == UserPathFlag.RemoveBlock)
							{
								Gizmos.color = Color.green;
							}
							Gizmos.DrawCube(new Vector3(startPos.x + c * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f, this.m_heightMap[r, c], startPos.z + r * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f), blockScale);
						}

						if (this.m_showMergedInfo && this.m_mergedPathGrid != null && !this.m_mergedPathGrid[r, c])
						{
							Gizmos.color = Color.red;
							Gizmos.DrawCube(new Vector3(startPos.x + c * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f, this.m_heightMap[r, c], startPos.z + r * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f), blockScale);
						}

						// if we are debugging weight info
						if (this.m_showWeightInfo && this.m_mergedWeightPathGrid != null)
						{
							// caculate explicit block
							int weightRadiusSquare = this.m_weightRadius * 2 + 1;
							int weightRadiusMax = weightRadiusSquare * weightRadiusSquare - 1;
							byte weightValue = this.m_mergedWeightPathGrid[r, c];
							
							// get percent
							float percent = (float)weightValue / (float)weightRadiusMax;
							
							// if this is a high density block, draw it
							if (percent != 0)
							{
								Gizmos.color = Color.cyan * percent;
								Gizmos.DrawCube(
									new Vector3(startPos.x + c * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f, 
									this.m_heightMap[r, c], 
									startPos.z + r * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f), blockScale);
							}
						}
					}
				}
			}
			else
			{
				// Shows only the effective blocked cells, computed from the baked grid and user
				// flags by the same rule as MergeOutput, so it works before a merge has run.
				if (this.m_userPathGridOutput != null)
				{
					for (int r = 0; r <  this.m_gird.m_numberOfRows; r++)
					{
						for (int c = 0; c < this.m_gird.m_numberOfColumns; c++)
						{
							if (this.m_userPathGridOutput[r, c] == UserPathFlag.AddBlock || (!this.m_bakePathGridOutput[r, c] && this.m_userPathGridOutput[r, c] != UserPathFlag.RemoveBlock))
							{
								Gizmos.color = Color.red;
								Gizmos.DrawCube(new Vector3(startPos.x + c * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f, this.m_heightMap[r, c], startPos.z + r * this.m_gird.m_cellSize + this.m_gird.m_cellSize * 0.5f), blockScale);
							}
						}
					}
				}
			}
		}
	}
	#endregion
}
