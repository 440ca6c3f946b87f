using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DXFEditor.Controls;

namespace DXFEditor.Forms
{
    public partial class FormDialogColor : Form
    {
        /// <summary>
        /// originalColorIndex is written only in Initialize, so the back swatch keeps showing the
        /// value the dialog opened with.
        /// </summary>
        int originalColorIndex;     //container의 기존 값
        int newColorIndex;          //현재 선택된 값
        int layerColorIndex;        //DXF파일에 정의된 layer의 color (unknown: white)
        int blockColorIndex;        //DXF파일에 정의된 block의 color (unknown: white)

        #region 생성시 초기 설정 메서드
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="colorIndex">container의 원시 컬러 값</param>
        public FormDialogColor(int colorIndex)
        {
            // No layer or block colour is known, so both By Layer and By Block start disabled.
            Initialize(colorIndex, -1, -1);
        }/// <summary>
        /// 생성자 (SEQEND 전용)
        /// </summary>
        /// <param name="colorIndex">container의 원시 컬러 값</param>
        /// <param name="layerIndex">DXF파일로부터 정의된 layer의 color</param>
        public FormDialogColor(int colorIndex, int layerIndex)
        {
            // The block colour is fixed to COLOR_WHITE, so By Block is always enabled here and
            // resolves to white.
            Initialize(colorIndex, layerIndex, DXFspec.COLOR_WHITE);
        }
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="colorIndex">container의 원시 컬러 값</param>
        /// <param name="layerIndex">DXF파일로부터 정의된 layer의 color</param>
        /// <param name="blockIndex">DXF파일로부터 정의된 block의 color</param>
        public FormDialogColor(int colorIndex, int layerIndex, int blockIndex)
        {
            Initialize(colorIndex, layerIndex, blockIndex);
        }

        /// <summary>
        /// 초기 설정 작업
        /// </summary>
        private void Initialize(int colorIndex, int layerIndex, int blockIndex)
        {
            originalColorIndex = colorIndex;
            newColorIndex = colorIndex;
            // An unknown layer or block colour shows as white, as the two-argument constructor's
            // block colour does.
            this.layerColorIndex = layerIndex < 0 ? DXFspec.COLOR_WHITE : layerIndex;
            this.blockColorIndex = blockIndex < 0 ? DXFspec.COLOR_WHITE : blockIndex;

            // This creates the controls, so the cursor and table settings below must follow it.
            // The designer sets colorTableControl.SelectedIndex to 52, and the assignment below
            // overrides that with the caller's value.
            InitializeComponent();

            colorTableControl.Cursor = Settings.Cursors.Invisible;  //Tablet에서 cursor 보이지 않게 설정
            colorTableControl.SelectedIndex = colorIndex;
            colorTableControlBasic.SelectedIndex = colorIndex;

            // A negative index means there is no colour to resolve, so that choice cannot be
            // picked from its button.
            if (layerIndex < 0)
                buttonByLayer.Enabled = false;
            if (blockIndex < 0)
                buttonByBlock.Enabled = false;

        }
        #endregion

        #region Color table event Handlers
        /// <summary>
        /// Color cell에 mouse가 들어가서 focused된 상태 event
        /// </summary>
        private void colorTableControl_FocusedColorChangeEvent(object sender, ColorIndexChangeEventArgs e)
        {
            ShowColorInfo(e.ColorIndex);
        }
        /// <summary>
        /// focused되어 있는 color의 값을 지정된 label에 보여준다.
        /// <param name="colorIndex">표시될 color index 값</param>
        private void ShowColorInfo(int colorIndex)
        {
            // Negative values hide the label. Mouse-leave and the area outside both swatches pass
            // -1.
            if (colorIndex >= 0)
            {
                string index;
                Color color;
                // ByLayer (256) and ByBlock (0) are tested before the plain lookup. 256 is past
                // the end of CADcolor, and 0 would show table white instead of the block's colour.
                if (colorIndex == DXFspec.COLOR_BYLAYER)
                {
                    index = Settings.GetString("ByLayer");
                    color = DXFspec.CADcolor[layerColorIndex];
                }
                else if (colorIndex == DXFspec.COLOR_BYBLOCK)
                {
                    index = Settings.GetString("ByBlock");
                    color = DXFspec.CADcolor[blockColorIndex];
                }
                else
                {
                    index = colorIndex.ToString();
                    color = DXFspec.CADcolor[colorIndex];
                }
                // For index 14 this reads "<ColorIndex text> 14, R: 153, G:0, B:0". Only R has a
                // space after the colon.
                labelFocusedColor.Text = Settings.GetString("ColorIndex") + " " + index + 
                    ", R: " + color.R.ToString() + ", G:" + 
                    color.G.ToString()+ ", B:" + color.B.ToString();

                labelFocusedColor.Show();
            }
            else
                labelFocusedColor.Hide();
        }/// <summary>
        /// Color cell이 선택된 상태의 event
        /// </summary>
        private void colorTableControl_SelectedColorChangeEvent(object sender, ColorIndexChangeEventArgs e)
        {
            newColorIndex = e.ColorIndex;
            // Both tables share this handler. Only the table that did not raise the event is
            // updated, so a pick in either keeps the other in step.
            if(colorTableControl != sender)
                colorTableControl.SelectedIndex = newColorIndex;
            if(colorTableControlBasic != sender)
                colorTableControlBasic.SelectedIndex = newColorIndex;
            panelOrigVsNewColor.Refresh();
        }
        #endregion

        #region panel event handlers
        private void panelOrigVsNewColor_Paint(object sender, PaintEventArgs e)
        {
            Color origColor;
            if (originalColorIndex == DXFspec.COLOR_BYLAYER)
                origColor = DXFspec.CADcolor[layerColorIndex];
            else if (originalColorIndex == DXFspec.COLOR_BYBLOCK)
                origColor = DXFspec.CADcolor[blockColorIndex];
            else
                origColor = DXFspec.CADcolor[originalColorIndex];
            
            Color newColor;
            if (newColorIndex == DXFspec.COLOR_BYLAYER)
                newColor = DXFspec.CADcolor[layerColorIndex];
            else if(newColorIndex == DXFspec.COLOR_BYBLOCK)
                newColor = DXFspec.CADcolor[blockColorIndex];
            else
                newColor = DXFspec.CADcolor[newColorIndex];
           
            // The new swatch is drawn second, 10 px left and down, so it covers the overlap (x 10
            // to 75, y 10 to 50) of the original swatch.
            using (SolidBrush origBrush = new SolidBrush(origColor), newBrush = new SolidBrush(newColor))
            {
                e.Graphics.FillRectangle(origBrush,new Rectangle(10,0,75,50));
                e.Graphics.FillRectangle(newBrush,new Rectangle(0,10,75,50));
            }
        }

        private void panelOrigVsNewColor_MouseMove(object sender, MouseEventArgs e)
        {
            // Tested in paint order from the top. A point such as (20, 20) lies in both rectangles
            // and reports the new colour, which is drawn over it; (80, 5) lies only in the
            // original.
            if(new Rectangle(0,10,75,50).Contains(e.Location))
                ShowColorInfo(newColorIndex);
            else if (new Rectangle(10, 0, 75, 50).Contains(e.Location))
                ShowColorInfo(originalColorIndex);
            else
                ShowColorInfo(-1);
        }
        private void panelOrigVsNewColor_MouseLeave(object sender, EventArgs e)
        {
            ShowColorInfo(-1);
        }
        private void buttonByLayer_Click(object sender, EventArgs e)
        {
           newColorIndex = DXFspec.COLOR_BYLAYER;
           // -1 clears the highlight in both tables, since ByLayer is not a table cell. This
           // button is enabled only when a layer colour was given.
           colorTableControl.SelectedIndex = -1;
           colorTableControlBasic.SelectedIndex = -1;
           panelOrigVsNewColor.Refresh();
        }
        private void buttonByBlock_Click(object sender, EventArgs e)
        {
            newColorIndex = DXFspec.COLOR_BYBLOCK;
            // Same as By Layer; this button is enabled only when a block colour was given.
            colorTableControl.SelectedIndex = -1;
            colorTableControlBasic.SelectedIndex = -1;
            panelOrigVsNewColor.Refresh();
        }
        #endregion
        #region property
        /// <summary>
        /// Returns the current choice whether the dialog ended with OK or Cancel, so callers check
        /// DialogResult before using it.
        /// </summary>
        public int ColorIndex
        {
            get { return newColorIndex; }
        }
        #endregion
    }
}
