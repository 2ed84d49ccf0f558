/*
 * Declares two settable flags: whether a drag has started and whether it is a fake drag.
 */
using DrawingPoint = System.Drawing.Point;
using Serilog;

namespace VelbeBex.DragDrop
{
    public interface IDragIndicator
    {
        public bool IsDragStarted { get; set; }
        public bool IsFakeDrag { get; set; }
    }
}
