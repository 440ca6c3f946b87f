using System.Xml;
using System.Drawing;
using Framework.Controls;

namespace DXFEditor.Entities
{
    /// <summary>
    /// Reprezentuje skupinu entit, kterou pak nìkam mùžeme umístit se zadaným škálováním a otoèením
    /// </summary>
    public class Block
    {
        /// <summary>
        /// Umístìní entity v modelu
        /// </summary>
        private PointF basePoint;

        /// <summary>
        /// Pøíznaky entity Block,ukládáme je pro kompatibilitu
        /// </summary>
        private int flags;

        /// <summary>
        /// Název bloku
        /// </summary>
        private string name;

        /// <summary>
        /// Všechny entity obsažené v tomto objektu
        /// </summary>
        private EntityList entities;

        /// <summary>
        /// Inicializuje všechny promìnné
        /// </summary>
        public Block()
        {
            flags = 0;
            name = "";
            basePoint = new PointF();
            entities = new EntityList();
        }

        /// <summary>
        /// Naète entitu z XML uzlu
        /// </summary>
        /// <param name="node">Uzel s daty bloku</param>
        /// <param name="lineTypeList">Seznam typù èar</param>
        /// <param name="blockList">Seznam všech blokù</param>
        /// <param name="progressBar">Ukazatel prùbìhu naèítání</param>
        public void LoadFromStream(XmlNode node, LineTypeList lineTypeList, BlockList blockList, XpProgressBar progressBar)
        {
            // Each child element is optional, so a missing one leaves the value set by the
            // constructor (empty name, zero flags, origin point) instead of failing.
            if (node["basePoint"] != null)
                basePoint = Entity.LoadPointFromStream(node["basePoint"]);
            if (node["name"] != null)
                name = node["name"].InnerText;
            // int.Parse throws on text that is not an integer, which aborts the whole block load
            // part way, after earlier fields were already assigned.
            if (node["flags"] != null)
                flags = int.Parse(node["flags"].InnerText);

            if (node["entities"] != null)
            {
                // The block list is passed down so that nested entities can resolve references to
                // other blocks, which means only blocks loaded before this one can be found.
                Layer.LoadEntityList(node["entities"],entities,lineTypeList,blockList, progressBar);
            }
        }

        /// <summary>
        /// Ulož all entity do streamu
        /// </summary>
        /// <param name="writer">Stream pro uložení entit</param>
        /// <param name="lineTypeList">Seznam typù èar</param>
        /// <param name="progressBar">Ukazatel prùbìhu ukládání</param>
        public void SaveToStream(XmlTextWriter writer, LineTypeList lineTypeList, XpProgressBar progressBar)
        {
            // Element order here is name, basePoint, flags, entities; loading looks children up by
            // name, so the order only matters to other readers of the file.
            writer.WriteStartElement("block");
            writer.WriteElementString("name",name);
            Entity.SavePointToStream(writer,basePoint,"basePoint");
            writer.WriteElementString("flags",flags.ToString());
            entities.SaveToStream(writer,lineTypeList, progressBar);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Poèet entit v seznamu
        /// </summary>
        public int EntityCount
        {
            // Counts only the direct entries of this block's list, as reported by EntityList.
            get
            {
                return entities.EntityCount;
            }
        }

        /// <summary>
        /// Seznam všech entit
        /// </summary>
        public EntityList Entities
        {
            get
            {
                // Returns the live list, not a copy, so callers that add or remove entities change
                // this block.
                return entities;
            }
        }

        /// <summary>
        /// Název bloku
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }
    }
}
