/*
 * Reads and writes a binary path grid and answers per-cell queries from three flat arrays: a
 * walkability bitset, a height map and a weight map. Load checks the tag and version and reads the
 * header fields. It then seeks to each block's absolute offset and turns the raw bytes into typed
 * arrays in three parallel actions. SavePathGridData writes a placeholder offset/length block,
 * streams the three blocks from a PathBlockComponent, appends an end marker, and seeks back to
 * fill in the real offsets and lengths. Every query indexes cells as row * numberOfColumns +
 * column, the same row-major order the writer uses.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Network.Messages;
using Common;

public class PathGridDataRunTime : PathGridData
{
    /// <summary>
    /// Mask for bit 31; shifting it right by a cell's position within its word selects that cell's
    /// bit, so the first cell of each 32-cell word lives in the most significant bit, matching how
    /// SavePathGridData packs them.
    /// </summary>
    private const uint TopByteHex = 0x80000000;

    /// <summary>
    /// One bit per cell, 32 cells per int; a set bit means walkable and a clear bit means blocked.
    /// </summary>
    private int[] mergedDataRunTime = null;
    /// <summary>
    /// Heights stored in hundredths, one short per cell.
    /// </summary>
    private short[] heightMapRunTime = null;
    private byte[] mergeWeightDataRunTime = null;

    public PathGridDataRunTime()
    {
    }

    /// <summary>
    /// Returns false when the tag or version doesn't match or any block offset is negative; fields
    /// assigned before that point keep their new values. A negative offset is what SavePathGridData
    /// leaves when the component has no merged grid.
    /// </summary>
    public override bool Load(BinaryReader r)
    {
        byte[] tag = MessageSerializer.Read_BytesFixSize(r, 4);
        if (!tag.SequenceEqual(TAG))
        {
            return false;
        }
        version = MessageSerializer.Read_Int32(r);
        if (version != Version)
        {
            return false;
        }
        headerSize = MessageSerializer.Read_Int32(r);
        fileSize = MessageSerializer.Read_Int32(r);
        levelName = MessageSerializer.Read_StringFixSize(r, 60);
        weightRadius = MessageSerializer.Read_Int32(r);
        numberOfColumns = MessageSerializer.Read_Int32(r);
        numberOfRows = MessageSerializer.Read_Int32(r);
        cellSize = MessageSerializer.Read_Single(r);
        position = MessageSerializer.Read_Vector3(r);
        heightRangeLimit = MessageSerializer.Read_Vector2(r);
        // Offsets are absolute stream positions and lengths are byte counts, in the order
        // SavePathGridData writes them back.
        int mergeDataOffset = MessageSerializer.Read_Int32(r);
        int heightMapOffset = MessageSerializer.Read_Int32(r);
        int mergeWeightDataOffset = MessageSerializer.Read_Int32(r);
        int mergeDataLength = MessageSerializer.Read_Int32(r);
        int heightMapDataLength = MessageSerializer.Read_Int32(r);
        int mergeWeightDataLength = MessageSerializer.Read_Int32(r);
        byte[] raw_mergedData = null;
        byte[] raw_heightMap = null;
        byte[] raw_mergeWeightData = null;
        Action action_mergedData = null;
        Action action_heightMap = null;
        Action action_mergeWeightData = null;
        if (mergeDataOffset < 0 || heightMapOffset < 0 || mergeWeightDataOffset < 0)
        {
            return false;
        }
        // Each block is reached by seeking, so blocks may sit anywhere after the header; if the
        // stream ends early ReadBytes returns a shorter array and the block copy below throws.
        r.BaseStream.Seek(mergeDataOffset, SeekOrigin.Begin);
        raw_mergedData = r.ReadBytes(mergeDataLength);
        r.BaseStream.Seek(heightMapOffset, SeekOrigin.Begin);
        raw_heightMap = r.ReadBytes(heightMapDataLength);
        r.BaseStream.Seek(mergeWeightDataOffset, SeekOrigin.Begin);
        raw_mergeWeightData = r.ReadBytes(mergeWeightDataLength);

        // Buffer.BlockCopy copies raw bytes in machine byte order. A length that is not a multiple
        // of the element size truncates len, and the copy then throws because the destination is
        // too small.
        action_mergedData = () =>
            {
                const int size = sizeof(int);
                int len = mergeDataLength / size;
                var data = new int[len];
                Buffer.BlockCopy(raw_mergedData, 0, data, 0, mergeDataLength);
                mergedDataRunTime = data;
            };
        action_heightMap = () =>
            {
                const int size = sizeof(short);
                int len = heightMapDataLength / size;
                var data = new short[len];
                Buffer.BlockCopy(raw_heightMap, 0, data, 0, heightMapDataLength);
                heightMapRunTime = data;
            };

        action_mergeWeightData = () =>
            {
                const int size = sizeof(byte);
                int len = mergeWeightDataLength / size;
                var data = new byte[len];
                Buffer.BlockCopy(raw_mergeWeightData, 0, data, 0, mergeWeightDataLength);
                mergeWeightDataRunTime = data;
            };

        // The three actions write separate fields from separate buffers, so they share no state
        // while running.
        Utils.ThreadParallelRun(action_mergedData, action_heightMap, action_mergeWeightData);
        // A zero cellSize yields infinity here rather than an exception.
        _recipCellSize = 1.0f / cellSize;
        return true;
    }

    public override void SavePathGridData(BinaryWriter w, PathBlockComponent pb)
    {
        // Position of the offset block, kept so it can be seeked back to and patched once the
        // block positions are known.
        int tagOffset = (int)w.Seek(0, SeekOrigin.Current);

        int mergeDataOffset = -1;
        int heightMapOffset = -1;
        int mergeWeightDataOffset = -1;
        int mergeDataLength = 0;
        int heightMapDataLength = 0;
        int mergeWeightDataLength = 0;

        // Placeholders: when pb has no merged grid these same values are rewritten at the end, so
        // Load later rejects the data on its negative offsets.
        MessageSerializer.Write_Int32(w, mergeDataOffset);
        MessageSerializer.Write_Int32(w, heightMapOffset);
        MessageSerializer.Write_Int32(w, mergeWeightDataOffset);
        MessageSerializer.Write_Int32(w, mergeDataLength);
        MessageSerializer.Write_Int32(w, heightMapDataLength);
        MessageSerializer.Write_Int32(w, mergeWeightDataLength);

        // headerSize is the position just after the offset block, where the first data block
        // starts.
        headerSize = (int)w.Seek(0, SeekOrigin.Current);
        if (pb.m_mergedPathGrid != null)
        {
            pb.MergeOutput();

            mergeDataOffset = (int)w.Seek(0, SeekOrigin.Current);
            int len = 0;
            {
                int bit = 0;
                int hex = 0;
                for (int row = 0; row < numberOfRows; ++row)
                {
                    for (int column = 0; column < numberOfColumns; ++column)
                    {
                        // Cells shift in from the right, so after 32 cells the first one sits in
                        // bit 31; a true grid cell writes 1, which the readers treat as walkable.
                        hex = (hex << 1) | (pb.m_mergedPathGrid[row, column] == false ? 0 : 1);
                        bit++;
                        if (bit == 32)
                        {
                            w.Write(hex);
                            bit = 0;
                            hex = 0;
                            ++len;
                        }
                    }
                }
                // A partial last word is shifted left so its cells keep the bit positions of a
                // full word. Example: 15 cells leave bit = 15, a shift of 17 puts the first cell
                // at bit 31, len becomes 1 and mergeDataLength 4 bytes.
                if (bit > 0)
                {
                    hex <<= (32 - bit);
                    w.Write(hex);
                    ++len;
                }
                mergeDataLength = (len << 2);
            }

            heightMapOffset = (int)w.Seek(0, SeekOrigin.Current);
            // Two bytes per cell; sizeof(ushort) equals the size of the short actually written.
            len = numberOfRows * numberOfColumns * sizeof(ushort);
            heightMapDataLength = len;
            for (int row = 0; row < numberOfRows; ++row)
            {
                for (int column = 0; column < numberOfColumns; ++column)
                {
                    // Scaled by 100 and truncated toward zero, e.g. 12.345 becomes 1234 and reads
                    // back as 12.34; the scaled value must fit a short, about ±327.67.
                    w.Write((short)(pb.m_heightMap[row, column] * 100));
                }
            }

            mergeWeightDataOffset = (int)w.Seek(0, SeekOrigin.Current);
            len = numberOfRows * numberOfColumns;
            mergeWeightDataLength = len;
            for (int row = 0; row < numberOfRows; ++row)
            {
                for (int column = 0; column < numberOfColumns; ++column)
                {
                    byte val = pb.m_mergedWeightPathGrid[row, column];
                    w.Write(val);
                }
            }
        }

        MessageSerializer.Write_StringFixSize(w, "EOF", 4);
        // fileSize is measured after the end marker, so it covers every block.
        fileSize = (int)w.Seek(0, SeekOrigin.Current);
        // Overwrites the placeholders in the order Load reads them; the writer is left just after
        // the offset block, not at the end.
        w.Seek(tagOffset, SeekOrigin.Begin);

        MessageSerializer.Write_Int32(w, mergeDataOffset);
        MessageSerializer.Write_Int32(w, heightMapOffset);
        MessageSerializer.Write_Int32(w, mergeWeightDataOffset);
        MessageSerializer.Write_Int32(w, mergeDataLength);
        MessageSerializer.Write_Int32(w, heightMapDataLength);
        MessageSerializer.Write_Int32(w, mergeWeightDataLength);
    }

    /// <summary>
    /// No bounds check: an out-of-range column lands on another cell and an out-of-range row can
    /// index past the array. Example: index 37 reads word 1 with mask 0x80000000 &gt;&gt; 5 =
    /// 0x04000000, and a clear bit means blocked.
    /// </summary>
    public override bool IsBlock_unsafe(int column, int row)
    {
        int index = row * numberOfColumns + column;
        int i = (index & 31);
        return ((mergedDataRunTime[index >> 5] & (TopByteHex >> i)) == 0);
    }

    /// <summary>
    /// Any cell outside the grid counts as blocked.
    /// </summary>
    protected override bool _IsBlock(int column, int row)
    {
        if (column < 0 || column >= numberOfColumns)
        {
            return true;
        }
        if (row < 0 || row >= numberOfRows)
        {
            return true;
        }
        int index = row * numberOfColumns + column;
        int i = (index & 31);
        return ((mergedDataRunTime[index >> 5] & (TopByteHex >> i)) == 0);
    }

    /// <summary>
    /// Returns false and changes nothing for an out-of-grid cell; blocking clears the cell's bit
    /// and unblocking sets it, leaving the other 31 cells in the word untouched.
    /// </summary>
    public override bool SetBlock(int column, int row, bool block = true)
    {
        if (column < 0 || column >= numberOfColumns)
        {
            return false;
        }
        if (row < 0 || row >= numberOfRows)
        {
            return false;
        }
        int index = row * numberOfColumns + column;
        int i = (index & 31);
        if (block)
        {
            mergedDataRunTime[index >> 5] &= (int)~(TopByteHex >> i);
        }
        else
        {
            mergedDataRunTime[index >> 5] |= (int)(TopByteHex >> i);
        }
        return true;
    }

    /// <summary>
    /// No bounds check; converts stored hundredths back to world units.
    /// </summary>
    public override float GetHeight_unsafe(int column, int row)
    {
        return heightMapRunTime[row * numberOfColumns + column] / 100f;
    }

    /// <summary>
    /// No bounds check; the byte is returned exactly as saved from the component's weight grid.
    /// </summary>
    public override byte GetWeightData_unsafe(int column, int row)
    {
        return mergeWeightDataRunTime[row * numberOfColumns + column];
    }
}
