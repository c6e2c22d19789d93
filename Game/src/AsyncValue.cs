using System.Collections;

/// <summary>
/// A value that arrives later; a coroutine yields on Wait until done is set.
/// </summary>
public class AsyncValue<T>
{
	public T Value;
	public bool done;

	public IEnumerator Wait
	{
		get
		{
			while (!done)
				yield return null;
		}
	}

	public void Set(T value)
	{
		Value = value;
		done = true;
	}
}
