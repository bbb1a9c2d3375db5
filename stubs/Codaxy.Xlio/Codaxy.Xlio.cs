// Stand-in for Codaxy.Xlio, which no package registry serves: the few members that the back office
// calls, handing the work on to EPPlus. Rows and columns are 0-based, as in Xlio.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Codaxy.Xlio
{
    public class Workbook
    {
        ExcelPackage package;

        public List<Sheet> Sheets { get; private set; }

        public static Workbook ReadFile(string path)
        {
            ExcelPackage package = new ExcelPackage(new FileInfo(path));
            return new Workbook { package = package, Sheets = package.Workbook.Worksheets.Select(w => new Sheet(w)).ToList() };
        }

        public void Save(string path)
        {
            package.SaveAs(new FileInfo(path));
        }
    }

    public class Sheet
    {
        readonly ExcelWorksheet worksheet;

        public Sheet(ExcelWorksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        public Cell this[int row, int column]
        {
            get { return new Cell(worksheet.Cells[row + 1, column + 1]); }
        }
    }

    public class Cell
    {
        readonly ExcelRange range;

        public Cell(ExcelRange range)
        {
            this.range = range;
        }

        public object Value
        {
            get { return range.Value; }
            set { range.Value = value; }
        }

        public CellStyle Style
        {
            get { return new CellStyle(range); }
        }
    }

    public class CellStyle
    {
        readonly ExcelRange range;

        public CellStyle(ExcelRange range)
        {
            this.range = range;
        }

        // setting it gives the cell that fill in the saved file
        public CellFill Fill
        {
            set
            {
                range.Style.Fill.PatternType = value.Pattern == FillPattern.Solid ? ExcelFillStyle.Solid : ExcelFillStyle.None;
                if (value.Pattern == FillPattern.Solid)
                    range.Style.Fill.BackgroundColor.SetColor(value.Foreground.ToColor());
            }
        }
    }

    public class CellFill
    {
        public FillPattern Pattern { get; set; }
        public Color Foreground { get; set; }
    }

    public enum FillPattern
    {
        None,
        Solid
    }

    public class Color
    {
        readonly byte[] argb;

        // the bytes alpha, red, green, blue: { 255, 255, 255, 0 } is yellow
        public Color(byte[] argb)
        {
            this.argb = argb;
        }

        public System.Drawing.Color ToColor()
        {
            return System.Drawing.Color.FromArgb(argb[0], argb[1], argb[2], argb[3]);
        }
    }
}
