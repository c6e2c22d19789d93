/// <summary>
/// A listener for keys and axes both.
/// </summary>
public interface IFullInputListener : IInputKeyListener, IMovementAxisListener
{
}
