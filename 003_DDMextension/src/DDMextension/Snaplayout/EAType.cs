namespace DDMExtension.Snaplayout
{
    /// <summary>
    /// A tile of a snap picker: a zone of layout index, its left, top, right and bottom edges as
    /// fractions of the work area.
    /// </summary>
    public class EAType
    {
        public int index;
        public double left;
        public double top;
        public double right;
        public double bottom;

        public EAType(int index, double left, double top, double right, double bottom)
        {
            this.index = index;
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }
}
