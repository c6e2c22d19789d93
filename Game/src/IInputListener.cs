/// <summary>
/// Anything JalririaInputManager sends input to; the listener interfaces say which input.
/// </summary>
public interface IInputListener
{
}
