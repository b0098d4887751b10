/// <summary>
/// A record that can hand out a copy of itself (Mode, Achievement).
/// </summary>
public interface ICopy<T>
{
    T Copy();
}
