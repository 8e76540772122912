/*
 * Stores a walkability grid laid over the world's x/z plane, together with per-cell heights, a
 * baked copy of the walkability, user flags and walk weights, and answers position and cell
 * queries against it. Save writes a fixed header and then SavePathGridData writes a section table,
 * one section per grid and an end marker, after which both back-fill the sizes and offsets they
 * had written as placeholders. Load reads that layout back, packing the two walkability grids into
 * 32-column bit words and parsing all sections through one parallel run. The queries, flood fill
 * and grid raycasts then read those fields. Cell arrays are indexed [row, column], while most
 * methods take (column, row).
 */
using System;
using System.IO;
using System.Collections.Generic;
using Network.Messages;
using UnityEngine;
using Common;
 
public class PathGridData {
	/// <summary>
	/// Four-byte signature that Save writes first and that Load compares before reading anything
	/// else.
	/// </summary>
	public static byte[] TAG = new byte[] {(byte)'P', (byte)'A', (byte)'T', (byte)'H'};
	/// <summary>
	/// Format number written by Save; Load refuses any file whose stored number differs.
	/// </summary>
	public static int Version = 1;

	/// <summary>
	/// Holds whatever number Load last read, even when Load rejected it; Save ignores it and writes
	/// the static Version.
	/// </summary>
	public int version = Version;
	/// <summary>
	/// Both are absolute stream positions measured during SavePathGridData: where section data
	/// starts and where the end marker finishes.
	/// </summary>
	public int headerSize;
	public int fileSize;
	public string levelName = string.Empty;
	public int weightRadius;
	public int numberOfColumns;
	public int numberOfRows;
	public float cellSize = 1f;

	/// <summary>
	/// Grid origin; columns run along world x and rows along world z, so cell (c, r) starts at
	/// origin + (c, r) × cellSize.
	/// </summary>
	public Vector3 position = Vector3.zero;
	/// <summary>
	/// x is the lower limit and doubles as the fallback height returned by GetHeight; the default
	/// spans the whole float range.
	/// </summary>
	public Vector2 heightRangeLimit = new Vector2(float.MinValue, float.MaxValue);

	/// <summary>
	/// Only SetCellSize and Load refresh this value, so assigning cellSize directly leaves it stale
	/// for every query that multiplies by it.
	/// </summary>
	public float recipCellSize
	{
		get { return _recipCellSize; }
	}

	protected float _recipCellSize = 1f;
	/// <summary>
	/// Keeps the cached reciprocal in step with cellSize; a size of 0 makes the reciprocal
	/// infinite.
	/// </summary>
	public void SetCellSize(float size)
	{
		cellSize = size;
		_recipCellSize = 1f / cellSize;
	}

	/// <summary>
	/// Upper bound on loop iterations in both raycasts, so a longer ray can return false before it
	/// reaches its end.
	/// </summary>
	private const int MaxRaycastCellNum = 300;

	/// <summary>
	/// Walkability bit mask: each int holds 32 columns of one row, and a set bit means walkable, a
	/// clear bit blocked. SetBlock edits this grid only.
	/// </summary>
	int[,] mergedData = null;
	/// <summary>
	/// Same bit layout as mergedData, filled only by Load and left unchanged by SetBlock.
	/// </summary>
	int[,] bakedData = null;
	/// <summary>
	/// One float per cell, [row, column].
	/// </summary>
	float[,] heightMap = null;
	/// <summary>
	/// One flag per cell, [row, column]; stays null when the file stored no user section.
	/// </summary>
	Flag[,] userData = null;
	/// <summary>
	/// One weight byte per cell, [row, column], filled only when the file stored a weight section.
	/// </summary>
	byte[,] mergeWeightData = null;

	/// <summary>
	/// Per-cell user marking, stored as one byte per cell in the user section.
	/// </summary>
	public enum Flag : byte
	{
		None = 0,
		AddBlock = 1,
		RemoveBlock = 2
	}

	// \brief  写入 数据
	public virtual void SavePathGridData( BinaryWriter w, PathBlockComponent pb )
	{
		// The header is written twice: first with placeholders, so the sections can follow it,
		// then again at startPos once the real offsets and lengths are known.
		int startPos = (int)w.Seek( 0, SeekOrigin.Current );

		// These defaults survive when pb has no merged grid, so Load then sees offset -1 and
		// length 0 for every section.
		int mergedDataOff = -1;
		int heightMapOff = -1;
		int bakedDataOff = -1;
		int userDataOff = -1;
		int mergeWeightDataOff = -1;

		int mergedDataLen = 0;
		int heightMapLen = 0;
		int bakedDataLen = 0;
		int userDataLen = 0;
		int mergeWeightDataLen = 0;

		// write header
		MessageSerializer.Write_Int32( w, mergedDataOff );
        MessageSerializer.Write_Int32( w, heightMapOff );
        MessageSerializer.Write_Int32( w, bakedDataOff );
        MessageSerializer.Write_Int32( w, userDataOff );
        MessageSerializer.Write_Int32( w, mergeWeightDataOff );

        MessageSerializer.Write_Int32( w, mergedDataLen );
        MessageSerializer.Write_Int32( w, heightMapLen );
        MessageSerializer.Write_Int32( w, bakedDataLen );
        MessageSerializer.Write_Int32( w, userDataLen );
        MessageSerializer.Write_Int32( w, mergeWeightDataLen );

		// save size r
		headerSize = (int)w.Seek( 0, SeekOrigin.Current );

		// write data
		if ( pb.m_mergedPathGrid != null )
		{
			// Both pb calls run before any of pb's grids is read, and only when a merged grid
			// exists.
			pb.MergeOutput();
			pb.UpdateWeightPathGridData();

			// One byte per cell; a 100-column by 50-row grid gives 5000 bytes for each byte
			// section.
			int lenData = numberOfRows * numberOfColumns;

			// mergedData
			{
				// Offsets are absolute stream positions and Load seeks to them from the stream
				// start, so the record must begin at position 0 of its stream for them to match.
				mergedDataOff = (int)w.Seek( 0, SeekOrigin.Current );
				mergedDataLen = lenData;
				
				for ( int iRow = 0; iRow < numberOfRows; ++iRow )
				{
					for ( int iColumn = 0; iColumn < numberOfColumns; ++iColumn )
					{
						// A true cell is written as 1, which Load turns into a set bit, and
						// IsBlock reports a set bit as not blocked.
						w.Write( (byte)( pb.m_mergedPathGrid[ iRow, iColumn ] ? 1 : 0 ) );
					}
				}
			}

			// height
			{
				heightMapOff = (int)w.Seek( 0, SeekOrigin.Current );
				// Four bytes per cell, so the 100 × 50 grid needs 20000 bytes here.
				lenData = numberOfRows * numberOfColumns * sizeof( float );
				heightMapLen = lenData;

				for ( int iRow = 0; iRow < numberOfRows; ++iRow )
				{
					for ( int iCol = 0; iCol < numberOfColumns; ++iCol )
					{
						w.Write( pb.m_heightMap[ iRow, iCol ] );
					}
				}
			}

			// editor_merged
			{
				bakedDataOff = (int)w.Seek( 0, SeekOrigin.Current );
				lenData = numberOfRows * numberOfColumns;
				bakedDataLen = lenData;
				
				for ( int iRow = 0; iRow < numberOfRows; ++iRow )
				{
					for ( int iCol = 0; iCol < numberOfColumns; ++iCol )
					{
						// Same one-byte-per-cell encoding as the merged section, taken from pb's
						// baked output.
						w.Write( (byte)( pb.m_bakePathGridOutput[ iRow, iCol ] ? 1 : 0 ) );
					}
				}
			}

			// 用户数据
			{
				userDataOff = (int)w.Seek( 0, SeekOrigin.Current );
				lenData = numberOfRows * numberOfColumns;
				userDataLen = lenData;

				for ( int iRow = 0; iRow < numberOfRows; ++iRow )
				{
					for ( int iCol = 0; iCol < numberOfColumns; ++iCol )
					{
						// Each Flag is narrowed to its byte value, so the section holds one byte
						// per cell.
						byte d = (byte)pb.m_userPathGridOutput[ iRow, iCol ];
						w.Write( d );
					}
				}
			}

			// 可行走权重
			{
				mergeWeightDataOff = (int)w.Seek( 0, SeekOrigin.Current );

				lenData = numberOfRows * numberOfColumns;
				mergeWeightDataLen = lenData;

				for ( int iRow = 0; iRow < numberOfRows; ++iRow )
				{
					for ( int iCol = 0; iCol < numberOfColumns; ++iCol )
					{
						// Weights are copied as raw bytes in the range 0–255.
						byte d = pb.m_mergedWeightPathGrid[ iRow, iCol ];
						w.Write( d );
					}
				}
			}
		}

		// eof
		MessageSerializer.Write_StringFixSize( w, "EOF", 4 );

		// save size r
		fileSize = (int)w.Seek( 0, SeekOrigin.Current );

		// write header again
		w.Seek( startPos, SeekOrigin.Begin );

		// Rewrites the same ten ints over the placeholders; the writer is left just after this
		// table, not at the end marker.
		MessageSerializer.Write_Int32( w, mergedDataOff );
        MessageSerializer.Write_Int32( w, heightMapOff );
        MessageSerializer.Write_Int32( w, bakedDataOff );
        MessageSerializer.Write_Int32( w, userDataOff );
        MessageSerializer.Write_Int32( w, mergeWeightDataOff );

		MessageSerializer.Write_Int32( w, mergedDataLen );
		MessageSerializer.Write_Int32( w, heightMapLen );
		MessageSerializer.Write_Int32( w, bakedDataLen );
		MessageSerializer.Write_Int32( w, userDataLen );
		MessageSerializer.Write_Int32( w, mergeWeightDataLen );
	}

	public void Save(BinaryWriter w, PathBlockComponent pb)
	{
		// Header layout: tag, version, headerSize, fileSize, a 60-byte level name, weightRadius,
		// columns, rows, cellSize, origin and height range, followed by the section table.
		MessageSerializer.Write_BytesFixSize( w, TAG, 4 );
		MessageSerializer.Write_Int32( w, Version );
		// Records where the two size fields sit so they can be overwritten once SavePathGridData
		// has measured them.
		int lenPos = (int)w.Seek( 0, SeekOrigin.Current );
		// These hold values from an earlier save, or zero, until the back-fill below.
		MessageSerializer.Write_Int32( w,  headerSize );
		MessageSerializer.Write_Int32( w,  fileSize );
		// Fixed 60-byte field, so the positions of every following header field do not depend on
		// the name's length.
		MessageSerializer.Write_StringFixSize( w, levelName, 60 );
		MessageSerializer.Write_Int32( w, weightRadius );
        MessageSerializer.Write_Int32( w,numberOfColumns );
        MessageSerializer.Write_Int32( w,numberOfRows );
        MessageSerializer.Write_Single( w,cellSize );
        MessageSerializer.Write_Vector3( w,position );
		MessageSerializer.Write_Vector2( w,heightRangeLimit );
		// body msg
		SavePathGridData( w, pb );

		// Back-fills headerSize and fileSize; afterwards the writer sits eight bytes past lenPos,
		// not at the end of the data.
		w.Seek( lenPos, SeekOrigin.Begin );
		MessageSerializer.Write_Int32( w, headerSize );
		MessageSerializer.Write_Int32( w, fileSize );
	}

	/// <summary>
	/// 方格是否阻挡
	/// </summary>
	/// <param name="column"></param>
	/// <param name="row"></param>
	/// <returns></returns>
	public virtual bool IsBlock_unsafe(int column, int row)
	{
		// Column 37 maps to word 37 >> 5 = 1 and bit 37 & 31 = 5. No bounds check is made, so
		// callers must pass a valid cell.
		int column_offset = column >> 5;
		int column_mask = column & 31;
		return (mergedData[row, column_offset] & (1 << column_mask)) == 0;
	}

	/// <summary>
	/// 方格是否阻挡 - 静态地图数据
	/// </summary>
	/// <param name="column"></param>
	/// <param name="row"></param>
	/// <returns></returns>
	public bool IsBakedBlock_unsafe( int column, int row )
	{
		// Before any Load bakedData is null and every cell reports as not blocked.
		if ( null == bakedData )
			return false;

		int column_offset = column >> 5;
		int column_mask = column & 31;
		return ( bakedData[ row, column_offset ] & ( 1 << column_mask ) ) == 0;
	}

	/// <summary>
	/// 高度
	/// </summary>
	/// <param name="column"></param>
	/// <param name="row"></param>
	/// <returns></returns>
	public virtual float GetHeight_unsafe(int column, int row)
	{
		// Indexes [row, column] with no bounds check.
		return heightMap[row, column];
	}

	/// <summary>
	/// 用户设置的方格属性
	/// </summary>
	/// <param name="column"></param>
	/// <param name="row"></param>
	/// <returns></returns>
	public Flag GetUserData_unsafe( int column, int row )
	{
		// Without a user section every cell reads as Flag.None.
		if ( null != userData )
			return userData[ row, column ];

		return Flag.None;
	}

	/// <summary>
	/// 可走区域的权重 [ 0, 255 ]
	/// </summary>
	/// <param name="column"></param>
	/// <param name="row"></param>
	/// <returns></returns>
	public virtual byte GetWeightData_unsafe(int column, int row )
	{
		// Returns the stored weight with no bounds check.
		return mergeWeightData[ row, column ];
	}

	public float GetHeight(ref Vector3 pos)
	{
		// The range test uses the grid origin's y, not pos.y; when the origin is outside the
		// limits, every query gets the lower limit back.
		if( position.y < heightRangeLimit.x || position.y > heightRangeLimit.y )
		{
			return heightRangeLimit.x;
		}

		// Computes the reciprocal directly instead of using _recipCellSize; the two agree after
		// SetCellSize or Load.
		float scaler = 1.0f / cellSize;
		// Casting truncates toward zero, so with cellSize 1 an offset of -0.5 still yields column
		// 0 and passes the range check.
		int x = (int)( ( pos.x - position.x ) * scaler );
		int z = (int)( ( pos.z - position.z ) * scaler );
		
		if ( x < 0 || x >= numberOfColumns )
			return heightRangeLimit.x;

		if ( z < 0 || z >= numberOfRows )
			return heightRangeLimit.x;

		return GetHeight_unsafe( x, z );
	}

    public bool IsBlock(Vector3 pos)
	{
		// Unlike _IsBlock, positions outside the grid or its height range count as not blocked
		// here.
		if ( position.y < heightRangeLimit.x || position.y > heightRangeLimit.y )
		{
			return false;
		}

		int x = (int)( ( pos.x - position.x ) * _recipCellSize );
		int z = (int)( ( pos.z - position.z ) * _recipCellSize );

		if(x < 0 || x >= numberOfColumns)
			return false;

		if(z < 0 || z >= numberOfRows)
			return false;

		return IsBlock_unsafe(x, z);
	}

	/// <summary>
	/// Pure bounds test; it does not look at blocking.
	/// </summary>
	public bool IsValid(int column, int row)
	{
		if(column < 0 || column >= numberOfColumns)
			return false;

		if(row < 0 || row >= numberOfRows)
			return false;

		return true;
	}

	public bool IsValid(Vector2 pos)
	{
		// In 2D overloads the vector's y carries the world z coordinate.
		int x = (int) ( (pos.x - position.x) * _recipCellSize);
		int z = (int) ( (pos.y - position.z) * _recipCellSize);

		if(x < 0 || x >= numberOfColumns)
			return false;

		if(z < 0 || z >= numberOfRows)
			return false;

		return true;
	}

	/// <summary>
	/// Packs row into the high 16 bits and column into the low 16: column 5, row 3 gives (3
	/// &lt;&lt; 16) | 5 = 196613. It returns -1 outside the grid.
	/// </summary>
	public int GetCellID(ref Vector3 pos)
	{
		int x = (int) ( (pos.x - position.x) * _recipCellSize);
		int z = (int) ( (pos.z - position.z) * _recipCellSize);

		if(x < 0 || x >= numberOfColumns)
			return -1;

		if(z < 0 || z >= numberOfRows)
			return -1;

		return z << 16 | x;
	}

	public int GetCellID(ref Vector2 pos)
	{
		int x = (int) ( (pos.x - position.x) * _recipCellSize);
		int z = (int) ( (pos.y - position.z) * _recipCellSize);

		if(x < 0 || x >= numberOfColumns)
			return -1;

		if(z < 0 || z >= numberOfRows)
			return -1;

		return z << 16 | x;
	}

	/// <summary>
	/// The parameters are reused to hold the truncated cell indices before they are cast again to
	/// int.
	/// </summary>
	public int GetCellID(float x, float y)
	{
		x = (int) ( (x - position.x) * _recipCellSize);
		y = (int) ( (y - position.z) * _recipCellSize);

        int px = (int)x;
        int py = (int)y;

		if (px < 0 || px >= numberOfColumns)
			return -1;

		if (py < 0 || py >= numberOfRows)
			return -1;

		return py << 16 | px;
	}

	/// <summary>
	/// No bounds check; columns above 65535 would overlap the row bits.
	/// </summary>
	public int GetCellID(int column, int row)
	{
		return row << 16 | column;
	}

	public Vector2 GetCellPosition2d(int column, int row)
	{
		// Returns the cell's lower corner measured from the grid origin, without adding position.
		return new Vector2(column * cellSize, row * cellSize);
	}

	public Vector2 GetCellPosition2d(int id)
	{
		// Unpacks an id built by GetCellID and scales it by cellSize, again relative to the
		// origin.
		return new Vector2((id & 0xFFFF) * cellSize, (id >> 16) * cellSize);
	}

	/// <summary>
	/// -1 is the outside-grid id that GetCellID returns, so it is reported as failure with both
	/// coordinates set to -1.
	/// </summary>
	public bool GetCellCoord(int id, out int column, out int row)
	{
		if(id == -1)
		{
			column = -1;
			row = -1;
			return false;
		}

		row = id >> 16;
		column = id & 0xFFFF;
		return true;
	}

	/// <summary>
	/// Unlike the Vector3 overload, this one applies no height-range check.
	/// </summary>
	public bool IsBlock(Vector2 pos)
	{
		int x = (int) ( (pos.x - position.x) * _recipCellSize);
		int z = (int) ( (pos.y - position.z) * _recipCellSize);

		if(x < 0 || x >= numberOfColumns)
			return false;

		if(z < 0 || z >= numberOfRows)
			return false;

		return IsBlock_unsafe(x, z);
	}

	public bool HasPathInRange(Vector3 pos, float radius = 1)
	{
		// Returns false without a scan when the origin's height or the centre cell is outside
		// range.
		if (position.y < heightRangeLimit.x || position.y > heightRangeLimit.y)
			return false;

		int x = (int) ( (pos.x - position.x) * _recipCellSize);
		int z = (int) ( (pos.z - position.z) * _recipCellSize);

		if(x < 0 || x >= numberOfColumns)
			return false;

		if(z < 0 || z >= numberOfRows)
			return false;

		// The radius is truncated to whole cells: radius 1 with cellSize 0.5 gives 2, a 5 × 5
		// square, and any radius under one cell checks only the centre cell.
		int cellRadius = (int) (radius * _recipCellSize);
		return _HasPathInRange(x, z, cellRadius);
	}

	public bool HasPathInRange(Vector2 pos, float radius = 1)
	{
		int x = (int) ( (pos.x - position.x) * _recipCellSize);
		int z = (int) ( (pos.y - position.z) * _recipCellSize);

		if(x < 0 || x >= numberOfColumns)
			return false;

		if(z < 0 || z >= numberOfRows)
			return false;

		int cellRadius = (int) (radius * _recipCellSize);
		return _HasPathInRange(x, z, cellRadius);
	}

	/// <summary>
	/// true marks a blocked cell; transpose returns [column, row] instead of [row, column].
	/// </summary>
	public bool[ , ] GetSolidity(bool transpose)
	{
		if(transpose)
		{
			bool[,] result = new bool[numberOfColumns, numberOfRows];
			for(int iRow = 0; iRow < numberOfRows; iRow ++)
			{
				for(int iColumn = 0; iColumn < numberOfColumns; iColumn ++)
					result[iColumn, iRow] = IsBlock_unsafe(iColumn, iRow);
			}
			return result;
		}

		{
			bool[,] result = new bool[numberOfRows, numberOfColumns];
			for(int iRow = 0; iRow < numberOfRows; iRow ++)
			{
				for(int iColumn = 0; iColumn < numberOfColumns; iColumn ++)
					result[iRow, iColumn] = IsBlock_unsafe(iColumn, iRow);
			}
			return result;
		}
	}

	/// <summary>
	/// Copies the weight grid into a new array, [column, row] when transposed; it reads
	/// mergeWeightData for every cell.
	/// </summary>
	public byte[,] GetWeight(bool transpose)
	{
		if(transpose)
		{
			byte[,] result = new byte[numberOfColumns, numberOfRows];
			for(int iRow = 0; iRow < numberOfRows; iRow ++)
			{
				for(int iColumn = 0; iColumn < numberOfColumns; iColumn ++)
					result[iColumn, iRow] = GetWeightData_unsafe(iColumn, iRow);
			}
			return result;
		}

		{
			byte[,] result = new byte[numberOfRows, numberOfColumns];
			for(int iRow = 0; iRow < numberOfRows; iRow ++)
			{
				for(int iColumn = 0; iColumn < numberOfColumns; iColumn ++)
					result[iRow, iColumn] = GetWeightData_unsafe(iColumn, iRow);
			}
			return result;
		}
	}

	/// <summary>
	/// Cells outside the grid count as blocked, so flood fills, range scans and raycasts treat the
	/// edge as a wall.
	/// </summary>
	virtual protected bool _IsBlock(int column, int row)
	{
		if(column < 0 || column >= numberOfColumns)
			return true;

		if(row < 0 || row >= numberOfRows)
			return true;

		int column_offset = column >> 5;
		int column_mask = column & 31;
		return (mergedData[row, column_offset] & (1 << column_mask)) == 0;
	}

	/// <summary>
	/// 设置方格是否阻挡
	/// </summary>
	/// <param name="column"></param>
	/// <param name="row"></param>
	/// <returns></returns>
	public virtual bool SetBlock(int column, int row, bool block = true )
	{
		// Returns false and changes nothing for cells outside the grid.
		if(column < 0 || column >= numberOfColumns)
			return false;

		if(row < 0 || row >= numberOfRows)
			return false;

		int column_offset = column >> 5;
		int column_mask = column & 31;
		if ( block )
		{
            // Clearing the bit blocks the cell and setting it frees the cell, matching the
            // set-bit-means-walkable rule of IsBlock_unsafe.
            mergedData[row, column_offset] &= ~( 1 << ( column_mask & 31 ) );
		}
		else
		{
			mergedData[row, column_offset] |= 1 << ( column_mask & 31 );
		}
		return true;
	}


	/// <summary>
	/// The default struct equality compares x and y, which is what the Contains calls in
	/// IsInDeadZone use.
	/// </summary>
	public struct Point
	{
		public int x;
		public int y;

		public Point(int _x, int _y)
		{
			x = _x;
			y = _y;
		}
	}

	/// <summary>
	/// Static scratch lists shared by all instances, so IsInDeadZone calls must not overlap, for
	/// example from different threads.
	/// </summary>
	static readonly List<Point> IsInDeadZone_openTable = new List<Point>();
	static readonly List<Point> IsInDeadZone_closedTable = new List<Point>();

	/// <summary>
	/// Flood-fills the 4-connected walkable cells around (col, row) and reports a dead zone when
	/// fewer than minArea cells are reached. With minArea 0 the loop never runs and the result is
	/// false.
	/// </summary>
	public bool IsInDeadZone(int col, int row, int minArea, bool skipRoot)
	{
		// With skipRoot the start cell is expanded and counted even when it is blocked.
		if(skipRoot == false && _IsBlock(col, row))
		{
			return true;
		}

		// An outside root counts as dead even when skipRoot let it past the blocking test.
		if(IsValid(col, row) == false)
			return true;

		// Gains one per expanded cell, the root included. Reaching minArea ends the search early
		// with false.
		int area = 0;
		List<Point> openTable = IsInDeadZone_openTable;
		List<Point> closedTable = IsInDeadZone_closedTable;

		try
		{
			openTable.Add(new Point(col, row));
			// Stops as soon as minArea cells have been counted, so large open regions are not
			// fully explored.
			while(openTable.Count > 0 && area < minArea)
			{
				// Taking the last entry makes the search depth-first.
				int last = openTable.Count - 1;
				Point currPoint = openTable[last];
				openTable.RemoveAt(last);

				// A cell can be queued more than once before it is expanded; later copies are
				// dropped here.
				if(closedTable.Contains(currPoint))
					continue;

				area ++;

				closedTable.Add(currPoint);

				// right
				{
					// Neighbours are queued only if they are inside the grid, walkable and not yet
					// expanded.
					Point p = new Point(currPoint.x + 1, currPoint.y);
					if(IsValid(p.x, p.y) && IsBlock_unsafe(p.x, p.y) == false && closedTable.Contains(p) == false)
					{
						openTable.Add(p);
					}
				}

				// left
				{
					Point p = new Point(currPoint.x - 1, currPoint.y);
					if(IsValid(p.x, p.y) && IsBlock_unsafe(p.x, p.y) == false && closedTable.Contains(p) == false)
					{
						openTable.Add(p);
					}
				}

				// front
				{
					Point p = new Point(currPoint.x, currPoint.y + 1);
					if(IsValid(p.x, p.y) && IsBlock_unsafe(p.x, p.y) == false && closedTable.Contains(p) == false)
					{
						openTable.Add(p);
					}
				}

				// back
				{
					Point p = new Point(currPoint.x, currPoint.y - 1);
					if(IsValid(p.x, p.y) && IsBlock_unsafe(p.x, p.y) == false && closedTable.Contains(p) == false)
					{
						openTable.Add(p);
					}
				}
			}
		}
		finally
		{
			// Clearing in finally leaves the shared lists empty for the next call, even when the
			// search throws.
			openTable.Clear();
			closedTable.Clear();
		}

		// With minArea 10 and an enclosed region of 6 walkable cells, area stops at 6, so the
		// result is true.
		if(area < minArea)
			return true;

		return false;
	}

	/// <summary>
	/// Scans the square of side 2·radius+1 centred on the cell and stops at the first walkable
	/// cell; cells beyond the grid count as blocked.
	/// </summary>
	bool _HasPathInRange(int column, int row, int radius)
	{
		int startRow = row - radius;
		int startColumn = column - radius;

		int endRow = row + radius;
		int endColumn = column + radius;

		for(int iRow = startRow; iRow <= endRow; iRow ++)
		{
			for(int iColumn = startColumn; iColumn <= endColumn; iColumn ++)
			{
                if (_IsBlock(iColumn, iRow) == false) //< 在 允许通过的范围内
                { // 周围有 1方格 可以通过，则返回
                    return true;
                }
			}
		}

		return false;
	}

    /// <summary>
    /// Same square scan, looking for any blocked cell instead; near the grid edge the outside cells
    /// make this true.
    /// </summary>
    bool _HasBlockInRange(int column, int row, int radius)
    {
        int startRow = row - radius;
        int startColumn = column - radius;

        int endRow = row + radius;
        int endColumn = column + radius;

        for (int iRow = startRow; iRow <= endRow; iRow++)
        {
            for (int iColumn = startColumn; iColumn <= endColumn; iColumn++)
            {
                if (_IsBlock(iColumn, iRow) == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

	/// <summary>
	/// Grid raycast
	/// </summary>
	public bool Raycast2d(Vector2 start, Vector2 end, out Vector2 hit)
	{
        // Coordinates are divided by cellSize but not shifted by position, so start, end and hit
        // are measured from the grid origin.
        Vector2 scaledStart = new Vector2(start.x * _recipCellSize, start.y * _recipCellSize);
        Vector2 scaledEnd = new Vector2(end.x * _recipCellSize, end.y * _recipCellSize);

        hit = Vector2.zero;
		// The start cell is never tested, so a ray that stays in one cell reports no hit.
		if ((int)scaledStart.x == (int)scaledEnd.x && (int)scaledStart.y == (int)scaledEnd.y)
		{	// start and end are inside the same cell
			return false;
		}

        int directionX = scaledEnd.x > scaledStart.x ? 1 : -1;
        int directionZ = scaledEnd.y > scaledStart.y ? 1 : -1;
		Vector2 ray = new Vector2(scaledEnd.x - scaledStart.x, scaledEnd.y - scaledStart.y);
		// Slopes used to place the hit point on the ray once the crossed boundary is known.
		float rayRatio = ray.x / ray.y;
        float rayRatioRevert = ray.y / ray.x;

		// Absolute extents in cells; each axis's step cost is scaled by the other axis's extent so
		// both costs can be compared without dividing.
		float fX = scaledEnd.x - scaledStart.x;
		float fZ = scaledEnd.y - scaledStart.y;

		if (fZ < 0)
			fZ = -fZ;
		if (fX < 0)
			fX = -fX;

		int offsetX = (int)scaledStart.x; // current offset coordinates on grid array; starting point -> current line
		int offsetZ = (int)scaledStart.y;
        // Cost to reach the next vertical (X) or horizontal (Z) boundary, measured from the
        // start's fractional position within its cell.
        float tMaxX = fZ * (directionX > 0 ? 1.0f - scaledStart.x % 1.0f : scaledStart.x % 1.0f);
        float tMaxZ = fX * (directionZ > 0 ? 1.0f - scaledStart.y % 1.0f : scaledStart.y % 1.0f);

		int endX = (int)scaledEnd.x;
		int endY = (int)scaledEnd.y;

        Vector2 hitPos;
        hitPos = new Vector2();

        int counter = 0;

        // -- row   -- column
        bool rayContinueX = offsetX != endX;
        bool rayContinueZ = offsetZ != endY;

        // start coord == end coord, means path is too short to check
        while (rayContinueX || rayContinueZ)
        {
			// Trace for start (0.5, 0.5), end (2.5, 1.5): fX 2, fZ 1, tMaxX 0.5, tMaxZ 1. It steps
			// X to column 1, then Z to row 1, then X to column 2, testing cells (1,0), (1,1) and
			// (2,1).
			++counter;
			if(counter > MaxRaycastCellNum)
				break;

			// line goes foward
			if (tMaxX < tMaxZ )
			{
				if(rayContinueX)
				{
					// Adding fZ moves the X boundary cost one whole column further.
					tMaxX += fZ;
					offsetX += directionX;

					// Only the newly entered cell is tested.
					if ( _IsBlock (offsetX, offsetZ))
					{
						// The hit lies on the boundary just crossed: the cell's left edge when
						// moving +x, and its right edge (offset + 1) when moving −x.
						hitPos.x = offsetX;
						if(directionX < 0)
						{
							hitPos.x += 1f;
						}

                        // Solves the ray's equation for the z at that boundary, then scales back
                        // to world units.
                        hitPos.y = scaledStart.y + rayRatioRevert * (hitPos.x - scaledStart.x);

                        hitPos.x *= cellSize;
                        hitPos.y *= cellSize;
				
						hit = hitPos;
						return true;
					}
				}
				else if(rayContinueZ)
				{
					// X has reached its end column, so tMaxX jumps forward by whole steps until it
					// is no longer below tMaxZ, forcing a Z step next.
					tMaxX += Mathf.Ceil((tMaxZ - tMaxX) / fZ) * fZ;
				}
				else
				{
					break;
				}
			}
			else
			{
				// Ties between the two costs take this Z branch.
				if(rayContinueZ)
				{
					tMaxZ += fX;
					offsetZ += directionZ;

					if ( _IsBlock(offsetX, offsetZ))
					{
						hitPos.y = offsetZ;
						if(directionZ < 0)
						{
							hitPos.y += 1f;
						}

                        hitPos.x = scaledStart.x + rayRatio * (hitPos.y - scaledStart.y);

                        hitPos.x *= cellSize;
                        hitPos.y *= cellSize;
				
						hit = hitPos;
						return true;
					}
				}
				else if(rayContinueX)
				{
					tMaxZ += Mathf.Ceil((tMaxX - tMaxZ) / fX) * fX;

					// Because ties come here, tMaxZ must end strictly above tMaxX for the next
					// pass to take the X branch.
					if(tMaxZ <= tMaxX)
						tMaxZ += fX;
				}
				else
				{
					break;
				}
			}

            // The loop ends once both the column and the row of the end point are reached.
            rayContinueX = offsetX != endX;
            rayContinueZ = offsetZ != endY;
		}

		return false;
	}

    /// <summary>
    /// Grid raycast with a custom hit test
    /// </summary>
    public bool RaycastEx2d(Vector2 start, Vector2 end, out Vector2 hit, Func<int, int, bool, bool> func)
    {
        // Same traversal as Raycast2d, with the same scaling, start-cell skip, iteration cap and
        // hit placement.
        Vector2 scaledStart = new Vector2(start.x * _recipCellSize, start.y * _recipCellSize);
        Vector2 scaledEnd = new Vector2(end.x * _recipCellSize, end.y * _recipCellSize);

        hit = Vector2.zero;
        if ((int)scaledStart.x == (int)scaledEnd.x && (int)scaledStart.y == (int)scaledEnd.y)
        {	// start and end are inside the same cell
            return false;
        }

        int directionX = scaledEnd.x > scaledStart.x ? 1 : -1;
        int directionZ = scaledEnd.y > scaledStart.y ? 1 : -1;
        Vector2 ray = new Vector2(scaledEnd.x - scaledStart.x, scaledEnd.y - scaledStart.y);
        float rayRatio = ray.x / ray.y;
        float rayRatioRevert = ray.y / ray.x;

        float fX = scaledEnd.x - scaledStart.x;
        float fZ = scaledEnd.y - scaledStart.y;

        if (fZ < 0)
            fZ = -fZ;
        if (fX < 0)
            fX = -fX;

        int offsetX = (int)scaledStart.x; // current offset coordinates on grid array; starting point -> current line
        int offsetZ = (int)scaledStart.y;
        float tMaxX = fZ * (directionX > 0 ? 1.0f - scaledStart.x % 1.0f : scaledStart.x % 1.0f);
        float tMaxZ = fX * (directionZ > 0 ? 1.0f - scaledStart.y % 1.0f : scaledStart.y % 1.0f);

        int endX = (int)scaledEnd.x;
        int endY = (int)scaledEnd.y;

        Vector2 hitPos;
        hitPos = new Vector2();

        int counter = 0;

        // -- row   -- column
        bool rayContinueX = offsetX != endX;
        bool rayContinueZ = offsetZ != endY;

        // start coord == end coord, means path is too short to check
        while (rayContinueX || rayContinueZ)
        {
            ++counter;
            if (counter > MaxRaycastCellNum)
                break;

            // line goes foward
            if (tMaxX < tMaxZ)
            {
                if (rayContinueX)
                {
                    tMaxX += fZ;
                    offsetX += directionX;

                    // func receives the entered cell and its _IsBlock result, and returning true
                    // stops the ray there.
                    if (func(offsetX, offsetZ, _IsBlock(offsetX, offsetZ)))
                    {
                        hitPos.x = offsetX;
                        if (directionX < 0)
                        {
                            hitPos.x += 1f;
                        }

                        hitPos.y = scaledStart.y + rayRatioRevert * (hitPos.x - scaledStart.x);

                        hitPos.x *= cellSize;
                        hitPos.y *= cellSize;

                        hit = hitPos;
                        return true;
                    }
                }
                else if (rayContinueZ)
                {
                    tMaxX += Mathf.Ceil((tMaxZ - tMaxX) / fZ) * fZ;
                }
                else
                {
                    break;
                }
            }
            else
            {
                if (rayContinueZ)
                {
                    tMaxZ += fX;
                    offsetZ += directionZ;

                    if (func(offsetX, offsetZ, _IsBlock(offsetX, offsetZ)))
                    {
                        hitPos.y = offsetZ;
                        if (directionZ < 0)
                        {
                            hitPos.y += 1f;
                        }

                        hitPos.x = scaledStart.x + rayRatio * (hitPos.y - scaledStart.y);

                        hitPos.x *= cellSize;
                        hitPos.y *= cellSize;

                        hit = hitPos;
                        return true;
                    }
                }
                else if (rayContinueX)
                {
                    tMaxZ += Mathf.Ceil((tMaxX - tMaxZ) / fX) * fX;

                    if (tMaxZ <= tMaxX)
                        tMaxZ += fX;
                }
                else
                {
                    break;
                }
            }

            rayContinueX = offsetX != endX;
            rayContinueZ = offsetZ != endY;
        }

        return false;
    }

    /// <summary>
	/// 加载
	/// </summary>
	/// <param name="r"></param>
	/// <returns></returns>
	public virtual bool Load(BinaryReader r)
	{
		// Any tag mismatch returns false before any field is changed.
		byte[]	str			= MessageSerializer.Read_BytesFixSize( r, (ushort)4 );
		if ( null == str || !System.Linq.Enumerable.SequenceEqual( str, TAG ) )
        {
            return false;
		}

		// version is assigned before the check, so a rejected file still leaves its number in this
		// field.
		version	= MessageSerializer.Read_Int32( r );
		if ( version != Version )
		{
			return false;
		}

		headerSize				= MessageSerializer.Read_Int32( r );
		fileSize				= MessageSerializer.Read_Int32( r );
		levelName				= MessageSerializer.Read_StringFixSize( r, 60 );

		weightRadius = MessageSerializer.Read_Int32( r );
        numberOfColumns = MessageSerializer.Read_Int32( r );
        numberOfRows = MessageSerializer.Read_Int32( r ); 

        // cellSize is assigned without SetCellSize, so the reciprocal is refreshed only at the
        // very end of Load.
        cellSize		= MessageSerializer.Read_Single( r );
		position		= MessageSerializer.Read_Vector3( r );
		heightRangeLimit= MessageSerializer.Read_Vector2( r );

		// These positions are absolute from the stream start, matching how SavePathGridData
		// measured them.
		int mergedDataOff	= MessageSerializer.Read_Int32( r );
		int heightMapOff	= MessageSerializer.Read_Int32( r );
		int bakedDataOff	= MessageSerializer.Read_Int32( r );
		int userDataOff		= MessageSerializer.Read_Int32( r );
		int mergeWeightDataOff= MessageSerializer.Read_Int32( r );

		int mergedDataLen	= MessageSerializer.Read_Int32( r );
		int heightMapLen	= MessageSerializer.Read_Int32( r );
		int bakedDataLen	= MessageSerializer.Read_Int32( r );
		int userDataLen		= MessageSerializer.Read_Int32( r );
		int mergeWeightDataLen	= MessageSerializer.Read_Int32( r );

        Action ParseMergedData = null;
        Action ParseBakedData = null;
        Action ParseHeightMap = null;
        Action ParseUserData = null;
        Action ParseMergeWeightData = null;

		// Expected section sizes come from the dimensions, not the stored lengths. Merged, height
		// and baked sections are read when their offset is set, and are left empty (all zero) when
		// it is -1, as a file saved with no merged grid has; user and weight sections are read only
		// when their stored length is non-zero.
		int lenOfFlattenData = ( numberOfRows * numberOfColumns );
		int lenOfFlattenHeightData = lenOfFlattenData * sizeof( float );

		byte[] raw_mergedData = null;
		byte[] raw_heightMap = null;
		byte[] raw_bakedData = null;
		byte[] raw_userData = null;
		byte[] raw_mergeWeightData = null;

		// Word count per row: 33 columns give 2 ints and 64 columns give 3, one more than needed
		// when the count is a multiple of 32.
		int numOfMaskColumn = ( numberOfColumns + 32 ) / 32;

		// Seeks only when the offset is valid; the read below then starts at the section.
		if ( 0 <= mergedDataOff )
			r.BaseStream.Seek( mergedDataOff, SeekOrigin.Begin );
		raw_mergedData = mergedDataOff < 0 ? new byte[ lenOfFlattenData ] : r.ReadBytes( lenOfFlattenData );

		if ( 0 <= heightMapOff )
			r.BaseStream.Seek( heightMapOff, SeekOrigin.Begin );
		raw_heightMap = heightMapOff < 0 ? new byte[ lenOfFlattenHeightData ] : r.ReadBytes( lenOfFlattenHeightData );

		if ( 0 <= bakedDataOff )
			r.BaseStream.Seek( bakedDataOff, SeekOrigin.Begin );
		raw_bakedData = bakedDataOff < 0 ? new byte[ lenOfFlattenData ] : r.ReadBytes( lenOfFlattenData );

		raw_userData = null;
		// Without a user section, the userData left by any earlier load stays in place.
		if ( 0 < userDataLen )
		{
			r.BaseStream.Seek( userDataOff, SeekOrigin.Begin );
			raw_userData = r.ReadBytes( lenOfFlattenData );
		}

		raw_mergeWeightData = null;
		if ( 0 < mergeWeightDataLen )
		{
			r.BaseStream.Seek( mergeWeightDataOff, SeekOrigin.Begin );
			raw_mergeWeightData = r.ReadBytes( lenOfFlattenData );
		}

		// parse data
        ParseMergedData = () =>
        {
            mergedData = new int[ numberOfRows, numOfMaskColumn ];
            int off = 0;
            for (int iRow = 0; iRow < numberOfRows; ++iRow)
            {
                for (int iCol = 0; iCol < numberOfColumns; ++iCol)
                {
                    // A stored 1 becomes a set bit at position iCol & 31 of word iCol >> 5; a
                    // stored 0 leaves the bit clear, which means blocked.
                    mergedData[iRow, iCol >> 5] |= raw_mergedData[off++] << ((iCol & 31) & 31);
                }
            }
        };

        ParseBakedData = () =>
        {
            int off = 0;
            bakedData = new int[ numberOfRows, numOfMaskColumn ];

            for (int iRow = 0; iRow < numberOfRows; ++iRow)
            {
                for (int iCol = 0; iCol < numberOfColumns; ++iCol)
                {
                    bakedData[iRow, iCol >> 5] |= raw_bakedData[off++] << ((iCol & 31) & 31);
                }
            }
        };

        // The user and weight parsers stay null when those sections are absent.
        if( null != raw_userData )
        {
            ParseUserData = () =>
            {
                userData = new Flag[ numberOfRows, numberOfColumns ];
                int off = 0;
                for (int iRow = 0; iRow < numberOfRows; ++iRow)
                {
                    for (int iCol = 0; iCol < numberOfColumns; ++iCol)
                    {
                        userData[iRow, iCol] = (Flag)raw_userData[off++] ;
                    }
                }
            };
        }

        if (null != raw_mergeWeightData)
        {
            ParseMergeWeightData = () =>
            {
                int off = 0;
                mergeWeightData = new byte[numberOfRows, numberOfColumns];

                for (int iRow = 0; iRow < numberOfRows; ++iRow)
                {
                    for (int iCol = 0; iCol < numberOfColumns; ++iCol)
                    {
                        mergeWeightData[iRow, iCol] = raw_mergeWeightData[off++];
                    }
                }
            };
        }

        ParseHeightMap = () =>
        {
            int off = 0;
            heightMap = new float[ numberOfRows, numberOfColumns ];
            for (int iRow = 0; iRow < numberOfRows; ++iRow)
            {
                for (int iCol = 0; iCol < numberOfColumns; ++iCol)
                {
                    // Each height is rebuilt from four consecutive bytes, advancing off by four
                    // per cell.
                    heightMap[ iRow, iCol ] = BitConverter.ToSingle( raw_heightMap, off );
                    off += sizeof(float);
                }
            }
        };

        // Each parser writes a different field and reads only its own raw buffer, so running them
        // together shares no output.
        Common.Utils.ThreadParallelRun(ParseMergedData, ParseHeightMap, ParseBakedData, ParseUserData, ParseMergeWeightData);

		// Refreshes the cached reciprocal; until this line, queries would scale by the old value.
		_recipCellSize = 1f / cellSize;
        return true;
	}
}
