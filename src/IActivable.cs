/// <summary>
/// Something a floor button drives: Activate at full press, Deactivate once the button has sunk
/// back.
/// </summary>
public interface IActivable
{
    void Activate();
    void Deactivate();
}
