/// <summary>
/// Something that can be put back as it was at the start.
/// </summary>
public interface IResettable
{
    void OnReset();
}
