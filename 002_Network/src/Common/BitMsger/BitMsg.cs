/*
 * Carries a fixed 64-byte payload that one writer and one reader wrap together, plus an id and
 * from/to fields. Values go in and out through generic per-type helpers. The publisher rewinds the
 * reader before each handler, so every handler decodes from offset zero.
 */
using System;
using System.IO;
using UnityEngine;

namespace Common.BitMsger
{
    public class BitMsg : BaseMessage
    {
        private const int BUFFER_SIZE = 64;

        private byte[] binary = new byte[BUFFER_SIZE];

        public int id = 0;

        public ulong fromId = 0;
        public ulong toId = 0;

        private FastestBinaryWriter _writer;
        private FastestBinaryReader _reader;

        public BitMsg()
        {
            _writer = new FastestBinaryWriter(binary);
            _reader = new FastestBinaryReader(binary);
        }

        public FastestBinaryWriter writer { get { return _writer; } }
        public FastestBinaryReader reader { get { return _reader; } }

        public T Read<T>()
        {
            return Reader<T>.invoke(_reader);
        }
        public BitMsg Write<T>(T value)
        {
            Writer<T>.invoke(_writer, value);
            // Returns this so writes can be chained, as in msg.Write(a).Write(b).
            return this;
        }

        public FastestBinaryWriter ResetWriter()
        {
            _writer.BaseStream.Position = 0;	//this is writer's pointer

            return _writer;
        }


        public FastestBinaryReader ResetReader()
        {
            _reader.BaseStream.Position = 0;	//this is reader's pointer

            return _reader;
        }

        public override void Dispose()
        {
            _writer.Seek(0, SeekOrigin.Begin);
			_reader.BaseStream.Seek(0,SeekOrigin.Begin);
			// Zeroing the buffer and rewinding both positions is what lets a pooled instance be
			// handed out again as an empty message.
			BlockPool.MemSet (binary, 0);
        }

        public override object Clone()
        {
			BitMsg bm = new BitMsg ();
            bm.id = id;
            bm.fromId = fromId;
			bm.toId = toId;
			
			// Copies the whole buffer and then both current positions, so the clone goes on
			// writing and reading exactly where the source stood.
			Array.Copy (binary, bm.binary, binary.Length);

			int writePos = (int)_writer.Seek (0, SeekOrigin.Current);
			int readPos = (int)_reader.BaseStream.Seek(0,SeekOrigin.Current);

			bm._writer.Seek (writePos, SeekOrigin.Begin);
			bm._reader.BaseStream.Seek(readPos, SeekOrigin.Begin);

			return bm;
        }

        public override void PreCall()
        {
            // Runs before each handler in Call, so a second handler does not continue from where
            // the first one stopped reading.
            _reader.BaseStream.Position = 0;
        }
    }
}
