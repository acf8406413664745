/// <summary>
/// Common entry point for components that start their own setup.
/// </summary>
public interface IInit
{
    public void Init();
}
