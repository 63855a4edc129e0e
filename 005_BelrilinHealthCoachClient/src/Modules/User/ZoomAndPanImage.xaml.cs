/*
 * Names the mouse interaction modes: none, dragging, panning and zooming.
 */
namespace Belrilin.HealthCoach.Client.Modules.User
{
    public enum MouseHandlingMode
    {
        None, // 0
        DraggingRectangles, // 1
        Panning, // 2
        Zooming // 3
    }
}
