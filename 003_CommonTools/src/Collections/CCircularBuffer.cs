/*
 * Keeps a fixed-size byte ring: Write stores at the head index and Read consumes from the tail
 * index, and both wrap to zero at Size. Peek copies bytes out without moving the tail, and Read is
 * Peek followed by IncrementTail, so both share the same copy logic. One slot always stays unused,
 * so head equal to tail means empty and at most Size - 1 bytes are held. Writes beyond Free are
 * dropped, and the return value reports how many were stored.
 */
using System;
using System.Collections.Generic;

namespace CommonTools.Collections
{
    public class CCircularBuffer
    {
        #region Protected Static Fields

        /// <summary>
        /// One slot is kept empty, so the default buffer holds at most 253 bytes.
        /// </summary>
        protected const int DEFAULT_BUFFER_SIZE = 254;

        #endregion

        #region Protected Member Fields

        protected int       m_Size;
        protected byte[]    m_Buffer;
        protected int       m_TailIndex;
        protected int       m_HeadIndex;
        /// <summary>
        /// Scratch array of Size bytes for the IByteArray overload of Peek. Count never exceeds
        /// Size - 1, so it always has room.
        /// </summary>
        protected byte[]    m_TempPeekBuffer;

        #endregion

        #region CTor & DTor

        public CCircularBuffer( int nSize )
        {
            m_Size = nSize;
            Init();
        }

        public CCircularBuffer()
        {
            m_Size = DEFAULT_BUFFER_SIZE;
            Init();
        }

        protected void Init()
        {
            TestSize( Size );
            m_Buffer = new byte[ Size ];
            m_TempPeekBuffer = new byte[ Size ];
        }

        /// <summary>
        /// Sizes below 2 are refused because one slot is reserved, which would leave nothing to
        /// store.
        /// </summary>
        protected void TestSize( int nSize )
        {
            if ( nSize <= 1 ) throw new ArgumentOutOfRangeException( "size", nSize, "CCircularBuffer Size must be greater than 1." );
        }

        ~CCircularBuffer()
        {
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Advances one step at a time so the index wraps to zero at Size for any inc. A zero or
        /// negative inc leaves the index unchanged.
        /// </summary>
        protected void IncrementTail( int inc )
        {
            for ( int i = 0; i < inc; i++ )
            {
                if ( ++m_TailIndex >= Size ) m_TailIndex = 0;
            }
        }

        protected void IncrementHead( int inc )
        {
            for ( int i = 0; i < inc; i++ )
            {
                if ( ++m_HeadIndex >= Size ) m_HeadIndex = 0;
            }
        }

        protected int WriteByte( byte b )
        {
            m_Buffer[ HeadIndex ] = b;
            IncrementHead( 1 );
            return 1;
        }

        #endregion

        #region Public Properties
        public int Count
        {
            // Adding Size before the modulo keeps the result non-negative once the head has
            // wrapped behind the tail: Size 10, head 2, tail 8 gives (10 - 6) % 10 = 4.
            get { return (Size + (HeadIndex - TailIndex)) % Size; }
        }

        public int Free
        {
            // The same example gives (10 + 6 - 1) % 10 = 5, so Count plus Free is always Size - 1.
            // When the buffer is empty, Free is Size - 1.
            get { return ( ( Size - ( HeadIndex - TailIndex ) - 1 ) % Size ); }
        }

        public int Size
        {
            get { return m_Size; }
        }

        public int TailIndex
        {
            get { return m_TailIndex; }
        }

        public int HeadIndex
        {
            get { return m_HeadIndex; }
        }

        #endregion

        #region Public Members

        public void Clear()
        {
            // Empties the buffer by moving the tail to the head; the stored bytes are not zeroed.
            m_TailIndex = HeadIndex;
        }

        /// <summary>
        /// Returns -1 for a null dest, otherwise the number of bytes copied, clamped to Count. dest
        /// needs at least that many elements.
        /// </summary>
        public int Peek( ref byte[] dest, int count )
        {
            if ( dest == null ) return -1;
            if ( count > Count ) count = Count;
            if ( count == 0 ) return 0;

            // Slots from the tail to the end of the array; when fewer than count, the copy splits
            // in two. With Size 10, tail 8 and count 4, slots 8 and 9 go to dest[0..1], then slots
            // 0 and 1 go to dest[2..3].
            int nBufferFreeCount = Size - TailIndex;
            int i = 0;
            int j = 0;
            if ( nBufferFreeCount < count )
            {
                j = TailIndex;
                i = 0;
                while ( j < TailIndex + nBufferFreeCount )
                {
                    dest[ i ] = m_Buffer[ j ];
                    j++;
                    i++;
                }
                j = 0;
                i = nBufferFreeCount;
                while ( j < count - nBufferFreeCount )
                {
                    dest[ i ] = m_Buffer[ j ];
                    j++;
                    i++;
                }
            }
            else
            {
                j = TailIndex;
                i = 0;
                while ( j < TailIndex + count )
                {
                    dest[ i ] = m_Buffer[ j ];
                    j++;
                    i++;
                }
            }
            return count;
        }

        /// <summary>
        /// Copies into the shared scratch buffer, then hands the copied bytes to dest. dest is
        /// cleared even when nothing is available.
        /// </summary>
        public int Peek( IByteArray dest, int count )
        {
            count = Peek( ref m_TempPeekBuffer, count );
            dest.Clear();
            if ( count > 0 )
            {
                dest.AddRange( count, m_TempPeekBuffer );
            }
            return count;
        }

        /// <summary>
        /// Advances the tail only by what Peek actually copied, so a short read consumes no more
        /// than it returns.
        /// </summary>
        public int Read( ref byte[] dest, int count )
        {
            count = Peek( ref dest, count );
            IncrementTail( count );
            return count;
        }

        public int Read( IByteArray dest, int count )
        {
            count = Peek( dest, count );
            IncrementTail( count );
            return count;
        }

        public override string ToString()
        {
            IByteArray dest = new CByteArray();
            Peek( dest, Count );
            return dest.ToString();
        }

        /// <summary>
        /// Stores at most Free bytes, taken from the start of source. Returns how many were
        /// written, 0 when full and -1 for a null source. source must hold at least the clamped
        /// count.
        /// </summary>
        public int Write( byte[] source, int count )
        {
            if ( source == null ) return -1;
            if ( count > Free ) count = Free;
            if ( count == 0 ) return 0;

            for ( int i = 0; i < count; i++ )
            {
                WriteByte( source[ i ] );
            }

            return count;
        }

        public int Write( IByteArray source, int count )
        {
            if ( source == null ) return -1;
            if ( count > Free ) count = Free;
            if ( count == 0 ) return 0;

            for ( int i = 0; i < count; i++ )
            {
                WriteByte( source[ i ] );
            }

            return count;
        }
        #endregion
    }
}
