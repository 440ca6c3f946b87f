/*
 * List view row that edits a copy of a layer's settings and writes them back to a Layer when
 * asked. A row either wraps an existing Layer, copying its values and clearing its ShouldBeDeleted
 * mark, or starts with no Layer for a newly added name. UpdateLayer pushes the edited values into
 * the Layer, and creates one and adds it to the drawing when none exists yet. DeleteLayer only
 * marks an existing Layer. The property setters change only the row's fields, so nothing reaches
 * the Layer until UpdateLayer runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DXFEditor
{
    class ListViewItemLayer: System.Windows.Forms.ListViewItem
    {

        /// <summary>
        /// constructor used by user to add new layer
        /// </summary>
        /// <param name="newLayerName"></param>
        public ListViewItemLayer(String newLayerName, Drawing drawing)
        {
            layer = null;
            name = newLayerName;
            visible = true;
            frozen = false;
            // New layers start white, visible, unfrozen and inactive, with the line type index
            // that the drawing's line types return for a solid dash style.
            color = DXFspec.COLOR_WHITE;
            entityCount = 0;
            comment = "";
            lineType = drawing.LineTypes.GetLineTypeIndex(DashStyle.Solid.ToString());
            active = false;
            // Six empty subitems, one for each column after the name.
            for (int i = 0; i < 6; i++)
            {
                SubItems.Add("");
            }
            Text = name;
        }

        /// <summary>
        /// constructor used to generete virtual layers from shared layers and puts the 
        /// in layerManager
        /// </summary>
        /// <param name="layer"></param>
        public ListViewItemLayer(Layer layerItem)
        {
            layer = layerItem;
            name = layer.Name;
            visible = layer.Visible;
            frozen = layer.Frozen;
            color = layer.Color;
            // The entity count is copied once and is read-only on the row. UpdateLayer never
            // writes it back.
            entityCount = layer.EntityCount;
            comment = layerItem.Comment;
            lineType = layerItem.LineTypeIndex;
            active = layer.Active;
            // Clearing the mark means a layer that has a row is kept unless DeleteLayer is called
            // on that row.
            layer.ShouldBeDeleted = false;

            for (int i = 0; i < 6; i++)
            {
                SubItems.Add("");
            }
            Text = name;
        }

        public void UpdateLayer(Drawing drawing)
        {
            // A new row gets its Layer here, built from the edited name and added to the drawing's
            // layer list. Later calls reuse that Layer and only rename it.
            if (layer == null)
            {
                layer = new Layer(name, drawing);
                drawing.Layers.Add(layer);
            }
            else
            {
                layer.Name = name;
            }
            
            layer.Visible = visible;
            layer.Frozen = frozen;
            layer.Color = color;
            layer.Comment = comment ;
            layer.LineTypeIndex = lineType;
            layer.Active = active;
        }

        public void DeleteLayer()
        {
            // layer is null for a new row until UpdateLayer runs; such a row has nothing to mark.
            if (layer != null)
                layer.ShouldBeDeleted = true;
        }

        #region Private members

        private Layer layer;

        private String name;

        private Boolean visible;

        private Boolean frozen;

        private int color;

        private int entityCount;

        private String comment;

        private int lineType;

        private Boolean active;

        #endregion

        #region Properties

        public String Name 
        {
             get { return name; }
             set 
             { 
               name = value;
               // Also sets the row's displayed text, so the list shows the new name at once.
               Text = name;
             }
        }

        public Boolean Active
        {
            get { return active; }
            set
            {
                active = value;
                
            }
        }

        public Boolean Visible
        {
            get { return visible;}
            set
            {
                visible = value;

            }
        }
        public Boolean Frozen
        {
            get { return frozen; }
            set
            {
                frozen = value;

            }
        }

        public int Color
        {
            get { return color; }
            set
            {
                color = value;
                

            }
        }
        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
            }
        }
        public int LineType
        {
            get { return lineType; }
            set
            {
                lineType = value;
            }
        }

        public int EntityCount
        {
            get { return entityCount; }
        }

        #endregion
    }
}
