/// <summary>
/// Lazily creates one T, which needs a public parameterless constructor.
/// </summary>
public class Singleton<T>
{
    /// <summary>
    /// The Instance.
    /// </summary>
    private static T instance;

    /// <summary>
    /// Gets the Instance.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = System.Activator.CreateInstance<T>();
            }

            return instance;
        }
        // Lets subclasses put in their own instance.
        protected set => instance = value;
    }
}
