/*
 * Inserts a text entity on a left click. A dialog asks for the text, height and angle. On OK the
 * entity is placed at the captured snap point or the clicked model point, takes the drawing's
 * current color and active layer, is marked Inserted and is added, and the tool reports it
 * finished with success. On cancel it reports failure instead. Other buttons are ignored, and
 * nothing is previewed while the mouse moves.
 */
using System.Windows.Forms;
using DXFEditor.Entities;
using DXFEditor.Forms;
using System.Drawing;

namespace DXFEditor.Tools
{
    public class ToolText : ToolEntity
    {
        private EntityText entityText;
        
        public ToolText(ViewArea view)
            : base(view)
        {
            entityText = null;
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                FormText formTextEntity = new FormText();
                if (formTextEntity.ShowDialog() == DialogResult.OK)
                {
                    PointF point;
                    // A captured snap point wins over the raw click position.
                    if (this.snapPointCaptured)
                        point = this.lastSnapPoint;
                    else
                        point = this.viewArea.ViewToModel(new Point(e.X, e.Y));
                    entityText = new EntityText(point, point, formTextEntity.TextValue, DXFspec.Justification.Left, formTextEntity.TextHeight, formTextEntity.RotationAngle);
                    entityText.Color = viewArea.CurrentDrawing.CurrentColor;
                    entityText.Layer = viewArea.CurrentDrawing.ActiveLayer;
                    entityText.State = EntityState.Inserted;
                    entityText.EditedHandleNumber = 2;
                    entityText.EditingFinished();
                    this.AddNewEntity(entityText);
                    this.DoToolFinishedEvent(true);
                }
                else
                {
                    this.DoToolFinishedEvent(false);
                }
            }
        }
        public override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }
        public override void Draw()
        {
        }
    }
}
