/*
 * Wraps a DataHolder's reader in a pooled object that decodes typed values with Common.BitMsger.
 * New takes an instance from the shared SimplePool, binds the holder and rewinds its stream.
 * Read<T> then decodes sequentially from the stream. Dispose hands the instance back to the pool.
 * The static constructor installs the pool's create, construct and destruct hooks.
 */
using Common;
using System;

namespace PelroTo
{
    /// <summary>
    /// 数据解码器
    /// </summary>
    public class DataReader : IDisposable
    {
        /// <summary>
        /// Set only by New and cleared by _Ctor, _Dtor and Dispose. Read on an instance with no
        /// holder dereferences null.
        /// </summary>
        DataHolder m_data;

        private DataReader()
        {
        }

        public T Read<T>()
        {
            return Common.BitMsger.Reader<T>.invoke(m_data.m_reader);
        }

        public void Dispose()
        {
            if (m_data != null)
            {
                // Delete takes a ref, so a local copy is passed and this instance stays usable for
                // the line after. Clearing m_data afterwards makes a second Dispose skip the pool.
                DataReader temp = this;
                Delete(ref temp);
                m_data = null;
            }
        }

        #region 静态方法
        static DataReader()
        {
            {
                SimplePool<DataReader>.CtorFunc = (d) =>
                {
                    d._Ctor();
                };
            }
            {
                SimplePool<DataReader>.DtorFunc = (d) =>
                {
                    d._Dtor();
                };
            }
            {
                SimplePool<DataReader>.CreateInstance = () =>
                {
                    return new DataReader();
                };
            }
        }

        internal void _Ctor()
        {
            m_data = null;
        }

        internal void _Dtor()
        {
            m_data = null;
        }

        public static DataReader New(DataHolder data)
        {
            var p = SimplePool<DataReader>.sharedInstance.Allocate();
            p.m_data = data;
            // Rewinds the holder's stream so decoding always starts at the first byte, even if
            // earlier reads over the same holder advanced it.
            data.m_reader.BaseStream.Position = 0;
            return p;
        }

        public static void Delete(ref DataReader d)
        {
            if (d != null)
            {
                SimplePool<DataReader>.sharedInstance.Free(ref d);
            }
        }

        /// <summary>
        /// Calling any static member runs the static constructor first, so this empty call
        /// registers the pool hooks before the pool is used.
        /// </summary>
        internal static void Touch()
        {
        }
        #endregion
    }
}
