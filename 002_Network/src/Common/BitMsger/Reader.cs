/*
 * Maps each supported type to a delegate that reads it from a FastestBinaryReader or writes it to
 * a FastestBinaryWriter, so generic code can call Reader<T>.invoke and Writer<T>.invoke without
 * branching on the type. The static constructors of ReaderInit and WriterInit fill in these
 * delegates, which forward to MessageSerializer. Reader<T> and Writer<T> trigger those
 * constructors from their own static constructors through the empty DoInit calls. As a result, the
 * first use of any Reader<T> or Writer<T> registers the whole table.
 */
namespace Common.BitMsger
{
	using System;
	using System.Runtime.CompilerServices;
	using UnityEngine;
    using Network.Messages;

	static class ReaderInit
	{
		static ReaderInit()
		{
			Reader<bool>._invoke		= (s) => { return MessageSerializer.Read_Boolean(s); };
			Reader<char>._invoke		= (s) => { return (char)MessageSerializer.Read_Int16(s); };
			Reader<byte>._invoke		= (s) => { return MessageSerializer.Read_Byte(s); };
			Reader<sbyte>._invoke		= (s) => { return MessageSerializer.Read_SByte(s); };
			Reader<short>._invoke		= (s) => { return MessageSerializer.Read_Int16(s); };
			Reader<ushort>._invoke		= (s) => { return MessageSerializer.Read_UInt16(s); };
			Reader<int>._invoke			= (s) => { return MessageSerializer.Read_Int32(s); };
			Reader<uint>._invoke		= (s) => { return MessageSerializer.Read_UInt32(s); };
			Reader<long>._invoke		= (s) => { return MessageSerializer.Read_Int64(s); };
			Reader<ulong>._invoke		= (s) => { return MessageSerializer.Read_UInt64(s); };
			Reader<string>._invoke		= (s) => { return MessageSerializer.Read_String(s); };
			Reader<float>._invoke		= (s) => { return MessageSerializer.Read_Single(s); };
			Reader<double>._invoke		= (s) => { return MessageSerializer.Read_Double(s); };
			Externsion();
		}

		/// <summary>
		/// Calling this makes the static constructor above run first, and that constructor is what
		/// registers the delegates.
		/// </summary>
		public static void DoInit()
		{
		}

		/// <summary>
		/// Registers the Unity vector and rotation types next to the primitives.
		/// </summary>
		static void Externsion()
		{
			Reader<Quaternion>._invoke	= (s) => { return MessageSerializer.Read_Quaternion(s); };
			Reader<Vector4>._invoke		= (s) => { return MessageSerializer.Read_Vector4(s); };
			Reader<Vector3>._invoke		= (s) => { return MessageSerializer.Read_Vector3(s); };
			Reader<Vector2>._invoke		= (s) => { return MessageSerializer.Read_Vector2(s); };
		}
	}
	
	static class WriterInit
	{
		static WriterInit()
		{
			Writer<bool>._invoke		= (s, v) => { MessageSerializer.Write_Boolean(s, v); };
			Writer<char>._invoke		= (s, v) => { MessageSerializer.Write_Int16(s, (short)v); };
			Writer<byte>._invoke		= (s, v) => { MessageSerializer.Write_Byte(s, v); };
			Writer<sbyte>._invoke		= (s, v) => { MessageSerializer.Write_SByte(s, v); };
			Writer<short>._invoke		= (s, v) => { MessageSerializer.Write_Int16(s, v); };
			Writer<ushort>._invoke		= (s, v) => { MessageSerializer.Write_UInt16(s, v); };
			Writer<int>._invoke			= (s, v) => { MessageSerializer.Write_Int32(s, v); };
			Writer<uint>._invoke		= (s, v) => { MessageSerializer.Write_UInt32(s, v); };
			Writer<long>._invoke		= (s, v) => { MessageSerializer.Write_Int64(s, v); };
			Writer<ulong>._invoke		= (s, v) => { MessageSerializer.Write_UInt64(s, v); };
			Writer<string>._invoke		= (s, v) => { MessageSerializer.Write_String(s, v); };
			Writer<float>._invoke		= (s, v) => { MessageSerializer.Write_Single(s, v); };
			Writer<double>._invoke		= (s, v) => { MessageSerializer.Write_Double(s, v); };
			Externsion();
		}

		/// <summary>
		/// Calling this makes the static constructor above run first, and that constructor is what
		/// registers the delegates.
		/// </summary>
		public static void DoInit()
		{
		}

		static void Externsion()
		{
			Writer<Quaternion>._invoke	= (s, v) => { MessageSerializer.Write_Quaternion(s, v); };
			Writer<Vector4>._invoke		= (s, v) => { MessageSerializer.Write_Vector4(s, v); };
			Writer<Vector3>._invoke		= (s, v) => { MessageSerializer.Write_Vector3(s, v); };
			Writer<Vector2>._invoke		= (s, v) => { MessageSerializer.Write_Vector2(s, v); };
		}
	}
	
	public class Reader<T>
	{
		static internal System.Func<FastestBinaryReader, T> _invoke;

		static Reader()
		{
			ReaderInit.DoInit();
		}

		public static System.Func<FastestBinaryReader, T> invoke
		{
			get
			{
				// Null for any T that the initializers do not register.
				return _invoke;
			}
		}
	}
	public class Writer<T>
	{
		static internal Action<FastestBinaryWriter, T> _invoke;

		static Writer()
		{
			WriterInit.DoInit();
		}

		public static Action<FastestBinaryWriter, T> invoke
		{
			get { return _invoke; }
		}
	}
}
