/*
 * Holds one static table that maps partition index strings "0"–"8" to bytes, with "0" giving 255
 * and "n" giving 2^(n-1), for example "4" giving 8. The table is filled once by the static
 * constructor and read in both directions by the two lookup methods.
 */
using System;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;

//legacy code converted between panel value and bit/mask value
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    internal class ConcordBytePartition
    {
        /// <summary>
        /// Entry order matters: the database lookup walks the table by position and takes the first
        /// matching value.
        /// </summary>
        protected static IKeyValuePairs m_PartitionTranslator;

        static ConcordBytePartition()
        {
            m_PartitionTranslator = new CKeyValuePairs();
            InitPartitionKeys();
        }

        private static void InitPartitionKeys()
        {
            m_PartitionTranslator.Add(new CKeyValuePair("0", Convert.ToByte(255)));
            m_PartitionTranslator.Add(new CKeyValuePair("1", Convert.ToByte(1)));
            m_PartitionTranslator.Add(new CKeyValuePair("2", Convert.ToByte(2)));
            m_PartitionTranslator.Add(new CKeyValuePair("3", Convert.ToByte(4)));
            m_PartitionTranslator.Add(new CKeyValuePair("4", Convert.ToByte(8)));
            m_PartitionTranslator.Add(new CKeyValuePair("5", Convert.ToByte(16)));
            m_PartitionTranslator.Add(new CKeyValuePair("6", Convert.ToByte(32)));
            m_PartitionTranslator.Add(new CKeyValuePair("7", Convert.ToByte(64)));
            m_PartitionTranslator.Add(new CKeyValuePair("8", Convert.ToByte(128)));
        }

        /// <summary>
        /// Index to byte by key lookup: 3 gives 4, while a value with no key, such as 9, gives 255,
        /// the same as 0.
        /// </summary>
        public static void CalculatePartitionForPanel(ref byte Partition)
        {
            var strPartition = Partition.ToString();

            if (m_PartitionTranslator.Contains(strPartition))
                Partition = Convert.ToByte(m_PartitionTranslator.GetKeyValuePair(strPartition).Value);
            else
                Partition = Convert.ToByte(0xFF);
        }

        /// <summary>
        /// Byte to index by linear search: 8 gives 4 and 255 gives 0. A byte with no entry, such as
        /// 3, becomes 0 once the last entry is passed without a match.
        /// </summary>
        public static void CalculatePartitionForDB(ref byte Partition)
        {
           for(int i = m_PartitionTranslator.Count, index =0; index < i; index++)
           {
               IKeyValuePair KVP = m_PartitionTranslator.GetKeyValuePair(index);

               if(Convert.ToByte(KVP.Value) == Partition)
               {
                   Partition = Convert.ToByte(KVP.Key.ToString());
                   break;
               }
               else
               {
                   if (index == i-1)
                       Partition = Convert.ToByte(0x00);
               }
           }
        }
    }
}
