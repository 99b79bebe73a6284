/// <summary>
/// Plain (non-engine) singleton: the instance is created on first use.
/// </summary>
public class BasicSingleton<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
