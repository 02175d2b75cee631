/*
 * Draws an integer percentage in a grid cell as a filled bar with centred "N%" text. The column
 * installs the progress cell as its template. The cell returns one shared blank 1×1 image as its
 * formatted value, so the image column itself shows nothing. Paint then draws the background, the
 * bar and the text over it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace JALRERIX.Update.Agent.UI
{
  public class BM_DataGridViewProgressColumn : DataGridViewImageColumn
  {
    public BM_DataGridViewProgressColumn()
    {
      this.CellTemplate = new BM_DataGridViewProgressCell();
    }
  }

  class BM_DataGridViewProgressCell : DataGridViewImageCell
  {
    /// <summary>
    /// Created once in the static constructor and returned for every cell, so formatting never
    /// allocates an image.
    /// </summary>
    static Image emptyImage;
    static BM_DataGridViewProgressCell()
    {
      emptyImage = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
    }
    public BM_DataGridViewProgressCell()
    {
      this.ValueType = typeof(int);
    }

    protected override object GetFormattedValue(object value,
        int rowIndex, ref DataGridViewCellStyle cellStyle,
        TypeConverter valueTypeConverter,
          TypeConverter formattedValueTypeConverter,
        DataGridViewDataErrorContexts context)
    {
      return emptyImage;
    }

    protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
      // A null or non-int value draws as 0. The bar fraction is v / 100, so 45 gives 0.45.
      int v = value is int ? (int)value : 0;
      float fv = (float)(v / 100.0);

      Brush ForeBrush = new SolidBrush(cellStyle.ForeColor);
      //paint之前先把要paint的DataGridViewPaintParts過濾到只有使用Value Type繪製背景需要的背景內容
      base.Paint(g, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);


      SizeF strSize = g.MeasureString(v.ToString() + "%", cellStyle.Font);
      //最左邊的x
      int startX = cellBounds.X + (cellBounds.Width - strSize.ToSize().Width) / 2;


      // The bar is inset 2 pixels on each side. At 0.45 in a 100-pixel cell, its width is 45 − 4 =
      // 41 pixels.
      using (Brush barBrush = new SolidBrush(Color.FromArgb(163, 189, 242)))
      g.FillRectangle(barBrush,
      cellBounds.X + 2,
                 cellBounds.Y + 2,
                 Convert.ToInt32(fv * cellBounds.Width - 4),
                     cellBounds.Height - 4);

      //判斷當前DataGridViewRow索引是否等於當前列選擇行號，是的話 反白為 cellStyle.SelectionForeColor
      if (this.DataGridView.CurrentRow != null && this.DataGridView.CurrentRow.Index == rowIndex)
      {
        using (Brush selectionBrush = new SolidBrush(cellStyle.SelectionForeColor))
        g.DrawString(v.ToString() + "%",
                   cellStyle.Font, selectionBrush,
                   startX,
                   cellBounds.Y + 2);
      }
      else
      {
        g.DrawString(v.ToString() + "%",
                  cellStyle.Font, ForeBrush,
                  startX,
                  cellBounds.Y + 2);
      }

      ForeBrush.Dispose();
    }
  }
}
