/*
 * Holds one T, created through its parameterless constructor (which may be non-public) when the
 * type initializes.
 */
namespace NetEarnSDK
{
    public class Singleton<T> where T : class
    {
        private static readonly T instance = (T)System.Activator.CreateInstance(typeof(T), true);
        public static T Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
