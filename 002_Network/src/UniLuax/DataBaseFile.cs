/*
 * Opens database files under a root directory taken from FileUtils and checks whether one can be
 * opened, combining that root with each given filename. OpenFile wraps the stream in a
 * FileLoadInfo and skips a leading comment. OpenBinFile passes it to BytesLoadInfo, which loads
 * the whole file into memory up front and then hands out bytes by position.
 */
using UnityEngine;
using System;
using System.IO;
using Common;
using UniLua;

namespace UniLuax
{
	/// <summary>
	/// 数据库文件操作类
	/// </summary>
	public class DataBaseFile
	{
		public const string FileExtension = ".lua";
		public const string BinFileExtension = ".luac";

		static string DB_ROOT
		{
			get
			{
				return FileUtils.DataBaseFile_DB_ROOT;
			}
		}

		/// <summary>
		/// 打开指定文件
		/// </summary>
		/// <param name="filename">文件路径 基于平台有不同情况</param>
		public static FileLoadInfo OpenFile(string filename)
		{
			string path = Path.Combine(DB_ROOT, filename);           
			var info = new FileLoadInfo (File.Open (path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            info.SkipComment();

            return info;
            
		}
		/// <summary>
		/// 打开指定文件
		/// </summary>
		/// <param name="filename">文件路径 基于平台有不同情况</param>
		public static BytesLoadInfo OpenBinFile(string filename)
		{
			string path = Path.Combine(DB_ROOT, filename);           
			return new BytesLoadInfo (File.Open (path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
		}
		public static bool Readable(string filename)
		{
			string path = Path.Combine(DB_ROOT, filename);
			try 
			{       
				// Opening and at once disposing the stream is the whole check; any exception, such
				// as a missing file or denied access, yields false.
				using (var s = File.Open (path	, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
	public class BytesLoadInfo : IDisposable, ILoadInfo
	{ 
		FileStream Stream;
        /// <summary>
        /// 读取文件数据的byte
        /// </summary>
        byte[] Bytes;
		/// <summary>
		/// 文件数据byte[]的当前位置
		/// </summary>
		int Pos;
        public BytesLoadInfo(FileStream Stream)
        {
            this.Stream = Stream;
			// ReadToBytes closes the stream, so every later read comes only from Bytes.
			Bytes = ReadToBytes();
			Pos = 0;
		}


		public int ReadByte() {
			// Past the last byte this returns -1 to mark end of data; PeekByte does the same
			// without advancing Pos.
			if (Pos>= Bytes.Length)
				return -1;
			return Bytes[Pos++];
		}

		public int PeekByte() {
			if (Pos>= Bytes.Length)
				return -1;
			return Bytes[Pos];
		}


		public void Dispose(){
			Stream.Dispose ();
			Bytes = null;
		}

		byte[] ReadToBytes()
		{
			if (Stream != null)
			{
				// The buffer is sized from Stream.Length to hold the whole file.
				byte[] data = new byte[Stream.Length];
				try
				{
					Stream.Read(data, 0, data.Length);
					Stream.Seek(0, SeekOrigin.Begin);
					Stream.Close ();
					Stream.Dispose ();
					return data;
				}
				catch (Exception err)
				{
					Console.WriteLine("Error Read file "+Stream.Name+" : "+ err);
				}
			}
			// Reached when Stream is null or reading throws; the current Bytes field is returned.
			return Bytes;
		}
    }
}
