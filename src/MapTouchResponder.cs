/// <summary>
/// Something on the map that a touch point hands its click to.
/// </summary>
public interface MapTouchResponder
{
    void HandleClick();
}
