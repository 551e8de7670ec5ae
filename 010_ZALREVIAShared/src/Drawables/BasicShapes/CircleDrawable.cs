/*
 * Fills a red circle of diameter 30 centred on the canvas origin, ignoring dirtyRect.
 */
using Microsoft.Maui.Graphics;

namespace ZALREVIA.Shared.Drawables.BasicShapes;

internal class CircleDrawable : IDrawable
{
    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        canvas.FillColor = Colors.Red;
        canvas.FillEllipse(-15, -15, 30, 30);
    }
}
