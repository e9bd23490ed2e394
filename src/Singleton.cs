namespace Util
{
    /// <summary>
    /// 普通类单例：第一次访问 Instance 时创建，并调用一次 Init
    /// </summary>
    public class Singleton<T> where T : Singleton<T>, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                    instance.Init();
                }
                return instance;
            }
        }

        /// <summary>
        /// Runs once, right after the instance is created. Subclasses set themselves up here.
        /// </summary>
        protected virtual void Init()
        {
        }
    }
}
