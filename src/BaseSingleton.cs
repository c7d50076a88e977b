/// <summary>
/// Lazily creates one shared instance of T through Activator on the first read of Ins, then returns
/// that same instance on later reads.
/// </summary>
public class BaseSingleton<T>
{    
    private static T ins;

    public static T Ins
    {
        get
        {
            if (ins == null)
            {
                ins = System.Activator.CreateInstance<T>();
            }
            return ins;
        }
    }
}
