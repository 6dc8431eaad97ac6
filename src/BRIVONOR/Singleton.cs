namespace BRIVONOR
{
    /// <summary>
    /// Awake registers the instance; asked for before Awake (as the editor's calls are), it is found
    /// in the scene.
    /// </summary>
    public class Singleton<T> : BaseMonoBehaviour where T : Singleton<T>
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        public virtual void Awake()
        {
            _instance = (T)this;
        }
    }
}
