using System;
using System.Collections.Generic;
using Framework.Controls;

namespace DXFEditor.Entities
{
    /// <summary>
    /// Drží seznam všech bloků
    /// </summary>
    public class BlockList
    {
        /// <summary>
        /// Polí všech bloků
        /// </summary>
        private List<Block> blockList;

        /// <summary>
        /// Vytvoøí a inicializuje promìnné na výchozí hodnoty
        /// </summary>
        public BlockList()
        {
            blockList = new List<Block>();
        }

        /// <summary>
        /// Pøidá další blok do seznamu
        /// </summary>
        /// <param name="block">Blok pro pøidání</param>
        public void Add(Block block)
        {
            // No check for null or for a name already in the list.
            blockList.Add(block);
        }

        /// <summary>
        /// Najde blok se zadaným názvem
        /// </summary>
        /// <param name="name">Název bloku pro vyhledání</param>
        /// <returns>Nalezen blok nebo null</returns>
        public Block FindBlockByName(string name)
        {
            // Linear search that returns the first match, so with duplicate names later blocks of
            // the same name are never found.
            foreach (Block block in blockList)
            {
                // CompareTo is culture-sensitive and case-sensitive; a null argument compares as
                // greater, so it never matches and the method returns null.
                if (block.Name.CompareTo(name) == 0)
                {
                    return block;
                }
            }

            return null;
        }

        public IEnumerator<Block> GetEnumerator()
        {
            return blockList.GetEnumerator();
        }

        /// <summary>
        /// Poèet položek v seznamu
        /// </summary>
        public int Count
        {
            get
            {
                return blockList.Count;
            }
        }

        /// <summary>
        /// Poèet entit v seznamu
        /// </summary>
        public int EntityCount
        {
            get
            {
                int count = 0;
                // Sums per block on every call, so the cost grows with the number of blocks.
                foreach (Block block in blockList)
                    count += block.EntityCount;

                return count;
            }
        }

        /// <summary>
        /// Vrátí blok se zadanou pozicí, nebo null, pokud je index mimo rozsah
        /// </summary>
        /// <param name="index">Index seznamu</param>
        /// <returns>Položka na seznamu nebo null</returns>
        public Block this[int index]
        {
            get
            {
                // Out-of-range indexes give null instead of an exception, so callers must check
                // the result.
                if (index < 0 || index >= blockList.Count)
                    return null;

                return blockList[index];
            }
        }
    }
}
