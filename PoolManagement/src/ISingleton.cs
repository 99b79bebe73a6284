/// <summary>
/// Marks singleton behaviours.
/// </summary>
public interface ISingleton
{
}
